/*
 * On click, slides out every menu when _hideAll is set, otherwise just one.
 */
using UnityEngine;

public class UIButtonSlideOutMenu : MonoBehaviour
{
	[SerializeField]
	private bool _hideAll;
	
	void OnClick()
	{      
		if (_hideAll)
		{
			MenuManager.SlideOutAll();
		}
		else
		{
			MenuManager.SlideOut();
		}
	}
}
