/*
 * Connects a Toggle's left and right callbacks so that each choice stores the player's handedness
 * in ApplicationDataManager. The write is skipped when that manager has no instance.
 */
using UnityEngine;

public class HandnessToggle : MonoBehaviour {

	public Toggle handToggle;

	/// <summary>
	/// These are plain assignments, so each time the object is enabled they replace any delegates
	/// set earlier.
	/// </summary>
	void OnEnable(){
		handToggle.onToggleLeftDelegate = OnToggleLeft;
		handToggle.onToggleRightDelegate = OnToggleRight;
	}

	void OnToggleLeft(){
		if (VerifyDataManagerNotNull()) {
			ApplicationDataManager.instance.SetPlayerHandednessIsLefty(true, true);
		}
	}

	void OnToggleRight(){
		if (VerifyDataManagerNotNull()) {
			ApplicationDataManager.instance.SetPlayerHandednessIsLefty(false, true);
		}
	}

	private bool VerifyDataManagerNotNull(){
		bool isDataManagerNotNull = false;
		if (ApplicationDataManager.instance != null) {
			isDataManagerNotNull = true;
		} else {
			isDataManagerNotNull = false;
		}

		return isDataManagerNotNull;
	}
}
