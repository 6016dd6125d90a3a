/*
 * Holds inspector-assigned references for a window with a root, background button, header, warning
 * text and origin transform; it has no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class EvaluationPeriodWindowUI : MonoBehaviour
{
    [SerializeField]
    public GameObject Root;

    [SerializeField]
    public UIEventListener BackgroundButton;

    [SerializeField]
    public UILabel Header;

    [SerializeField]
    public UILabel WarningText;

    [SerializeField]
    public Transform Origin;
}
