// Stand-in for the Kamcord video-sharing service: not available here (IsEnabled false); the recording calls only keep their flags.
using UnityEngine;

public static class Kamcord
{
    static bool recording, paused;
    static string title = "";
    static uint fps;
    static GameObject life; // under the prefab root, so an engine reset destroys it and the flags clear

    static void Fresh()
    {
        if (life != null) return;
        life = new GameObject("Kamcord state");
        life.transform.SetParent(Engine.PrefabRoot.transform, false);
        recording = paused = false;
        title = "";
        fps = 0;
    }

    public static bool IsEnabled() { return false; }
    public static string GetDisabledReason() { return "video sharing is not available on this device"; }

    public static void StartRecording() { Fresh(); recording = true; paused = false; }
    public static void StopRecording() { Fresh(); recording = false; paused = false; }
    public static void Pause() { Fresh(); if (recording) paused = true; }
    public static void Resume() { Fresh(); paused = false; }
    public static bool IsRecording() { Fresh(); return recording; }
    public static bool IsPaused() { Fresh(); return paused; }
    public static void ShowView() { Debug.Log("Kamcord: " + GetDisabledReason()); }
    public static void SetVideoTitle(string title) { Fresh(); Kamcord.title = title; }
    public static void SetVideoFPS(uint fps) { Fresh(); Kamcord.fps = fps; }
}
