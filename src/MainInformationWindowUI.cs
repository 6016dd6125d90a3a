/*
 * Holds inspector references for an information window; its only behaviour, OnClick, hides the
 * window through the UIData singleton's window data.
 */
using System;
using UnityEngine;

[Serializable]
public class MainInformationWindowUI : MonoBehaviour
{
    [SerializeField]
    public GameObject Root;

    [SerializeField]
    public UISprite Logo;

    [SerializeField]
    public UITexture Background;

    [SerializeField]
    public UILabel Header;

    [SerializeField]
    public UILabel Text;

    [SerializeField]
    public Transform Origin;

    [SerializeField]
    public UIButton ActionButton;

    [SerializeField]
    public UILabel ButtonText;

    /// <summary>
    /// Root is not deactivated here; hiding is left entirely to MainInformationWindowData.Hide.
    /// </summary>
    public void OnClick()
    {
        MonoSingleton<UIData>.Singleton.MainInformationWindowData.Hide();
    }
}
