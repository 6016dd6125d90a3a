/// <summary>
/// Popup list entry data that adds optional icon and background sprite references to the item text;
/// UICustomPopupListItem applies a part only when its atlas is non-null. The first constructor
/// leaves both atlases null with empty names, the second sets the background and optionally the
/// icon, and the third copies another instance field by field.
/// </summary>
public class UICustomPopupListItemData : UICustomPopupItemData
{
    public UIAtlas IconAtlas;
    public string IconSpriteName;

    public UIAtlas BackgroundAtlas;
    public string BackgroundSpriteName;

    public UICustomPopupListItemData(string item) : base(item)
    {
        this.IconAtlas = null;
        this.IconSpriteName = string.Empty;

        this.BackgroundAtlas = null;
        this.BackgroundSpriteName = string.Empty;
    }

    public UICustomPopupListItemData(string item, UIAtlas bgAtlas, string bgSpriteName,
                                     UIAtlas iconAtlas = null, string iconSpriteName = "") : base(item)
    {
        this.IconAtlas = iconAtlas;
        this.IconSpriteName = iconSpriteName;

        BackgroundAtlas = bgAtlas;
        BackgroundSpriteName = bgSpriteName;
    }

    public UICustomPopupListItemData(UICustomPopupListItemData data) : base(data.ItemValue)
    {
        IconAtlas = data.IconAtlas;
        IconSpriteName = data.IconSpriteName;

        BackgroundAtlas = data.BackgroundAtlas;
        BackgroundSpriteName = data.BackgroundSpriteName;
    }
}
