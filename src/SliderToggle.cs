using UnityEngine;

//Object Names
//"Radio_Toggle_1_BG_On" - the graphic background for the toggle when it is on
//"Radio_Toggle_1_BG_Off" - the graphic background for the toggle when it is off
//"Toggle_Slider" - toggle button that moves to on and off positions when selected
//"On Label" - text in the ON graphic to show its on
//"Off Label" - text in the OFF graphic to show its off

//jsut a custom toggle switch to have more control over graphics in unity ngui
public class SliderToggle : MonoBehaviour
{
    public UIToggle uiToggle;
    public UISprite toggleSlidder;
    public UILabel onLabel;
    public UILabel offLabel;
    public GameObject toggleBGOn;
    public GameObject toggleBGOff;
    /// <summary>
    /// The slider's x positions for the true and false states, in local units.
    /// </summary>
    public float ToggleLeftX = -31.63f;
    public float ToggleRightX = 49.58f;
    public bool defaultValue;

    void Start()
    {
        // Whatever value the toggle starts with becomes the value Reset returns to.
        defaultValue = uiToggle.value;
        MoveToggle();
    }

    /// <summary>
    /// Resets to default set value
    /// </summary>
    public void Reset()
    {
        uiToggle.value = defaultValue;
        MoveToggle();
    }
    /// <summary>
    /// Gets the toggles current value
    /// </summary>
    public bool GetValue()
    {
        return uiToggle.value;
    }
    /// <summary>
    /// sets the current on off toggle but does NOT move the toggle nor change graphic until MoveToggle function is called
    /// </summary>
    public void SetValue(bool value)
    {
        uiToggle.value = value;
    }
    /// <summary>
    /// moves the slide and changes graphics to if it is on or off
    /// </summary>
    public void MoveToggle()
    {
        if (toggleSlidder != null)
        {
            // True puts the slider at ToggleLeftX and shows the "on" label and background; false
            // does the opposite. If no slider sprite is set, nothing is updated.
            if (uiToggle.value)
            {
                toggleSlidder.transform.localPosition = new Vector3(ToggleLeftX, toggleSlidder.transform.localPosition.y, toggleSlidder.transform.localPosition.z);

                //If we have on/off labels, let's activate the proper one.
                if (onLabel != null && offLabel != null)
                {
                    onLabel.gameObject.SetActive(true);
                    offLabel.gameObject.SetActive(false);
                }

                if (toggleBGOn)
                {
                    toggleBGOn.SetActive(true);
                }

                if (toggleBGOff)
                {
                    toggleBGOff.SetActive(false);
                }
            }
            else
            {
                toggleSlidder.transform.localPosition = new Vector3(ToggleRightX, toggleSlidder.transform.localPosition.y, toggleSlidder.transform.localPosition.z);

                //If we have on/off labels, let's activate the proper one.
                if (onLabel != null && offLabel != null)
                {
                    offLabel.gameObject.SetActive(true);
                    onLabel.gameObject.SetActive(false);
                }

                if (toggleBGOn)
                {
                    toggleBGOn.SetActive(false);
                }
                if (toggleBGOff)
                {
                    toggleBGOff.SetActive(true);
                }
            }
        }
    }
}
