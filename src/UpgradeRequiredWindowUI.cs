/*
 * Holds inspector-assigned references for a window's root, background, header, warning text and
 * origin; it has no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradeRequiredWindowUI : MonoBehaviour
{
    [SerializeField]
    public GameObject Root;

    [SerializeField]
    public UITexture Background;

    [SerializeField]
    public UILabel Header;

    [SerializeField]
    public UILabel WarningText;

    [SerializeField]
    public Transform Origin;
}
