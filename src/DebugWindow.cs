/*
 * Debug panel whose setters write connection, launch and readiness values into labels. Speed and
 * spin toggles go green when set and back to red half a second after ResetSpeedSpinLabels, which
 * also counts a displayed shot and shows registered shots as a percent of displayed ones.
 */
using UnityEngine;
using System.Collections;

public class DebugWindow : MonoBehaviour
{
    public UILabel isConnectedLabel;
    public UILabel hasLaunchedLabel;
    public UILabel speedReadyLabel;
    public UILabel spinReadyLabel;
    public UILabel shotsTakenLabel;
    public UILabel shotsDisplayedLable;
    public UILabel percentLabel;
    public UILabel ripeVersionNumLabel;

    int shotsDisplayed;
    int shotsRegisteredLocal;

    public UISprite speedToggle;
    public UISprite spinToggle;

    public UILabel Version;

    public static DebugWindow Instance;


    // Use this for initialization
    void Start()
    {
        // The first instance is kept as Instance; later ones leave it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void SetVersion(float maj, float min)
    {
        // For example maj 1 and min 2 give "Ver1.2".
        Version.text = "Ver" + maj + "." + min;
    }

    public void SetIsConnectedLabel(int isConnected)
    {
        isConnectedLabel.text = isConnected.ToString();
    }

    public void SetLaunchedShotLabel(bool launchedShot)
    {
        hasLaunchedLabel.text = launchedShot ? "True" : "False";
    }

    public void SetBasiclabels(bool launchedShot, int speedReady, int spinReady, int shotsRegistered)
    {
        hasLaunchedLabel.text = launchedShot ? "True" : "False";
        speedReadyLabel.text = speedReady.ToString();
        spinReadyLabel.text = spinReady.ToString();
        shotsTakenLabel.text = shotsRegistered.ToString();

        // Kept for the percent computed in ResetSpeedSpinLabels.
        shotsRegisteredLocal = shotsRegistered;
    }

    public void SetSpeedLabel()
    {
        speedToggle.color = Color.green;
    }

    public void SetSpinLabel()
    {
        spinToggle.color = Color.green;
    }

    public void ResetSpeedSpinLabels()
    {
        StartCoroutine(turnRed());
        // Incremented before the division, so the divisor is at least one; e.g. 9 registered over
        // 10 displayed gives "90%".
        shotsDisplayed++;
        shotsDisplayedLable.text = shotsDisplayed.ToString();

        float percent = (((float)shotsRegisteredLocal / shotsDisplayed)*100);
        percentLabel.text = percent.ToString() + "%";
    }

    public IEnumerator turnRed()
    {
        yield return new WaitForSeconds(0.5f);
        spinToggle.color = Color.red;
        speedToggle.color = Color.red;
    }
}
