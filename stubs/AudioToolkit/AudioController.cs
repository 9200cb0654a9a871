// Stand-in for the Audio Toolkit sound plugin: keeps category volumes and prints what would play.
using System.Collections.Generic;
using UnityEngine;

public class AudioObject
{
    public readonly string audioID;
    public AudioObject(string audioID) { this.audioID = audioID; }
}

public static class AudioController
{
    static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

    // An engine reset puts the volumes back to 1.
    static AudioController() { Engine.ResetEvent += volumes.Clear; }

    public static AudioObject Play(string audioID)
    {
        Debug.Log("play " + audioID);
        return new AudioObject(audioID);
    }

    public static AudioObject PlayMusic(string audioID)
    {
        Debug.Log("music " + audioID);
        return new AudioObject(audioID);
    }

    public static float GetCategoryVolume(string name)
    {
        float volume;
        return volumes.TryGetValue(name, out volume) ? volume : 1f;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        volumes[name] = volume;
    }
}
