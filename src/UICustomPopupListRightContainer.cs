/*
 * Lays out the popup as a scrolling column to the right of its parent, with a pointer arrow
 * between them. SetItems destroys the old rows, spawns one row per data entry under the table or
 * grid, and anchors each row to the container width. It then asks the layout to re-sort and the
 * scroll view to return to its start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICustomPopupListRightContainer : UICustomPopupListContainer
{
    [SerializeField] private UISprite _arrowSprite;
    [SerializeField] private UIWidgetContainer _container;
    [SerializeField] private UIScrollView _scrollView;

    public override void ResizeContainer(int width, int height)
    {
        Widget.width = width;
        Widget.height = height;
    }

    public override void RepositionContainer(UIWidget parentWidget)
    {
        // The container and the arrow share the same x: a parent width of 200 and an arrow width
        // of 20 give 100 + 16 = 116.
        Widget.transform.localPosition = new Vector3(parentWidget.width * 0.5f + _arrowSprite.width * 0.8f, 0);
        _arrowSprite.transform.localPosition = new Vector3(parentWidget.width * 0.5f + _arrowSprite.width * 0.8f, 0);
    }

    public override void SetItems(List<UICustomPopupItemData> itemsData, 
                                  UICustomPopupItemBase itemPrefab, Action<UICustomPopupItemBase> onItemClicked)
    {
        // Old rows are removed first so that repeated calls do not stack entries.
        ClearItems();
        for (int i = 0; i < itemsData.Count; ++i)
        {
            UICustomPopupItemBase itemInstance = NGUITools.AddChild(_container.gameObject, itemPrefab.gameObject).GetComponent<UICustomPopupItemBase>();
            itemInstance.SetItemData(itemsData[i]);
            itemInstance.SetClickItemAction(onItemClicked);

            itemInstance.Widget.leftAnchor.target = Widget.transform;
            itemInstance.Widget.rightAnchor.target = Widget.transform;

            itemInstance.Widget.leftAnchor.absolute = 0;
            itemInstance.Widget.leftAnchor.relative = 0f;
            itemInstance.Widget.rightAnchor.absolute = 0;
            // Each row spans from the container's left edge to 95% of its width.
            itemInstance.Widget.rightAnchor.relative = 0.95f;

            _items.Add(itemInstance);
        }

        if (_container is UITable)
        {
            (_container as UITable).repositionNow = true;
        }
        else if (_container is UIGrid)
        {
            (_container as UIGrid).repositionNow = true;
        }

        // Returns to the start so a new list is not shown partway through a scroll.
        _scrollView.ResetPosition();
    }

    private void ClearItems()
    {
        foreach (UICustomPopupItemBase item in _items)
        {
            // Destroy takes effect at the end of the frame, but the list is cleared at once, so
            // only the new rows are tracked.
            Destroy(item.gameObject);
        }
        _items.Clear();
    }
}
