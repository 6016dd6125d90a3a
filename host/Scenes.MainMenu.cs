// The "Main" scene, menu part: the dashboard (MainMenu, LoadLvls) with its panels and feature buttons, the
// About slide menu, the mode carrier (CGameSelectManager), the pairing screens, the connection status and its
// views, leveling and the alignment-mode notice.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // The security types the pairing screens compare against (ConnectionScreensNew.BridgeConnect).
    static readonly string[] SecurityTypes = { "None", "WEP", "WEP Open", "WPA", "WPA2 (recommended)" };

    static partial void BuildMainMenu()
    {
        Transform uiWrapper = Obj("UIWrapper", null, typeof(UIRoot)).transform;
        GameObject mainUI = Obj("Main_UI", uiWrapper, typeof(MainMenu), typeof(LoadLvls));
        MainMenu menu = mainUI.GetComponent<MainMenu>();
        UIRegistration registration = InScene<UIRegistration>();

        new GameObject("CGameSelectManager", typeof(CGameSelectManager));
        new GameObject("ConnectedStatus", typeof(ConnectedStatus));

        // The dashboard panels and the feature buttons that membership greys out (ButtonSwitchColor tints its "Image").
        menu.practiceChallengePanel = Child(mainUI.transform, "practiceChallengePanel");
        menu.challengesPanel = Child(mainUI.transform, "challengesPanel");
        menu.GameImprovementPanel = Child(mainUI.transform, "GameImprovementPanel");
        menu.buttonPractice = FeatureButton(menu.practiceChallengePanel, "buttonPractice");
        menu.buttonChallenges = FeatureButton(menu.practiceChallengePanel, "buttonChallenges");
        menu.buttonGameImprovement = FeatureButton(menu.practiceChallengePanel, "buttonGameImprovement");
        menu.buttonProfile = FeatureButton(menu.practiceChallengePanel, "buttonProfile");
        menu.buttonChallengeLongDrive = FeatureButton(menu.challengesPanel, "buttonChallengeLongDrive");
        menu.buttonChallengeTargetPractice = FeatureButton(menu.challengesPanel, "buttonChallengeTargetPractice");
        menu.buttonChallengeClosestToPin = FeatureButton(menu.challengesPanel, "buttonChallengeClosestToPin");
        menu.buttonSkillsAssessment = FeatureButton(menu.GameImprovementPanel, "buttonSkillsAssessment");

        // Connection status views: the dot's spinner and the toggle's state are tinted sprites, the pill is one.
        GameObject dot = Child(mainUI.transform, "ConnectionStatusDot", typeof(ConnectionStatusUIDot));
        dot.GetComponent<ConnectionStatusUIDot>().spinSprite = Child(dot.transform, "spinSprite", typeof(UISprite));
        Child(mainUI.transform, "ConnectionStatusPill", typeof(UISprite), typeof(ConnectionStatusUIPill));
        GameObject toggle = Child(mainUI.transform, "ConnectionButton", typeof(ConnectionButtonToggle));
        toggle.GetComponent<ConnectionButtonToggle>().connectedState = Child(toggle.transform, "connectedState", typeof(UISprite));
        Child(mainUI.transform, "UnitLevelingView", typeof(UnitLevelingView));
        Child(uiWrapper, "AlignmentModeNotification", typeof(AlignmentModeNotificationUI));

        // About slides in from its dashboard button (not a membership feature: the button's gate is off) and out
        // from its close button.
        GameObject about = Child(mainUI.transform, "AboutPanel", typeof(AboutPanel), typeof(SlideInAndOutInfo));
        Child(about.transform, "CloseButton", typeof(UIButtonSlideOutMenu));
        about.SetActive(false);
        UIButtonSlideInMenu aboutButton = Child(mainUI.transform, "AboutButton", typeof(UIButtonSlideInMenu)).GetComponent<UIButtonSlideInMenu>();
        aboutButton.menuToSlideIn = about;
        aboutButton.disable = true;

        // Pairing: the current screens, opened from the dashboard or from device registration.
        ConnectionScreensNew screens = InScene<ConnectionScreensNew>()
            ?? Child(uiWrapper, "ConnectionScreensNew", typeof(ConnectionScreensNew)).GetComponent<ConnectionScreensNew>();
        screens.gameObject.SetActive(false);
        screens.MainUI = menu;
        screens.registrationScreens = registration;
        screens.networkSecurityTypes = SecurityPopup(screens.transform);
        menu.connectionScreens = screens;
        if (registration != null && registration.connectionScreensObject == null)
        {
            registration.connectionScreensObject = screens;
        }

        // The older pairing wizard: searching, network data, connected.
        GameObject wizard = Child(uiWrapper, "ConnectionScreens", typeof(ConnectionScreens));
        wizard.SetActive(false);
        ConnectionScreens legacy = wizard.GetComponent<ConnectionScreens>();
        legacy.MainUI = mainUI;
        legacy.registration = registration;
        legacy.registrationScreens = registration != null ? registration.gameObject : null;
        legacy.ScreenOne = Child(wizard.transform, "ScreenOne", typeof(ConnectionScreenOne));
        legacy.ScreenTwo = Child(wizard.transform, "ScreenTwo");
        legacy.ScreenThree = Child(wizard.transform, "ScreenThree", typeof(ConnectionScreenThree));
        legacy.ScreenFive = Child(wizard.transform, "ScreenFive", typeof(ConnectionScreenFive));
        legacy.ScreenThree.GetComponent<ConnectionScreenThree>().networkSecurityTypes = SecurityPopup(legacy.ScreenThree.transform);
        // A step dot is two sprites: the ring and the fill that marks the steps reached (ConnectionScreens.DotsOn).
        legacy.screenDots = Child(wizard.transform, "screenDots", typeof(UISprite), typeof(UISprite)).GetComponent<UISprite>();
        legacy.screenDots.gameObject.SetActive(false);
    }

    static GameObject Child(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T InScene<T>() where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(c => c.gameObject.scene.IsValid());
    }

    static ButtonSwitchColor FeatureButton(GameObject panel, string name)
    {
        GameObject button = Child(panel.transform, name, typeof(ButtonSwitchColor));
        // Side by side on their panel, so the upgrade window opens at the button pressed (its Origin).
        button.transform.localPosition = new Vector3(300f * (panel.transform.childCount - 1), 0f, 0f);
        Child(button.transform, "Image", typeof(UISprite));
        return button.GetComponent<ButtonSwitchColor>();
    }

    static UIPopupList SecurityPopup(Transform screen)
    {
        UIPopupList popup = Child(screen, "networkSecurityTypes", typeof(UIPopupList)).GetComponent<UIPopupList>();
        popup.items.AddRange(SecurityTypes);
        return popup;
    }
}
