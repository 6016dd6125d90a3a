/*
 * Exposes an array of panel objects that is filled in the inspector.
 */
using UnityEngine;

public class UI_GameRoundPanelObjects : MonoBehaviour {
	public GameObject[] panelObjects;
}
