/*
 * Opens the share UI on click and, the first time it is enabled, spawns a one-time tutorial popup
 * next to it. The shown flag is read from and saved to SecurePrefs. A game reset clears only the
 * in-memory copy.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour {
	[SerializeField] MessageDialogue shareTutorial;
	[SerializeField] MessageDialogue recordTutorial;
	[SerializeField] Vector3 tutorialPosition;
	[SerializeField] float shareTutorialMinScore = 10f;

	bool tutorialShown;
	GameObject tutorial;

	void Awake () {
		GetComponent<tk2dUIItem> ().OnClick += HandleOnClick;

		// Reads the persisted flag, defaulting to false.
		tutorialShown = SecurePrefs.ReadBool ("shareTutorialShown", false, false);
		Singleton<GameManager>.Instance.GameResetEvent += Instance_GameResetEvent;
	}

	void Instance_GameResetEvent ()
	{
		// Clears only the in-memory flag; the saved pref stays true.
		tutorialShown = false;
	}

	void OnEnable () {
		// When recording is enabled, the record tutorial shows with no score check. Otherwise the
		// share tutorial needs a score of at least shareTutorialMinScore, 10 by default.
		if (Singleton<RecordingManager>.Exists && Singleton<RecordingManager>.Instance.recordingEnabled) {
			if (recordTutorial != null && !tutorialShown) {
				tutorial = Singleton<PoolManager>.Instance.Spawn (recordTutorial.gameObject);
				tutorial.transform.position = tutorialPosition;
				tutorialShown = true;
				SecurePrefs.SaveBool ("shareTutorialShown", true);
			}
		} else {
			if (shareTutorial != null && !tutorialShown && Singleton<ScoreManager>.Instance.GetScore () >= shareTutorialMinScore) {
				tutorial = Singleton<PoolManager>.Instance.Spawn (shareTutorial.gameObject);
				tutorial.transform.position = tutorialPosition;
				tutorialShown = true;
				SecurePrefs.SaveBool ("shareTutorialShown", true);
			}
		}
	}

	void HandleOnClick ()
	{
		// Clicking hides any open tutorial and marks it shown for this session without saving.
		if (tutorial != null) {
			tutorial.gameObject.SetActive (false);
		}
		tutorialShown = true;

		Singleton<SocialManager>.Instance.ShowShareUI ();
	}
}
