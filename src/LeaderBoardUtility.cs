/*
 * Declares an empty loading-panel component and a plain holder for a user's name and email.
 */
using DalviRelWrapper;
using UnityEngine;

public class LoadingPanelUi : MonoBehaviour
{
}
public class UserLoginData
{
    public string JalviTiaUserName;
    public string Email;
}
