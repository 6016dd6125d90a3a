/*
 * On click, slides out the current menu, then slides in menuToSlideIn, adding SlideInAndOut if
 * missing.
 */
using UnityEngine;

public class UIButtonSlideMenuSwap : MonoBehaviour
{
	public GameObject menuToSlideIn;
	
	void OnClick ()
	{
		MenuManager.SlideOut();

		
		if (menuToSlideIn != null)
		{
			SlideInAndOut slideInMenu = NGUITools.AddMissingComponent<SlideInAndOut>(menuToSlideIn);
			MenuManager.SlideIn(slideInMenu);
		}

	}
}
