/*
 * Shows a player-numbered marker on a world-space canvas that faces away from the main camera,
 * hides beyond a maximum distance and grows with distance between two view limits. Start caches
 * the marker transform, its starting scale and the camera transform, which Update reads every
 * frame. SetUp chooses the sprite and number for a player.
 */
using UnityEngine;
using UnityEngine.UI;
public class BallMarker : MonoBehaviour 
{
	[SerializeField]
	private Image 		    _image;

	[SerializeField]
	private Text 		    _numberText;

	[SerializeField]
	private Sprite[] 	    _colorSprites;

	[SerializeField]
	private float 			_minScaleMultiplier = .1f;

	[SerializeField]
	private float 			_maxScaleMultiplier = 10;

	[SerializeField]
	private float 			_minViewDistance = 5.0f;

	[SerializeField]
	private float 			_maxViewDistance = 30.0f;

	Transform				_cachedTrans;
	Transform 				_mainCameraTransform;
	Vector3 				_localScale;

    //------------------------------------

    void Awake()
    {
		// Assumes a Canvas sits on the same object, so that it renders and raycasts through the
		// main camera.
		Canvas canvas= GetComponent<Canvas>(); 
		canvas.worldCamera = Camera.main; 
    }

    void  Start()
	{
		_cachedTrans = transform;
		// Every later scale is this starting scale times a multiplier, so repeated scaling never
		// compounds.
		_localScale = _cachedTrans.localScale;
		_mainCameraTransform = Camera.main.transform;
	}
		

	void Update ()
	{
		float distance = Vector3.Distance( _cachedTrans.position, _mainCameraTransform.position);

		if(distance > _maxViewDistance)
		{
			_image.gameObject.SetActive(false);
			return;
		}
		else
		{
			_image.gameObject.SetActive(true);
		}



		// Below the minimum view distance the scale is left at its last value.
		if (distance <= _maxViewDistance && distance >= _minViewDistance)
		{
			float newScale = GetScale(distance);
		
			_cachedTrans.localScale = _localScale * newScale ;
		}

		// Places a point 2 units past the marker along the camera-to-marker direction, so LookAt
		// turns the marker's forward away from the camera.
		Vector3 newPos = _cachedTrans.position + (_cachedTrans.position - _mainCameraTransform.position).normalized * 2;
	
		transform.LookAt(new Vector3(newPos.x, newPos.y, newPos.z));

	}

	/// <summary>
	/// Maps distance linearly from the view range onto the scale multipliers: with defaults 5–30
	/// and 0.1–10, a distance of 17.5 gives 9.9 × 12.5 / 25 + 0.1 = 5.05.
	/// </summary>
	float GetScale(float distance)
	{

		float diff = _maxScaleMultiplier - _minScaleMultiplier;

		float newScale = diff * (distance - _minViewDistance) / (_maxViewDistance - _minViewDistance);

		return _minScaleMultiplier + newScale;
	}


	public void SetUp(int playerNumber)
	{
		_image.sprite = GetColorSprite(playerNumber);

		_numberText.text = playerNumber.ToString();

	}

	Sprite GetColorSprite(int playerNumber)
	{
		// Player numbers are 1-based, so player 1 uses sprite 0.
		return _colorSprites[playerNumber - 1];
	}
}
