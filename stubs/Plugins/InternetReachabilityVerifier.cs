// Stand-in for the Internet Reachability Verifier Unity asset: checks that the account service answers HTTP (env PROGRAM_SERVICE_URL, default http://127.0.0.1:8085/).
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status { Offline, PendingVerification, Error, NetVerified }

    private const float RecheckSeconds = 5f;
    private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
    private static InternetReachabilityVerifier _instance;

    private volatile int _status = (int)Status.PendingVerification;
    private Task _check;
    private float _nextCheckTime;

    public static InternetReachabilityVerifier Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("InternetReachabilityVerifier");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<InternetReachabilityVerifier>();
                // The first answer is awaited here, so the status is known from the first read.
                _instance.StartCheck();
                _instance._check.Wait();
            }
            return _instance;
        }
    }

    public Status status
    {
        get { return (Status)_status; }
    }

    private static string ServiceUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("PROGRAM_SERVICE_URL");
            return string.IsNullOrEmpty(url) ? "http://127.0.0.1:8085/" : url;
        }
    }

    private void StartCheck()
    {
        _nextCheckTime = Time.time + RecheckSeconds;
        string url = ServiceUrl;
        _check = Task.Run(async () =>
        {
            try
            {
                using (var response = await Client.GetAsync(url))
                {
                    // Any HTTP answer means the service can be reached.
                    _status = (int)Status.NetVerified;
                }
            }
            catch (HttpRequestException)
            {
                _status = (int)Status.Offline;
            }
            catch (TaskCanceledException)
            {
                _status = (int)Status.Offline;
            }
            catch (Exception)
            {
                _status = (int)Status.Error;
            }
        });
    }

    void Update()
    {
        if ((_check == null || _check.IsCompleted) && Time.time >= _nextCheckTime)
        {
            StartCheck();
        }
    }
}
