/*
 * Waits for the security service to report a connection and then routes the user once: to the main
 * UI, or to device registration when the setup flow was opened from registration. Update polls the
 * connection each frame, and the canPass latch keeps Connected from running again while it stays
 * true. Start shows the debug skip button only in device-less debug mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConnectionScreenFive : MonoBehaviour
{
    public GameObject debugSkipButton;
    bool isSkipForDebug = false;

	private struct CONNECTION_CHECK
	{
		public bool BoxDiscovered;
		public bool BoxConnected;
		public bool BoxStatusUpdate;

		public void Reset()
		{
			BoxDiscovered = false;
			BoxConnected = false;
			BoxStatusUpdate = false;
		}
	};


	public bool canPass;
	CONNECTION_CHECK connectionGates;

	void Start()
	{
        debugSkipButton.SetActive(ConnectionScreens.instance.isDebugWithoutDevice);
	}

    void Update()
    {
		if( !canPass && Security.SecurityWrapperService.Instance.IsConnected )
		{
			canPass = true;
			Connected();
		}
    }

	void Connected()
	{
        Debug.Log("[ConnectionScreenFive - Update] Box Up and Running");

		// DeviceIsRegistered returns false in the shown code, so the route is decided by
		// isFromRegisterDevice alone.
		if( ConnectionScreens.instance.DeviceIsRegistered() )
		{
            Debug.Log("[ConnectionScreenFive - Update] SkipToMain");
            ConnectionScreens.instance.SkipToMain();
		}
		else if( ConnectionScreens.instance.isFromRegisterDevice )
		{
            Debug.Log("[ConnectionScreenFive - Update] MoveToDeviceRegistration");
            ConnectionScreens.instance.MoveToDeviceRegistration();
		}
		else
		{
            Debug.Log("[ConnectionScreenFive - Update] SkipToMain");
            ConnectionScreens.instance.SkipToMain();
		}
	}

    public void SkipForDebug()
    {
        isSkipForDebug = true;
    }

	void OnEnable()
	{
        isSkipForDebug = false;
		connectionGates.Reset();
		StartCoroutine( waitTimer() );
	}

	IEnumerator waitTimer()
	{
		yield return new WaitForSeconds( 1f );
	}
}
