using UnityEngine;

/// <summary>
/// Vertical bar whose Y scale is the value's distance above the minimum divided by the range width.
/// </summary>
public class UI_BarGraph : MonoBehaviour {
	float maxValue;
	float minValue;
	float deltaValue;
	float currentValue;
	
	UISprite spriteComponent;
	
	public float maxBarValue{
		get{ return maxValue;}
	}
	public float minBarValue{
		get{ return minValue;}
	}	
	public float currentBarValue{
		get{ return currentValue;}
	}
		
	void Start () {
		spriteComponent = gameObject.GetComponent<UISprite>();
	}
	
	public void SetUp (float minValue, float maxValue, float startValue) {
		this.maxValue = maxValue;
		this.minValue = minValue;
		deltaValue = maxValue - minValue;
		currentValue = startValue;
		// Start value is clamped into range, but later UpdateData values are not.
		currentValue = Mathf.Clamp(currentValue, minValue, maxValue);
		
		UpdateData( currentValue );
	}
	
	//called by a dataRecorder object or other gameobject to notify the bar to change what the need is without animation
	public void UpdateData ( float currentValue ) {
		this.currentValue = currentValue;
		// The value's place between minimum and maximum; a zero-width range divides by zero.
		float displayValue = (currentValue - minValue)/deltaValue;
		
		// Fetches the sprite lazily so UpdateData works if called before Start.
		if (spriteComponent == null) {
			Start();
		}
		spriteComponent.transform.localScale = new Vector3(1, displayValue, 1);
	}
	
	public void Reset(){
		// Stores the minimum but leaves the bar's scale until the next UpdateData.
		currentValue = minValue;
	}
	
	void Update () {
	}
}
