/*
 * A generic dropdown that Awake builds from prefabs. It creates a current-value row, which is not
 * interactable, and a hidden list container, both as children of this widget. A click toggles the
 * container, and the static Current field points at the open list, so opening one list closes any
 * other. Picking a row copies its data into the current-value row, raises OnChanged and closes the
 * list. Start anchors the current-value row to fill this widget and sizes the container to this
 * widget's width and a fixed height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIEventListener))]
[RequireComponent(typeof(UIWidget))]
public class UICustomPopupList : MonoBehaviour
{
	public static UICustomPopupList Current { get; private set; }
	
	private const int HeightOfContainer = 300;
	
	[SerializeField] private UICustomPopupItemBase _currentItemPrefab;
	[SerializeField] private UICustomPopupListContainer _popupListContainerPrefab;
	[SerializeField] private UICustomPopupItemBase _popupItemPrefab;
	[SerializeField] private UISprite _arrowSprite;
	
	private UIEventListener _popupButton;
	private UIWidget _widget;
	
	private UICustomPopupItemBase _currentItem;
	private UICustomPopupListContainer _currentContainer;
	private bool _isDisabled;
	
	public event Action OnChanged;
	
	/// <summary>
	/// Delegates to the container, which exists only after Awake has run.
	/// </summary>
	public IList<UICustomPopupItemBase> Items
	{
		get
		{
			return _currentContainer.Items;
		}
	}
	
	/// <summary>
	/// Returns null only when the current-value row has not been created yet.
	/// </summary>
	public UICustomPopupItemData Value
	{
		get
		{
			if (_currentItem != null)
			{
				return _currentItem.ItemData;
			}
			
			return null;
		}
		set
		{
			// A null value is ignored; otherwise the row, the container and OnChanged listeners
			// all see the new data.
			if (_currentItem != null && value != null)
			{
				_currentItem.SetItemData(value);
				// Current is set only for the duration of the change notifications, then set back,
				// so a list that is open stays Current.
				var previous = Current;
				Current = this;
				_currentContainer.OnPopupValueChanged(value);
				
				if(OnChanged != null)
					OnChanged();
				Current = previous;
			}
		}
	}
	
	public bool disabled 
	{
		get { return _isDisabled; }
		set {
		    if (value == _isDisabled) return;
			_isDisabled = value;
		    if (value)
		    {
		        // Multiplying by 0.4 and then by 2.5 gives back the starting colour, for example
		        // an alpha of 1 goes to 0.4 and back to 1; because the guard skips repeated sets,
		        // the two multiplications stay paired.
		        _widget.color *= 0.4f;
		    }
		    else
		    {
		        _widget.color *= 2.5f;
		    }
		}
	}
	
	private void Awake()
	{
		_popupButton = GetComponent<UIEventListener>();
		_widget = GetComponent<UIWidget>();
		
		_currentItem = NGUITools.AddChild(_widget.gameObject, _currentItemPrefab.gameObject).GetComponent<UICustomPopupItemBase>();
		// The row starts with placeholder data until a value or selection replaces it.
		_currentItem.SetItemData(new UICustomPopupListItemData("Custom Item"));
		_currentItem.Interactable = false;
		_currentContainer = NGUITools.AddChild(_widget.gameObject, _popupListContainerPrefab.gameObject).GetComponent<UICustomPopupListContainer>();
		_currentContainer.OnContainerClose = OnContainerClose;
		_currentContainer.gameObject.SetActive(false);
	}
	
	private void OnEnable()
	{
		// The click handler is bound only while enabled and is cleared in OnDisable, so a disabled
		// list ignores button events.
		_popupButton.onClick = OnPopupClick;
	}
	
	private void Start()
	{
		ExpandWidgetToParent(_currentItem.Widget);
	    ResizeAndRepositionContainer();
	}
	
	private void OnDisable()
	{
		_popupButton.onClick = null;
	}
	
	public void SetItems(List<UICustomPopupItemData> itemsData)
	{
		_currentContainer.SetItems(itemsData, _popupItemPrefab, OnItemClicked);
	}
	
	public void Close()
	{
		Current = null;
		RotateArrow();
		_currentContainer.gameObject.SetActive(false);
	}
	
	private void Open()
	{
		Current = this;
		RotateArrow();
		_currentContainer.gameObject.SetActive(true);
	}
	
	private void ExpandWidgetToParent(UIWidget widget)
	{
		widget.SetAnchor(_widget.gameObject, 0, 0, 0, 0);
	}
	
	private void ResizeAndRepositionContainer()
	{
		// The container takes this widget's current width and the 300-unit height, so the list
		// matches the button's width as it is at Start.
		_currentContainer.ResizeContainer(_widget.width, HeightOfContainer);
		_currentContainer.RepositionContainer(_widget);
	}

    private void OnContainerClose()
    {
        Close();
    }
	
	private void OnItemClicked(UICustomPopupItemBase uiCustomPopupListItem)
	{
		_currentItem.SetItemData(uiCustomPopupListItem.ItemData);
		
		if(OnChanged != null)
			OnChanged();
		
		Close();
	}
	
	private void OnPopupClick(GameObject go)
	{
		if (_isDisabled) return;

		// Only the list of another popup is closed here; this list's own state then decides
		// whether it opens or closes.
		if(Current != null && Current != this)
			Current.Close();
		
		if(_currentContainer.gameObject.activeInHierarchy)
		{
			// Close and Open each turn the arrow, so its direction follows the open state only
			// while those two calls alternate.
			Close();
		}
		else
		{
			Open();
		}
	}
	
	private void RotateArrow()
	{
		_arrowSprite.transform.Rotate(Vector3.forward, 180);
	}
}
