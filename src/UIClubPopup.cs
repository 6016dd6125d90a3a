/*
 * A club picker button whose list opens in a shared container. The static Current field marks the
 * popup that currently owns the open list, and each click rebinds the container's callbacks to the
 * popup that was clicked. Choosing a club writes the label, raises OnChanged, updates the icon and
 * closes the list. The arrow is turned 180 degrees on every open and close, so its direction
 * depends on those calls staying paired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIClubPopup : MonoBehaviour 
{
	public static UIClubPopup Current { get; private set; }

	[SerializeField] private UIClupPopupContainer _clubContainer;
	[SerializeField] private UISprite _arrowSprite;
	[SerializeField] private UILabel _valueLabel;
	[SerializeField] private UISprite _icon;

	private bool _isDisabled;
	
	private UIWidget _widget;
	private UIEventListener _popupButton;
	
	public event Action OnChanged;
	
	/// <summary>
	/// Maps a club type to a sprite name; types missing from this table leave the current icon
	/// unchanged.
	/// </summary>
	private Dictionary<string, string> _clubSpriteNames = new Dictionary<string, string>()
	{
		{"NONE", "none-selected"},
		{"Undefined", "none-selected"},
		{"Hybrid", "hybrid"},
		{"Wedge", "hybrid"},
		{"Sand Wedge", "hybrid"},
		{"Iron", "iron_btn"},
		{"Putter", "putter2"},
		{"Wood", "wood_btn"},
		{"Driver", "wood_btn"}
	};
	
	public string Value
	{
		get
		{
			return _valueLabel.text;
		}
		// Setting the value in code raises OnChanged just as a user pick does, but it also makes
		// this popup Current, whereas a pick clears Current.
		set
		{
			_valueLabel.text = value;
			Current = this;	
			if(OnChanged != null)
				OnChanged();
			SetClubIcon();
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
		        // Only alpha changes, to 0.4 when disabled and back to 1 when enabled; the guard
		        // above stops repeated sets from having any effect.
		        _widget.color = new Color(_widget.color.r, _widget.color.g, _widget.color.b, 0.4f);
		    }
		    else
		    {
		        _widget.color = new Color(_widget.color.r, _widget.color.g, _widget.color.b, 1f);
		    }
		}
	}
	
	private void Awake()
	{
		_widget = GetComponent<UIWidget>();
		
		_popupButton = GetComponent<UIEventListener>();
		_popupButton.onClick = OnPopupClick;
	}

	public void Close()
	{
		_clubContainer.gameObject.SetActive(false);
		_clubContainer.OnClubSelected = null;
	}
	
	/// <summary>
	/// The icon is resolved by going from club name to ID, from ID to type, and from type to
	/// sprite; an empty ID or type at any step leaves the icon as it was.
	/// </summary>
	private void SetClubIcon()
	{
		string clubID = Club.GetClubIDFromName(Value);
		
		if(string.IsNullOrEmpty(clubID))
			return;
		
		string clubType = Club.GetTypeFromID(clubID);
		
		if(string.IsNullOrEmpty(clubType))
			return;
		
		if(_clubSpriteNames.ContainsKey(clubType))
			_icon.spriteName = _clubSpriteNames[clubType];
	}
	
	private void OnPopupClick(GameObject go)
	{
		if (_isDisabled) return;

		// Only one club list is open at a time; the container's callbacks are rebound to this
		// popup below. A list still open is the previous popup's, so its arrow flips back.
		if(Current != null && Current != this)
		{
			if(Current._clubContainer.gameObject.activeInHierarchy)
				Current.RotateArrow();
			Current.Close();
		}
		
		// The container is toggled, so a second click on the same popup hides the list; Current is
		// claimed only when the list ends up open.
		_clubContainer.gameObject.SetActive(!_clubContainer.gameObject.activeInHierarchy);
		
		if(_clubContainer.gameObject.activeInHierarchy)
			Current = this;
		
		RotateArrow();
		
		// The callbacks are rebound on every click, including the one that closes the list, and
		// Close on the previous owner clears its selection callback first.
		_clubContainer.OnClubSelected = OnClubSelected;
		_clubContainer.OnContainerClose = OnContainerClose;
		_clubContainer.Reposition(_widget);
	}
	
	private void OnContainerClose()
	{
		RotateArrow();
	}
	
	private void OnClubSelected(string clubName)
	{
		RotateArrow();
		
		_valueLabel.text = clubName;
		
		if(OnChanged != null)
			OnChanged();
		
		SetClubIcon();
		// Close hides the container and drops the selection callback; Current is then cleared so
		// that the next click on any popup starts fresh.
		Close();
		Current = null;
	}
	
	private void RotateArrow()
	{
		_arrowSprite.transform.Rotate(Vector3.forward, 180);
	}
}
