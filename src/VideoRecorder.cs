using UnityEngine;
using System.Collections;
using System.IO;

[RequireComponent(typeof(iVidCapPro))]
public class VideoRecorder : Singleton<VideoRecorder> {
	
	[SerializeField]
	private Camera[]	cameras;
	
	// Configuration Options
	[SerializeField]
	private int		movieHeight = 1024;
	[SerializeField]
	private int		movieWidth = 768;
	
	// Component
	private iVidCapPro	vr;
	
	private RecorderState recorderState;
	
	// Cached
	private DirectoryInfo dirinfo;
	
	void Awake () {
		vr = GetComponent<iVidCapPro>();
		
		#region Videocam setup
		// With no cameras set in the inspector, every camera enabled at Awake is used.
		if (cameras.Length == 0) {
			cameras = Camera.allCameras;
		}
		
		iVidCapProVideo[] videoCameras = new iVidCapProVideo[cameras.Length];
		for (int i = 0; i < cameras.Length; i++) {
			// Check if the camera has a videocam
			videoCameras[i] = cameras[i].GetComponent<iVidCapProVideo>();
			// If not, add one
			if (videoCameras[i] == null) {
				// Capture needs an iVidCapProVideo on each camera, so one is added where missing.
				videoCameras[i] = cameras[i].gameObject.AddComponent<iVidCapProVideo>();
			}
		}
		vr.videoCameras = videoCameras;
		#endregion
		
		// Register delegates
		vr.RegisterSessionCompleteDelegate(HandleSessionComplete);
		vr.RegisterSessionErrorDelegate(HandleSessionError);
		
		// Dedicated video cameras stay off between recordings.
		ActivateCameras(false);
		
		Singleton<GameManager>.Instance.GameStartEvent += OnGameStart;
		Singleton<GameManager>.Instance.GameOverEvent += OnGameOver;
	}

	void Start () {
		Record();
	}

	void OnGameStart () {
		// This prevents a second session while one is running. A session still in the Saving state
		// does not block a new one.
		if (recorderState != RecorderState.Recording) {
			Record();
		}
	}
	void OnGameOver () {
		StartCoroutine(WaitASec());
	}

	IEnumerator WaitASec () {
		// The delay keeps the last two seconds after game over in the video.
		yield return new WaitForSeconds(2);
		Stop();
	}
	
	private void ActivateCameras(bool state) {
		for (int i = 0; i < vr.videoCameras.Length; i++) {
		    if (vr.videoCameras[i].isDedicated)
		        vr.videoCameras[i].gameObject.SetActive(state);
		}
	}
	
	/// <summary>
	/// Delegate invoked when the session has saved a video
	/// </summary>
	void HandleSessionComplete () {
		Debug.Log("Done saving movie");
		// Ready lets the next game start record. Clearing dirinfo means Cleanup cannot delete a
		// saved recording.
		recorderState = RecorderState.Ready;
		dirinfo = null;
	}
	
	/// <summary>
	/// Delegate invoked when the session experienced a an error
	/// </summary>
	/// <param name='errorCode'>
	/// Code detailing error.
	/// </param>
	void HandleSessionError (iVidCapPro.SessionStatusCode errorCode) {
		Debug.Log(string.Format("Recording failed with error code: {0}", errorCode));
		recorderState = RecorderState.Ready;
		
		// Clean up this recording.
		Cleanup();
	}

	/// <summary>
	/// Start a recording session.
	/// </summary>
	public void Record() {
		Debug.Log("Recording...");
		recorderState = RecorderState.Recording;
		
		ActivateCameras(true);
		
		var date = System.DateTime.Now;
		// Names have one-second resolution, and CreateDirectory returns an existing folder, so two
		// recordings in the same second share one folder.
		string movieFile = "/recording_" + date.ToString("yyyy_MM_dd_HH_mm_ss");
		dirinfo = Directory.CreateDirectory(Application.persistentDataPath + "/" + movieFile);
		Debug.Log("Recording to: " + dirinfo.FullName);

		// Captures at 30 fps with the frame rate locked and no audio.
		vr.BeginRecordingSession(Path.Combine(movieFile, "movie"), movieWidth, movieHeight,
			30, iVidCapPro.CaptureAudio.No_Audio, iVidCapPro.CaptureFramerateLock.Locked);
	}

	/// <summary>
	/// Stops the current recording.
	/// </summary>
	public void Stop() {
        Debug.Log("Stopped Recording...");
		recorderState = RecorderState.Saving;
		
		int asyncProcessID;
		vr.EndRecordingSession(iVidCapPro.VideoDisposition.Save_Video_To_Documents, out asyncProcessID);
		
		ActivateCameras(false);
	}
	
	/// <summary>
	/// Removes the temporary directories, if it exists.
	/// </summary>
	void Cleanup () {
		if (dirinfo != null) {
			// The delete is non-recursive and throws an IOException if the folder still holds
			// files.
			Directory.Delete(dirinfo.FullName);
			dirinfo = null;
		}
	}
}
