using UnityEngine;

public class DB_LoadingScreen : MonoBehaviour {

	public UISprite		loadingBar;
	private float 		animSpeedSeconds = 3; 
	public UILabel 		messagelabel;

	private CKitchenTimer	minDisplayTimer;
	private bool			isDismissRequested;

	void Awake()
	{
		// The timer matches one fill sweep, so the screen stays up at least 3 seconds each time it is displayed.
		minDisplayTimer = new CKitchenTimer(animSpeedSeconds); 
	}

	public void DisplayLoadingScreen()
	{
		gameObject.SetActive(true);
		isDismissRequested = false;
		minDisplayTimer.Reset();
	}

	public void DismissLoadingScreen()
	{
		isDismissRequested = true;
	}

	// Update is called once per frame
	void Update () {

		minDisplayTimer.UpdateDeltaTime();
		
		// we dissapear if we have been given the request to do so and we have been there long enough
		if (minDisplayTimer.isDone && isDismissRequested)
		{
			gameObject.SetActive(false);
		}

		// The fill climbs, flips invert once full, drains, then flips back at empty.
		if (!loadingBar.invert)
		{
			if (loadingBar.fillAmount >= 1.0)
			{
				loadingBar.invert = !loadingBar.invert;
			}
			// At 60 fps each frame adds 1/180 of the bar.
			loadingBar.fillAmount += 1 * (Time.deltaTime / animSpeedSeconds);
		} 
		else 
		{
			if (loadingBar.fillAmount <= 0.0)
			{
				loadingBar.invert = !loadingBar.invert;
			}
			loadingBar.fillAmount -= 1 * (Time.deltaTime / animSpeedSeconds);
		}
	}

}
