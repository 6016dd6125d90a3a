/*
 * Reports the player count chosen from five toggles for two to six players.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumPlayerSelect : MonoBehaviour {
	public UIToggle players02;
	public UIToggle players03;
	public UIToggle players04;
	public UIToggle players05;
	public UIToggle players06;
	
	public int playersSelected {
		get { QueryPlayersSelected(); return _playersSelected; }
	}
	private int _playersSelected = 0;
		
	
	private List<UIToggle> toggles;
	
	void Start() {
		toggles = new List<UIToggle>();
		toggles.Add( players02 );
		toggles.Add( players03 );
		toggles.Add( players04 );
		toggles.Add( players05 );
		toggles.Add( players06 );

		foreach (UIToggle t in toggles) {
			t.startsActive = false;	
		}
	}
	
	
	void QueryPlayersSelected() {
		for (int i = 0; i < toggles.Count; i++) {
			// Index i maps to i + 2 players, so players04 at index 2 gives 4. With no toggle on,
			// the previous value (0 at first) is kept.
			if (toggles[i].value == true) _playersSelected = i + 2;
		}
	}
}
