/*
 * Clears the username and password inputs each time this object is enabled.
 */
using UnityEngine;

public class ResetLogin : MonoBehaviour {

	public UIInput Username;
	public UIInput Password;

	void OnEnable()
	{
		Username.value = string.Empty;

		Password.value = string.Empty;
	}
}
