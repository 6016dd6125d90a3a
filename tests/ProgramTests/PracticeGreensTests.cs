using System.Linq;
using DalviRelWrapper;
using Security;
using UnityEngine;
using Xunit;

/// <summary>
/// Practice Greens on the range in Practice mode (the mode that the dashboard carries into the range
/// scene): the green chosen through the HUD's settings button and panel, shots from the device stand-in.
/// </summary>
public class PracticeGreensTests : TestGame
{
    public PracticeGreensTests()
    {
        RecordErrors();
    }

    /// <summary>The connected device (with the Challenges membership when the test grants it), the player signed in or not, the range in Practice mode.</summary>
    void StartPractice(bool member, bool loggedIn)
    {
        SecurityWrapperService device = SecurityWrapperService.Instance;
        device.ConnectToDevice(device.BoxList[0].boxName);
        device.SetFeatureFlagForTest(STSWMMSFeatureFlagType.Module_Challenges, member);
        if (loggedIn)
        {
            LogIn(501, "golfer");
        }
        StartPractice();
    }

    static string[] Figures(TargetPracticePerformanceItemView item)
    {
        return new[] { item.TopLabel.text, item.DistanceLabel.text, item.ShotsLabel.text, item.HitsLabel.text, item.MissesLabel.text, item.AccuracyLabel.text };
    }

    static T SceneObject<T>() where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().Single(c => c.gameObject.scene.IsValid());
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        return parent.transform.Find(name).GetComponent<T>();
    }

    static TargetPracticeHudView Hud { get { return SceneObject<TargetPracticeHudView>(); } }
    static TargetPracticeSettingsView Settings { get { return SceneObject<TargetPracticeSettingsView>(); } }

    /// <summary>A toggle of the settings panel switched on, and the handler its onChange calls.</summary>
    static void Pick(string toggle, string handler)
    {
        Child<UIToggle>(Settings, toggle).value = true;
        Settings.gameObject.SendMessage(handler);
    }

    /// <summary>The settings button, a green and a distance on the panel, then Apply.</summary>
    static void PlaceGreen(string tier, string tierHandler, string field, string fieldHandler, float yards)
    {
        Hud.OpenSettings();
        Pick(tier, tierHandler);
        Pick(field, fieldHandler);
        TargetPracticeSettingsView settings = Settings;
        settings.distanceSlider.value = (yards - settings.minMaxDistance.x) / (settings.minMaxDistance.y - settings.minMaxDistance.x);
        settings.Apply();
    }

    /// <summary>The greens' shot from the device at the side angle given, played until the ball rests and the next one is teed; its flight.</summary>
    static TFlightData Pitch(float side)
    {
        return Shoot(45f, 20f, side, 6000f, settle: 1f);
    }

    /// <summary>Where a straight shot comes to rest, in yards down range (the greens' distance).</summary>
    static float RestYards(TFlightData flight)
    {
        return flight.trajectory[flight.trajectory.Count - 1].location.z / 0.9144f;
    }

    [Fact]
    public void ShotOnTheGreenIsAHitOneBesideItAMissAndThePerformanceShowsOneOfTwo()
    {
        StartPractice(member: true, loggedIn: true);
        CSimulationManager.instance.SetClubData("7 Iron");
        // Before any green: a shot of the main activity, not scored.
        float yards = RestYards(Pitch(0f));
        TargetPracticeResultView result = SceneObject<TargetPracticeResultView>();
        Assert.False(result.HitGameObject.activeSelf || result.MissGameObject.activeSelf);

        PlaceGreen("_easyTargetSizeToggle", "OnEasyFieldsClicked", "_easy1Toggle", "Easy1Clicked", yards);
        Assert.False(Settings.gameObject.activeSelf);
        Assert.True(Hud.FullVersionGameObject.activeSelf);
        Assert.Equal("1 EASY", Hud.FieldNameLabel.text);
        Assert.Equal(Mathf.RoundToInt(yards) + " YDS", Hud.DistanceLabel.text);

        Pitch(0f);
        Assert.True(result.HitGameObject.activeSelf);
        Assert.Equal(new[] { "100", "1", "0" }, new[] { Hud.AccuracyLabel.text, Hud.HitsLabel.text, Hud.MissesLabel.text });
        Pitch(20f);
        Assert.True(result.MissGameObject.activeSelf && !result.HitGameObject.activeSelf);
        Assert.Equal(new[] { "50", "1", "1" }, new[] { Hud.AccuracyLabel.text, Hud.HitsLabel.text, Hud.MissesLabel.text });
        // Closed: the green goes, and a later shot on its place is not one of its shots.
        Hud.CloseButtonClicked();
        Assert.True(Hud.ShortVersionGameObject.activeSelf && !Hud.FullVersionGameObject.activeSelf);
        Pitch(0f);

        Hud.OpenSettings();
        Child<UIToggle>(Settings, "_performanceToggle").value = true;
        Settings.PerformanceClicked();
        TargetPracticePerformanceItemView item = Assert.Single(Settings.GetComponentsInChildren<TargetPracticePerformanceItemView>());
        string[] figures = { "TARGET: Easy1 / CLUB: 7 Iron", Mathf.RoundToInt(yards).ToString(), "2", "1", "1", "50%" };
        Assert.Equal(figures, Figures(item));
        Assert.True(item.Images[0].gameObject.activeSelf && !item.Images[1].gameObject.activeSelf);

        // After a restart the session's row in the history offers its greens, as stored.
        LeaveRange();
        Restart();
        LogIn(501, "golfer");
        LoadScene("Main");
        HistoryPanel history = SceneObject<HistoryPanel>();
        history.gameObject.SetActive(true);
        history.practiceButton.value = true;
        history.UICall_OpenPracticeHistory();
        HistoryRowLabels row = Assert.Single(history.parentPanel.GetComponentsInChildren<HistoryRowLabels>());
        Assert.True(row.PgAvaialbeSprite.gameObject.activeSelf);
        row.OnPGButtonClicked();
        Assert.Equal(figures, Figures(Assert.Single(history.PerformancePanelMenuView.GetComponentsInChildren<TargetPracticePerformanceItemView>())));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ChosenFieldAndDistanceComeBackAfterARestart()
    {
        StartPractice(member: true, loggedIn: true);
        PlaceGreen("_hardTargetSizeToggle", "OnHardFieldsClicked", "_hard2Toggle", "Hard8Clicked", 212f);
        Assert.Equal("8 HARD", Hud.FieldNameLabel.text);

        Restart();
        StartPractice(member: true, loggedIn: true);
        Hud.OpenSettings();
        TargetPracticeSettingsView settings = Settings;
        Assert.True(settings.gameObject.activeSelf);
        Assert.True(Child<UIToggle>(settings, "_hardTargetSizeToggle").value && Child<UIToggle>(settings, "_hard2Toggle").value);
        Assert.False(Child<UIToggle>(settings, "_easy1Toggle").value);
        Assert.True(settings.transform.Find("HardModeFieldSelector").gameObject.activeSelf);
        Assert.False(settings.transform.Find("EasyModeFieldSelector").gameObject.activeSelf);
        Assert.Equal("212", settings.distanceSliderLabel.text);

        settings.Apply();
        Assert.Equal(TargetGreenField.Hard2, TargetPracticeController.Instance.TargetGreenFieldType);
        Assert.Equal(212f, TargetPracticeController.Instance.TargetGreenDistance, 3);
        Assert.Equal("212 YDS", Hud.DistanceLabel.text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AnUnreadableSavedFieldGivesTheFirstEasyFieldAndTheSavedDistance()
    {
        StartPractice(member: true, loggedIn: true);
        PlayerPrefs.SetString("TargetGreensSelectedFieldSettings", "Easy4");
        PlayerPrefs.SetFloat("TargetGreensLastUsedDistanceSettings", 180f);
        Hud.OpenSettings();
        TargetPracticeSettingsView settings = Settings;
        Assert.True(Child<UIToggle>(settings, "_easy1Toggle").value && Child<UIToggle>(settings, "_settingsToggle").value);
        Assert.Equal("180", settings.distanceSliderLabel.text);
        Assert.False(PlayerPrefs.HasKey("TargetGreensSelectedFieldSettings"));
    }

    [Fact]
    public void WithoutTheMembershipOrALoggedInPlayerTheGreensDoNotOpen()
    {
        StartPractice(member: false, loggedIn: true);
        UpgradeRequiredWindowUI window = MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Ui;
        Hud.OpenSettings();
        Assert.False(Settings.gameObject.activeSelf);
        Assert.True(window.Root.activeInHierarchy);
        Assert.Equal("UPGRADE REQUIRED", window.Header.text);

        Restart();
        StartPractice(member: true, loggedIn: false);
        window = MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Ui;
        Hud.OpenSettings();
        Assert.False(Settings.gameObject.activeSelf);
        Assert.True(window.Root.activeInHierarchy);
        Assert.Equal(new[] { "WARNING", "You must log in to use Practice Greens" }, new[] { window.Header.text, window.WarningText.text });
        Assert.Empty(Errors);
    }
}
