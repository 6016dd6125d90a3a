/*
 * The list panel for the club popup. A click on the background fires the close callback and hides
 * the panel; a click on an item passes the item's label text to the selection callback and hides
 * the panel.
 */
using UnityEngine;
using System;

public class UIClupPopupContainer : MonoBehaviour 
{
	[SerializeField] private UIWidget _popupWidget;
	[SerializeField] private UISprite _arrowSprite;
	[SerializeField] private UIEventListener _bgButton;
	
	public Action<string> OnClubSelected;
	public Action OnContainerClose;
	
	private void Awake()
	{
		_bgButton.onClick = OnBgClick;
	}

	void OnBgClick(GameObject go)
	{
		if(OnContainerClose != null)
			OnContainerClose();
		
		gameObject.SetActive(false);
	}
	
	public void OnClubItemClick(UILabel itemLabel)
	{
		if(OnClubSelected != null)
		{
			OnClubSelected(itemLabel.text);
			// The callback fires once per binding; a second item click before the popup rebinds it
			// only hides the panel.
			OnClubSelected = null;
		}
		
		gameObject.SetActive(false);
	}
	
	public void Reposition(UIWidget parentWidget)
	{
		// The panel is re-parented to the parent of the popup's widget and placed at that parent's
		// origin, not at the popup's own position.
		transform.parent = parentWidget.transform.parent;
		transform.localPosition = Vector3.zero;
	}
}
