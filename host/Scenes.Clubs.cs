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
        Transform root = Obj("UI Root", null, typeof(UIRoot)).transform;

        // The clubs menu slides in from the dashboard; on waking it turns on the club manager.
        GameObject panel = ClubsObj("ClubsPanel", root, typeof(UI_ClubPanel), typeof(SlideInAndOutInfo));
        panel.SetActive(false);
        // Its dashboard button slides it in as About's does (no membership flag is the bag's).
        UIButtonSlideInMenu button = ClubsObj("ClubsButton", Obj("Main_UI", root).transform, typeof(UIButtonSlideInMenu)).GetComponent<UIButtonSlideInMenu>();
        button.menuToSlideIn = panel;
        button.disable = true;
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

    // Inspector values: the clubs the range's club list offers, and its club compare slots.
    static readonly string[] ClubButtonNames = { "DRIVER", "3 WOOD", "5 WOOD", "HYBRID", "4 IRON", "5 IRON", "6 IRON", "7 IRON",
        "8 IRON", "9 IRON", "PITCHING WEDGE", "SAND WEDGE", "LOB WEDGE", "PUTTER" };
    const int ClubCompareSlots = 5;

    static partial void BuildRangeClubs()
    {
        // The club choice that the game types show and hide; the HUD's popup and the numbers' popup keep
        // each other in step.
        GameObject select = Obj("ClubPopUpPrefab", Obj("UI Root", null, typeof(UIRoot)).transform, typeof(ClubPopUpManager));
        ClubPopUpManager manager = select.GetComponent<ClubPopUpManager>();
        manager.mainPopUp = ClubsPopUp(select.transform, "MainPopUp", out manager._clubCompareButton);
        manager.numericPopUp = ClubsPopUp(select.transform, "NumericPopUp", out manager._siblingClubCompareButton);
        manager.mainPopUp.sibling = manager.numericPopUp;
        manager.numericPopUp.sibling = manager.mainPopUp;
    }

    static ClubPopUp ClubsPopUp(Transform parent, string name, out UIWidget compareButton)
    {
        ClubPopUp popUp = ClubsObj(name, parent, typeof(ClubPopUp)).GetComponent<ClubPopUp>();
        popUp.popUpPanel = ClubsObj("popUpPanel", popUp.transform, typeof(UIWidget));
        popUp.popUpPanel.SetActive(false);
        // Hidden until SetError shows it, or until the Skills Assessment set-up asks for the club.
        popUp.errorPanel = ClubsObj("errorPanel", popUp.transform, typeof(UIWidget));
        popUp.errorLabel = ClubsObj("errorLabel", popUp.errorPanel.transform, typeof(UILabel)).GetComponent<UILabel>();
        popUp.errorPanel.SetActive(false);
        popUp.skillsAssessmentPopupPanel = ClubsObj("skillsAssessmentPopupPanel", popUp.transform, typeof(UIWidget));
        popUp.skillsAssessmentPopupPanel.SetActive(false);
        var buttons = new System.Collections.Generic.List<ButtonImageToggle>();
        var compare = new ButtonImageToggle[ClubCompareSlots];
        for (int i = 0; i < ClubButtonNames.Length + ClubCompareSlots; i++)
        {
            ButtonImageToggle button = ClubsObj(i < ClubButtonNames.Length ? ClubButtonNames[i] : "CompareClub", popUp.popUpPanel.transform,
                typeof(ButtonImageToggle)).GetComponent<ButtonImageToggle>();
            button.buttonText = ClubsObj("Label", button.transform, typeof(UILabel)).GetComponent<UILabel>();
            button.buttonText.text = i < ClubButtonNames.Length ? ClubButtonNames[i] : string.Empty;
            buttons.Add(button);
            if (i >= ClubButtonNames.Length)
            {
                compare[i - ClubButtonNames.Length] = button;
            }
        }
        popUp.buttons = buttons.ToArray();
        popUp.compareClubButtons = compare;
        // No club chosen yet: a reference to nothing, which compares equal to null as an empty field does
        // (the engine fills every empty reference field of a scene object).
        GameObject none = new GameObject("None", typeof(ButtonImageToggle));
        popUp.currentSelectedClub = none.GetComponent<ButtonImageToggle>();
        UnityEngine.Object.DestroyImmediate(none);

        // ClubPopUpManager tints the button and its first child; ClubPopUp finds it by name.
        compareButton = ClubsObj("ClubCompareButton", popUp.transform, typeof(UIWidget)).GetComponent<UIWidget>();
        ClubsObj("Label", compareButton.transform, typeof(UILabel));
        return popUp;
    }

    static GameObject ClubsObj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }
}
