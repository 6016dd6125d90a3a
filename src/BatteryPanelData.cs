/*
 * Refreshes a battery indicator each frame from SecurityWrapperService. While the device is
 * disconnected it hides the panel and clears the wait timer. Otherwise it fills the bar and the
 * percent label, then picks green or red sprites and sets the text colour and the charging icon.
 * Low battery turns the bar red only after more than 5 seconds connected, and the popup shows once
 * per low spell.
 */
using Security;
using System;
using UnityEngine.SceneManagement;

[Serializable]
public class BatteryPanelData
{
    public BatteryPanelUI Ui;
    private bool _isWarningShowed;
    private float _waitTime;

    public void Update()
    {
        // If the UI or its WhiteFly is missing, the method returns without hiding or updating the
        // panel.
        if (Ui == null)
        {
            return;
        }
        if (Ui.WhiteFly == null)
        {
            return;
        }

        var percent = SecurityWrapperService.Instance.BoxBatteryPercent;
        if (!SecurityWrapperService.Instance.IsConnected)
        {
            NGUITools.SetActive(Ui.Root, false);
            NGUITools.SetActive(Ui.gameObject, false);
            _waitTime = 0;
            return;
        }

        // The bar value is not clamped but the label is: 120 gives value 1.2 and "100%", while -5
        // gives "0%".
        Ui.ChargeLevel.value = percent / 100f;
        Ui.Percentage.text = Math.Max(0, Math.Min(percent, 100)).ToString("F0") + "%";

        // The timer restarts at zero on each disconnect, so a reading of 8% stays green for the
        // first 5 seconds after a reconnect.
        _waitTime += UnityEngine.Time.deltaTime;
        if (_waitTime > 5 && percent <= 10)
        {
            Ui.ChargeLevel.backgroundWidget = Ui.BackgroundRed;
            Ui.ChargeLevel.foregroundWidget = Ui.ForegroundRed;

            SetGreenSpriteActive(false);
            
            if (!_isWarningShowed)
            {
                MonoSingleton<UIData>.Singleton.MenuPopupData.Show("LOW BATTERY", "The battery in your device is critically low. It is recommended you charge your device now to prevent any loss of shot data."
                    , autoHide: false);
                _isWarningShowed = true;
            }
        }

        else
        {
            // Clearing the flag here lets the popup appear again if the battery rises above 10%
            // and later falls back.
            _isWarningShowed = false;
            Ui.ChargeLevel.backgroundWidget = Ui.BackgroundGreen;
            Ui.ChargeLevel.foregroundWidget = Ui.ForegroundGreen;

            SetGreenSpriteActive(true);
        }

        SetTextColor();
        Ui.ChargePlugin.gameObject.SetActive(SecurityWrapperService.Instance.BatteryIsCharging);
        NGUITools.SetActive(Ui.Root, true);
        NGUITools.SetActive(Ui.gameObject, true);
    }

    private void SetGreenSpriteActive(bool active)
    {
        if (Ui == null)
        {
            return;
        }
        if (Ui.BackgroundGreen == null)
        {
            return;
        }

        Ui.BackgroundGreen.gameObject.SetActive(active);
        Ui.ForegroundGreen.gameObject.SetActive(active);
        Ui.BackgroundRed.gameObject.SetActive(!active);
        Ui.ForegroundRed.gameObject.SetActive(!active);
    }

    private void SetTextColor()
    {
        // Text is white while the sibling numeric display is active. In the
        // "OLD_DrivingRange_Mountain" scene it is forced white unless a pause menu exists and is
        // active.
        var isWhite = NumericDisplays.instance != null && NumericDisplays.instance.siblingNumericDisplay.gameObject.activeSelf;
        if (SceneManager.GetActiveScene().name.Equals("OLD_DrivingRange_Mountain"))
        {
            if (PauseMenu.Instance != null)
            {
                if (!PauseMenu.Instance.IsActive)
                {
                    isWhite = true;
                }
            }
            else
            {
                isWhite = true;
            }
        }
        Ui.WhiteFly.gameObject.SetActive(isWhite);
        Ui.GrayFly.gameObject.SetActive(!isWhite);
    }
}
