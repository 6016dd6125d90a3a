using UnityEngine;

/// <summary>
/// Directs the OFFLINE arrow to direction of shot.
/// </summary>
public class OfflineArrowPoint : MonoBehaviour {
    public UISprite arrow;  // arrow image to flip.

	void Start () {
        arrow.transform.localEulerAngles = new Vector3(0,0,0);
	}
	
	void Update () {
		TFlightData flight = CFlightDataStorage.instance.GetMostRecentFlight();
		// A positive offline value flips the arrow 180 degrees; zero, negative or no flight point
		// it the default way.
		if(flight != null && flight.offline > 0)
        {
            arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
	}
}
