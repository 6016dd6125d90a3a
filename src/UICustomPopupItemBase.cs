/*
 * Base class for custom popup rows. It caches the row's widget and stores the row's data;
 * SetItemData stores the data and then calls UpdateItem, which subclasses override to draw it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class UICustomPopupItemBase : MonoBehaviour
{
    private UIWidget _widget;
    protected UICustomPopupItemData data;

    /// <summary>
    /// Only stored here; subclasses decide when to invoke it with the clicked row.
    /// </summary>
    protected Action<UICustomPopupItemBase> onClickAction;

    public UIWidget Widget
    {
        get { return _widget; }
    }

    public UICustomPopupItemData ItemData
    {
        get { return data; }
    }

    protected virtual void Awake()
    {
        _widget = GetComponent<UIWidget>();
    }

    public void SetClickItemAction(Action<UICustomPopupItemBase> onClickAction)
    {
        this.onClickAction = onClickAction;
    }

    /// <summary>
    /// A plain auto-property here; the list turns it off on its current-value row.
    /// </summary>
    public virtual bool Interactable { get; set; }

    public virtual void SetItemData(UICustomPopupItemData itemData)
    {
        data = itemData;
        UpdateItem();
    }

    public virtual void UpdateItem()
    {
    }
}
