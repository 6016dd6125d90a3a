/*
 * Tests that run the program through TestGame, each starting afresh. They check that the splash
 * scene fills its bar and then loads Main, and that it stays put without a bar. They also check
 * that messages reach only listeners of the same event and payload type, and that PlayerPrefsX
 * values outlast a restart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : TestGame
{
    [Fact]
    public void SplashSceneFillsItsBarThenLoadsMain()
    {
        // LoadScene steps one frame after loading, so the SplashScene object exists when it is
        // looked up.
        LoadScene("SplashScene");
        UISprite bar = Object.FindObjectOfType<SplashScene>().loadingBar;

        // Each RunUntil allows one second: the bar must pass half full, and then Main must become
        // the active scene.
        Assert.True(Engine.RunUntil(() => bar != null && bar.fillAmount > 0.5f, 1f));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 1f));
        Assert.NotNull(Object.FindObjectOfType<MainUnity_RootScript>());
    }

    [Fact]
    public void SplashSceneWithoutLoadingBarStays()
    {
        LoadScene("SplashScene");
        Object.FindObjectOfType<SplashScene>().loadingBar = null;

        Engine.RunSeconds(3f);

        Assert.Equal("SplashScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BroadcastReachesOnlyListenersOfThatEventAndType()
    {
        var heard = new List<string>();
        Delegate<string> onReset = m => heard.Add("reset " + m);
        Delegate<string> onGuid = m => heard.Add("guid " + m);
        Delegate<int> onResetInt = n => heard.Add("int " + n);
        Messenger<string>.AddListener(MESSAGE_EVENTS.RESET_PASSWORD, onReset);
        Messenger<string>.AddListener(MESSAGE_EVENTS.GET_SESSION_GUI, onGuid);
        // Same event as onReset but through Messenger<int>, so the string broadcasts never reach
        // it.
        Messenger<int>.AddListener(MESSAGE_EVENTS.RESET_PASSWORD, onResetInt);
        try
        {
            Messenger<string>.Broadcast(MESSAGE_EVENTS.RESET_PASSWORD, "sent");
            Messenger<string>.RemoveListener(MESSAGE_EVENTS.RESET_PASSWORD, onReset);
            Messenger<string>.Broadcast(MESSAGE_EVENTS.RESET_PASSWORD, "again");
        }
        finally
        {
            // Removed in finally so these listeners are cleared even if a broadcast throws.
            Messenger<string>.RemoveListener(MESSAGE_EVENTS.GET_SESSION_GUI, onGuid);
            Messenger<int>.RemoveListener(MESSAGE_EVENTS.RESET_PASSWORD, onResetInt);
        }

        // Only the first broadcast is heard: "again" comes after onReset is removed, and onGuid
        // listens to a different event.
        Assert.Equal(new[] { "reset sent" }, heard);
    }

    [Fact]
    public void PlayerPrefsXValuesSurviveARestart()
    {
        PlayerPrefsX.SetBool("RememberFlag", true);
        PlayerPrefsX.SetBool("OtherFlag", false);

        // Restart resets the engine and static state but keeps DataFolder, so the values must come
        // back from stored data.
        Restart();

        Assert.True(PlayerPrefsX.GetBool("RememberFlag"));
        Assert.False(PlayerPrefsX.GetBool("OtherFlag", true));
        // A key never set returns the supplied default.
        Assert.True(PlayerPrefsX.GetBool("MissingFlag", true));
    }
}
