/*
 * Keeps a static list of slid-in menus in which index 0 is the most recent one. While any listed
 * menu is still sliding, SlideIn and SlideOut do nothing. SlideOut never removes entries; a menu
 * leaves the list only through RequestRemoveFromStack, once it is no longer visible. After each
 * push or removal the launch button is shown only if the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {

	#region Menu Manager

	static List<SlideInAndOut> activeMenus = new List<SlideInAndOut>();

	public static void SlideIn(SlideInAndOut menu){
		if(IsBusy()){
			return;}
		// Menus are matched by name, so opening a menu that is already listed slides it in again
		// without adding a duplicate.
		if(!IsThere(menu)){
			activeMenus.Insert(0, menu);}

		menu.SlideIn();
		CallHackForLaunchButton();
		}

	public static void SlideOut(){
		if(IsBusy()){
			return;}

		if(activeMenus.Count > 0){
			SlideInAndOut menu = activeMenus[0];
			menu.SlideOut();}
	}

	/// <summary>
	/// Unlike SlideOut, this skips the busy check and slides every listed menu out.
	/// </summary>
	public static void SlideOutAll(){
		foreach(SlideInAndOut menu in activeMenus){
			menu.SlideOut();
		}
	}

	static bool IsThere(SlideInAndOut menu){
		bool found = false;

		foreach(SlideInAndOut alreadyInMenu in activeMenus){
			if(alreadyInMenu != null){
				if(alreadyInMenu.name == menu.name){
					found = true;}

			}else{
				Debug.LogError("No Slidy thing");
			}

		}

		return found;
	}

	static bool IsBusy(){
		for(int i =0; i < activeMenus.Count; i++){
			// A null entry here throws, whereas IsThere only logs one.
			if(activeMenus[i].isSliding){
				return true;
			}
		}
		return false;
	}

	public static void CallHackForLaunchButton(){
		if(LaunchButtonHack.Instance() != null){

			if(activeMenus.Count == 0){
				LaunchButtonHack.SetActive(true);}
			else{
				LaunchButtonHack.SetActive(false);
			}

		}
	}

	public static void RequestRemoveFromStack(SlideInAndOut menu){
		if(IsThere(menu)){
			// A menu that is still visible stays listed; for example, a removal request made while
			// it is on screen leaves the launch button hidden.
			if(menu.isVisible == false){
				for(int i =0; i < activeMenus.Count; i++) {
					if(activeMenus[i].name == menu.name){
						activeMenus.RemoveAt(i);
						break;}
				}}
		}
		CallHackForLaunchButton();
	}
	#endregion

}
