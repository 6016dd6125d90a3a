/*
 * Drives the menu of the "Main" scene through its public handlers and checks the UI and device
 * state they leave behind. Each test goes through OpenMain, which writes settings lines to a file
 * in DataFolder before the scene loads and then reaches the dashboard. The test then advances the
 * Engine by steps, frames or seconds so that timed work can run, such as membership readiness,
 * windows closing themselves and connection timeouts. Shared state lives in singletons such as
 * SecurityWrapperService.Instance, ConnectedStatus.Instance and UIData. The tests read these
 * directly and sometimes set them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DalviRelWrapper;
using Security;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The "Main" scene's menu part: the dashboard and its membership gates, starting a mode, pairing the device,
/// the connection status, and About. The device stand-in's licence check never passes, so a mode the
/// membership grants ends at the connectivity warning; the range is reached by choosing the mode and loading.
/// </summary>
public class MenuTests : TestGame
{
    /// <summary>
    /// Both fields are set only by OpenMain from the dashboard object, so a test that reads them
    /// before calling OpenMain gets null.
    /// </summary>
    MainMenu menu;
    LoadLvls levels;

    // The dashboard of a fresh "Main" scene (past the login screen by "register later", when it is up), with
    // the device settings given.
    void OpenMain(params string[] deviceSettings)
    {
        // Written before LoadScene so the scene finds these settings when it loads; calling
        // OpenMain() with no arguments writes an empty file.
        File.WriteAllLines(Path.Combine(DataFolder, "Device.cfg"), deviceSettings);
        LoadScene("Main");
        LoginManager login = UnityEngine.Object.FindObjectOfType<LoginManager>();
        // The login screen may be absent, and it is dismissed only when FindObjectOfType finds
        // one, so the dashboard lookup below works either way.
        if (login != null)
        {
            login.UICALL_RegisterLater();
        }
        // The dashboard is fetched by name through the tracked-object registry, and MainMenu and
        // LoadLvls are both components on that one object.
        GameObject dashboard = CManagerTrackedGameObjects.instance.FindGameObject("Main_UI");
        menu = dashboard.GetComponent<MainMenu>();
        levels = dashboard.GetComponent<LoadLvls>();
        // One engine step after the components are fetched, so the dashboard has run a frame
        // before any handler is called.
        Engine.Step();
    }

    /// <summary>
    /// Read afresh from the UIData singleton on every access, so it still points at the current
    /// window after UIData rebuilds its overlays.
    /// </summary>
    static UpgradeRequiredWindowUI UpgradeWindow
    {
        get { return MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Ui; }
    }

    /// <summary>
    /// Reads the colour of the button's child named "Image": in the tests, grey marks a mode that
    /// is not granted and white marks a granted one.
    /// </summary>
    static Color ImageColor(ButtonSwitchColor button)
    {
        return button.transform.Find("Image").GetComponent<UIWidget>().color;
    }

    [Fact]
    public void LockedModesShowTheUpgradeWindowAtTheirButtonAndAGrantedOneOpensItsPanel()
    {
        OpenMain("autoconnect=true");

        // Before membership data is ready, pressing a mode gives the connectivity message, not the
        // upgrade window.
        levels.LoadPracticeLevel();
        Assert.True(menu.connectivityUserFeedback.gameObject.activeSelf);
        Assert.Equal("Please Verify Device Connectivity", menu.connectivityUserFeedback.text);
        Assert.False(UpgradeWindow.Root.activeSelf);

        // RunUntil returns false if membership is not ready within 2 seconds, which fails the
        // assert. The extra half second lets the button colours update.
        Assert.True(Engine.RunUntil(() => SecurityWrapperService.Instance.IsMMSReady, 2f));
        Engine.RunSeconds(0.5f);
        Assert.Equal(Color.grey, ImageColor(menu.buttonPractice));

        // Membership is now ready and practice is not granted, so the press opens the upgrade
        // window anchored at the pressed button's position.
        levels.LoadPracticeLevel();
        Assert.True(UpgradeWindow.Root.activeSelf);
        Assert.Equal("UPGRADE REQUIRED", UpgradeWindow.Header.text);
        Assert.Equal(menu.buttonPractice.transform.position, UpgradeWindow.Origin.position);
        // After 3.5 seconds the window has closed itself. The next press checks that the anchor
        // moves to the game improvement button.
        Engine.RunSeconds(3.5f);
        Assert.False(UpgradeWindow.Root.activeSelf);

        levels.LoadGameImprovementSelector();
        Assert.Equal(menu.buttonGameImprovement.transform.position, UpgradeWindow.Origin.position);
        Engine.RunSeconds(3.5f);

        // Granting only Module_Challenges turns that button white while practice stays grey. The
        // challenge press then opens its panel without the upgrade window.
        SecurityWrapperService.Instance.SetFeatureFlagForTest(STSWMMSFeatureFlagType.Module_Challenges, true);
        Engine.RunSeconds(0.5f);
        Assert.Equal(Color.white, ImageColor(menu.buttonChallenges));
        Assert.Equal(Color.grey, ImageColor(menu.buttonPractice));
        levels.LoadChallengeSelector();
        Assert.False(UpgradeWindow.Root.activeSelf);
        Assert.True(menu.challengesPanel.activeSelf);
        Assert.False(menu.practiceChallengePanel.activeSelf);
    }

    [Fact]
    public void AMenuHiddenAndShownAgainHearsMembershipUpdatesOnceAndNotAfterItIsGone()
    {
        OpenMain();
        // OnMMSUpdated is a private event field, read by reflection. Counting the invocation-list
        // entries whose Target is this menu shows how many handlers the menu has subscribed.
        FieldInfo handlers = typeof(SecurityWrapperService).GetField("OnMMSUpdated", BindingFlags.Instance | BindingFlags.NonPublic);
        // With no subscribers the delegate is null, and ?? 0 counts that as zero.
        Func<int> menuHandlers = () => ((System.Delegate)handlers.GetValue(SecurityWrapperService.Instance))?.GetInvocationList().Count(d => d.Target == (object)menu) ?? 0;
        // Three hide and show cycles: if each enable subscribed and no disable removed the
        // handler, the count would come to more than one.
        for (int i = 0; i < 3; i++)
        {
            menu.gameObject.SetActive(false);
            menu.gameObject.SetActive(true);
        }
        Assert.Equal(1, menuHandlers());

        menu.gameObject.SetActive(false);
        // Unity's Destroy takes effect at the end of the frame, so Engine.Step is needed before
        // the count can drop to zero.
        UnityEngine.Object.Destroy(menu.gameObject);
        Engine.Step();
        Assert.Equal(0, menuHandlers());
    }

    [Fact]
    public void AGrantedModeMeetsTheLicenceCheckAndTheChosenModeLoadsTheRange()
    {
        OpenMain("autoconnect=true");
        Assert.True(Engine.RunUntil(() => SecurityWrapperService.Instance.IsMMSReady, 2f));
        // Only Challenges_LongDrive is granted, and only after membership is ready, so the press
        // below gets past the membership gate.
        SecurityWrapperService.Instance.SetFeatureFlagForTest(STSWMMSFeatureFlagType.Challenges_LongDrive, true);

        // Past the membership gate, the launch (VerifyESN) wants the licence checked: the stand-in's never is.
        levels.LoadLongDrivChallenge();
        Assert.False(UpgradeWindow.Root.activeSelf);
        Assert.Equal("Please Verify Device Connectivity", menu.connectivityUserFeedback.text);
        // After 5.5 seconds the connectivity message has hidden itself and the scene is still
        // "Main", so the launch did not go ahead.
        Engine.RunSeconds(5.5f);
        Assert.False(menu.connectivityUserFeedback.gameObject.activeSelf);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);

        // The mode chosen and the range loaded by the handlers the launch itself calls.
        CGameSelectManager.instance.SetGameModeLongDrive();
        // The loading panel shows at once, and the Range scene must be active within 3 seconds
        // with LongDrive as the selected rules.
        levels.Load(LoadLvls.GameLevelName);
        Assert.True(MonoSingleton<UIData>.Singleton.LoadingPanelData.LoadingPanelUi.gameObject.activeSelf);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Range, 3f));
        Assert.Equal(CGameManager.GAME_RULES_TYPE.LongDrive, CGameSelectManager.instance.gameSelected);
    }

    // Network mode from the dashboard: the box is searched for, then the network data screen opens, as the code
    // opens it once the box stands connected (its licence checked, which the stand-in never gets to).
    ConnectionScreensNew OpenNetworkDataScreen()
    {
        ConnectionScreensNew screens = menu.connectionScreens;
        // Opening the connection screens from the dashboard hides the dashboard object, which the
        // caller later relies on when returning.
        menu.ActivateConnectionFromDashboard();
        Assert.True(screens.connectionSelectionScreen.activeInHierarchy);
        Assert.False(menu.gameObject.activeSelf);
        screens.OpenNetworkMode();
        // Three seconds of searching is enough for the direct connection screen to appear.
        Engine.RunSeconds(3f);
        Assert.True(screens.directConnectionScreen.activeSelf);
        // The screens are swapped to the credentials form by hand before LoadDirectConnect, so the
        // caller gets the form ready for input.
        screens.directConnectionScreen.SetActive(false);
        screens.networkCredentialsScreen.SetActive(true);
        screens.LoadDirectConnect();
        return screens;
    }

    [Fact]
    public void NetworkPairingHandsTheNetworkToTheDeviceAndRemembersIt()
    {
        // The settings name the network and the password that the test later enters.
        OpenMain("network=HomeNet:secret");
        ConnectionScreensNew screens = OpenNetworkDataScreen();
        Assert.True(screens.networkConnectButton.activeSelf);
        screens.networkName.value = "HomeNet";
        screens.networkSecurityTypes.value = "WPA2 (recommended)";
        // A submit with an empty password is refused with feedback and sends no config, so
        // LastNetworkConfig.SSID stays null.
        screens.AttemptNetworkSubmit();
        Engine.Step();
        Assert.Contains("Password cannot be left empty", screens.userFeedbackLabel.text);
        Assert.Null(SecurityWrapperService.Instance.LastNetworkConfig.SSID);

        screens.password.value = "secret";
        // The submit button is disabled while the request is pending, and one step later it is
        // enabled again with the config on the device.
        screens.AttemptNetworkSubmit();
        Assert.False(screens.submitButton.isEnabled);
        Engine.Step();
        RIPENetworkConfigType config = SecurityWrapperService.Instance.LastNetworkConfig;
        Assert.Equal("HomeNet", config.SSID);
        // The label "WPA2 (recommended)" maps to RIPE_ENC_WPA2, and the config targets node 1.
        Assert.Equal(RIPEEncryptionType.RIPE_ENC_WPA2, config.encryptionType);
        Assert.Equal("secret", config.password);
        Assert.Equal(1, config.nodeToConfig);
        Assert.True(SecurityWrapperService.Instance.IsConnected);
        Assert.True(screens.submitButton.isEnabled);

        // The test returns to the dashboard and reopens the form, which now shows the create
        // buttons and keeps the chosen security type.
        screens.SkipToMain();
        Assert.True(menu.gameObject.activeSelf);
        Assert.False(screens.gameObject.activeSelf);
        screens.LoadDirectConnect();
        Assert.True(screens.networkCreateButtons.activeSelf);
        Assert.Equal("WPA2 (recommended)", screens.networkSecurityTypes.value);
    }

    [Fact]
    public void NetworkPairingThatTheBoxCannotJoinTimesOutAndReturnsToTheDashboard()
    {
        OpenMain("network=HomeNet:secret");
        ConnectionScreensNew screens = OpenNetworkDataScreen();
        screens.networkName.value = "HomeNet";
        // WPA together with a password that differs from the one in the settings means the box
        // never joins.
        screens.networkSecurityTypes.value = "WPA";
        screens.password.value = "wrong";
        screens.AttemptNetworkSubmit();

        // At 30 seconds the attempt is still pending with the password field locked. By 61 seconds
        // it has timed out and the field is unlocked.
        Engine.RunSeconds(30f);
        Assert.Equal(RIPEEncryptionType.RIPE_ENC_WPA, SecurityWrapperService.Instance.LastNetworkConfig.encryptionType);
        Assert.StartsWith("Attempting connection. Please wait...", screens.userFeedbackLabel.text);
        Assert.False(screens.password.enabled);
        Engine.RunSeconds(31f);
        Assert.Contains("Connection timed out", screens.userFeedbackLabel.text);
        Assert.True(screens.password.enabled);
        Assert.False(menu.gameObject.activeSelf);
        // Five more seconds bring back the dashboard. Since the join failed, nothing was stored
        // under the "NetworkName" preference.
        Engine.RunSeconds(5f);
        Assert.True(menu.gameObject.activeSelf);
        Assert.False(screens.gameObject.activeSelf);
        Assert.Equal("", PlayerPrefs.GetString("NetworkName", ""));
    }

    [Fact]
    public void StatusFollowsTheDeviceFromSearchingToLicenceChecking()
    {
        OpenMain();
        // Each status widget is a child component of the menu. They are fetched once and read
        // after each state change.
        UILabel dot = menu.GetComponentInChildren<ConnectionStatusUIDot>().connectionLabel;
        ConnectionStatusUIPill pill = menu.GetComponentInChildren<ConnectionStatusUIPill>();
        GameObject toggle = menu.GetComponentInChildren<ConnectionButtonToggle>().connectedState;
        UnitLevelingView leveling = menu.GetComponentInChildren<UnitLevelingView>();
        // After 1.5 seconds with no connection the state is SEARCHING, and every widget shows that
        // there is no connection.
        Engine.RunSeconds(1.5f);
        Assert.Equal(ConnectedStatus.BOX_CONNECTION_STATE.SEARCHING, ConnectedStatus.Instance.currentState);
        Assert.Equal("LOOKING FOR CONNECTION...", dot.text);
        Assert.Equal("NOT CONNECTED", pill.connectionLabel.text);
        Assert.False(toggle.activeSelf);

        menu.ActivateConnectionFromDashboard();
        // Direct mode connects at once. Five seconds later the state has moved on to
        // LICENSE_CHECKING while the direct screen stays open.
        menu.connectionScreens.OpenDirectMode();
        Assert.True(SecurityWrapperService.Instance.IsConnected);
        Engine.RunSeconds(5f);
        Assert.Equal(ConnectedStatus.BOX_CONNECTION_STATE.LICENSE_CHECKING, ConnectedStatus.Instance.currentState);
        Assert.True(menu.connectionScreens.directConnectionScreen.activeSelf);
        // Back on the dashboard, one step updates the widgets: a yellow pill, the connected
        // toggle, and no device level button while the licence is being checked.
        menu.connectionScreens.SkipToMain();
        Engine.Step();
        Assert.Equal("CHECKING LICENSE FILES...", dot.text);
        Assert.Equal("PLEASE WAIT", pill.connectionLabel.text);
        Assert.Equal(Color.yellow, pill.GetComponent<UISprite>().color);
        Assert.True(toggle.activeSelf);
        Assert.False(leveling.DeviceLevelButton.activeSelf);
    }

    [Fact]
    public void OlderWizardFindsTheBoxTakesTheNetworkAndReturnsToTheDashboard()
    {
        OpenMain("autoconnect=true");
        // The older wizard is found by its tracked name and moves through numbered screen objects.
        ConnectionScreens wizard = CManagerTrackedGameObjects.instance.FindGameObject("ConnectionScreens").GetComponent<ConnectionScreens>();
        wizard.ActivateFromDashboard();
        Engine.Step();
        Assert.True(wizard.ScreenOne.activeSelf);
        // With autoconnect set, screen two appears within 3 seconds once the box is found.
        Assert.True(Engine.RunUntil(() => wizard.ScreenTwo.activeSelf, 3f));

        wizard.SetScreen_03();
        ConnectionScreenThree network = wizard.ScreenThree.GetComponent<ConnectionScreenThree>();
        Engine.Step();
        network.networkName.value = "HomeNet";
        // A submit with only the network name reaches screen five within a second and shows that
        // name. Within another second the wizard closes and hands back to the dashboard.
        network.AttemptNetworkSubmit();
        Assert.True(Engine.RunUntil(() => wizard.ScreenFive.activeSelf, 1f));
        Assert.Equal("HomeNet", wizard.networkNamePlaceholder.text);
        Assert.True(Engine.RunUntil(() => !wizard.gameObject.activeSelf, 1f));
        Assert.True(menu.gameObject.activeSelf);
    }

    [Fact]
    public void AboutShowsTheDevicesSerialNumberAndFirmwareAndSendsTheLog()
    {
        var log = new List<string>();
        // Routing the engine log into a list lets the test check what the send-log actions wrote.
        Engine.LogHandler = log.Add;
        OpenMain("esn=ESN123456789", "firmware=2.4.1", "member_first_name=Grace", "member_last_name=Hopper", "autoconnect=true");
        AboutPanel about = menu.GetComponentInChildren<AboutPanel>(true);
        Func<string, string> label = name => about.transform.Find(name).GetComponent<UILabel>().text;
        // Before the device connects, the serial number label reads NOT CONNECTED.
        menu.transform.Find("AboutButton").gameObject.SendMessage("OnClick");
        Assert.Equal("NOT CONNECTED", label("unitSerialNumberLabel"));

        // Once connected, the open panel fills from the settings written above. The shot counter
        // is 0 and, with nobody logged in, the registration label asks for a login.
        Assert.True(Engine.RunUntil(() => SecurityWrapperService.Instance.IsConnected, 2f));
        Assert.True(about.GetComponent<SlideInAndOut>().isVisible);
        Assert.Equal(SoftwareVersion.ShortVersion, label("softwareVersionLabel"));
        Assert.Equal("ESN123456789", label("unitSerialNumberLabel"));
        Assert.Equal("2.4.1", label("firmwareVersionLabel"));
        Assert.Equal("0", label("shotCounterLabel"));
        Assert.Equal("PLEASE LOG IN", label("registeredToLabel"));

        // Logging a line first makes sure a current log exists. Sending it logs a path ending in
        // Logs/current.log, and with no previous log the message says so.
        AppLog.Log("About test", true);
        about.SendCurrentLogs();
        Assert.Contains(log, l => l.EndsWith(Path.Combine("Logs", "current.log")));
        about.SendPreviousLogs();
        Assert.Contains(log, l => l.Contains("there is no log file"));

        about.transform.Find("CloseButton").gameObject.SendMessage("OnClick");
        // One second lets the panel slide out, after which it is inactive.
        Engine.RunSeconds(1f);
        Assert.False(about.gameObject.activeSelf);

        // After an offline login without a session, reopening About shows the configured member's
        // first and last names.
        LogInOffline("grace", startSession: false);
        menu.transform.Find("AboutButton").gameObject.SendMessage("OnClick");
        Assert.Equal("Grace Hopper", label("registeredToLabel"));
    }
}
