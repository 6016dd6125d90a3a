using UnityEngine;

// this script is placed on the UI panel that controls GameType closest to Pin.

public class UI_ClosestToPin : MonoBehaviour {

	GameTypeClosestToPin gtClosestToPin;

	void Awake()
	{

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Setup( GameTypeClosestToPin cGameTypeClosestToPin )
	{
		// Only logs; the null is still stored and the button handlers will then throw.
		if (cGameTypeClosestToPin == null)
		{
			Debug.LogError( "Zomg, there is no closest to pin class!! Prepare for bad things." );
		}
		
		gtClosestToPin = cGameTypeClosestToPin;
	}
	
	// Forward UI Button
	public void OnClickForwardTee()
	{
		Debug.Log ("Moved the pin to the forward position");
		gtClosestToPin.MoveTeeForward();
	}

	// Middle UI Button
	public void OnClickMiddleTee()
	{
		Debug.Log ("Moved the pin to the middle position");
		gtClosestToPin.MoveTeeMiddle();
	}

	// Championship UI Button
	public void OnCLickChamionshipTee()
	{
		Debug.Log ("Moved the pin to the Championship position");
        gtClosestToPin.MoveTeeChampionship();
	}

    /// <summary>
    /// Any number of clicks just sets ready to true; nothing here resets it.
    /// </summary>
    public void OnClickPlayerReadyForShot()
    {
        gtClosestToPin.SetPlayerReadyForShot(true);
    }
	
}
