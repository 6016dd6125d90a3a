using System;
using UnityEngine;
using System.Collections;

public class NetworkConnectivity : MonoBehaviour {

    private static NetworkConnectivity instance;
    private bool isconnected = false;

    private float ReapeatRate = 5.0f;
    // Use this for initialization
    void Start () {
        instance = this;
        // First check after 5 seconds, then every 5; IsConnected() returns false until the first
        // request completes.
        InvokeRepeating("HasConnection", 5.0f, ReapeatRate);
    }

    public static NetworkConnectivity Instance()
    {
        return instance;
    }

    public bool IsConnected()
    {
        return isconnected;
    }

    void HasConnection()
    {
        StartCoroutine(ConnectionCheck((bool connected) =>
        {
            isconnected = connected;
        }));
        // Logs the earlier value; this check's result arrives in a later frame.
        Debug.Log("Is Connected = "+ isconnected.ToString());
    }

    IEnumerator ConnectionCheck(Action<bool> IsConnected)
    {
        bool ret = false;
        WWW www_post = new WWW("http://clubs.example/");

        yield return www_post;

        if (string.IsNullOrEmpty(www_post.error))
        {
            ret = true;
        }
        www_post.Dispose();
        IsConnected(ret);


    }

}
