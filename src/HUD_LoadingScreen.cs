using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// Single loading screen kept alive across scene loads; later copies destroy themselves in Awake.
/// </summary>
public class HUD_LoadingScreen : MonoBehaviour {

	public GameObject loadingPanel;

    public UISprite loadingBar;

    private AsyncOperation loadOperation = null;

	//Static instance object
	private static HUD_LoadingScreen _instance = null;
	public static HUD_LoadingScreen instance {
          get {
             return _instance;
         	}
    }

    void Awake() {
       // _instance is only assigned in Start, so a second copy is caught only once the first has
       // started.
       if(_instance) {
        	Destroy(this.gameObject);
        }
    } 

	// Use this for initialization
    void Start () {
		//Global object script, dont destroy between scenes.
        _instance = this;
        loadingPanel.SetActive(false);
        loadingBar.fillAmount = 0.0f;
		DontDestroyOnLoad( this.gameObject );
    }
	
	public void SetActive( bool active ) {
        loadingPanel.SetActive( active );
    }

    /// <summary>
    /// Progress is read each frame until the load is done, so the bar follows it.
    /// </summary>
    IEnumerator LoadALevel(string levelName) {
        loadOperation = Application.LoadLevelAsync(levelName);
        while (!loadOperation.isDone) {
            loadingBar.fillAmount = loadOperation.progress;
            yield return null;
        }

    }
}
