/*
 * Handles a click on a popup entry: copies its label into the selection text, hides the scroll
 * view, then passes the value to UIRegistration as a country or a state.
 */
using UnityEngine;

public class UIPopupItem : MonoBehaviour 
{
	public UILabel Label;
	public GameObject Checkmark;
	public UILabel SelectionText;
	public UIButton Button;
	public GameObject ScrollView;

	public UIPopupItem()
	{
	}

	public void Start()
	{
	}

	private void OnChange()
	{
		SelectionText.text = Label.text;
		ScrollView.SetActive(false);
	}

	public void OnCountryChange()
	{
		OnChange();
		UIRegistration.Instance().CountryValueChange(SelectionText.text);
	}


	public void OnStateChange()
	{
		OnChange();
		UIRegistration.Instance().StateValueChange(SelectionText.text);
	}
}
