/*
 * Passes either the pin-and-flag object or the yard-marker object, with its label, to the settings
 * object's SetToggle call.
 */
using UnityEngine;

public class PinManager : MonoBehaviour
{
    public GameObject pinAndFlag, theGreen, targetRings, yardMarkers;
    public PauseSettings settings;

    public void SetToggleToPin()
    {
        settings.SetToggle(pinAndFlag, "SHOW PIN");
    }
  
    public void SetToggleToMarkers()
    {
        settings.SetToggle(yardMarkers, "RANGE MARKERS");
    }
}
