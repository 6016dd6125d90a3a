using UnityEngine;
using System.Collections;

public class TutorialPopUp : MonoBehaviour
{
    public UILabel TopLabel;
    public UILabel BottomLabel;
    
    public UIPanel MainPanel; 

    /// <summary>
    /// True from FadeOutPanel until the fade ends, so isActive reports false during the fade.
    /// </summary>
    private bool isFading;

    public float fadeTime = 5.0f;

    public void PopUpTutorial(string top, string bottom)
    {
        TopLabel.text = top;
        BottomLabel.text = bottom;

        // A fade still running is stopped and its alpha undone, so it cannot hide this popup.
        StopAllCoroutines();
        isFading = false;
        MainPanel.alpha = 1;
        MainPanel.gameObject.SetActive(true);
    }

    public void TurnOffPopUp()
    {
        // Any fade is stopped and alpha reset so a later show is not left partly faded or hidden.
        StopAllCoroutines();
        isFading = false;
        MainPanel.alpha = 1;
        MainPanel.gameObject.SetActive(false);
    }

    public void FadeOutPanel()
    {
        isFading = true;
        MainPanel.alpha = 1;
        // When inactive no coroutine can run, so the panel is turned off at once.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(FadeOut());
        }
        else
        {
            TurnOffPopUp();
        }
    }

    public bool isActive()
    {
        if (isFading)
        {
            return false;
        }
        else
        {
            return MainPanel.gameObject.activeSelf;
        }
    }

    IEnumerator FadeOut()
    {
        float startAlpha = MainPanel.alpha;
        float t = 0.0f;
        while (t < 1.0f)
        {
            float newAlpha = Mathf.Lerp(startAlpha, 0.0f, t);
            MainPanel.alpha = newAlpha;
            yield return 0;
            // With the default 5 s, alpha falls from 1 to 0 over about five seconds.
            t += Time.deltaTime * (1.0f / fadeTime);
        }

        MainPanel.gameObject.SetActive(false);
        isFading = false;
    }
}
