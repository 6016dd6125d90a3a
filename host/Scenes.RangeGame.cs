// The range scene's base, which every mode uses: the game and its managers, the tee, pin, camera and
// range markers, the HUD with the shot numbers, the pause menu and session settings, and the
// challenge and leaderboard panels that the game's set-up and shutdown look up in every mode. The
// other range parts add their mode's views to it.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildRangeGame()
    {
        GameObject tee = Obj("Prop_Tee", null);
        // Down range from the tee (+z): the pin, the 45-degree camera's target.
        GameObject pin = Obj("PinManager", null, typeof(PinManager));
        pin.transform.position = new Vector3(0f, 0f, 137f);
        // Behind the tee: where the camera stands is the golfer's view.
        GameObject camera = Obj("Camera", null, typeof(Camera), typeof(CGolfCamera));
        camera.transform.position = tee.transform.position + new Vector3(0f, 1.7f, -4f);

        GameObject manager = Obj("GameManager", null, typeof(CGameManager), typeof(CSimulationManager), typeof(TracerManager), typeof(GrassManager));

        // The range markers are measured from the driving pin at the tee, the centre line starts there.
        GameObject drivingPin = Obj("DrivingPin", null);
        drivingPin.transform.position = new Vector3(tee.transform.position.x, 0f, tee.transform.position.z);
        RangeMarkers markers = Obj("RangeMarkers", null, typeof(RangeMarkers)).GetComponent<RangeMarkers>();
        markers.drivingPin = drivingPin;
        DashedCenterLine centerLine = Obj("DashedCenterLine", null, typeof(DashedCenterLine)).GetComponent<DashedCenterLine>();
        centerLine.initialAnchorPositionObj = tee;
        Obj("YardLinePrefab", null).transform.position = tee.transform.position;

        Transform ui = Obj("UI Root", null, typeof(UIRoot)).transform;
        RangeHud(ui);
        RangePause(ui, manager, camera, markers.gameObject, centerLine.gameObject, pin);
        RangeChallengePanels(ui);
    }

    /// <summary>The shot numbers (NumericDisplays and its static sibling), the launch button and the fade.</summary>
    static void RangeHud(Transform ui)
    {
        GameObject hud = Obj("HudPanel", ui, typeof(UIPanel), typeof(NumericDisplays));
        foreach (string panel in new[] { "BottomPanel", "RightPanel", "TopRightPanel" })
        {
            Obj(panel, hud.transform, typeof(UIPanel));
        }
        NumericDisplays numbers = hud.GetComponent<NumericDisplays>();
        // The speed dials turn a needle.
        numbers.ballSpeed = RangeDial(hud.transform, "ballSpeed");
        numbers.clubSpeed = RangeDial(hud.transform, "clubSpeed");
        numbers.lineGraphManager = RangeGraphs(hud.transform);
        // The numbers between shots (the offline panel): it first wakes when the game shows it,
        // after the HUD has set it up.
        GameObject offline = Obj("OfflinePanel", ui, typeof(UIPanel), typeof(NumericDisplayStatic));
        numbers.siblingNumericDisplay = offline.GetComponent<NumericDisplayStatic>();
        numbers.siblingNumericDisplay.lineGraphManager = RangeGraphs(offline.transform);
        offline.SetActive(false);
        // Made before the pause menu, which registers with it when it wakes.
        RangeWire(Obj("UIOfflinePanelAutoHide", ui, typeof(UIOfflinePanelAutoHide)).GetComponent<UIOfflinePanelAutoHide>(), "_offlinePanel", offline);
        Obj("OfflineArrow", hud.transform, typeof(OfflineArrowPoint));
        Obj("SideAngleArrow", hud.transform, typeof(SideAngleArrowPoint));
        Obj("SideSpinArrow", hud.transform, typeof(SideSpinArrowPoint));

        // Stays active while the HUD is hidden for a flight, to fade it back in: the HUD and the numbers between shots.
        PanelFade fade = Obj("PanelFade", ui, typeof(PanelFade)).GetComponent<PanelFade>();
        fade.panel = hud.GetComponent<UIPanel>();
        fade.practiceOfflinePanel = offline.GetComponent<UIPanel>();
        Obj("Panel_LaunchButton", ui, typeof(UIPanel));
        Obj("ClubPopUpPrefab", ui);
        Obj("PauseButton", ui, typeof(UIButton));
    }

    /// <summary>A serialized field that the scene file sets (the Inspector's wiring).</summary>
    static void RangeWire(Component target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static NumericData RangeDial(Transform hud, string name)
    {
        NumericData dial = Obj(name, hud, typeof(NumericData)).GetComponent<NumericData>();
        Obj("Needle", dial.transform, typeof(UI_NeedleAnimator));
        return dial;
    }

    /// <summary>The trajectory view: its line template and the dot that marks a line's ends.</summary>
    static LineGraphManager RangeGraphs(Transform parent)
    {
        LineGraphManager graphs = Obj("LineGraphManager", parent, typeof(LineGraphManager)).GetComponent<LineGraphManager>();
        graphs.lineGraph = Obj("LineGraph", graphs.transform, typeof(LineGraph)).GetComponent<LineGraph>();
        GameObject dot = Obj("Dot", graphs.transform, typeof(UITexture));
        dot.SetActive(false);
        graphs.lineGraph.dotPrefab = dot;
        return graphs;
    }

    /// <summary>The pause menu with its exit popup, and the session settings.</summary>
    static void RangePause(Transform ui, GameObject manager, GameObject camera, GameObject markers, GameObject centerLine, GameObject pin)
    {
        GameObject exit = Obj("GameExitPanel", ui, typeof(GameExitPanelView));
        foreach (string button in new[] { "_newGameButton", "_repeatGameButton", "_exitButton" })
        {
            Obj("Label", Obj(button, exit.transform, typeof(UIEventListener)).transform, typeof(UILabel));
        }
        exit.SetActive(false);

        PauseMenu pause = Obj("PauseMenu", ui, typeof(PauseMenu)).GetComponent<PauseMenu>();
        pause.GameExitPanel = exit.GetComponent<GameExitPanelView>();
        pause.gameObject.SetActive(false);
        // The HUD's pause button shows it (the button's onClick in the scene file).
        Obj("PauseButton", ui).GetComponent<UIButton>().onClick.Add(new EventDelegate(() => pause.gameObject.SetActive(true)));

        Obj("AlignmentModeNotification", ui, typeof(AlignmentModeNotificationUI));
        GameObject settingsObject = Obj("PauseSettings", ui, typeof(PauseSettings));
        PauseSettings settings = settingsObject.GetComponent<PauseSettings>();
        settings.GameManager = manager.GetComponent<CGameManager>();
        settings.golfCamera = camera.GetComponent<CGolfCamera>();
        settings.pin = markers;
        settings.centerline = centerLine;
        pin.GetComponent<PinManager>().settings = settings;
        pin.GetComponent<PinManager>().yardMarkers = markers;
        // The choices each list offers (membership removes some).
        settings.cameraAngleMenu = RangePopup(settingsObject, "CameraAngle", "FIRST PERSON", "DYNAMIC", "DOWNRANGE", "FOLLOW BALL", "45 DEGREE");
        settings.tracerMenu = RangePopup(settingsObject, "Tracers", "SINGLE SHOT", "5 SHOTS", "50 SHOTS");
        settings.conditionsMenu = RangePopup(settingsObject, "Conditions", "NORMAL", "SOFT", "FIRM");
        settings.conditionsMenu.gameObject.AddComponent<BoxCollider>();
        settings.windSpeedMenu = RangePopup(settingsObject, "WindSpeed", "0", "5", "10", "15", "20", "25", "30");
        settings.windDirectionMenu = RangePopup(settingsObject, "WindDirection", "NONE", "NORTH", "NORTH EAST", "EAST", "SOUTH EAST", "SOUTH", "SOUTH WEST", "WEST", "NORTH WEST");
        settings.humidityMenu = RangePopup(settingsObject, "Humidity", "10%", "20%", "30%", "40%", "50%", "60%", "70%", "80%", "90%");
        // Membership hides a whole group (the toggles' parent), not the settings panel.
        Transform hand = Obj("HandGroup", settingsObject.transform).transform;
        settings.leftHandToggle = Obj("LeftHand", hand, typeof(UIToggle), typeof(BoxCollider)).GetComponent<UIToggle>();
        settings.rightHandToggle = Obj("RightHand", hand, typeof(UIToggle), typeof(BoxCollider)).GetComponent<UIToggle>();
        Transform spin = Obj("SpinGroup", settingsObject.transform).transform;
        settings.sideSpinToggle = Obj("SideSpin", spin, typeof(UIToggle)).GetComponent<UIToggle>();
        settings.axisSpinToggle = Obj("AxisSpin", spin, typeof(UIToggle)).GetComponent<UIToggle>();
    }

    /// <summary>A left/right switch: its bar and knob are sprites.</summary>
    static Toggle RangeToggle(Transform parent, string name)
    {
        Toggle toggle = Obj(name, parent, typeof(Toggle)).GetComponent<Toggle>();
        toggle.toggleBGField = Obj("Background", toggle.transform, typeof(UISprite));
        toggle.toggleSwitch = Obj("Switch", toggle.transform, typeof(UISprite));
        return toggle;
    }

    static UIPopupList RangePopup(GameObject settings, string name, params string[] items)
    {
        UIPopupList popup = Obj(name, settings.transform, typeof(UIPopupList)).GetComponent<UIPopupList>();
        popup.items.AddRange(items);
        return popup;
    }

    /// <summary>
    /// The challenge, play-again and leaderboard panels: the game's set-up and shutdown reach them in
    /// every mode.
    /// </summary>
    static void RangeChallengePanels(Transform ui)
    {
        Obj("Label_WinnerName", Obj("WinnerPanel", ui).transform, typeof(UILabel));
        Obj("Panel_UI_ChallengesLBandExit", ui, typeof(UIPanel));
        Obj("Panel_MiniScoreBoard", ui, typeof(MiniScoreBoardManager));
        Obj("Panel_UI_PreAndPostShotPill", ui, typeof(UI_PillPanelManager));
        UI_Options options = Obj("Panel_UI_ChallengeSettings", ui, typeof(UI_Options)).GetComponent<UI_Options>();
        options.closestToPinHandnessToggle = RangeToggle(options.transform, "ClosestToPinHandness");
        options.longDriveHandnessToggle = RangeToggle(options.transform, "LongDriveHandness");
        options.targetPracticeHandnessToggle = RangeToggle(options.transform, "TargetPracticeHandness");
        Obj("Panel_UI_PlayAgain", ui, typeof(UI_PlayAgain));
        Obj("Label_WinnerName_PG", ui, typeof(UILabel));
        Transform rounds = Obj("Panel_UI_RoundsAndTurns", ui).transform;
        Obj("PlayerName", rounds, typeof(UILabel));
        Obj("NextShotLabel", rounds, typeof(UILabel));
        Obj("GameRound_Master", rounds, typeof(UI_GameRoundPanelObjects));
        Obj("GameRound_Master_mini", rounds, typeof(UI_GameRoundPanelObjects));
        Transform leaderboard = Obj("Panel_Leaderboard", ui).transform;
        Obj("LeaderboardEntry_Master", leaderboard, typeof(UISprite));
        Obj("LeaderboardEntry_Master_EndGame", leaderboard, typeof(UISprite));
        Obj("MP_Leaderboard", leaderboard);
        Obj("MP_Leaderboard_EndGame", leaderboard);
        Obj("SP_FinalResults", leaderboard, typeof(CGFinalResultsUIManager));
        Obj("SP_FinalResults_EndGame", leaderboard, typeof(CGFinalResultsUIManager));
        Obj("Label_PinDistance", leaderboard, typeof(UILabel));
        Obj("NextPlayerPopUp", ui, typeof(NextPlayerPopUp));
    }
}
