/*
 * Each test drives the scene's handlers and steps the engine until the asynchronous reply lands.
 * It then checks the UI objects, the ApplicationDataManager singleton and the JSON file where the
 * account server keeps its tables. The constructor starts that server on a file under DataFolder
 * and gives its address to the game through PROGRAM_SERVICE_URL. Dispose stops the server and
 * clears the variable before the base class disposes. The static helpers look every object up
 * again on each access, so after StartMain loads the scene anew they reach the current objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Log in, register, reset password and the profile, on the "Main" scene, against the
/// account-service stand-in, each job started by the handler its button calls.
/// </summary>
public class AccountTests : TestGame
{
    /// <summary>
    /// The address is the username and the email in every form here, and Password is what every
    /// registration in these tests sets.
    /// </summary>
    const string Email = "ada@example.com";
    const string Password = "Engine#1";
    /// <summary>
    /// Compared with Assert.Equal, so it must match the login screen's text exactly, line break
    /// included; online and offline refusals expect the same text.
    /// </summary>
    const string CredentialsFailed = "Username and password were invalid.\nPlease check your username and password and try again.";

    /// <summary>
    /// The server's store; StoredAccounts reads it back to check what was actually saved.
    /// </summary>
    readonly string _accountsFile;

    public AccountTests()
    {
        _accountsFile = Path.Combine(DataFolder, "accounts.json");
        // xUnit builds a new instance for each test, so each test starts its own server.
        Environment.SetEnvironmentVariable("PROGRAM_SERVICE_URL", AccountServer.Start(0, _accountsFile));
    }

    public override void Dispose()
    {
        // This also runs when a test has already stopped the server to force offline mode, so a
        // second Stop must be harmless.
        AccountServer.Stop();
        Environment.SetEnvironmentVariable("PROGRAM_SERVICE_URL", null);
        base.Dispose();
    }

    static GameObject Find(string name) { return CManagerTrackedGameObjects.instance.FindGameObject(name); }
    static LoginManager Login { get { return Find("Login").GetComponent<LoginManager>(); } }
    static GameObject Dashboard { get { return Find("Main_UI"); } }
    static UIRegistration Wizard { get { return UIRegistration.Instance(); } }
    static ApplicationDataManager Player { get { return ApplicationDataManager.instance; } }
    static PlayerProfilePanel Profile { get { return Find("PlayerProfilePanel").GetComponent<PlayerProfilePanel>(); } }

    static void StartMain()
    {
        // One frame is stepped after loading, so a player coming back logged in already sees the
        // dashboard without further steps.
        LoadScene("Main");
        Engine.Step();
    }

    static void FillPersonalInfo(string email)
    {
        Wizard.FirstName.value = "Ada";
        Wizard.LastName.value = "Lovelace";
        Wizard.Email.value = email;
        Wizard.Female.value = true;
        // Right is clicked and then left, so left is the final choice: the stored dexterity is "L"
        // and the player counts as left-handed.
        Wizard.rightHandToggle.SendMessage("OnClick");
        Wizard.leftHandToggle.SendMessage("OnClick");
    }

    /// <summary>The wizard from the login screen's "create account" button to its submit.</summary>
    static void Register(string email)
    {
        Login.UICALL_CreateAccount();
        FillPersonalInfo(email);
        // Each page is checked before the next is filled; page one moves on only with a valid
        // email.
        Wizard.Registration1_Check();
        // Country and state are chosen by clicking list items by display name, and the server
        // stores their codes, "US" and "NY".
        Find("CountryCodesList").transform.Find("United States of America").GetComponent<UIPopupItem>().OnCountryChange();
        Find("StateCodesList").transform.Find("New York").GetComponent<UIPopupItem>().OnStateChange();
        Wizard.Address1.value = "1 Main Street";
        Wizard.City.value = "New York";
        Wizard.Zip.value = "10001";
        Wizard.Registration2_Check();
        TermsAndConditions terms = UnityEngine.Object.FindObjectOfType<TermsAndConditions>();
        terms.OpenTerms();
        terms.NextPage();
        terms.NextPage();
        terms.AcceptTerms();
        Wizard.RegistrationPassword.value = Password;
        Wizard.RegistrationPasswordRetype.value = Password;
        // Only sends the request, so callers must step the engine before checking the result.
        Wizard.CreateAccount();
    }

    static void RegisterAndWaitForDashboard()
    {
        Register(Email);
        // RunUntil reports whether the condition came true within its limit, so a reply that never
        // opens the dashboard fails here rather than hanging.
        Assert.True(Engine.RunUntil(() => Dashboard.activeInHierarchy, 2f));
    }

    static void SubmitCredentials(string user, string password)
    {
        Login.userNameField.value = user;
        Login.passwordField.value = password;
        // No frame is stepped: local refusals and the offline hash check show at once, while
        // online replies need RunFrames or RunUntil.
        Login.UICALL_SubmitCredentials();
    }

    JsonElement StoredAccounts(string table)
    {
        // Reads the file anew on each call. A missing table makes GetProperty throw
        // KeyNotFoundException.
        return JsonDocument.Parse(File.ReadAllText(_accountsFile)).RootElement.GetProperty(table);
    }

    [Fact]
    public void RegisteringThroughTheWizardLogsTheNewPlayerInAndHeLogsInOnlineLater()
    {
        StartMain();
        Assert.False(Dashboard.activeInHierarchy);

        Register(Email);
        Assert.True(Engine.RunUntil(() => Dashboard.activeInHierarchy, 2f));
        Assert.False(Login.gameObject.activeSelf);
        Assert.True(Player.isUserLoggedIn);
        Assert.False(Player.isOfflineMode);
        Assert.Equal("Lovelace", Player.currentPlayerProfile.lastName);
        Assert.True(Player.GetPlayerHandednessIsLefty());
        JsonElement account = StoredAccounts("Accounts")[0];
        Assert.Equal("US", account.GetProperty("country").GetString());
        Assert.Equal("NY", account.GetProperty("shipping_state").GetString());
        Assert.Equal("New York", account.GetProperty("shipping_city").GetString());
        Assert.Equal("F", account.GetProperty("gender").GetString());
        Assert.Equal("L", account.GetProperty("dexterity").GetString());
        Engine.Step();
        Assert.Equal("profile-icon-registered-new", UnityEngine.Object.FindObjectOfType<PlayerLogIn>().GetComponent<UISprite>().spriteName);

        // Logging back in online must bring the customer id the server stored at registration and
        // a non-empty session id.
        Login.DoLogOut();
        Assert.False(Dashboard.activeInHierarchy);
        SubmitCredentials(Email, Password);
        Assert.True(Engine.RunUntil(() => Dashboard.activeInHierarchy, 2f));
        Assert.Equal(Player.currentPlayerProfile.customerID, account.GetProperty("customerid").GetString());
        Assert.False(string.IsNullOrEmpty(Player.SessionId));

        // Back from a game, the scene opens on the dashboard.
        StartMain();
        Assert.True(Dashboard.activeInHierarchy);
        Assert.False(Login.gameObject.activeSelf);
    }

    [Fact]
    public void AWrongOrMissingPasswordIsRefusedAndTheDashboardStaysHidden()
    {
        StartMain();
        RegisterAndWaitForDashboard();
        Login.DoLogOut();

        // A whitespace-only password is refused before any request, with no frame stepped.
        SubmitCredentials(Email, " ");
        Assert.Contains("empty", Login.userNamePasswordErrorString.text);

        SubmitCredentials(Email, "Engine#2");
        // A wrong password needs the server's reply, hence the five frames. Afterwards the error
        // shows, the loading screen is hidden again and nobody is logged in.
        Engine.RunFrames(5);
        Assert.Equal(CredentialsFailed, Login.userNamePasswordErrorString.text);
        Assert.True(Login.userNamePasswordErrorString.gameObject.activeSelf);
        Assert.False(Find("LoadingScreen").activeSelf);
        Assert.False(Dashboard.activeInHierarchy);
        Assert.False(Player.isUserLoggedIn);
    }

    [Fact]
    public void OfflineTheStoredPasswordHashLogsInAndAnotherPasswordIsRefused()
    {
        StartMain();
        RegisterAndWaitForDashboard();
        Login.DoLogOut();
        AccountServer.Stop();
        Restart();
        StartMain();

        Login.UICALL_CreateAccount();
        // Offline, creating an account shows the no-connection screen instead of the wizard.
        Assert.True(Wizard.NoConnectionScreen.activeSelf);
        Wizard.UICALL_CancelForgotPassword();

        // Offline checks happen at once: an address never logged in before gets the "did not
        // match" text, and a wrong password gets CredentialsFailed. Only the stored password opens
        // the dashboard, in offline mode, with the stored profile.
        SubmitCredentials("grace@example.com", Password);
        Assert.Contains("did not match previously logged in users", Login.userNamePasswordErrorString.text);
        SubmitCredentials(Email, "Engine#2");
        Assert.Equal(CredentialsFailed, Login.userNamePasswordErrorString.text);
        Assert.False(Dashboard.activeInHierarchy);

        SubmitCredentials(Email, Password);
        Assert.True(Dashboard.activeInHierarchy);
        Assert.True(Player.isUserLoggedIn);
        Assert.True(Player.isOfflineMode);
        Assert.Equal("Lovelace", Player.currentPlayerProfile.lastName);
    }

    [Fact]
    public void ARememberedPlayerIsLoggedInAtStartOnlineOrOfflineUntilHeLogsOut()
    {
        StartMain();
        RegisterAndWaitForDashboard();
        Login.DoLogOut();
        Restart();
        StartMain();
        // Remember-me is set before submitting, so the restarts below reuse this login.
        Login.rememberMe.value = true;
        SubmitCredentials(Email, Password);
        Assert.True(Engine.RunUntil(() => Dashboard.activeInHierarchy, 2f));

        Restart();
        StartMain();
        Assert.True(Engine.RunUntil(() => Dashboard.activeInHierarchy, 2f));
        Assert.False(Player.isOfflineMode);

        // With the server stopped, the same restart logs in offline from the stored profile.
        AccountServer.Stop();
        Restart();
        StartMain();
        Assert.True(Engine.RunUntil(() => Dashboard.activeInHierarchy, 2f));
        Assert.True(Player.isOfflineMode);
        Assert.Equal("Ada", Player.currentPlayerProfile.firstName);

        Profile.gameObject.SetActive(true);
        Profile.GetComponent<DoLogout>().DoLogoutNow();
        Assert.True(Login.gameObject.activeSelf);
        Assert.False(Dashboard.activeInHierarchy);
        Assert.False(Player.isUserLoggedIn);

        // After logging out through the profile panel, a restart no longer logs in, and the
        // username field is empty.
        Restart();
        StartMain();
        Engine.RunFrames(5);
        Assert.False(Dashboard.activeInHierarchy);
        Assert.Equal(string.Empty, Login.userNameField.value);
    }

    [Fact]
    public void RegisterLaterOpensTheDashboardOfflineAndItsLoginButtonReturns()
    {
        StartMain();
        // The dashboard opens offline with nobody logged in, so the profile panel offers "LOG IN"
        // and the same DoLogout component brings the login screen back.
        Login.UICALL_RegisterLater();

        Assert.True(Dashboard.activeInHierarchy);
        Assert.False(Login.gameObject.activeSelf);
        Assert.True(Player.isOfflineMode);
        Assert.False(Player.isUserLoggedIn);
        Profile.gameObject.SetActive(true);
        Assert.Equal("LOG IN", Profile.logOutButtonLabel.text);
        Assert.Equal("UNREGISTERED\nUSER", Profile.userNameLabel.text);

        Profile.GetComponent<DoLogout>().DoLogoutNow();
        Assert.True(Login.gameObject.activeSelf);
        Assert.False(Dashboard.activeInHierarchy);
    }

    [Fact]
    public void TheSameFormSentAgainForAnAccountIsAnsweredEachTime()
    {
        var answers = new List<string>();
        // No scene is loaded: the Account singleton is called directly, and each answer it raises
        // is recorded as "created" or as the error text.
        Account.Instance.CreateAccountResponced += (created, error) => answers.Add(created ? "created" : error);
        var form = new Dictionary<string, string>
        {
            { "username", Email }, { "hashed_pw", User.ConvertPasswordToHash(Password) }, { "email", Email },
            { "gender", "F" }, { "firstname", "Ada" }, { "lastname", "Lovelace" }, { "dexterity", "R" }
        };
        // The same dictionary is sent three times with three frames after each. The first send
        // creates the account, and each later one is answered with the taken message.
        for (int i = 0; i < 3; i++)
        {
            Account.Instance.CreateAccount(form);
            Engine.RunFrames(3);
        }

        string taken = "Email (username) " + Email + " is already registered.";
        Assert.Equal(new[] { "created", taken, taken }, answers);
        // The form itself is written to: its "message" entry holds "ERROR:" and the last refusal.
        Assert.Equal("ERROR:" + taken, form["message"]);
    }

    [Fact]
    public void ADevicePairingWithoutAnswerKeepsItsMessageAndIsTriedAgainAfterAWait()
    {
        Security.SecurityWrapperService.Instance.ForceDirectConnect();
        StartMain();
        RegisterAndWaitForDashboard();
        Wizard.UICALL_OpenDeviceRegistration();

        // The event is broadcast with a null payload. After 10 seconds with no answer, the wizard
        // shows the no-answer text and no device has been stored.
        Messenger<Dictionary<string, string>>.Broadcast(MESSAGE_EVENTS.REGISTER_DALVIREL, null);
        Engine.RunSeconds(10f);
        Assert.True(Wizard.AlreadyRegisteredLabel.gameObject.activeSelf);
        Assert.Equal("The device registration got no answer.", Wizard.AlreadyRegisteredLabel.text);
        Assert.Equal(0, StoredAccounts("Devices").GetArrayLength());

        // 21 more seconds (31 in all) let the pairing be tried again. It succeeds: the wizard
        // shows page five with the check mark and hides the old message.
        Engine.RunSeconds(21f);
        Assert.True(Wizard.Registration_5.activeSelf);
        Assert.True(Wizard.CheckMark.activeSelf);
        Assert.False(Wizard.AlreadyRegisteredLabel.gameObject.activeSelf);
    }

    [Fact]
    public void AnEmptyOrInvalidEmailHoldsTheWizardOnItsFirstScreen()
    {
        StartMain();
        Login.UICALL_CreateAccount();
        Assert.True(Wizard.Registration_1.activeSelf);

        // The wizard writes "Invalid Email!" into the email field itself, which is why
        // FillPersonalInfo refills the field on each pass.
        foreach (string email in new[] { "", "ada@@example" })
        {
            FillPersonalInfo(email);
            Wizard.Registration1_Check();
            Assert.True(Wizard.Registration_1.activeSelf);
            Assert.False(Wizard.Registration_2.activeSelf);
            Assert.True(Wizard.EmailError.activeSelf);
            Assert.Equal("Invalid Email!", Wizard.Email.value);
        }

        FillPersonalInfo(Email);
        Wizard.Registration1_Check();
        Assert.True(Wizard.Registration_2.activeSelf);
        Assert.False(Wizard.EmailError.activeSelf);
        Assert.Equal(Email, Wizard.EmailUsernameReg.text);
    }

    [Fact]
    public void AnEmailAlreadyRegisteredIsRefusedWithTheServiceMessage()
    {
        StartMain();
        RegisterAndWaitForDashboard();
        Login.DoLogOut();

        // The repeated registration runs the whole wizard. The server's refusal text is shown with
        // a way back to page one, and the store still holds a single account.
        Register(Email);
        Engine.RunFrames(5);

        Assert.Contains("already registered", Wizard.EmailUsernameReg.text);
        Assert.True(Wizard.UsernameEmailError.activeSelf);
        Assert.True(Wizard.EmailUsernameRegReturnToReg1.gameObject.activeSelf);
        Assert.False(Dashboard.activeInHierarchy);
        Assert.Equal(1, StoredAccounts("Accounts").GetArrayLength());
        Wizard.UICALL_ReturnToRegistration1();
        Assert.True(Wizard.Registration_1.activeSelf);
    }

    [Fact]
    public void ForgotPasswordSendsTheResetAndShowsTheAnswer()
    {
        StartMain();
        RegisterAndWaitForDashboard();
        Login.DoLogOut();
        Login.UICALL_ForgotPassword();
        Assert.True(Wizard.ForgotPassword_1.activeSelf);

        Wizard.ResetPasswordEmail.value = " ";
        Wizard.ResetPassword();
        Assert.True(Wizard.ResetPasswordError.activeSelf);

        // An unknown address goes to the server, whose error is written into the email field
        // itself; the wizard stays on its first reset page.
        Wizard.ResetPasswordEmail.value = "grace@example.com";
        Wizard.ResetPassword();
        Engine.RunFrames(3);
        Assert.Equal("ERROR: No account was found for grace@example.com.", Wizard.ResetPasswordEmail.value);
        Assert.False(Wizard.ResetPassword_2.activeSelf);

        Wizard.ResetPasswordEmail.value = Email;
        Wizard.ResetPassword();
        Engine.RunFrames(3);
        Assert.True(Wizard.ResetPassword_2.activeSelf);
        Assert.Equal(Email, Wizard.PasswordSentLabel.text);
    }

    [Fact]
    public void ASignedInPlayerRegistersTheConnectedDeviceWhichAnotherAccountThenCannot()
    {
        Security.SecurityWrapperService.Instance.ForceDirectConnect();
        StartMain();
        RegisterAndWaitForDashboard();
        Engine.Step();
        Assert.True(Find("RegistrationButton").GetComponent<RegistrationButton>().regButton.activeSelf);

        Wizard.OpenDeviceRegistration();
        Engine.RunFrames(3);
        Assert.True(Wizard.Registration_5.activeSelf);
        Assert.Equal(Security.SecurityWrapperService.Instance.ESN, Wizard.DeviceCode.text);
        Assert.True(Wizard.CheckMark.activeSelf);
        Assert.True(Wizard.RegistrationSuccessfulLabel.gameObject.activeSelf);
        Wizard.OpenMainMenuOrLogin();
        Assert.True(Dashboard.activeInHierarchy);

        Login.DoLogOut();
        Register("grace@example.com");
        Assert.True(Engine.RunUntil(() => Dashboard.activeInHierarchy, 2f));
        // The device is already paired, so the second account is refused and offered a skip button
        // instead of the check mark.
        Wizard.OpenDeviceRegistration();
        Engine.RunFrames(3);
        Assert.Equal("This device is already registered to another account.", Wizard.AlreadyRegisteredLabel.text);
        Assert.True(Wizard.SkipDeviceRegistration.gameObject.activeSelf);
        Assert.False(Wizard.CheckMark.activeSelf);
    }

    [Fact]
    public void TheProfilePanelShowsThePlayerAndKeepsHandednessAndUnits()
    {
        Security.SecurityWrapperService.Instance.ForceDirectConnect();
        string esn = Security.SecurityWrapperService.Instance.ESN;
        StartMain();
        RegisterAndWaitForDashboard();
        Profile.gameObject.SetActive(true);
        Engine.Step();

        Assert.Equal("ADA LOVELACE", Profile.userNameLabel.text);
        Assert.Equal("LOG OUT", Profile.logOutButtonLabel.text);
        Assert.Equal(Toggle.STATE.LEFT, Profile.HandToggle.ToggleState);

        // Each toggle is swapped and its changed handler called. Ten frames then let the change
        // reach the player data, the security wrapper, the local database, the unit converter and
        // the server's EsnUsers table.
        Profile.HandToggle.SwapState();
        Profile.HandToggleChanged();
        Profile.MetersYardsToggle.SwapState();
        Profile.YardsMetersToggleChanged();
        Engine.RunFrames(10);

        Assert.False(Player.GetPlayerHandednessIsLefty());
        Assert.False(Security.SecurityWrapperService.Instance.IsLeftHanded);
        Assert.Equal("R", DatabaseManager.FindUser(Email).Dexterity);
        Assert.True(YardsConverter.Instance.IsMetricsEnabled);
        JsonElement deviceUser = StoredAccounts("EsnUsers")[0];
        Assert.Equal(esn, deviceUser.GetProperty("esn").GetString());
        Assert.Equal("R", deviceUser.GetProperty("dexterity").GetString());

        // The settings outlast logging out and in again: the previous ESN is set and
        // right-handedness holds.
        Profile.GetComponent<DoLogout>().DoLogoutNow();
        SubmitCredentials(Email, Password);
        Assert.True(Engine.RunUntil(() => Dashboard.activeInHierarchy, 2f));
        Assert.Equal(esn, Player.PreviousESN);
        Assert.False(Player.GetPlayerHandednessIsLefty());
        Assert.Equal("R", DatabaseManager.FindUser(Email).Dexterity);
        // The panel is re-enabled and a frame stepped, so the toggle is checked as a freshly
        // opened panel shows it.
        Profile.gameObject.SetActive(false);
        Profile.gameObject.SetActive(true);
        Engine.Step();
        Assert.Equal(Toggle.STATE.RIGHT, Profile.HandToggle.ToggleState);
    }
}
