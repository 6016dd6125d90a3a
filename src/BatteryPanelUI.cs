/*
 * Holds inspector-assigned NGUI sprites, labels and a progress bar for a battery panel; Start only
 * logs a message, and nothing here updates these widgets.
 */
using UnityEngine;

[System.Serializable]
public class BatteryPanelUI : MonoBehaviour
{
	public GameObject Root;
	public UISprite ForegroundRed;
	public UISprite ForegroundGreen;
	public UISprite BackgroundRed;
	public UISprite BackgroundGreen;
	public UILabel Percentage;
	
	public UILabel DeviceLabel;
	public UIProgressBar ChargeLevel;
	public UISprite ChargePlugin;
	public UISprite WhiteFly;
	public UISprite GrayFly;
	
	void Start()
	{
		Debug.Log ("Show Battery Panel UI");
	}
}
