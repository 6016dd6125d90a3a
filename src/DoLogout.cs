/*
 * Finds the tracked "Login" object and calls DoLogOut on its LoginManager.
 */
using UnityEngine;

public class DoLogout : MonoBehaviour {

	public void DoLogoutNow() {
		LoginManager loginManager = CManagerTrackedGameObjects.instance.FindGameObject("Login").GetComponent<LoginManager>();
		loginManager.DoLogOut();
	}
}
