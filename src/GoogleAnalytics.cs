/*
 * Sends app-view hits to Google Analytics by filling a URL template and issuing a WWW request.
 * Awake captures the screen size and the device identifier, subscribes to the game's play-start
 * and game-over events, and logs an opening screen. Those handlers log titles built from the
 * current mode's name or result string.
 */
using UnityEngine;

public class GoogleAnalytics : Singleton<GoogleAnalytics>
{
    [SerializeField] string propertyID;
    [SerializeField] string bundleID;
    [SerializeField] string appName;
    [SerializeField] string appVersion;

    string screenRes;
    string clientID;

    /// <summary>
    /// Placeholders: {0} screen size, {1} app name, {2} property ID, {3} bundle ID, {4} client ID,
    /// {5} app version, {6} screen title.
    /// </summary>
    string urlBase =
        @"http://www.google-analytics.com/collect?v=1&ul=en-us&t=appview&sr={0}&an={1}&a=448166238&tid={2}&aid={3}&cid={4}&_u=.sB&av={5}&_v=ma1b3&cd={6}&qt=2500&z=185";
        
    void Awake()
    {
        screenRes = string.Concat(Screen.width, "x", Screen.height);

        clientID = SystemInfo.deviceUniqueIdentifier;

        GameManager.Instance.PlayStartEvent += HandlePlayStartEvent;
        GameManager.Instance.GameOverEvent += HandleGameOverEvent;

        LogScreen("Game Opened");
    }

    void HandlePlayStartEvent()
    {
        LogScreen("Play Start: " + GetModeStartString());
    }

    void HandleGameOverEvent()
    {
        LogScreen("Game Over: " + GetModeEndString());
    }

    string GetModeStartString()
    {
        return ModeManager.Instance.current.modeName;
    }

    string GetModeEndString()
    {
        string modeEndString = ModeManager.Instance.current.GetAnalyticsResultString();

        return modeEndString;
    }

	public WWW LogScreen(string title)
    {
        // Only the title, app name and client ID are URL-escaped; the other values go into the
        // query unchanged.
        title = WWW.EscapeURL(title);

        string url = string.Format(urlBase, screenRes, WWW.EscapeURL(appName), propertyID,
            bundleID, WWW.EscapeURL(clientID), appVersion, title);
            
        // Constructing the WWW starts the request, and returning it lets callers wait on the
        // response.
        return new WWW(url);
	}
}
