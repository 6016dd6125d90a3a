/*
 * Polls whether a fixed web address can be reached every five seconds, starting five seconds after
 * Start, and exposes the latest result through a static instance. Each poll starts a coroutine
 * whose request either succeeds or reports an error, and its callback stores the outcome in
 * isConnected.
 */
using System;
using UnityEngine;
using System.Collections;

public class NetworkConnectivity : MonoBehaviour {

    private static NetworkConnectivity instance;
    private bool isConnected = false;

    private float RepeatRate = 5.0f;
    // Use this for initialization
    void Start () {
        instance = this;
        InvokeRepeating("HasConnection", 5.0f, RepeatRate);
    }

    public static NetworkConnectivity Instance()
    {
        return instance;
    }

    public bool IsConnected()
    {
        return isConnected;
    }

    void HasConnection()
    {
        StartCoroutine(ConnectionCheck((bool connected) =>
        {
            isConnected = connected;
        }));
        // At this point the coroutine has only yielded, so this logs the previous poll's result.
        Debug.Log("Is Connected = "+ isConnected.ToString());
    }

    IEnumerator ConnectionCheck(Action<bool> onResult)
    {
        bool reachable = false;
        WWW request = new WWW("http://clubs.example/");

        yield return request;

        if (string.IsNullOrEmpty(request.error))
        {
            reachable = true;
        }
        request.Dispose();
        onResult(reachable);


    }

}
