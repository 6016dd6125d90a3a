/*
 * Shows a warning window with a timed auto-hide. Update counts the delay down each frame and hides
 * the window once it drops below zero, and a background click hides it at once.
 */
using UnityEngine;

[System.Serializable]
public class EvaluationPeriodWindowData
{
    public EvaluationPeriodWindowUI Ui;
    private float _delayTime;
    private bool _isHidden;

    public void Show(string header, string body, float delay = 5)
    {
        // A call made while the window is visible is ignored, and its text is not replaced.
        if (Ui.Root.activeSelf)
            return;
        _isHidden = false;
        Ui.Root.SetActive(true);
        // When delay is 0 or less, the old countdown is kept. After a Hide that value is already
        // negative, so the next Update hides the window again.
        if (delay > 0)
        {
            _delayTime = delay;
        }

        Ui.Header.text = header;
        Ui.WarningText.text = body;
    }

    public void Hide()
    {
        _isHidden = true;
        Ui.Root.SetActive(false);
        _delayTime = -0.1f;
    }

    public void Update()
    {
        _delayTime -= Time.deltaTime;
        if (_delayTime < 0 && !_isHidden)
            Hide();
    }

    public void OnBackgroundButtonClicked(GameObject go)
    {
        Hide();
    }
}
