// Stand-in for the Kamcord video-sharing service: not available here (IsEnabled false); the recording calls only keep their flags.
using UnityEngine;

public static class Kamcord
{
    static bool recording, paused;
    static string title = "";
    static uint fps;

    // An engine reset clears the flags.
    static Kamcord()
    {
        Engine.ResetEvent += delegate { recording = paused = false; title = ""; fps = 0; };
    }

    public static bool IsEnabled() { return false; }
    public static string GetDisabledReason() { return "video sharing is not available on this device"; }

    public static void StartRecording() { recording = true; paused = false; }
    public static void StopRecording() { recording = false; paused = false; }
    public static void Pause() { if (recording) paused = true; }
    public static void Resume() { paused = false; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return paused; }
    public static void ShowView() { Debug.Log("Kamcord: " + GetDisabledReason()); }
    public static void SetVideoTitle(string title) { Kamcord.title = title; }
    public static void SetVideoFPS(uint fps) { Kamcord.fps = fps; }
}
