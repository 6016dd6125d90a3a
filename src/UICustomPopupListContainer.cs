/*
 * Base for the popup's dropdown panel: it holds the item components that subclasses spawn, and a
 * click on the optional background listener raises OnContainerClose. The resize, reposition, item
 * setup and value-change hooks do nothing here, and each container type overrides the ones it
 * needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UICustomPopupListContainer : MonoBehaviour 
{
    [SerializeField] private UIEventListener _bgButton;
    [SerializeField] private UIWidget _widget;

    protected readonly List<UICustomPopupItemBase> _items = new List<UICustomPopupItemBase>();
    public Action OnContainerClose;

    protected virtual void Start()
    {
        if (_bgButton != null)
        {
            // Wired in Start, so a subclass that overrides Start must call the base to keep
            // background clicks closing the popup.
            _bgButton.onClick = OnBGButtonClick;
        }
    }

    private void OnBGButtonClick(GameObject go)
    {
        if (OnContainerClose != null)
        {
            OnContainerClose();
        }
    }

    protected UIWidget Widget
    {
        get
        {
            return _widget;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made through it show up in the container.
    /// </summary>
    public IList<UICustomPopupItemBase> Items
    {
        get
        {
            return _items;
        }
    }

    public virtual void ResizeContainer(int width, int height)
    {
    }

    public virtual void RepositionContainer(UIWidget parentWidget)
    {
    }

    public virtual void SetItems(List<UICustomPopupItemData> itemsData, UICustomPopupItemBase itemPrefab, Action<UICustomPopupItemBase> onItemClicked)
    {
    }

    public virtual void OnPopupValueChanged(UICustomPopupItemData itemData)
    {
    }
}
