/*
 * Places a green target in two forms at once: a flat prefab in the world, set a distance in yards
 * ahead of the driving pin, and a UI sprite on an offline map. The sprite is placed and sized from
 * a pixel scale read off the map's "0" and "350" marker children. CreateTarget takes its size from
 * a fixed table per field, while CreateSkillsAssessmentTarget derives it from a circle diameter
 * and always uses the Easy1 prefab and sprite. The sprite object is created once and then reused.
 * RemoveTarget hides the sprite and removes the latest target, and GetPosition and CheckBall need
 * such a target to exist.
 */
using UnityEngine;


public class GreenTargetView : MonoBehaviour {
	
	private const string PrefabsFolder = "TargetGreen";
	private const string TargetGreenSpritePrefabName = "TargetGreenOfflineSprite";
	
	private const string	Easy1SpriteName 		= "Field_1_Little";
	private const string	Easy2SpriteName 		= "Field_2_Little";
	private const string	Easy3SpriteName 		= "Field_3_Little";
	private const string	Med1SpriteName 			= "Field_4_Little";
	private const string	Med2SpriteName 			= "Field_5_Little";
	private const string	Med3SpriteName 			= "Field_6_Little";
	private const string	Hard1SpriteName 		= "Field_7_Little";
	private const string	Hard2SpriteName 		= "Field_8_Little";
	private const string	Hard3SpriteName 		= "Field_9_Little";
	
	private const string	Easy1Name 					= "TargetEasy1";
	private const string	Easy2Name 					= "TargetEasy2";
	private const string	Easy3Name 					= "TargetEasy3";
	private const string	Med4Name 						= "TargetMed4";
	private const string	Med5Name 						= "TargetMed5";
	private const string	Med6Name 						= "TargetMed6";
	private const string	Hard7Name 					= "TargetHard7";
	private const string	Hard8Name 					= "TargetHard8";
	private const string	Hard9Name 					= "TargetHard9";
	
	/// <summary>
	/// Scales the skills-assessment circle on both axes; no other size is multiplied by it.
	/// </summary>
	private const float BorderThicknessCoefficient = 1.0985222f;
	
	[SerializeField]
	private Transform _offlineSprite;
	[SerializeField]
	private GameObject _drivingPin;
	
	private GameObject _greenSpriteObject;
	
	/// <summary>
	/// Holds the view of the most recently created target; each CreateGreenTarget call replaces it.
	/// </summary>
	private TargetPracticeTargetView _practiceTargetView;
	
	public void CreateSkillsAssessmentTarget(int circleDiameter, float distance, ITargetHitResultReceiver hitResultReceiver)
	{
		// The diameter is in yards, converted to metres and scaled by the border coefficient, e.g.
		// 10 becomes 10 × 0.9144 × 1.0985222 ≈ 10.05 on x and y, with z left at 1.
		Vector3 size = new Vector3(circleDiameter * 0.9144f * BorderThicknessCoefficient, circleDiameter * 0.9144f * BorderThicknessCoefficient, 1.0f);
		CreateGreenSprite(distance, GetGreenSpriteSize(size), GetSpriteNameFromType(TargetGreenField.Easy1));
		CreateGreenTarget(TargetGreenField.Easy1, distance, size, hitResultReceiver);
	}
	
	public void CreateTarget(TargetGreenField greenField, float distance, ITargetHitResultReceiver hitResultReceiver)
	{
		Vector3 size = GetPrefabScaleFromType(greenField);
		CreateGreenSprite(distance, GetGreenSpriteSize(size), GetSpriteNameFromType(greenField));
		CreateGreenTarget(greenField, distance, size, hitResultReceiver);
	}
	
	public Vector3 GetPosition()
	{
		return _practiceTargetView.transform.position;
	}
	
	private void CreateGreenSprite(float distance, Vector2 size, string spriteName)
	{
		if(_greenSpriteObject == null)
		{
			_greenSpriteObject = NGUITools.AddChild(_offlineSprite.gameObject, 
				Resources.Load(string.Format("{0}/{1}", PrefabsFolder, TargetGreenSpritePrefabName)) as GameObject);
		}
		if(_greenSpriteObject != null)
		{
			_greenSpriteObject.SetActive(true);

			_greenSpriteObject.transform.localPosition = GetGreenSpritePosition(distance);
			var greenSprite = _greenSpriteObject.GetComponent<UISprite>();
			// Sizes are truncated to whole pixels, so 100.9 px becomes 100.
			greenSprite.width = (int)size.x;
			greenSprite.height = (int)size.y;
			greenSprite.spriteName = spriteName;
		}
	}
	
	private void CreateGreenTarget(TargetGreenField greenField, float distance, Vector3 size, ITargetHitResultReceiver hitResultReceiver)
	{
		string prefabName = GetPrefabNameFromType(greenField);
		
		// A new instance is made on every call; the spawn position is overwritten just below, so
		// only the rotation, position and scale set afterwards take effect.
		GameObject targetObject = Instantiate(Resources.Load(prefabName), new Vector3(118.0f, 0.05f, 60.0f), Quaternion.identity) as GameObject;
	    if(targetObject == null)
	    {
			throw new System.Exception("Target prefab not created");
		}
		
		// Rotating 90 degrees about x lays the prefab flat; it then sits at height 0.01 on the
		// pin's x and distance yards farther along z, e.g. 100 yards puts it 91.44 units past the
		// pin.
		targetObject.transform.eulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
		targetObject.transform.position = new Vector3(_drivingPin.transform.position.x,
			0.01f, _drivingPin.transform.position.z + distance * 0.9144f);
		targetObject.transform.localScale = size;
		
		_practiceTargetView = targetObject.GetComponent<TargetPracticeTargetView>();
		_practiceTargetView.Init(hitResultReceiver);
	}
	
	/// <summary>
	/// Falls back to Easy1 for any value outside the enum and returns a Resources path such as
	/// "TargetGreen/TargetMed4"; note that Med1 maps to the Med4 name.
	/// </summary>
	private string GetPrefabNameFromType(TargetGreenField greenField)
	{
		string name = Easy1Name;
		switch(greenField)
		{
		case TargetGreenField.Easy1: name = Easy1Name; 
			break;
		case TargetGreenField.Easy2: name = Easy2Name; 
			break;
		case TargetGreenField.Easy3: name = Easy3Name; 
			break;
		case TargetGreenField.Med1: name = Med4Name; 
			break;
		case TargetGreenField.Med2: name = Med5Name; 
			break;
		case TargetGreenField.Med3: name = Med6Name; 
			break;
		case TargetGreenField.Hard1: name = Hard7Name; 
			break;
		case TargetGreenField.Hard2: name = Hard8Name; 
			break;
		case TargetGreenField.Hard3: name = Hard9Name; 
			break;
		}
		return string.Format("{0}/{1}",PrefabsFolder, name);
	}

	private string GetSpriteNameFromType(TargetGreenField greenField)
	{
		switch(greenField)
		{
			case TargetGreenField.Easy1: return Easy1SpriteName;
			case TargetGreenField.Easy2: return Easy2SpriteName;
			case TargetGreenField.Easy3: return Easy3SpriteName;
			case TargetGreenField.Med1: return Med1SpriteName;
			case TargetGreenField.Med2: return Med2SpriteName;
			case TargetGreenField.Med3: return Med3SpriteName;
			case TargetGreenField.Hard1: return Hard1SpriteName;
		    case TargetGreenField.Hard2: return Hard2SpriteName;
		    case TargetGreenField.Hard3: return Hard3SpriteName;
			default: return Easy1SpriteName;
		}
	}
	
	/// <summary>
	/// Returns metre sizes that are whole yards: Easy1 is 45.72 × 45.72, i.e. 50 × 50 yards, and
	/// Hard1 is 20 × 10 yards; unknown values give Vector3.one.
	/// </summary>
	private Vector3 GetPrefabScaleFromType(TargetGreenField greenField)
	{
		switch(greenField)
		{
			case TargetGreenField.Easy1: return new Vector3(45.72f, 45.72f, 1);
			case TargetGreenField.Easy2: return new Vector3(54.864f, 45.72f, 1);
			case TargetGreenField.Easy3: return new Vector3(64.008f, 64.008f, 1);
			case TargetGreenField.Med1:  return new Vector3(32.004f, 27.432f, 1);
			case TargetGreenField.Med2:  return new Vector3(41.148f, 32.004f, 1);
			case TargetGreenField.Med3:  return new Vector3(27.432f, 32.004f, 1);
			case TargetGreenField.Hard1: return new Vector3(18.288f, 9.144f, 1);
			case TargetGreenField.Hard2: return new Vector3(13.716f, 18.288f, 1);
			case TargetGreenField.Hard3: return new Vector3(13.716f, 9.144f, 1);
		}
		return Vector3.one;
	}
	
	/// <summary>
	/// Puts the sprite at a fixed x of -25 and distance units above the "0" marker, e.g. a marker
	/// at y -300, 2 px per unit and a distance of 150 give y 0.
	/// </summary>
	private Vector3 GetGreenSpritePosition(float distance)
	{
		var boundsZeroSprite = _offlineSprite.FindChild("0");
		return new Vector3(-25.0f, boundsZeroSprite.localPosition.y + distance * GetPixelsPerUnit());
	}
	
	private Vector2 GetGreenSpriteSize(Vector3 size)
	{
		// Sizes are in metres and the scale is per yard.
		var pixelsPerMetre = GetPixelsPerUnit() / 0.9144f;
		// With 2 px per yard, Easy1's 45.72 m becomes 45.72 × 2 / 0.9144 = 100 px.
		return new Vector2(size.x * pixelsPerMetre, size.y * pixelsPerMetre);
	}

	/// <summary>
	/// Reads the map scale from two marker children named "0" and "350", which must exist; markers
	/// 700 px apart give 2 px per unit.
	/// </summary>
	private float GetPixelsPerUnit()
	{
		var boundsZeroSprite = _offlineSprite.FindChild("0");
		var bounds350Sprite = _offlineSprite.FindChild("350");
		var distanceInPx = bounds350Sprite.localPosition.y - boundsZeroSprite.localPosition.y;
		return distanceInPx / 350.0f;
	}
 
	/// <summary>
	/// The null checks let this run before any target or sprite exists.
	/// </summary>
	public void RemoveTarget()
	{
		if(_practiceTargetView != null)
		{
			_practiceTargetView.Remove();
		}
		if(_greenSpriteObject != null)
		{
			_greenSpriteObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Requires a target from CreateTarget or CreateSkillsAssessmentTarget; before that the field
	/// is null.
	/// </summary>
	public void CheckBall()
	{
		_practiceTargetView.CheckBall();
	}
}
