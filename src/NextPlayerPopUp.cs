/*
 * Shows a popup with round and player text. It can fade in over fadeTime seconds or appear at
 * once, and it fades out before its panel is turned off. Awake stores each new instance in a
 * static field, so the last one to wake is the one other code reaches.
 */
using UnityEngine;
using System.Collections;

public class NextPlayerPopUp : MonoBehaviour
{
    public UILabel roundLabel;
    public UILabel playerLabel;
    
    public UIPanel toggleObject; 
	
	private static NextPlayerPopUp _instance;

	private float fadeTime = 0.5f;
	public static NextPlayerPopUp instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	public void SetPlayerFade(string round, string name)
    {
        roundLabel.text = round;
        playerLabel.text = name;
		
		// Animation
		toggleObject.alpha = 0;
		toggleObject.gameObject.SetActive(true);
		
		// A coroutine can only start while this object is active in the hierarchy. Otherwise the
		// panel is left on at alpha 0.
		if(gameObject.activeInHierarchy)
		{
	        StartCoroutine(fadeIn());
		}
    }
	
	public void SetPlayer(string round, string name)
    {
        roundLabel.text = round;
        playerLabel.text = name;
		toggleObject.alpha = 1;
		toggleObject.gameObject.SetActive(true);
    }
	
	public void TurnOffPopUp()
	{
		StartCoroutine(fadeOut());
	}
	
	#region animation
	
	IEnumerator fadeOut()
	{
        float startAlpha = toggleObject.alpha;
        float t = 0.0f;
        while (t < 1.0f)
        {
		    float newAlpha = Mathf.Lerp(startAlpha, 0.0f, t);
		    toggleObject.alpha = newAlpha;
		    yield return 0;
		    // t reaches 1 after about fadeTime seconds. With 0.5 seconds at 60 frames per second,
		    // that is about 30 frames.
		    t += Time.deltaTime * (1.0f / fadeTime);
        }

        toggleObject.gameObject.SetActive(false);
	}
	
	IEnumerator fadeIn()
	{
        float startAlpha = toggleObject.alpha;
        float t = 0.0f;
        while (t < 1.0f)
        {
		    float newAlpha = Mathf.Lerp(startAlpha, 1.0f, t);
		    toggleObject.alpha = newAlpha;
		    yield return 0;
		    t += Time.deltaTime * (1 / fadeTime);
        }
	}
	
	#endregion
}
