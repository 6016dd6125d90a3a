/*
 * Copies the popup list's chosen value into a label after removing carriage returns.
 */
using UnityEngine;

public class UIComboSelectionChange : MonoBehaviour 
{

	public UIPopupList List;
	public UILabel SelectionText;

	public void OnValueChange()
	{
		SelectionText.text = List.value.Replace("\r", string.Empty);
	}
}
