/*
 * Shows a single slider item beside its parent, with a pointer arrow. The item is created on the
 * first SetItems and reused afterwards, taking only the first data entry. Later value changes swap
 * in new data, and enabling the container refreshes the display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICustomPopupSliderContainer : UICustomPopupListContainer
{
    [SerializeField] private UISprite _arrowSprite;
    [SerializeField] private UIWidget _container;

    private void OnEnable()
    {
        // Redraws the existing item from its data each time the container becomes active.
        if (_items.Count > 0)
        {
            _items[0].UpdateItem();
        }
    }

    public override void ResizeContainer(int width, int height)
    {

    }

    public override void RepositionContainer(UIWidget parentWidget)
    {
        Widget.transform.localPosition = new Vector3(parentWidget.width * 0.5f + _arrowSprite.width * 0.8f, 0);
        _arrowSprite.transform.localPosition = new Vector3(parentWidget.width * 0.5f + _arrowSprite.width * 0.8f, 0);
    }

    public override void SetItems(List<UICustomPopupItemData> itemsData, 
                                  UICustomPopupItemBase itemPrefab, Action<UICustomPopupItemBase> onItemClicked)
    {
        if (_items.Count == 0)
        {
            UICustomPopupItemBase itemInstance = NGUITools.AddChild(_container.gameObject, itemPrefab.gameObject).GetComponent<UICustomPopupItemBase>();
            _items.Add(itemInstance);
        }

        // itemsData must hold at least one entry, because index 0 is read with no check.
        _items[0].SetItemData(itemsData[0]);
        _items[0].SetClickItemAction(onItemClicked);

        // Anchored with zero offsets so the item fills the container widget, which leaves
        // ResizeContainer nothing to do.
        _items[0].Widget.SetAnchor(Widget.gameObject, 0, 0, 0, 0);

    }

    public override void OnPopupValueChanged(UICustomPopupItemData itemData)
    {
        if (_items.Count > 0)
        {
            _items[0].SetItemData(itemData);
        }
    }
}
