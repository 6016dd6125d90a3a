// Stand-in for the online account service: runs AccountServer until killed.
using System;
using System.Threading;

public static class ServerMain
{
    // Usage: Server [--url http://127.0.0.1:8085/] [--data accounts.json]; the URL defaults to PROGRAM_SERVICE_URL.
    public static void Main(string[] args)
    {
        string url = Environment.GetEnvironmentVariable(AccountServer.UrlSetting);
        string data = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--url") url = args[++i];
            else if (args[i] == "--data") data = args[++i];
        }
        Console.WriteLine("Account service listening on " + AccountServer.Start(string.IsNullOrEmpty(url) ? AccountServer.DefaultUrl : url, data));
        Thread.Sleep(Timeout.Infinite);
    }
}
