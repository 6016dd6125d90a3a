// Stand-in for the online account service: answers the game's ServerRequests over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

public static class AccountServer
{
    public const string UrlSetting = "PROGRAM_SERVICE_URL";
    public const string DefaultUrl = "http://127.0.0.1:8085/";

    class Store
    {
        public List<Dictionary<string, string>> Accounts { get; set; } = new List<Dictionary<string, string>>();
        public List<Dictionary<string, string>> Devices { get; set; } = new List<Dictionary<string, string>>();
        public List<Dictionary<string, string>> EsnUsers { get; set; } = new List<Dictionary<string, string>>();
    }

    static readonly object _lock = new object();
    static HttpListener _listener;
    static Thread _thread;
    static string _basePath;
    static string _dataFile;
    static Store _store;
    static Dictionary<string, string> _sessions;   // session guid -> customerid
    static readonly JsonSerializerOptions _json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static string Url { get; private set; }

    /// <summary>Starts on a free port of 127.0.0.1; returns the service URL.</summary>
    public static string Start(int port = 0, string dataFile = null)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        return Start("http://127.0.0.1:" + port + "/", dataFile);
    }

    /// <summary>Starts with empty accounts (or those of dataFile) on url; a running service is stopped first.</summary>
    public static string Start(string url, string dataFile = null)
    {
        Stop();
        if (!url.EndsWith("/")) url += "/";
        _dataFile = dataFile;
        _store = dataFile != null && File.Exists(dataFile)
            ? JsonSerializer.Deserialize<Store>(File.ReadAllText(dataFile)) : new Store();
        _sessions = new Dictionary<string, string>();
        _basePath = new Uri(url).AbsolutePath;
        _listener = new HttpListener();
        _listener.Prefixes.Add(url);
        _listener.Start();
        Url = url;
        HttpListener listener = _listener;
        _thread = new Thread(() => Serve(listener)) { IsBackground = true, Name = "AccountServer" };
        _thread.Start();
        return url;
    }

    public static void Stop()
    {
        if (_listener == null) return;
        _listener.Close();
        _thread.Join(2000);
        _listener = null;
        _thread = null;
        Url = null;
    }

    static void Serve(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            try { Handle(context); }
            catch (Exception e) { Console.Error.WriteLine("AccountServer: " + e); }
            finally { context.Response.Close(); }
        }
    }

    static void Handle(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        string name = path.StartsWith(_basePath) ? path.Substring(_basePath.Length).Trim('/') : path.Trim('/');
        string body;
        if (context.Request.HttpMethod == "GET")
        {
            context.Response.StatusCode = name == string.Empty ? 200 : 404;
            body = name == string.Empty ? "OK" : "Not found";
        }
        else
        {
            string form;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
            lock (_lock) body = Answer(name, ParseForm(form));
            context.Response.ContentType = "application/json";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    static Dictionary<string, string> ParseForm(string form)
    {
        var fields = new Dictionary<string, string>();
        foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
            fields[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
        }
        return fields;
    }

    static string Answer(string request, Dictionary<string, string> f)
    {
        switch (request)
        {
            case "CreateAccount": return CreateAccount(f);
            case "GetSessionGuid": return GetSessionGuid(f);
            case "GetUserInfo": return GetUserInfo(f);
            case "UpdateUser": return UpdateUser(f);
            case "GetCustomerEsns": return GetCustomerEsns(f);
            case "ResetPassword": return ResetPassword(f);
            case "RegisterDalvirel": return RegisterDalvirel(f);
            default: return Error("Unknown request: " + request);
        }
    }

    static string CreateAccount(Dictionary<string, string> f)
    {
        string username = Field(f, "username"), email = Field(f, "email");
        if (username == string.Empty || Field(f, "hashed_pw") == string.Empty)
            return Error("Username and password are required.");
        if (FindAccount(username) != null)
            return Error("Email (username) " + username + " is already registered.");
        if (email != string.Empty && FindAccount(email) != null)
            return Error("Email " + email + " is already registered.");

        var account = new Dictionary<string, string>(f);
        account.Remove("dev");
        account.Remove("password");
        string now = Now();
        account["customerid"] = (1001 + _store.Accounts.Count).ToString();
        account["DATE_CREATED"] = now;
        account["DATE_UPDATED"] = now;
        _store.Accounts.Add(account);
        Save();
        return Success("Account created.", new Dictionary<string, object>
        {
            { "session-guid", NewSession(account["customerid"]) },
            { "customerid", account["customerid"] }
        });
    }

    static string GetSessionGuid(Dictionary<string, string> f)
    {
        Dictionary<string, string> account = FindAccount(Field(f, "username"));
        if (account == null || !string.Equals(account["hashed_pw"], Field(f, "hashedpw"), StringComparison.OrdinalIgnoreCase))
            return Error("Invalid username or password.");
        return Success("Authenticated.", new Dictionary<string, object> { { "session-guid", NewSession(account["customerid"]) } });
    }

    static string GetUserInfo(Dictionary<string, string> f)
    {
        Dictionary<string, string> account = SessionAccount(f);
        if (account == null) return Error("Invalid session.");
        var data = new Dictionary<string, object>
        {
            { "username", account["username"] },
            { "email", Field(account, "email") },
            { "customerid", account["customerid"] },
            { "firstName", Field(account, "firstname") },
            { "lastName", Field(account, "lastname") },
            { "gender", Field(account, "gender") },
            { "dexterity", Field(account, "dexterity") },
            { "country", Field(account, "country") },
            { "phone_number", Field(account, "phone_number") },
            { "DATE_CREATED", account["DATE_CREATED"] },
            { "DATE_UPDATED", account["DATE_UPDATED"] }
        };
        return Success(string.Empty, data);
    }

    // The device-side user record of an ESN: "add" or "update" as the client's data asks; the names, gender and
    // dexterity it carries go to the customer's account too, which "user info" answers from.
    static string UpdateUser(Dictionary<string, string> f)
    {
        Dictionary<string, string> account = SessionAccount(f);
        if (account == null) return Error("Invalid session.");
        Dictionary<string, string> data = InnerData(Field(f, "data"));
        if (data == null || Field(data, "esn") == string.Empty) return Error("No ESN in data.");
        string customerId = Field(data, "customerid") != string.Empty ? data["customerid"] : account["customerid"];
        Dictionary<string, string> record = _store.EsnUsers.FirstOrDefault(r => r["esn"] == data["esn"] && r["customerid"] == customerId);
        bool add = Field(data, "action") == "add";
        if (add && record != null) return Success("User already exists for ESN " + data["esn"] + ".", new Dictionary<string, object>());
        if (!add && record == null) return Success("User does not exist for ESN " + data["esn"] + ".", new Dictionary<string, object>());
        if (record == null)
        {
            record = new Dictionary<string, string>();
            _store.EsnUsers.Add(record);
        }
        foreach (var pair in data) record[pair.Key] = pair.Value;
        record.Remove("action");
        record["customerid"] = customerId;
        record["status"] = Field(f, "status");
        record["DATE_UPDATED"] = Now();
        Dictionary<string, string> customer = _store.Accounts.FirstOrDefault(a => a["customerid"] == customerId) ?? account;
        foreach (string key in new[] { "firstname", "lastname", "gender", "dexterity" })
        {
            if (Field(data, key) != string.Empty) customer[key] = data[key];
        }
        customer["DATE_UPDATED"] = record["DATE_UPDATED"];
        Save();
        return Success(add ? "User added." : "User updated.", new Dictionary<string, object>());
    }

    // Answered in the column/row form the client reads: data.DATA is a list of [customerid, esn, date] rows.
    static string GetCustomerEsns(Dictionary<string, string> f)
    {
        if (SessionAccount(f) == null) return Error("Invalid session.");
        Dictionary<string, string> data = InnerData(Field(f, "data"));
        string customerId = data == null ? string.Empty : Field(data, "customerid");
        var rows = new List<string[]>();
        foreach (Dictionary<string, string> r in _store.Devices.Concat(_store.EsnUsers))
        {
            if (r["customerid"] == customerId && rows.All(row => row[1] != r["esn"]))
                rows.Add(new[] { customerId, r["esn"], Field(r, "DATE_UPDATED") });
        }
        var table = new Dictionary<string, object> { { "COLUMNS", new[] { "CUSTOMERID", "ESN", "DATE_UPDATED" } }, { "DATA", rows } };
        return Success(string.Empty, new Dictionary<string, object> { { "data", table } });
    }

    static string ResetPassword(Dictionary<string, string> f)
    {
        Dictionary<string, string> account = FindAccount(Field(f, "username"));
        if (account == null) return Error("No account was found for " + Field(f, "username") + ".");
        string email = Field(account, "email") != string.Empty ? account["email"] : account["username"];
        Console.WriteLine("AccountServer: password reset mail for " + account["username"] + " to " + email);
        return Success("A password reset e-mail has been sent to " + email + ".", new Dictionary<string, object>());
    }

    static string RegisterDalvirel(Dictionary<string, string> f)
    {
        string esn = Field(f, "esn"), customerId = Field(f, "customerid");
        if (esn == string.Empty) return Error("No device serial number was given.");
        if (_store.Accounts.All(a => a["customerid"] != customerId)) return Error("Unknown customer.");
        Dictionary<string, string> device = _store.Devices.FirstOrDefault(d => d["esn"] == esn);
        if (device != null && device["customerid"] != customerId)
            return Error("This device is already registered to another account.");
        if (device == null)
        {
            device = new Dictionary<string, string> { { "esn", esn }, { "customerid", customerId }, { "sku", Field(f, "sku") }, { "DATE_UPDATED", Now() } };
            _store.Devices.Add(device);
            Save();
        }
        return Success("Device registered.", device.ToDictionary(p => p.Key, p => (object)p.Value));
    }

    static Dictionary<string, string> FindAccount(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        return _store.Accounts.FirstOrDefault(a => string.Equals(a["username"], name, StringComparison.OrdinalIgnoreCase))
            ?? _store.Accounts.FirstOrDefault(a => string.Equals(Field(a, "email"), name, StringComparison.OrdinalIgnoreCase));
    }

    static Dictionary<string, string> SessionAccount(Dictionary<string, string> f)
    {
        string customerId;
        if (!_sessions.TryGetValue(Field(f, "session"), out customerId)) return null;
        return _store.Accounts.FirstOrDefault(a => a["customerid"] == customerId);
    }

    static string NewSession(string customerId)
    {
        string guid = Guid.NewGuid().ToString().ToUpperInvariant();
        _sessions[guid] = customerId;
        return guid;
    }

    // The client sends {"data":{...}} as a JSON text in the form field "data".
    static Dictionary<string, string> InnerData(string json)
    {
        try
        {
            JsonElement data = JsonDocument.Parse(json).RootElement.GetProperty("data");
            return data.EnumerateObject().ToDictionary(p => p.Name,
                p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
        }
        catch (Exception) { return null; }
    }

    static string Field(Dictionary<string, string> f, string key)
    {
        string value;
        return f.TryGetValue(key, out value) && value != null ? value : string.Empty;
    }

    static string Now()
    {
        return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
    }

    static void Save()
    {
        if (_dataFile != null) File.WriteAllText(_dataFile, JsonSerializer.Serialize(_store, _json));
    }

    // The envelope WebServiceResponse reads: status, message, code ("0" on success), data.
    static string Success(string message, Dictionary<string, object> data)
    {
        return Envelope("success", message, "0", data);
    }

    static string Error(string message)
    {
        return Envelope("error", message, "-1", new Dictionary<string, object>());
    }

    static string Envelope(string status, string message, string code, Dictionary<string, object> data)
    {
        return JsonSerializer.Serialize(new Dictionary<string, object>
        {
            { "status", status }, { "message", message }, { "code", code }, { "data", data }
        }, _json);
    }
}
