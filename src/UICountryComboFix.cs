using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fields are only held for the inspector; this component has no behaviour.
/// </summary>
public class UICountryComboFix : MonoBehaviour
{
	public GameObject listGridRoot;
	public GameObject CountryListItemPrefab;
	public UIPanel ScrollViewPanel;
	public UIScrollView ScrollView;
	public UIPopupList PopupList;
	
	List<string> CountryList;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
