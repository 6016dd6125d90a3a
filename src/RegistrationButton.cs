using UnityEngine;

/// <summary>
/// Shows regButton only once the user is signed in; it never hides it again after Start.
/// </summary>
public class RegistrationButton : MonoBehaviour {

	public GameObject regButton;

	// Use this for initialization
	void Start () {
		if(ApplicationDataManager.instance.isUserLoggedIn)
		{
			regButton.SetActive(true);
		}else{
			regButton.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Checks every frame so a login after Start still reveals the button.
		if(ApplicationDataManager.instance.isUserLoggedIn && !regButton.activeInHierarchy)
		{
			regButton.SetActive(true);
		}
	}
}
