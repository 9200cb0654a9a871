// Stand-in for a Twitter sign-in and posting client: signs in a local user name and prints posts; nothing is sent.
using System;
using UnityEngine;

public static class TwitterClient
{
    public const string LocalUserName = "player";

    static bool loggedIn;

    // An engine reset signs out.
    static TwitterClient() { Engine.ResetEvent += delegate { loggedIn = false; }; }

    public static bool IsLoggedIn { get { return loggedIn; } }
    public static string UserName { get { return IsLoggedIn ? LocalUserName : ""; } }

    public static void Login(Action<bool> callback)
    {
        loggedIn = true;
        Debug.Log("twitter: signed in as " + LocalUserName);
        if (callback != null) callback(true);
    }

    public static void Logout()
    {
        loggedIn = false;
        Debug.Log("twitter: signed out");
    }

    // Prints the post and returns true when signed in; otherwise prints that nothing was posted and returns false.
    public static bool Post(string text)
    {
        if (!IsLoggedIn) { Debug.Log("twitter: not signed in, nothing posted"); return false; }
        Debug.Log("tweet: " + text);
        return true;
    }
}
