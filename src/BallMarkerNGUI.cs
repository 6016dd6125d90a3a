/*
 * Keeps an NGUI marker over a ball's screen position and orders it by depth. It projects the ball
 * into viewport space with the main camera, then back into the GUI camera's world space. Nothing
 * moves until SetUp supplies the ball.
 */
using UnityEngine;

public class BallMarkerNGUI : MonoBehaviour 
{

	[SerializeField]
	private UISprite 		_image;

	[SerializeField]
	private UILabel 		_numberText;

	Transform				_cachedTrans;
	Camera 					_guiCamera;
	Camera 					_mainCamera;
	Transform 				_ballTransform;
	int prevDepth;
	void  Start()
	{
		_cachedTrans = transform;
		_guiCamera = UICamera.currentCamera;
		_mainCamera = Camera.main;

	}

	void Update()
	{

		if (_ballTransform == null)
			return;

		Vector3 pos = _mainCamera.WorldToViewportPoint (_ballTransform.position);
		pos = _guiCamera.ViewportToWorldPoint (pos);
		_cachedTrans.position = pos;

		float distance = (pos - _guiCamera.transform.position).magnitude;
		// Adds back the previous depth, then subtracts the current distance, so nearer markers
		// draw above farther ones.
		NGUITools.AdjustDepth (gameObject, prevDepth);
		NGUITools.AdjustDepth (gameObject, -(int)distance);
		prevDepth = (int)distance;

	}

	public void SetUp( Transform ballTransform,int playerNumber)
	{
		transform.localScale = new Vector3 (.8f, .8f, .8f);
		_ballTransform = ballTransform;

		_image.spriteName =  playerNumber.ToString();

		_numberText.text =  playerNumber.ToString();

	}
}
