/*
 * Wraps Kamcord screen recording behind the recordingEnabled switch, which gates starting,
 * resuming and sharing, while stopping and pausing check only Kamcord's own state. Awake keeps one
 * instance alive across scene loads and destroys any duplicate. ShowSharingDialog chooses between
 * Kamcord's share view, an unsupported-device message and a disabled message, the last two shown
 * through UIManager.
 */
using UnityEngine;

public class RecordingManager : Singleton<RecordingManager>
{
	[SerializeField] string unsupportedMessage = "Kamcord is not supported on your device";
	[SerializeField] string disabledMessage = "Kamcord is disabled, nothing to share";

    public bool recordingEnabled = true;

    void Awake()
    {
        // A second copy destroys its own GameObject and returns before DontDestroyOnLoad, leaving
        // the existing instance in place.
        if (Exists && RecordingManager.Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void SetEnabled(bool enable)
    {
        recordingEnabled = enable;

        // Turning recording off also stops any recording in progress; turning it on starts nothing
        // until StartRecording is called.
        if (!recordingEnabled)
        {
            StopRecording();
        }
    }

    public void StartRecording()
    {
        if (recordingEnabled)
        {
            Kamcord.StartRecording();
        }
    }

    public void StopRecording()
    {
        if (Kamcord.IsRecording())
        {
            Kamcord.StopRecording ();
        }
    }
    
    public void PauseRecording()
    {
        if (Kamcord.IsRecording())
        {
            Kamcord.Pause();
        }
    }

    public void ResumeRecording()
    {
        // A paused recording is resumed only while the switch is still on.
        if (recordingEnabled && Kamcord.IsPaused())
        {
            Kamcord.Resume();
        }
    }

    public void ShowSharingDialog() {
        if (recordingEnabled)
        {
            if (Kamcord.IsEnabled())
            {
                Debug.Log("Show Share Dialog");  
                Kamcord.ShowView ();
            } else {
                // The reason is logged only when Kamcord supplies one; the user sees the fixed
                // unsupported message either way.
                string disabledReason = Kamcord.GetDisabledReason();
                
                if (! string.IsNullOrEmpty(disabledReason))
                {
                    Debug.Log("Kamcord disabled reason:" + disabledReason);
                }

                UIManager.Instance.Message(unsupportedMessage, null, "Close");
            }
        } else {
			Debug.Log("Kamcord is disabled");
			UIManager.Instance.Message(disabledMessage, null, "Close");
        }
    }

    public void SetRecordingMetadata() {
        string mode = string.Empty;
        string currentMode = string.Empty;
        Kamcord.SetVideoTitle(string.Format("Doppler - {0} Mode : {1}", currentMode, mode));
    }

    public void SetFPS(uint fps) {
        Debug.Log("Set recording FPS to " + fps);
        Kamcord.SetVideoFPS(fps);
    }
}
