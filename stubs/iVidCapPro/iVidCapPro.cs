// Stand-in for the iVidCapPro device video-capture plugin: sessions start and end but capture and write nothing.
using UnityEngine;

public class iVidCapPro : MonoBehaviour
{
    public enum SessionStatusCode { OK, Failed_SessionInProgress, Failed_NoSession }
    public enum CaptureAudio { No_Audio, Audio }
    public enum CaptureFramerateLock { Unlocked, Locked }
    public enum VideoDisposition { Save_Video_To_Album, Save_Video_To_Documents, Discard_Video }
    public delegate void SessionCompleteDelegate();
    public delegate void SessionErrorDelegate(SessionStatusCode status);

    public iVidCapProVideo[] videoCameras = new iVidCapProVideo[0];
    SessionCompleteDelegate completeDelegate;
    SessionErrorDelegate errorDelegate;
    bool inSession;

    public void RegisterSessionCompleteDelegate(SessionCompleteDelegate del) { completeDelegate = del; }
    public void RegisterSessionErrorDelegate(SessionErrorDelegate del) { errorDelegate = del; }

    public SessionStatusCode BeginRecordingSession(string videoName, int frameWidth, int frameHeight, float frameRate,
        CaptureAudio captureAudio, CaptureFramerateLock captureFramerateLock)
    {
        // Every argument is ignored and nothing is captured, unlike iVidCapPro, which records
        // video frames of the given size and rate.
        if (inSession) return SessionStatusCode.Failed_SessionInProgress;
        inSession = true;
        return SessionStatusCode.OK;
    }

    // Ends the session (no frames, no file) and calls the complete delegate; with no session, returns Failed_NoSession.
    public SessionStatusCode EndRecordingSession(VideoDisposition action, out int framesRecorded)
    {
        framesRecorded = 0;
        if (!inSession) return SessionStatusCode.Failed_NoSession;
        inSession = false;
        if (completeDelegate != null) completeDelegate();
        return SessionStatusCode.OK;
    }
}

public class iVidCapProVideo : MonoBehaviour
{
    public bool isDedicated;
}
