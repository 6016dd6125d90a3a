/*
 * Lays out the popup as a scrolling list dropped below its parent. SetItems replaces all rows with
 * one row per data entry, anchors each across 95% of the container width, flags the table or grid
 * to reposition and resets the scroll view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICustomPopupListStandardContainer : UICustomPopupListContainer
{
    [SerializeField] private UIWidgetContainer _container;
    [SerializeField] private UIScrollView _scrollView;

    public override void ResizeContainer(int width, int height)
    {
        Widget.width = width;
        Widget.height = height;
    }

    public override void RepositionContainer(UIWidget parentWidget)
    {
        // Moves the container down by half the parent's height: a parent height of 40 gives y -20,
        // and x stays on the parent.
        Widget.transform.localPosition = new Vector3(0, -parentWidget.height * 0.5f);
    }

    public override void SetItems(List<UICustomPopupItemData> itemsData, 
                                  UICustomPopupItemBase itemPrefab, Action<UICustomPopupItemBase> onItemClicked)
    {
        ClearItems();
        for (int i = 0; i < itemsData.Count; ++i)
        {
            // Each prefab copy is parented under the layout container and given its data and the
            // shared click callback.
            UICustomPopupItemBase itemInstance = NGUITools.AddChild(_container.gameObject, itemPrefab.gameObject).GetComponent<UICustomPopupItemBase>();
            itemInstance.SetItemData(itemsData[i]);
            itemInstance.SetClickItemAction(onItemClicked);

            itemInstance.Widget.leftAnchor.target = Widget.transform;
            itemInstance.Widget.rightAnchor.target = Widget.transform;

            itemInstance.Widget.leftAnchor.absolute = 0;
            itemInstance.Widget.leftAnchor.relative = 0f;
            itemInstance.Widget.rightAnchor.absolute = 0;
            itemInstance.Widget.rightAnchor.relative = 0.95f;

            _items.Add(itemInstance);
        }

        // The flag makes NGUI's table or grid lay out the new children on its next update; other
        // container types are left alone.
        if (_container is UITable)
        {
            (_container as UITable).repositionNow = true;
        }
        else if (_container is UIGrid)
        {
            (_container as UIGrid).repositionNow = true;
        }

        _scrollView.ResetPosition();
    }

    private void ClearItems()
    {
        foreach (UICustomPopupItemBase item in _items)
        {
            Destroy(item.gameObject);
        }

        _items.Clear();
    }

}
