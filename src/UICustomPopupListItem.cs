/*
 * A clickable text row for the popup list. It shows the data's text, plus an icon and a background
 * sprite when UICustomPopupListItemData supplies atlases, and it reports clicks to the action set
 * on the base class. Hover tints the row gray, and a click returns it to white.
 */
using UnityEngine;

[RequireComponent(typeof(UIEventListener))]
[RequireComponent(typeof(Collider))]
public class UICustomPopupListItem : UICustomPopupItemBase 
{
    [SerializeField] private UISprite _icon;
    [SerializeField] private UILabel _label;

    public override bool Interactable
    {
        get
        {
            // Clickability follows the collider, because NGUI delivers input to this row through
            // it.
            return GetComponent<Collider>().enabled;
        }

        set
        {
            GetComponent<Collider>().enabled = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        GetComponent<UIEventListener>().onClick = OnItemClick;
        GetComponent<UIEventListener>().onHover = OnItemHover;
    }
        
    public override void UpdateItem()
    {
        if (data == null)
        {
            return;
        }

        _label.text = data.ItemValue;
        // Plain item data sets only the label; the icon and background stay as they are.
        if (data is UICustomPopupListItemData)
        {
            UICustomPopupListItemData popupData = data as UICustomPopupListItemData;
            // The icon is hidden when no atlas is given, and its sprite name is then ignored.
            _icon.gameObject.SetActive(popupData.IconAtlas != null);
            if (popupData.IconAtlas != null)
            {
                _icon.atlas = popupData.IconAtlas;
                _icon.spriteName = popupData.IconSpriteName;
            }

            if (popupData.BackgroundAtlas != null && Widget is UISprite)
            {
                UISprite sprite = Widget as UISprite;
                sprite.atlas = popupData.BackgroundAtlas;
                sprite.spriteName = popupData.BackgroundSpriteName;
            }
        }
    }

    private void OnItemClick(GameObject go)
    {
        if (onClickAction != null)
        {
            onClickAction(this);
        }

        // Reset after the callback so the hover tint does not remain once the row is clicked.
        this.Widget.color = Color.white;
    }

    private void OnItemHover(GameObject go, bool state)
    {
        this.Widget.color = state ? Color.gray : Color.white;
    }
}
