/*
 * Turns the loading panel's GameObject on and off, and Show also writes a debug log entry.
 */
using UnityEngine;

[System.Serializable]
public class LoadingPanelData
{
    public LoadingPanelUi LoadingPanelUi;

    public void Show()
    {
        Debug.Log("Show Loading screen");
        LoadingPanelUi.gameObject.SetActive(true);
    }

    public void Hide()
    {
        LoadingPanelUi.gameObject.SetActive(false);
    }
}
