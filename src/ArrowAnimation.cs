/*
 * Positions and fades in a direction arrow, a ball arrow and a label on the left or right
 * according to the sign of a value. AnimateArrow stops any running fade, hides the arrow, and
 * hands off to Left or Right. Those move each object to its inspector-set side position and start
 * the fade coroutine. With centering enabled, a value inside the given band puts the label at x 0
 * and deactivates the arrow instead. The arrow sprite is looked up again through
 * HaveCachedArrowSprite on each use, and the fade keeps its progress in countTimer and
 * animationTime.
 */
using UnityEngine;
using System.Collections;

public class ArrowAnimation : MonoBehaviour {
	
	public GameObject label;
	public GameObject ballArrow;
	public GameObject arrow;
	
	public float arrowLeftXPos;
	public float arrowRightXPos;
	
	
	public float ballArrowLeftXPos;
	public float ballArrowRightXPos;
	
	
	public float labelLeftXPos;
	public float labelRightXPos;
	
	/// <summary>
	/// Progress of the current fade; the coroutine resets it to 0 and loops until it reaches 1.
	/// </summary>
	private float countTimer = 0;
	
	
	public bool invertArrow = true;
	/// <summary>
	/// The coroutine overwrites this 0.5 with 0.1 before its loop, so the starting value never
	/// reaches the fade.
	/// </summary>
	private float animationTime = 0.5f;
	
	
	//Caches
	private UISprite _arrowSprite;
	private UISprite _ballArrowSprite;
	
	
	// Use this for initialization
	void Start () {
		
		if (HaveCachedBallArrowSprite())
			_ballArrowSprite.alpha = 0f;
		
		if (HaveCachedArrowSprite()) {
			_arrowSprite = arrow.GetComponent<UISprite>();
			_arrowSprite.alpha = 0f;
		}
		
		
	}
	
	
	/// <summary>
	/// Fetches the arrow's UISprite on every call and stores it in _arrowSprite. Returns false when
	/// arrow is unassigned or has no UISprite, so callers touch alpha only when the sprite exists.
	/// </summary>
	private bool HaveCachedArrowSprite() {
		
		if (arrow == null)
			return false;
		
		_arrowSprite = arrow.GetComponent<UISprite>();
		
		if (_arrowSprite != null)
			return true;
		
		return false;
	}
		
	
	private bool HaveCachedBallArrowSprite() {
	
		if (ballArrow == null)
			return false;
		
		_ballArrowSprite = ballArrow.GetComponent<UISprite>();
		
		if (_ballArrowSprite != null)
			return true;
		
		return false;
	}
	
	public void Init() {
		
		if (HaveCachedBallArrowSprite())
			_ballArrowSprite.alpha = 0f;
		
	}
	
	
	public void AnimateArrow(float value) {
		
		AnimateArrow(value, 0f, false);
		
	}
	
	public void AnimateArrow(float value, float centerVal, bool canCenter) {
		
		// A fade still running from an earlier call is stopped; the new one replaces it.
		StopAllCoroutines();

		if (HaveCachedArrowSprite())
			_arrowSprite.alpha = 0f;
		
		// A value of exactly 0 matches neither branch, so the arrow stays at alpha 0 and no object
		// moves.
		if (value < 0f) {
			Left(value, centerVal, canCenter);
		}
		
		if (value > 0f) {
			Right(value, centerVal, canCenter);
		}
		
	}
	
	private void Right(float currentDataAmount, float centeredValue, bool canCenter) {
		// The ball arrow moves to the right side even when centering applies; its 180 degree turn
		// about z points it right, and Left resets the rotation to zero.
		if (ballArrow != null) {
			ballArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
			ballArrow.transform.localPosition = new Vector3(ballArrowRightXPos, ballArrow.transform.localPosition.y, ballArrow.transform.localPosition.z);
		}
		
		if (canCenter) {
			// Centering applies only when the value lies strictly inside plus or minus the
			// absolute centeredValue. With centeredValue 5, a value of 3 centers the label and
			// hides the arrow, while 5 takes the side branch.
			if (currentDataAmount > - Mathf.Abs(centeredValue) && currentDataAmount < Mathf.Abs(centeredValue)) {
				//This number should be zero. this is the middle
				label.transform.localPosition = new Vector3(0, label.transform.localPosition.y, label.transform.localPosition.z);
				
				if (arrow != null) {
					arrow.gameObject.SetActive( false );
				}
			}
			else {
				if (arrow != null) {
					arrow.gameObject.SetActive( true );	
					// A 180 degree turn about y mirrors the arrow to point right; Left uses zero
					// rotation.
					arrow.transform.localEulerAngles = new Vector3(0, 180, 0);
					arrow.transform.localPosition = new Vector3(arrowRightXPos, arrow.transform.localPosition.y, 0);
					
					StartCoroutine(AnimateArrow(true));
				}
				
				if (label != null) {
					label.transform.localPosition = new Vector3(labelRightXPos, label.transform.localPosition.y, label.transform.localPosition.z);
				}
				
			}
		}
		else {
			if (arrow != null) {
				arrow.gameObject.SetActive( true );	
				arrow.transform.localEulerAngles = new Vector3(0, 180, 0);
				arrow.transform.localPosition = new Vector3(arrowRightXPos, arrow.transform.localPosition.y, 0);
				StartCoroutine(AnimateArrow(true));
			}
			
			if (label != null) {
				label.transform.localPosition = new Vector3(labelRightXPos, label.transform.localPosition.y, label.transform.localPosition.z);
			}
			
		}
	}
	
	private void Left(float currentDataAmount, float centeredValue, bool canCenter) {
		
		if (ballArrow != null) {
			ballArrow.transform.localEulerAngles = Vector3.zero;
			ballArrow.transform.localPosition = new Vector3(ballArrowLeftXPos, ballArrow.transform.localPosition.y, ballArrow.transform.localPosition.z);
		}
		
		if (canCenter) {
			if (currentDataAmount > - Mathf.Abs(centeredValue) && currentDataAmount < Mathf.Abs(centeredValue)) {
				//This number should be zero. this is the middle
				label.transform.localPosition = new Vector3(0, label.transform.localPosition.y, label.transform.localPosition.z);
				
				if (arrow != null) {
					arrow.gameObject.SetActive(false);	
				}
			}
			else {
				if (arrow != null) {
					arrow.gameObject.SetActive(true);
					
					if (invertArrow)
						arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
					else
						arrow.transform.localEulerAngles = Vector3.zero;
					
					arrow.transform.localPosition = new Vector3(arrowLeftXPos, arrow.transform.localPosition.y, 0);
					
					StartCoroutine(AnimateArrow(false));
				}
				
				if (label != null) {
					label.transform.localPosition = new Vector3(labelLeftXPos, label.transform.localPosition.y, label.transform.localPosition.z);
				}
				
			}
		}
		else {
			if (arrow != null) {
				arrow.gameObject.SetActive(true);
				
				if (invertArrow)
					arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
				else
					arrow.transform.localEulerAngles = Vector3.zero;
				
				arrow.transform.localPosition = new Vector3(arrowLeftXPos, arrow.transform.localPosition.y, 0);
				StartCoroutine(AnimateArrow(false));
			}
			
			if (label != null) {
				label.transform.localPosition = new Vector3(labelLeftXPos, label.transform.localPosition.y, label.transform.localPosition.z);
			}
		}
	}
	
	
	
	
	/// <summary>
	/// countTimer grows by smoothDeltaTime * 0.1, so the loop runs for about 10 seconds. Alpha
	/// grows by smoothDeltaTime per frame and reaches 1 after about one second. A new
	/// AnimateArrow call stops the fade of an earlier one.
	/// </summary>
	IEnumerator AnimateArrow(bool right) {
		
		
		
		if (arrow != null) {
			
			
			animationTime = 0.1f;
			// Resetting countTimer lets each new fade run its full length after StopAllCoroutines
			// ended the previous one.
			countTimer= 0f;
			
			
			while (countTimer < 1f) {
				
				
				if (HaveCachedArrowSprite())
					_arrowSprite.alpha += Time.smoothDeltaTime;
				
				countTimer += Time.smoothDeltaTime * animationTime;
				
				yield return null;
				
				
			}
			
		}
	}
	
}
