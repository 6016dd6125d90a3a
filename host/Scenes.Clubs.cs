// The club parts of the scenes: the bag and the list of all clubs on Main (with the add and edit
// panels), and the club popup on the range.
using System;
using UnityEngine;

public static partial class Scenes
{
    // Inspector value: the types the add and edit panels' type lists offer (their switch cases).
    static readonly string[] ClubTypeItems = { "DRIVER", "WOOD", "HYBRID", "IRON", "WEDGE", "SAND WEDGE" };

    static partial void BuildMainClubs()
    {
        Transform root = Obj("UIWrapper", null, typeof(UIRoot)).transform;

        // The clubs menu slides in from the dashboard; on waking it turns on the club manager.
        GameObject panel = ClubsObj("ClubsPanel", root, typeof(UI_ClubPanel), typeof(SlideInAndOutInfo));
        panel.SetActive(false);
        GameObject managerObject = ClubsObj("ClubUIManager", panel.transform, typeof(ClubUIManager));
        managerObject.SetActive(false);
        ClubUIManager manager = managerObject.GetComponent<ClubUIManager>();
        panel.GetComponent<UI_ClubPanel>().panelClubManager = manager;
        manager.headerBar = ClubsObj("headerBar", managerObject.transform, typeof(UISprite), typeof(ClubHeaderBar)).GetComponent<ClubHeaderBar>();

        GameObject add = ClubsObj("ClubAddPanel", panel.transform, typeof(SlideInAndOut), typeof(SlideInAndOutInfo), typeof(ClubAddPanel));
        add.SetActive(false);
        ClubAddPanel addPanel = add.GetComponent<ClubAddPanel>();
        addPanel.clubUIManager = manager;
        addPanel.typeList = ClubsObj("typeList", add.transform, typeof(UIPopupList)).GetComponent<UIPopupList>();
        addPanel.typeList.items.AddRange(ClubTypeItems);
        addPanel.numberList = ClubsObj("numberList", add.transform, typeof(UIPopupList), typeof(BoxCollider)).GetComponent<UIPopupList>();
        manager.addClubSubPanel = add.GetComponent<SlideInAndOut>();

        GameObject edit = ClubsObj("ClubEditPanel", panel.transform, typeof(SlideInAndOutInfo), typeof(ClubEditPanel));
        edit.SetActive(false);
        ClubEditPanel editPanel = edit.GetComponent<ClubEditPanel>();
        editPanel.typeList = ClubsObj("typeList", edit.transform, typeof(UIPopupList)).GetComponent<UIPopupList>();
        editPanel.typeList.items.AddRange(ClubTypeItems);

        // The row that ClubUIManager copies for each club; every row edits through the one edit panel.
        GameObject row = ClubsObj("ClubRow", managerObject.transform, typeof(UISprite), typeof(BoxCollider), typeof(ClubRow_Manager));
        ClubRow_Manager rowManager = row.GetComponent<ClubRow_Manager>();
        rowManager.editPanel = editPanel;
        rowManager.clubRowFilled = ClubsObj("clubRowFilled", row.transform, typeof(ClubRowUI)).GetComponent<ClubRowUI>();
        ClubIconUIManager icons = ClubsObj("clubIconManager", rowManager.clubRowFilled.transform, typeof(ClubIconUIManager)).GetComponent<ClubIconUIManager>();
        rowManager.clubRowFilled.clubIconManager = icons;
        icons.addClubToBagButton = ClubsObj("addClubToBagButton", icons.transform, typeof(UIWidget), typeof(BoxCollider)).GetComponent<UIWidget>();
        icons.removeClubFromBagButton = ClubsObj("removeClubFromBagButton", icons.transform, typeof(UIWidget), typeof(BoxCollider)).GetComponent<UIWidget>();
        manager.clubRowPrefab = row;
    }

    static GameObject ClubsObj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }
}
