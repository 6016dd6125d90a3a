/*
 * Gives an NGUI button a grey, disabled look and drives a highlight sprite from press, hover and
 * select events. While grayed out, the event handlers leave buttonImage unchanged.
 */
using UnityEngine;

public class ButtonSwitchColor : MonoBehaviour {
	
	public UISprite 	buttonImage;
    private bool isGrayedOut = false;
	private UIWidget uiWidget;
	
	public void SetIsGrayedOut(bool newIsGrayedOut) {
		
		// The child named Image is looked up on the first call and reused afterwards.
		if (uiWidget == null) {
			
			Transform image = transform.FindChild("Image");
			if(image != null) {
				uiWidget = image.GetComponent<UIWidget>();	
			}
			
		}
		
		// Returning on an unchanged state avoids restarting the 0.3 second colour tween.
		if (newIsGrayedOut == isGrayedOut) return;
		
		isGrayedOut = newIsGrayedOut;
		
		if(isGrayedOut) {
			
			if(uiWidget != null) {
				
				TweenColor.Begin (uiWidget.gameObject, 0.3f, Color.grey);
					
			}
			
		} else {
			
			if(uiWidget != null) {
				
				TweenColor.Begin (uiWidget.gameObject, 0.3f, Color.white);
					
			}
			
		}
		
	}
	
	void OnPress(bool isDown)
    {
		if(isGrayedOut == false) {
			
			if(buttonImage != null) {
			
				if(isDown) {
					buttonImage.color = Color.white;
				} else {
					buttonImage.color = Color.clear;
				}
				
			}
			
		}
		
    }
	
	void OnHover(bool isOver)
    {
		if (isGrayedOut == false) {
			
			if(buttonImage != null) {
			
				if(isOver) {
					buttonImage.color = Color.white;
				} else {
					buttonImage.color = Color.clear;
				}
				
			}
			
		}
		
    }
	
	/// <summary>
	/// Select works the opposite way to press and hover: selection clears the highlight,
	/// deselection shows it.
	/// </summary>
	void OnSelect(bool selected) 
	{
		if (isGrayedOut == false) {
			
			if(buttonImage != null) {
			
				if(selected) {
					buttonImage.color = Color.clear;
				} else {
					buttonImage.color = Color.white;
				}
				
			}
			
		}
		
	}
	
}
