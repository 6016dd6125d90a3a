/*
 * Each frame, sets this object's UISprite to the registered or unregistered profile icon,
 * depending on whether a user is logged in.
 */
using UnityEngine;

public class PlayerLogIn : MonoBehaviour {

	void Update () {
		if (ApplicationDataManager.instance.isUserLoggedIn) {
			this.GetComponent<UISprite>().spriteName = "profile-icon-registered-new";
		} else {
			this.GetComponent<UISprite>().spriteName = "profile-icon-unregistered-new";
		}
	}
}
