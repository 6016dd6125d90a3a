/*
 * Drives the clubs menu of the Main scene and the club chooser on the range through the same
 * handlers their buttons call, then reads back what the rows and labels show. Each bag test slides
 * the clubs panel in, presses handlers through Handle so the slides and row rebuilds get a second
 * of engine time, and reads the rows in child order from the row container. The engine's log lines
 * are collected per test instance, and five of the tests end by asserting that none of them starts
 * with "Exception". The range tests log in offline, start Practice, pick a club from its popup and
 * shoot.
 */
using System.Collections.Generic;
using System.Linq;
using DalviRelWrapper;
using UnityEngine;
using Xunit;

public class ClubTests : TestGame
{
    /// <summary>
    /// Filled by the engine's log handler; xUnit builds a new instance for each test, so each test
    /// starts with an empty list.
    /// </summary>
    readonly List<string> log = new List<string>();

    public ClubTests()
    {
        // Set in the constructor, so it is in place before a test body loads any scene.
        Engine.LogHandler = log.Add;
    }

    List<string> Exceptions
    {
        // A line counts only if it starts with "Exception"; other errors and warnings are ignored.
        // The list is rebuilt on every read.
        get { return log.Where(l => l.StartsWith("Exception")).ToList(); }
    }

    // Main with the clubs menu slid in, as the dashboard opens it.
    static ClubUIManager OpenClubs()
    {
        LoadScene("Main");
        // FindObjectsOfTypeAll also finds inactive objects, prefabs and assets, so only objects in
        // a valid scene are kept, and Single fails the test unless exactly one such panel exists.
        GameObject panel = Resources.FindObjectsOfTypeAll<UI_ClubPanel>().Single(p => p.gameObject.scene.IsValid()).gameObject;
        // AddMissingComponent adds SlideInAndOut only when the panel lacks it; SlideIn then starts
        // the slide the dashboard would start.
        NGUITools.AddMissingComponent<SlideInAndOut>(panel).SlideIn();
        // The second lets the slide and the manager's setup run before its singleton is read.
        Engine.RunSeconds(1f);
        return ClubUIManager.instance;
    }

    static List<ClubRow_Manager> Rows(ClubUIManager manager)
    {
        var rows = new List<ClubRow_Manager>();
        // Rows keep hierarchy order, so index 0 is the top row and index 13 the fourteenth.
        for (int i = 0; i < manager.RowStartLocation.childCount; i++)
        {
            rows.Add(manager.RowStartLocation.GetChild(i).GetComponent<ClubRow_Manager>());
        }
        return rows;
    }

    // The names the list shows, one per row; null for an empty row.
    static List<string> Names(ClubUIManager manager)
    {
        // An empty row maps to null, so the list is as long as the row count rather than the club
        // count: with 14 rows and one club unequipped, it holds 13 names and then a null.
        return Rows(manager).Select(r => r.clubRowFilled.gameObject.activeSelf ? r.clubRowFilled.clubName : null).ToList();
    }

    static ClubRow_Manager Row(ClubUIManager manager, string name)
    {
        // Single fails when no visible row, or more than one, bears the name, so names in the list
        // must be unique.
        return Rows(manager).Single(r => r.clubRowFilled.gameObject.activeSelf && r.clubRowFilled.clubName == name);
    }

    // A choice from a popup list: only an item it offers, and only while it takes taps.
    static void Pick(UIPopupList list, string item)
    {
        Assert.Contains(item, list.items);
        Collider collider = list.GetComponent<Collider>();
        // A list with no collider is accepted; one whose collider is disabled fails the test.
        Assert.True(collider == null || collider.enabled);
        // Setting the value takes the place of the tap once both checks have passed.
        list.value = item;
    }

    // A press: the handler its button calls, then time for the slides and the rows' rebuild.
    static void Handle(System.Action handler)
    {
        handler();
        // Rows are read only after this second, which gives the slides and the row rebuild time to
        // finish.
        Engine.RunSeconds(1f);
    }

    [Fact]
    public void BagShowsTheDefaultClubsAndManageListsAll()
    {
        ClubUIManager manager = OpenClubs();

        // The default bag fills all 14 rows, with the driver on top.
        Assert.Equal(14, Names(manager).Count);
        Assert.Equal("DRIVER", Names(manager)[0]);
        Assert.Equal("14", manager.totalClubsInBag.text);

        Handle(manager.SwapToManageClubsScreen);
        Assert.Equal(14, Names(manager).Count);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ClubAddedThroughTheAddPanelGoesIntoTheBag()
    {
        ClubUIManager manager = OpenClubs();
        Handle(manager.SwapToManageClubsScreen);
        // Unequipping 4 IRON on the manage screen takes it out of the bag, so on the bag screen
        // the last of the 14 rows is empty.
        Handle(Row(manager, "4 IRON").UnEquipClub);
        Handle(manager.SwapToMyBagScreen);
        Assert.Null(Names(manager)[13]);

        // Clicking the empty row, as a tap would, opens the add panel.
        Rows(manager)[13].SendMessage("OnClick");
        Engine.RunSeconds(1f);
        ClubAddPanel add = manager.addClubSubPanel.GetComponent<ClubAddPanel>();
        // The iron shown at the start offers its numbers.
        Pick(add.numberList, "7");
        // After the type changes to HYBRID, 3 is picked; Pick accepts only a number the list
        // offers for the current type.
        Pick(add.typeList, "HYBRID");
        Pick(add.numberList, "3");
        add.nameInput.value = "MY 3 HYBRID";
        // Submit adds the club to the collection, and EquipClub then moves it into the bag row
        // that 4 IRON freed.
        Handle(add.Submit);
        Handle(Row(manager, "MY 3 HYBRID").EquipClub);
        // A wedge has no number to pick.
        Handle(manager.RequestAddClubPanel);
        Pick(add.typeList, "SAND WEDGE");
        Handle(add.Submit);
        // Names here reads the manage screen, which lists the collection, so the new wedge shows
        // up there.
        Assert.Contains("Sand Wedge", Names(manager));
        Handle(manager.SwapToMyBagScreen);

        Assert.Equal("MY 3 HYBRID", Names(manager)[13]);
        Assert.DoesNotContain("4 IRON", Names(manager));
        // The icon label shows type and number, "3 Hybrid", whatever name was typed.
        Assert.Equal("3 Hybrid", Row(manager, "MY 3 HYBRID").clubRowFilled.clubIconManager.clubTypeAndName.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void EditAndDeleteShowInTheListsAndLast()
    {
        ClubUIManager manager = OpenClubs();
        Handle(manager.SwapToManageClubsScreen);

        ClubRow_Manager row = Row(manager, "7 IRON");
        Handle(row.RequestEditClubPanel);
        ClubEditPanel edit = row.editPanel;
        // The edit panel belongs to the row; the number changes from 7 to 6 and the club is
        // renamed before Submit.
        Pick(edit.numberList, "6");
        edit.nameInput.value = "OLD 6 IRON";
        Handle(edit.Submit);
        Assert.Equal("6", Row(manager, "OLD 6 IRON").clubRowFilled.clubNumber);

        Handle(Row(manager, "LOB WEDGE").RequestEditClubPanel);
        // edit was taken from the 7 IRON row, so deleting through it after opening the lob wedge's
        // panel expects that same panel object to now hold the lob wedge.
        Handle(edit.DeleteClub);
        List<string> list = Names(manager);
        // 14 clubs minus the deleted wedge leaves 13; the rename does not change the count.
        Assert.Equal(13, list.Count);
        Assert.Contains("OLD 6 IRON", list);
        Assert.DoesNotContain("7 IRON", list);
        Assert.DoesNotContain("LOB WEDGE", list);

        Handle(manager.SwapToMyBagScreen);
        // The bag screen keeps its 14 rows: the same 13 names in the same order, then one empty
        // row.
        Assert.Equal(list.Concat(new string[] { null }), Names(manager));
        Assert.Equal("13", manager.totalClubsInBag.text);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void BagViewWithMoreEquippedClubsThanRowsShowsTheFirstOnes()
    {
        ClubUIManager manager = OpenClubs();
        // Only the model lets a bag grow past its limit.
        ClubManager.instance.AddClubToCollection(new Club("3 IRON", "Iron", "3"));
        ClubManager.instance.AddToBag("3 IRON");

        Handle(manager.SwapToMyBagScreen);

        // The bag now holds one club more than there are rows; the view shows the first 14 in
        // equipped order and drops the rest.
        Assert.Equal(ClubManager.instance.GetEquippedClubs().Take(14).Select(c => c.clubName), Names(manager));
    }

    [Fact]
    public void ARowSwitchedToEmptyAsksForTheAddPanel()
    {
        ClubUIManager manager = OpenClubs();
        ClubRow_Manager row = Rows(manager)[0];
        // SetStateEmpty turns a filled row into an empty one, and the click then opens the add
        // sub-panel as it would on any empty row.
        row.SetStateEmpty();
        row.SendMessage("OnClick");
        Assert.True(manager.addClubSubPanel.gameObject.activeSelf);
    }

    [Fact]
    public void PopUpWithNoButtonsAssignedTakesThoseOnItsPanel()
    {
        GameObject holder = new GameObject("Holder");
        // The holder starts inactive, so ClubPopUp's activation code waits until the button exists
        // under its panel; reactivating the holder runs it, and with no buttons assigned the popup
        // takes the one on its panel.
        holder.SetActive(false);
        ClubPopUp popUp = Engine.CreateSceneObject<ClubPopUp>("PopUp", holder.transform);
        ButtonImageToggle button = Engine.CreateSceneObject<ButtonImageToggle>("7 IRON", popUp.popUpPanel.transform);
        holder.SetActive(true);
        Assert.Equal(new[] { button }, popUp.buttons);
    }

    // The range in Practice, as the dashboard starts it, for a player logged in offline.
    void StartPracticeLoggedIn()
    {
        // Offline sign-in gives shots a user and a current activity to be stored under.
        LogIn(21, "clubs", "clubs@example.com");
        StartPractice();
    }

    // The club list opened and a club's button pressed.
    static ButtonImageToggle Choose(ClubPopUp popUp, string club)
    {
        popUp.ShowClubPopUp();
        // A Step lets the list build its buttons before one is looked up by its text; Single needs
        // exactly one button with that label.
        Engine.Step();
        ButtonImageToggle button = popUp.buttons.Single(b => b.buttonText.text == club);
        button.SendMessage("OnClick");
        // A further Step lets the choice take effect before the caller reads it.
        Engine.Step();
        return button;
    }

    [Fact]
    public void AShotAfterChoosingAClubIsStoredWithItsNameAndItsTracerColour()
    {
        StartPracticeLoggedIn();
        ClubPopUp popUp = ClubPopUpManager.instance.mainPopUp;
        Assert.Equal("Choose Club", popUp.currentClubLabel.text);

        ButtonImageToggle iron = Choose(popUp, "7 IRON");
        Assert.False(popUp.popUpPanel.activeSelf);
        // The numeric popup's label follows the choice made in the main popup.
        Assert.Equal("7 IRON", ClubPopUpManager.instance.numericPopUp.currentClubLabel.text);
        TFlightData ironShot = Shoot(45f);
        Assert.Equal("7 IRON", SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity().ClubName);

        ButtonImageToggle driver = Choose(popUp, "DRIVER");
        TFlightData driverShot = Shoot(70f);
        Assert.Equal("DRIVER", SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity().ClubName);

        // Each club's tracer takes the colour of the dot on its button.
        Assert.Equal(Color.white, ironShot.ballRigidBody.GetComponent<CBall>().tracerColor);
        Assert.Equal("white-dot", iron.clubColorSprite.spriteName);
        Assert.Equal(new Color(1f, 0.5f, 0f), driverShot.ballRigidBody.GetComponent<CBall>().tracerColor);
        Assert.Equal("orange-dot", driver.clubColorSprite.spriteName);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ClubCompareStaysBehindItsMembershipCheck()
    {
        // Called before the range starts; later, the feature flag set through the same service
        // decides whether ClubCompare opens.
        Security.SecurityWrapperService.Instance.ForceDirectConnect();
        StartPracticeLoggedIn();
        ClubPopUp popUp = ClubPopUpManager.instance.mainPopUp;
        Choose(popUp, "7 IRON");
        Shoot(45f);

        popUp.ClubCompare();
        // With the flag unset, ClubCompare opens the upgrade-required window and no compare button
        // becomes active.
        Assert.True(MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Ui.Root.activeSelf);
        Assert.DoesNotContain(popUp.compareClubButtons, b => b.gameObject.activeSelf);

        Security.SecurityWrapperService.Instance.SetFeatureFlagForTest(STSWMMSFeatureFlagType.Module_ClubCompare, true);
        popUp.ClubCompare();
        Assert.True(popUp.compareClubButtons[0].gameObject.activeSelf);
        Assert.Equal("7 IRON #2", popUp.compareClubButtons[0].buttonText.text);
        // Both popups give their first compare button the same label.
        Assert.Equal("7 IRON #2", ClubPopUpManager.instance.numericPopUp.compareClubButtons[0].buttonText.text);
        Assert.Empty(Exceptions);
    }
}
