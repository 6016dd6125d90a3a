/*
 * Slides its panel with iTween. Awake parks it off screen and starts SlideIn, which reads its
 * targets from the SlideInAndOutInfo on the same object. Each slide snaps to its start point,
 * tweens in local space for half a second and clears the sliding flag in a completion callback, so
 * calls made mid-slide are ignored.
 */
using UnityEngine;

public class SlideInAndOut : MonoBehaviour
{

	private Vector3 inPosition;
	private Vector3 outPosition;
    private bool _isSliding=false;
	private bool _isVisible;
	public bool isSliding { get { return _isSliding; } }
	public bool isVisible { get { return _isVisible; } }
	private bool isInitialized=false;
	private float transitionTime = 0.5f;
	void Awake()
	{
		if (!isInitialized) 
		{
            inPosition = gameObject.transform.localPosition;
			outPosition = new Vector3 (2048f, 0f, 0f);
			gameObject.transform.localPosition = outPosition;
			isInitialized = true;
			SlideIn ();
		}
	}

	public void SlideIn()
	{
		if (!gameObject.activeInHierarchy) {
			gameObject.SetActive(true);
		}
		// Only SlideIn reads fresh positions, replacing the ones set in Awake; SlideOut reuses the
		// last pair read here.
		if (isInitialized && !_isSliding) {
			_isSliding = true;
			SlideInAndOutInfo panelInfo = GetComponent<SlideInAndOutInfo> ();
			inPosition = panelInfo.GetSlideInPosition ();
			outPosition = panelInfo.GetSlideOutPosition ();
			gameObject.transform.localPosition = outPosition;
            iTween.MoveTo(gameObject,iTween.Hash("x",inPosition.x,"y",inPosition.y, "z",inPosition.z,"time",transitionTime ,"oncomplete","SlideInDone","islocal",true));
		}
	}

	public void SlideOut()
	{
		if (!_isSliding) {
			_isSliding = true;
			gameObject.transform.localPosition = inPosition;
            iTween.MoveTo(gameObject, iTween.Hash("x", outPosition.x, "y", outPosition.y, "z", outPosition.z, "time", transitionTime, "oncomplete", "SlideOutDone", "islocal", true));
		}
	}
	void SlideInDone()
	{
		_isSliding = false;
		_isVisible = true;
	}

	void SlideOutDone()
	{
		_isSliding = false;
		_isVisible = false;
		// The panel leaves the menu stack only after the slide-out completes and it is hidden.
		gameObject.SetActive (false);
        MenuManager.RequestRemoveFromStack(this);
	}
}
