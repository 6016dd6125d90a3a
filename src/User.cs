/*
 * Builds requests for a user web service, queues them through the base class, and handles each
 * reply in a static callback. Each callback first calls EndWebServiceCall, then passes the result
 * to ApplicationDataManager or broadcasts it through Messenger. Login hashes the password with a
 * fixed salt, records the name and hash on the singleton, and asks for a session GUID. Account
 * sync sends profile fields keyed by an ESN, and the reply text can trigger a follow-up create or
 * update. Fetching a customer's ESN list stores and caches those ESNs, then finishes the player
 * profile build.
 */
using System.Collections.Generic;
using System.Linq;

public class User : APIBaseClass {
    private const string Salt = "<PASSWORD_SALT>";
    private static User _singleton = null;

    private User() {
        APIBaseClass.InitializeQueueMemory();
    }

    /// <summary>
    /// The instance is created on first read, and creating it runs InitializeQueueMemory in the
    /// private constructor.
    /// </summary>
    static public User Instance => _singleton ?? (_singleton = new User());

    public string Username { get; private set; }
    public string HashedPw { get; private set; }
    
    public static void CreateDalviRelAccount(PlayerProfile profile)
    {
        UpdateDalviRelUserData(profile, true);
    }

    public static void UpdateDalviRelUserData(PlayerProfile profile)
    {
        UpdateDalviRelUserData(profile, false);
    }

    /// <summary>
    /// If the current ESN is null or empty, the previous ESN is used instead. If both are empty,
    /// nothing is queued and no response callback runs.
    /// </summary>
    static void UpdateDalviRelUserData(PlayerProfile profile, bool create)
    {
        var esn = ApplicationDataManager.instance.ESN;
        if(string.IsNullOrEmpty(esn))
        {
            //the user could exist in another DB, no ESN but still needs to be recognized
            esn = ApplicationDataManager.instance.PreviousESN;
        }
        
        if (string.IsNullOrEmpty(esn))
            return;

        string action = "update";
        // The create flag only changes the action sent to the server, "add" instead of "update";
        // the fields sent are identical.
        if (create)
            action = "add";

        JSONObject fullData = new JSONObject();

        JSONObject dataKey = new JSONObject();
        dataKey.AddField("esn", esn);
        dataKey.AddField("action", action);

        dataKey.AddField("customerid", profile.customerID);
        dataKey.AddField("username", profile.selviZoUserName);
        dataKey.AddField("email", profile.email);
        dataKey.AddField("firstname", profile.firstName);
        dataKey.AddField("lastname", profile.lastName);
        dataKey.AddField("gender", profile.gender);
        dataKey.AddField("dexterity", profile.handedness);
        dataKey.AddField("wristToFloor", profile.wristToFloor);
        dataKey.AddField("longestFinger", profile.longestFinger);
        dataKey.AddField("handLength", profile.handLength);
        dataKey.AddField("handSize", profile.handsize);
        dataKey.AddField("dateOfBirth", profile.birthdate);
        // The profile fields are nested one level down, so the serialized "data" entry has the
        // shape {"data": {esn, action, ...}}.
        fullData.AddField("data", dataKey);

        // The status travels as its own top-level form field, not inside the JSON payload.
        var data = new Dictionary<string, string>
        {
            {"session", ApplicationDataManager.instance.SessionId},
            {"dev", "<DEV_ID>"},
            {"data", fullData.ToString()},
            { "status", profile.status},
        };

        APIBaseClass.AddToQueue(ServerRequest.UpdateUser, data, ResponseUpdateUser);
    }

    public static void GetUserEsnList(string customerId)
    {
        JSONObject customerIdKey = new JSONObject();
        customerIdKey.AddField("customerid", customerId);

        JSONObject fullData = new JSONObject();
        fullData.AddField("data", customerIdKey);

        var data = new Dictionary<string, string>
        {
            {"dev", "<DEV_ID>"},
            {"data", fullData.ToString()},
            {"session", ApplicationDataManager.instance.SessionId}
        };

        APIBaseClass.AddToQueue(ServerRequest.GetCustomerEsns, data, ResponseGetCustomerEsns);
    }
   
    public void AuthenticateUser(string username, string password)
    {
        // The same salt is used in ConvertPasswordToHash, so a hash from that method can be passed
        // straight to AuthenticateUserHash.
        string hashPassword = CreatePasswordHash(password, Salt);
        AuthenticateUserHash(username, hashPassword);
    }

    public void AuthenticateUserHash(string userName, string hashPassword)
    {
        // The name and hash are stored before the request is queued, so they hold the last attempt
        // even if the server rejects it.
        Username = userName;
        HashedPw = hashPassword;

        var data = new Dictionary<string, string>
        {
            {"username", userName},
            {"hashedpw", hashPassword},
            {"dev", "<DEV_ID>"}
        };

        APIBaseClass.AddToQueue(ServerRequest.GetSessionGuid, data, ResponseGetSessionGuid);
    }

    public static void ResetPassword(string username)
    {
        var data = new Dictionary<string, string> {
            {"username", username },
            {"dev", "<DEV_ID>"}
        };

        AddToQueue(ServerRequest.ResetPassword, data, ResponseResetPassword);
    }

    static void ResponseResetPassword(WebServiceResponse response)
    {
        EndWebServiceCall();
        // On success the server message is broadcast unchanged; on failure it gets an "ERROR: "
        // prefix, and listeners tell the two apart by that prefix.
        Messenger<string>.Broadcast(MESSAGE_EVENTS.RESET_PASSWORD, (response.Success ? string.Empty : "ERROR: ") + response.Message);
    }

    static void ResponseGetCustomerEsns(WebServiceResponse response)
    {
        EndWebServiceCall();

        if (!response.Success)
        {
            var dataReturnError = "ERROR: " + response.Message;
            ApplicationDataManager.instance.CALLBACK_GetCustomerEsnsError(dataReturnError);
            return;
        }

        // Each DATA row is a list whose element at index 1 is taken as the ESN, with surrounding
        // quotes trimmed. For example, a row holding "\"A1\"" at index 1 yields A1.
        var data = response.Data["data"]["DATA"];
        List<string> previousUsedEsnList = data.list.Select(esnRow => esnRow[1].str.Trim('"')).ToList();
        ApplicationDataManager.instance.SetPreviousUsedESNList(previousUsedEsnList);
        foreach (string esn in previousUsedEsnList)
        {
            Security.SecurityWrapperService.Instance.AddEsnToCache(esn);
        }

        // This is reached only on success, after every ESN has been stored and cached.
        ApplicationDataManager.instance.CALLBACK_BuildPlayerProfileFinal();
    }

    static void ResponseGetSessionGuid(WebServiceResponse response)
    {
        EndWebServiceCall();

        string dataReturn;
        if (response.Success)
        {
            dataReturn = response.Data["session-guid"].str;
        }
        else
        {
            dataReturn = "ERROR: " + response.Message;

            AppLog.Log(string.Format("User::ReturnedFromAPICall, {0}", dataReturn), true);
        }

        // The same event carries either the GUID or the error text.
        Messenger<string>.Broadcast(MESSAGE_EVENTS.GET_SESSION_GUI, dataReturn);
    }

    static void ResponseUpdateUser(WebServiceResponse response)
    {
        EndWebServiceCall();

        // Only successful replies with a message do anything. A message containing "already exist"
        // leads to an update, "does not exist" leads to a create, and any other text is ignored.
        if (!response.Success) return;

        if (string.IsNullOrEmpty(response.Message)) return;

        if (response.Message.Contains("already exist"))
        {
            ApplicationDataManager.instance.UpdateDalviRelAccount();
        }
        else if (response.Message.Contains("does not exist"))
        {
            ApplicationDataManager.instance.CreateDalviRelAccount();
        }
    }

    public static string ConvertPasswordToHash(string password)
    {
        return CreatePasswordHash(password, Salt);
    }

    static string CreatePasswordHash(string password, string salt)
    {
        // The input is the password followed by the salt, ASCII-encoded. SHA-512 gives 64 bytes,
        // which BitConverter writes as dash-separated hex pairs. Removing the dashes leaves 128
        // uppercase hex characters.
        string saltAndPassword = password + salt;

        System.Security.Cryptography.SHA512 sha512 = new System.Security.Cryptography.SHA512Managed();

        string hash = System.BitConverter.ToString(sha512.ComputeHash(System.Text.Encoding.ASCII.GetBytes(saltAndPassword)));
        hash = hash.Replace("-", string.Empty);
        
        return hash;
    }
}
