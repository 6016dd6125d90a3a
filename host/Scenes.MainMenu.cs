// The "Main" scene, menu part: the dashboard (MainMenu, LoadLvls) with its panels and feature buttons, the
// About slide menu, the mode carrier (CGameSelectManager), the pairing screens, the connection status and its
// views, leveling and the alignment-mode notice.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // The security types the pairing screens compare against (ConnectionScreensNew.BridgeConnect).
    static readonly string[] MenuSecurityTypes = { "None", "WEP", "WEP Open", "WPA", "WPA2 (recommended)" };

    static partial void BuildMainMenu()
    {
        Transform uiRoot = Obj("UI Root", null, typeof(UIRoot)).transform;
        GameObject mainUI = Obj("Main_UI", uiRoot, typeof(MainMenu), typeof(LoadLvls));
        MainMenu menu = mainUI.GetComponent<MainMenu>();
        UIRegistration registration = MenuFind<UIRegistration>();

        new GameObject("CGameSelectManager", typeof(CGameSelectManager));
        new GameObject("ConnectedStatus", typeof(ConnectedStatus));

        // The dashboard panels and the feature buttons that membership greys out (ButtonSwitchColor tints its "Image").
        menu.practiceChallengePanel = MenuChild(mainUI.transform, "practiceChallengePanel");
        menu.challengesPanel = MenuChild(mainUI.transform, "challengesPanel");
        menu.GameImprovementPanel = MenuChild(mainUI.transform, "GameImprovementPanel");
        menu.buttonPractice = MenuButton(menu.practiceChallengePanel, "buttonPractice");
        menu.buttonChallenges = MenuButton(menu.practiceChallengePanel, "buttonChallenges");
        menu.buttonGameImprovement = MenuButton(menu.practiceChallengePanel, "buttonGameImprovement");
        menu.buttonProfile = MenuButton(menu.practiceChallengePanel, "buttonProfile");
        menu.buttonChallengeLongDrive = MenuButton(menu.challengesPanel, "buttonChallengeLongDrive");
        menu.buttonChallengeTargetPractice = MenuButton(menu.challengesPanel, "buttonChallengeTargetPractice");
        menu.buttonChallengeClosestToPin = MenuButton(menu.challengesPanel, "buttonChallengeClosestToPin");
        menu.buttonSkillsAssessment = MenuButton(menu.GameImprovementPanel, "buttonSkillsAssessment");
        // MainMenu shows the practice or the challenges panel; the Game Improvement one waits for its button.
        menu.GameImprovementPanel.SetActive(false);

        // Connection status views: the dot's spinner and the toggle's state are tinted sprites, the pill is one.
        GameObject dot = MenuChild(mainUI.transform, "ConnectionStatusDot", typeof(ConnectionStatusUIDot));
        dot.GetComponent<ConnectionStatusUIDot>().spinSprite = MenuChild(dot.transform, "spinSprite", typeof(UISprite));
        MenuChild(mainUI.transform, "ConnectionStatusPill", typeof(UISprite), typeof(ConnectionStatusUIPill));
        GameObject toggle = MenuChild(mainUI.transform, "ConnectionButton", typeof(ConnectionButtonToggle));
        toggle.GetComponent<ConnectionButtonToggle>().connectedState = MenuChild(toggle.transform, "connectedState", typeof(UISprite));
        MenuChild(mainUI.transform, "UnitLevelingView", typeof(UnitLevelingView));
        MenuChild(uiRoot, "AlignmentModeNotification", typeof(AlignmentModeNotificationUI));

        // About slides in from its dashboard button (not a membership feature: the button's gate is off) and out
        // from its close button.
        GameObject about = MenuChild(mainUI.transform, "AboutPanel", typeof(AboutPanel), typeof(SlideInAndOutInfo));
        MenuChild(about.transform, "CloseButton", typeof(UIButtonSlideOutMenu));
        about.SetActive(false);
        UIButtonSlideInMenu aboutButton = MenuChild(mainUI.transform, "AboutButton", typeof(UIButtonSlideInMenu)).GetComponent<UIButtonSlideInMenu>();
        aboutButton.menuToSlideIn = about;
        aboutButton.disable = true;

        // Pairing: the current screens, opened from the dashboard or from device registration.
        ConnectionScreensNew screens = MenuFind<ConnectionScreensNew>()
            ?? MenuChild(uiRoot, "ConnectionScreensNew", typeof(ConnectionScreensNew)).GetComponent<ConnectionScreensNew>();
        screens.gameObject.SetActive(false);
        screens.MainUI = menu;
        screens.registrationScreens = registration;
        screens.networkSecurityTypes = MenuSecurityPopup(screens.transform);
        menu.connectionScreens = screens;
        if (registration != null && registration.connectionScreensObject == null)
        {
            registration.connectionScreensObject = screens;
        }

        // The older pairing wizard: searching, network data, connected.
        GameObject wizard = MenuChild(uiRoot, "ConnectionScreens", typeof(ConnectionScreens));
        wizard.SetActive(false);
        ConnectionScreens legacy = wizard.GetComponent<ConnectionScreens>();
        legacy.MainUI = mainUI;
        legacy.registration = registration;
        legacy.registrationScreens = registration != null ? registration.gameObject : null;
        legacy.ScreenOne = MenuChild(wizard.transform, "ScreenOne", typeof(ConnectionScreenOne));
        legacy.ScreenTwo = MenuChild(wizard.transform, "ScreenTwo");
        legacy.ScreenThree = MenuChild(wizard.transform, "ScreenThree", typeof(ConnectionScreenThree));
        legacy.ScreenFive = MenuChild(wizard.transform, "ScreenFive", typeof(ConnectionScreenFive));
        legacy.ScreenThree.GetComponent<ConnectionScreenThree>().networkSecurityTypes = MenuSecurityPopup(legacy.ScreenThree.transform);
        // A step dot is two sprites: the ring and the fill that marks the steps reached (ConnectionScreens.DotsOn);
        // the wizard shows clones of it, one a step.
        legacy.screenDots = MenuChild(wizard.transform, "screenDots", typeof(UISprite), typeof(UISprite)).GetComponent<UISprite>();
        legacy.screenDots.gameObject.SetActive(false);
    }

    static GameObject MenuChild(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T MenuFind<T>() where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(c => c.gameObject.scene.IsValid());
    }

    static ButtonSwitchColor MenuButton(GameObject panel, string name)
    {
        GameObject button = MenuChild(panel.transform, name, typeof(ButtonSwitchColor));
        // Side by side on their panel, so the upgrade window opens at the button pressed (its Origin).
        button.transform.localPosition = new Vector3(300f * (panel.transform.childCount - 1), 0f, 0f);
        MenuChild(button.transform, "Image", typeof(UISprite));
        return button.GetComponent<ButtonSwitchColor>();
    }

    static UIPopupList MenuSecurityPopup(Transform screen)
    {
        UIPopupList popup = MenuChild(screen, "networkSecurityTypes", typeof(UIPopupList)).GetComponent<UIPopupList>();
        popup.items.AddRange(MenuSecurityTypes);
        return popup;
    }
}
