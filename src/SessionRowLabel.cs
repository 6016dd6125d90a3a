/*
 * Fills in a session row's header and swatch. When enabled, it shows the delete-shot header items
 * only in one named scene, picks the spin header and unit text from the pause settings toggle, and
 * runs each speed, distance and height units label through YardsConverter. SetUpSwatchColor tints
 * a private copy of the swatch texture, and SetCollapseButtonLabel sets the collapse button's
 * text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SessionRowLabel : MonoBehaviour
{
    public UILabel label;
    public UIEventListener collapseButton;
    [SerializeField] UITexture swatchObject;
    [SerializeField] UILabel _ballSpeedUnitsLabel;
    [SerializeField] UILabel _clubSpeedUnitsLabel;
    [SerializeField] UILabel _backSpinLabel;
    [SerializeField] UILabel _sideSpinLabel;
    [SerializeField] UILabel _backSpinUnitsLabel;
    [SerializeField] UILabel _sideSpinUnitsLabel;
    [SerializeField] UILabel _offlineDistanceUnitsLabel;
    [SerializeField] UILabel _carryDistanceUnitsLabel;
    [SerializeField] UILabel _rollDistanceUnitsLabel;
    [SerializeField] UILabel _totalDistanceUnitsLabel;
    [SerializeField] UILabel _heightUnitsLabel;
    private const string BackSpinHeaderName = "BACK";
    private const string SideHeaderName = "SIDE";
    private const string SpinAxisHeaderName = "AXIS";
    private const string TotalSpinHeaderName = "T.SPIN";
    private const string DegUnits = "DEG";
    private const string RPMUnits = "RPM";

    Color32 swatchColor;
    Texture2D swatchCopy;

    void OnEnable()
    {
        // These items are only ever switched on here, never off, so in other scenes they keep
        // whatever active state the row already has.
        if (SceneManager.GetActiveScene().name.Equals("OLD_DrivingRange_Mountain"))
        {
            Transform headerObject = transform.FindChild("Headers");
            headerObject.FindChild("DeleteShotLabel").gameObject.SetActive(true);
            headerObject.FindChild("DeleteShotButton").gameObject.SetActive(true);
        }

        // With the toggle on, the headers read "BACK", "SIDE" and "RPM"; with it off, "T.SPIN",
        // "AXIS" and "DEG". With no PauseSettings instance, they keep their current text.
        if(PauseSettings.instance != null)
        {
            _backSpinLabel.text = PauseSettings.instance.sideSpinToggle.value ? BackSpinHeaderName : TotalSpinHeaderName;
            _sideSpinLabel.text = PauseSettings.instance.sideSpinToggle.value ? SideHeaderName : SpinAxisHeaderName;
            _sideSpinUnitsLabel.text = PauseSettings.instance.sideSpinToggle.value ? RPMUnits : DegUnits;
        }

        // Each label's own current text is the input, so a second OnEnable feeds the already
        // converted text back into GetUnits.
        _ballSpeedUnitsLabel.text = YardsConverter.Instance.GetUnits(_ballSpeedUnitsLabel.text);
        _clubSpeedUnitsLabel.text = YardsConverter.Instance.GetUnits(_clubSpeedUnitsLabel.text);
        _offlineDistanceUnitsLabel.text = YardsConverter.Instance.GetUnits(_offlineDistanceUnitsLabel.text);
        _carryDistanceUnitsLabel.text = YardsConverter.Instance.GetUnits(_carryDistanceUnitsLabel.text);
        _rollDistanceUnitsLabel.text = YardsConverter.Instance.GetUnits(_rollDistanceUnitsLabel.text);
        _totalDistanceUnitsLabel.text = YardsConverter.Instance.GetUnits(_totalDistanceUnitsLabel.text);
        _heightUnitsLabel.text = YardsConverter.Instance.GetUnits(_heightUnitsLabel.text);
    }

    public void SetUpSwatchColor(Color32 newColor)
    {
        swatchColor = newColor;
        // The texture is copied so the shared source stays untinted. It must be a readable
        // Texture2D, or the next line fails.
        Texture2D swatchTexture = Instantiate(swatchObject.mainTexture) as Texture2D;
        Color32[] pixels = swatchTexture.GetPixels32();
        // Only RGB is replaced; each pixel keeps its alpha, so the swatch's shape and transparency
        // survive. A new copy is made on every call, and the one it replaces is destroyed.
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i].r = swatchColor.r;
            pixels[i].g = swatchColor.g;
            pixels[i].b = swatchColor.b;
        }
        swatchTexture.SetPixels32(pixels);
        // Apply pushes the edited pixels to the GPU; without it the swatch would still show its
        // old colors.
        swatchTexture.Apply();
        swatchObject.mainTexture = swatchTexture;
        if (swatchCopy != null)
            Destroy(swatchCopy);
        swatchCopy = swatchTexture;
    }

    public void SetCollapseButtonLabel(string labelText)
    {
        // The UILabel is looked up on the button's own GameObject on every call, and the text is
        // set without a null check.
        UILabel collapseLabel = collapseButton.GetComponent<UILabel>();
        collapseLabel.text = labelText;
    }
}
