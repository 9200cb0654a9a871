/*
 * Static hooks through which platform-specific code supplies handlers for vibration, opening URLs
 * or URIs and saving screenshots. The game calls the matching methods, and the stored handler does
 * the work.
 */
using System;

public static class WindowsHelper
{
    static Action VibrateAction;
    static Action<string> UrlAction;
    static Action<string> UriAction;
    static Action<byte[], string> ScreenshotSaveAction;

    public static void SetScreenshotSaveAction(Action<byte[], string> action)
    {
        ScreenshotSaveAction = action;
    }
    
    public static void SetVibrateAction(Action action)
    {
        VibrateAction = action;
    }
        
    public static void SetUrlAction(Action<string> action)
    {
        UrlAction = action;
    }
    public static void SetUriAction(Action<string> action)
    {
        UriAction = action;
    }
        
    public static void Vibrate()
    {
        if (VibrateAction != null)
            VibrateAction();
    }
    
    /// <summary>
    /// Unlike Vibrate, LoadUrl, LoadUri and SaveScreenShot call their handler without a null check,
    /// so each handler must be set before its method is used.
    /// </summary>
    public static void LoadUrl(string url)
    {
        UrlAction(url);
    }
    
    public static void LoadUri(string uri)
    {
        UriAction(uri);
    }

    public static void SaveScreenShot(byte[] bytes, string name)
    {
        ScreenshotSaveAction(bytes, name);
    }
}
