// The "Main" scene, accounts part: the login screen ("Login", with its form "UIWrapper" and its "LoadingScreen"),
// the dashboard object "Main_UI" (MainMenu) with the profile panel and the login-state icons, and the registration /
// forgot-password wizard (UIRegistration) with its terms and its country and state pickers.
using System;
using UnityEngine;

public static partial class Scenes
{
    const int RegistrationGender = 14, RegistrationHand = 15;

    static partial void BuildMainAccounts()
    {
        GameObject Make(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent, false);
            return go;
        }

        // A Toggle slides its switch sprite over its background sprite.
        Toggle Switch(string name, Transform parent)
        {
            Toggle toggle = Make(name, parent, typeof(Toggle)).GetComponent<Toggle>();
            toggle.toggleBGField = Make("toggleBGField", toggle.transform, typeof(UISprite));
            toggle.toggleSwitch = Make("toggleSwitch", toggle.transform, typeof(UISprite));
            return toggle;
        }

        // The dashboard, which LoginManager shows once a login completes; other parts add its menu.
        GameObject mainUI = Obj("Main_UI", null, typeof(MainMenu));

        // The login screen. LoginManager hides its form ("UIWrapper") and shows "LoadingScreen" while a login is
        // checked; the form clears its fields each time it is shown (ResetLogin on the login inputs).
        GameObject loginGo = Obj("Login", null, typeof(LoginManager));
        LoginManager login = loginGo.GetComponent<LoginManager>();
        GameObject form = Obj("UIWrapper", loginGo.transform, typeof(ResetLogin));
        ResetLogin resetLogin = form.GetComponent<ResetLogin>();
        resetLogin.Username = login.userNameField = Make("UserName", form.transform, typeof(UIInput)).GetComponent<UIInput>();
        resetLogin.Password = login.passwordField = Make("Password", form.transform, typeof(UIInput)).GetComponent<UIInput>();
        Obj("LoadingScreen", loginGo.transform, typeof(DB_LoadingScreen));

        // The player's profile, opened from the dashboard: name, handedness (HandnessToggle on its hand switch),
        // units, and the log in / log out button (DoLogout).
        GameObject profileGo = Make("PlayerProfilePanel", mainUI.transform, typeof(PlayerProfilePanel), typeof(DoLogout));
        PlayerProfilePanel profile = profileGo.GetComponent<PlayerProfilePanel>();
        profile.HandToggle = Switch("HandToggle", profileGo.transform);
        profile.HandToggle.gameObject.AddComponent<HandnessToggle>().handToggle = profile.HandToggle;
        profile.MetersYardsToggle = Switch("MetersYardsToggle", profileGo.transform);
        profile.KPH_MPH_Toggle = Switch("KPH_MPH_Toggle", profileGo.transform);
        profileGo.SetActive(false);

        // Login state on the dashboard: the profile icon and the button shown to a signed-in player.
        Make("ProfileIcon", mainUI.transform, typeof(UISprite), typeof(PlayerLogIn));
        Make("RegistrationButton", mainUI.transform, typeof(RegistrationButton));

        // The wizard shows its screens one at a time, so the scene holds them hidden.
        GameObject regGo = Make("UIRegistration", null, typeof(UIRegistration));
        UIRegistration registration = regGo.GetComponent<UIRegistration>();
        GameObject Screen(string name)
        {
            GameObject screen = Make(name, regGo.transform);
            screen.SetActive(false);
            return screen;
        }
        registration.ForgotPassword_1 = Screen("ForgotPassword_1");
        registration.ForgotPassword_2 = Screen("ForgotPassword_2");
        registration.Registration_1 = Screen("Registration_1");
        registration.Registration_2 = Screen("Registration_2");
        registration.Registration_3 = Screen("Registration_3");
        registration.Registration_4 = Screen("Registration_4");
        registration.Registration_5 = Screen("Registration_5");
        registration.ResetPassword_1 = Screen("ResetPassword_1");
        registration.ResetPassword_2 = Screen("ResetPassword_2");
        registration.NoConnectionScreen = Screen("NoConnectionScreen");

        // Screen 1: SetHandness shows or hides eight hand pictures; "where did you find us" shows its choice,
        // "Select..." (no answer) until one is chosen.
        registration.handnessToggleObjects = new GameObject[8];
        for (int i = 0; i < registration.handnessToggleObjects.Length; i++)
        {
            registration.handnessToggleObjects[i] = Make("HandImage" + i, registration.Registration_1.transform);
        }
        GameObject whereFindUs = Make("WhereFindUs", registration.Registration_1.transform, typeof(UIPopupList), typeof(UIComboSelectionChange));
        registration.WhereFindUs = whereFindUs.GetComponent<UIPopupList>();
        registration.WhereFindUs.items.AddRange(new[] { "Select...", "Friend", "Golf Shop", "Internet Search" });
        UIComboSelectionChange whereFindUsChange = whereFindUs.GetComponent<UIComboSelectionChange>();
        whereFindUsChange.List = registration.WhereFindUs;
        whereFindUsChange.SelectionText = Make("WhereFindUsSelection", registration.Registration_1.transform, typeof(UILabel)).GetComponent<UILabel>();
        whereFindUsChange.SelectionText.text = registration.WhereFindUs.items[0];
        registration.WhereFindUs.onChange.Add(new EventDelegate(whereFindUsChange, "OnValueChange"));
        // Gender and hand are each one choice (Inspector value: a toggle group a pair); a hand tap calls SetHandness.
        UIToggle Choice(string name, int group)
        {
            UIToggle toggle = Make(name, registration.Registration_1.transform, typeof(UIToggle)).GetComponent<UIToggle>();
            toggle.group = group;
            return toggle;
        }
        registration.Male = Choice("Male", RegistrationGender);
        registration.Female = Choice("Female", RegistrationGender);
        registration.leftHandToggle = Choice("leftHandToggle", RegistrationHand);
        registration.rightHandToggle = Choice("rightHandToggle", RegistrationHand);
        registration.leftHandToggle.onChange.Add(new EventDelegate(registration, "SetHandness"));
        registration.rightHandToggle.onChange.Add(new EventDelegate(registration, "SetHandness"));

        // Screen 2: the country and state pickers, one item (UIPopupItem) per entry of the lists that
        // UIRegistration reads the codes from; a pick closes the list.
        foreach (string list in new[] { "CountryCodes", "StateCodes" })
        {
            GameObject listGo = Make(list + "List", registration.Registration_2.transform);
            UILabel selection = Make(list + "Selection", registration.Registration_2.transform, typeof(UILabel)).GetComponent<UILabel>();
            foreach (string entry in new JSONObject(Resources.Load<TextAsset>("Configs/" + list).text).keys)
            {
                GameObject itemGo = Make(entry, listGo.transform, typeof(UIPopupItem), typeof(UILabel));
                UIPopupItem item = itemGo.GetComponent<UIPopupItem>();
                item.Label = itemGo.GetComponent<UILabel>();
                item.Label.text = entry;
                item.SelectionText = selection;
                item.ScrollView = listGo;
            }
            listGo.SetActive(false);
        }

        // Screen 3: the terms open over it in pages; accepting them ticks its terms toggle, whose change hides the TOS error.
        registration.TOS = Make("TOS", registration.Registration_3.transform, typeof(UIToggle)).GetComponent<UIToggle>();
        registration.TOS.onChange.Add(new EventDelegate(registration, "TOSCheck"));
        TermsAndConditions terms = Make("TermsAndConditions", registration.Registration_3.transform, typeof(TermsAndConditions)).GetComponent<TermsAndConditions>();
        terms.acceptToggle = registration.TOS;
        terms.togglePanel = Make("TermsPanel", terms.transform);
        terms.pages = new GameObject[3];
        for (int i = 0; i < terms.pages.Length; i++)
        {
            terms.pages[i] = Make("Page" + (i + 1), terms.togglePanel.transform);
            terms.pages[i].SetActive(i == 0);
        }
        terms.togglePanel.SetActive(false);
    }
}
