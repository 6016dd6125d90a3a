/*
 * Exercises the overlays that the UIData singleton keeps across scenes: the battery panel, the
 * queued menu popup, the tutorial fade, the rebuilt windows and the debug panel. Tests reach the
 * UI through Overlays and press buttons with SendMessage("OnClick"). They then advance the engine
 * in frames or seconds for timed behaviour. The debug panel tests first go through
 * EnableDebugPanel, which sets a private UIData flag by reflection and reloads "Main".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DalviRelWrapper;
using Security;
using UnityEngine;
using Xunit;

public class OverlayTests : TestGame
{
    /// <summary>
    /// Read on every access, so it returns whichever UIData singleton is current.
    /// </summary>
    static UIData Overlays { get { return MonoSingleton<UIData>.Singleton; } }

    /// <summary>
    /// Calls any OnClick method on the button's object through Unity's SendMessage.
    /// </summary>
    static void Press(Component button)
    {
        button.gameObject.SendMessage("OnClick");
    }

    /// <summary>
    /// Turns the debug panel on (the Inspector flag, off by default) and lets UIData rebuild its
    /// overlays on the next scene load, the way it builds them.
    /// </summary>
    static DebugPanelData EnableDebugPanel()
    {
        typeof(UIData).GetField("enableDebugPanel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Overlays, true);
        LoadScene("Main");
        return Overlays.DebugPanelData;
    }

    [Fact]
    public void BatteryPanelShowsTheChargeAndRaisesTheLowBatteryPopupOnce()
    {
        // The device reports 8 percent and charging, and autoconnect lets it connect so the panel
        // can show.
        File.WriteAllText(Path.Combine(DataFolder, "Device.cfg"), "battery=8\ncharging=true\nautoconnect=true\n");
        LoadScene("Main");
        BatteryPanelUI battery = Overlays.BatteryPanelData.Ui;
        MenuPopupUI popup = Overlays.MenuPopupData.Ui;
        Assert.False(battery.gameObject.activeSelf);

        // The panel appears within 2 seconds. It shows "8%", and the slider value is 8/100 = 0.08,
        // compared to 3 decimal places.
        Assert.True(Engine.RunUntil(() => battery.gameObject.activeSelf, 2f));
        Assert.Equal("8%", battery.Percentage.text);
        Assert.Equal(0.08f, battery.ChargeLevel.value, 3);
        Assert.True(battery.ChargePlugin.gameObject.activeSelf);
        Assert.False(popup.gameObject.activeSelf);

        // Within 6 seconds the low battery popup opens, and the slider has switched to its red
        // foreground.
        Assert.True(Engine.RunUntil(() => popup.gameObject.activeInHierarchy, 6f));
        Assert.Equal("LOW BATTERY", popup.HeaderLabel.text);
        Assert.Same(battery.ForegroundRed, battery.ChargeLevel.foregroundWidget);
        // Two frames let the popup grid build its single OK button. After it is pressed, 10 more
        // seconds pass with no second popup.
        Engine.RunFrames(2);
        UIEventListener ok = Assert.Single(popup.Grid.GetComponentsInChildren<UIEventListener>());
        Assert.Equal("OK", ok.transform.GetChild(0).GetComponent<UILabel>().text);
        Press(ok);
        Assert.False(popup.gameObject.activeSelf);
        Engine.RunSeconds(10f);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void APopupsOwnButtonRunsItsHandlerAndClosesThePopupForTheNextMessage()
    {
        LoadScene("Main");
        MenuPopupUI popup = Overlays.MenuPopupData.Ui;
        bool pressed = false;
        var yes = new MenuPopupData.MenuPopupButton { ButtonHeader = "YES", ButtonHandler = () => pressed = true };
        // Two messages are shown back to back. The first has one custom YES button, and the second
        // waits its turn.
        Overlays.MenuPopupData.Show(new MenuPopupData.MenuPopupParams { Header = "ASK", Buttons = new List<MenuPopupData.MenuPopupButton> { yes } });
        Overlays.MenuPopupData.Show("NEXT", "queued");
        Engine.RunFrames(2);

        // Pressing the only button runs its handler and lets the queued "NEXT" message take the
        // popup.
        Press(Assert.Single(popup.Grid.GetComponentsInChildren<UIEventListener>()));
        Assert.True(pressed);
        Assert.Equal("NEXT", popup.HeaderLabel.text);
    }

    [Fact]
    public void TutorialShownAfterOrDuringAFadeOutStaysShown()
    {
        LoadScene("Main");
        TutorialPopUp tutorial = Engine.CreateSceneObject<TutorialPopUp>("Tutorial");
        tutorial.PopUpTutorial("WELCOME", "first");
        // Six seconds let the first fade finish, which leaves the tutorial inactive.
        tutorial.FadeOutPanel();
        Engine.RunSeconds(6f);
        Assert.False(tutorial.isActive());

        // A tutorial shown after the fade is at full alpha. One shown two seconds into a new fade
        // is still active at full alpha six seconds later.
        tutorial.PopUpTutorial("WELCOME", "after the fade");
        Assert.Equal(1f, tutorial.MainPanel.alpha);
        tutorial.FadeOutPanel();
        Engine.RunSeconds(2f);
        tutorial.PopUpTutorial("WELCOME", "during the fade");
        Engine.RunSeconds(6f);
        Assert.True(tutorial.isActive());
        Assert.Equal(1f, tutorial.MainPanel.alpha);
    }

    [Fact]
    public void OverlaysAreRebuiltUnderTheNextScenesRoot()
    {
        LoadScene("Main");
        UIData overlays = Overlays;
        // Keeps the upgrade window built for "Main" so the test can check afterwards that it was
        // destroyed.
        GameObject mainWindow = overlays.UpgradeRequiredWindowData.Ui.Root;

        LoadScene(Scenes.Range);
        Engine.RunFrames(2);

        // The same UIData instance survives the scene change. Its upgrade window, one battery
        // panel and one hidden loading panel now sit under the new scene's first UIRoot.
        Assert.Same(overlays, Assert.Single(UnityEngine.Object.FindObjectsOfType<UIData>()));
        // The == operator is Unity's overloaded equality, which is true for a destroyed object.
        Assert.True(mainWindow == null);
        Assert.Same(UIRoot.list[0].transform, overlays.UpgradeRequiredWindowData.Ui.Root.transform.parent);
        Assert.Single(UIRoot.list[0].GetComponentsInChildren<BatteryPanelUI>(true));
        Assert.False(Assert.Single(UIRoot.list[0].GetComponentsInChildren<LoadingPanelUi>(true)).gameObject.activeSelf);
    }

    [Fact]
    public void DebugPanelSavedOverrideAndDefaultsSurviveARestart()
    {
        LoadScene("Main");
        DebugPanelData panel = EnableDebugPanel();
        Press(panel.Ui.ShowButton);
        panel.Ui.MMSDataToggles.OverrideMmsDataToggle.value = true;
        panel.Ui.MMSDataToggles.ModulePracticeToggle.value = true;
        panel.Ui.MMSDataInputs.MembershipNameInput.value = "Debug";
        // The saved changes hold override on, practice on and the name "Debug". The default is
        // then saved with practice off and long drive on.
        Press(panel.Ui.SaveChangesButton);
        panel.Ui.MMSDataToggles.ModulePracticeToggle.value = false;
        panel.Ui.MMSDataToggles.ChallengesLongDriveToggle.value = true;
        Press(panel.Ui.SaveAsDefaultButton);

        // After Restart the override comes back on, yet GetAccess still reports that practice is
        // not granted.
        Restart();
        LoadScene("Main");
        panel = EnableDebugPanel();

        Assert.True(panel.OverrideMMSData);
        Assert.False(MembershipManager.GetAccess(STSWMMSFeatureFlagType.Module_Practice));
        Press(panel.Ui.ShowButton);
        Assert.True(panel.Ui.MMSDataToggles.OverrideMmsDataToggle.value);
        Assert.True(panel.Ui.MMSDataToggles.ModulePracticeToggle.value);
        Assert.Equal("Debug", panel.Ui.MMSDataInputs.MembershipNameInput.value);
        // Loading the default replaces the saved toggles with the default set: practice off and
        // long drive on.
        Press(panel.Ui.LoadDefaultButton);
        Assert.False(panel.Ui.MMSDataToggles.ModulePracticeToggle.value);
        Assert.True(panel.Ui.MMSDataToggles.ChallengesLongDriveToggle.value);
    }

    [Fact]
    public void DebugPanelTestShotAndEmulatedShotsReachTheDeviceAsShotReports()
    {
        LoadScene("Main");
        DebugPanelData panel = EnableDebugPanel();
        var reports = new List<RIPESpeedParamsType>();
        // Only the speed part of each shot report is collected.
        SecurityWrapperService.Instance.OnShotReport += (speed, spin, flight) => reports.Add(speed);

        Press(panel.Ui.MakeShotButton);
        Engine.RunFrames(1);

        // The test shot gives exactly one report with a speed between 15 and 70, and the local
        // counter reads 1.
        Assert.InRange(Assert.Single(reports).totalSpeed, 15f, 70f);
        Assert.Equal("1", panel.Ui.LocalTotalShotsCounter.text);

        reports.Clear();
        // The input file has a header row and two shot rows. Emulation sends them in order within
        // 8 seconds, and the output file then has 3 lines.
        File.WriteAllText(panel.GetInputPath(), "totalSpeed,launchAngle,horizontalAngle,backSpin,sideSpin,spinAxis,totalSpin\n60,12,1,3000,-200,0,3000\n45,20,-2,5000,300,0,5000\n");
        Press(panel.Ui.EmulateShotsEventListener);
        Engine.RunSeconds(8f);

        Assert.Equal(new[] { 60f, 45f }, reports.Select(r => r.totalSpeed));
        Assert.Equal(3, File.ReadAllLines(panel.GetOutputPath()).Length);
    }

    [Fact]
    public void DebugPanelConnectsToTheListedBoxArmsItAndLoadsTestEsns()
    {
        LoadScene("Main");
        DebugPanelData panel = EnableDebugPanel();
        SecurityWrapperService device = SecurityWrapperService.Instance;

        Press(panel.Ui.ConnectToButton);
        Engine.RunSeconds(2.5f);
        // After 2.5 seconds the panel lists one box, labelled with the first BoxList entry.
        // Pressing it connects and hides the panel.
        UIEventListener box = Assert.Single(panel.Ui.ConnectionPanel.GetComponentsInChildren<UIEventListener>());
        Assert.Equal(device.BoxList[0].boxName, box.GetComponent<UILabel>().text);
        Press(box);

        Assert.True(device.IsConnected);
        Assert.False(panel.Ui.ConnectionPanel.activeSelf);
        Press(panel.Ui.ArmBoxButton);
        Assert.True(device.IsArmed);
        Press(panel.Ui.DisarmBoxButton);
        Assert.False(device.IsArmed);
        // Loading MMS data puts 4 ESNs in the device's cache.
        Press(panel.Ui.LoadMMSButton);
        Assert.Equal(4, device.EsnCache.Count);
    }
}
