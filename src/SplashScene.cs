using UnityEngine;
using System.Collections;

public class SplashScene : MonoBehaviour {
    public UISprite loadingBar;
    public float loadTime = .3f;

    //Called once, before Start() is called
    void Awake()
    {

    }

    // Use this for initialization
    IEnumerator Start () 
    {
        // The internet check is started before the bar fills. Its result is not awaited here.
        NetworkInternetVerification.instance.VerifyInternetAvailability();
        yield return StartCoroutine("BarProgress");
    }
	
    IEnumerator BarProgress()
    {
        if (loadingBar != null)
        {
            float countTimer = 0f;
            float fillAmount = 0;

            // Fills the bar over loadTime seconds, advancing the timer by smoothed frame time.
            // With the default 0.3 s, that is about 18 frames at 60 fps.
            while (loadTime > countTimer)
            {
                // The fill is clamped to 1, though the loop exits before the timer reaches
                // loadTime.
                fillAmount = countTimer / loadTime;
                
                if(fillAmount > 1.0f)
                {
                    fillAmount = 1.0f;
                }

                yield return new WaitForSeconds(Time.deltaTime);

                loadingBar.fillAmount = fillAmount;

                countTimer += Time.smoothDeltaTime;
            }
        }

        // Unused assets are freed and garbage collected before the "Main" scene loads. With no
        // loading bar assigned, the scene is loaded at once.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        Debug.Log("boop!");
    }
}
