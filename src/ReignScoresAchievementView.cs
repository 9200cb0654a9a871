/*
 * Builds the achievements screen. Awake creates one widget per achievement definition in a
 * vertical list inside a scroll area, then waits for loaded achievements from the leaderboard
 * manager. Show stores a done callback. If ReignScoresUI.plugin reports an authenticated user,
 * Show starts a load behind a loading view; otherwise it shows the offline connect button with
 * every widget's progress at zero. Loaded results set progress on widgets matched by name, or show
 * the offline warning when none arrive. Close reports success once to the stored callback and
 * hides the view.
 */
using UnityEngine;

public class ReignScoresAchievementView : MonoBehaviour {

	[SerializeField]
	private float widgetYOffset = 1;
	[SerializeField]
	private AchievementInfoWidget[] achievementWidgetPrefabs;
	[SerializeField]
	private GameObject loadingObject;
	[SerializeField]
	private GameObject mainViewObject;
	[SerializeField]
	private tk2dUIScrollableArea scrollArea;
	[SerializeField]
	private tk2dUIItem offlineWarning;
	[SerializeField]
	private tk2dUIItem offlineConnectButton;
	[SerializeField]
	private tk2dUIItem closeButton;

	private AchievementInfo[] achievementInfo;
	private AchievementInfoWidget[] widgets;

	private Reign.ShowNativeViewDoneCallbackMethod doneCallback;

	void Awake () {

		achievementInfo = Singleton<AchievementsManager>.Instance.GetAchievementDefinitions ();
		int prefabIndex = 0;
		widgets = new AchievementInfoWidget[achievementInfo.Length];

		for (int i = 0; i < achievementInfo.Length; i++) {
			// Prefabs are used in turn and prefabIndex wraps to 0 after the last one, so with two
			// prefabs the widgets alternate 0, 1, 0, 1.
			AchievementInfoWidget widget = Instantiate (achievementWidgetPrefabs [prefabIndex]);
			widget.transform.parent = scrollArea.contentContainer.transform;
			// Each widget sits at the middle of its row: with an offset of 1, widget 0 is at y
			// −0.5, widget 1 at −1.5 and widget 2 at −2.5.
			widget.transform.localPosition = Vector3.down * (widgetYOffset * i + widgetYOffset * 0.5f);
			widget.SetData (achievementInfo [i]);
			widgets [i] = widget;
			prefabIndex++;
			if (prefabIndex >= achievementWidgetPrefabs.Length) {
				prefabIndex = 0;
			}
		}

		// Measured after every widget is placed, so the scroll range covers the whole list.
		scrollArea.ContentLength = scrollArea.MeasureContentLength ();

		mainViewObject.SetActive (false);
		loadingObject.SetActive (false);

		offlineConnectButton.OnClick += offlineConnectButton_OnClick;
		closeButton.OnClick += Close;

		Singleton<InputManager>.Instance.BackEvent += Close;
		Singleton<LeaderboardManager>.Instance.AchievementsLoadedEvent += LoadedAchievementHandler;
	}

	void AuthenticateCallback (bool success) {

		print ("ReignScoresAchievementView Auth Callback");
		
		Singleton<InputManager>.Instance.BackEvent += Close;
	}

	private void offlineConnectButton_OnClick () {

		print ("ReignScoresAchievementView Connect Click");

		// The back input is detached while login runs; AuthenticateCallback reattaches it whether
		// or not login succeeded.
		Singleton<InputManager>.Instance.BackEvent -= Close;

		Singleton<LeaderboardManager>.Instance.Login (AuthenticateCallback, false);
	}

	private void UpdateOffline () {
		ResetProgress ();

		offlineConnectButton.gameObject.SetActive (true);
	}

	private void UpdateWarning () {
		ResetProgress ();

		offlineWarning.gameObject.SetActive (true);
	}

	private void ResetProgress () {
		foreach (AchievementInfoWidget widget in widgets) {
			widget.SetProgress (0);
		}
	}

	private void LoadedAchievementHandler (Reign.Achievement[] achievements) {

		loadingObject.SetActive (false);
		mainViewObject.SetActive (true);
		offlineWarning.gameObject.SetActive (false);
		offlineConnectButton.gameObject.SetActive (false);

		if (achievements != null && achievements.Length > 0) {
			for (int i = 0; i < achievements.Length; i++) {
				// Results are matched to widgets by achievement name, so the order of the returned
				// array does not matter.
				AchievementInfoWidget widget = System.Array.Find (widgets, (AchievementInfoWidget w) => {
					return w.achievementName == achievements [i].Name;
				});
				
				print (string.Format ("Achievement: {0} : complete : {1}", achievements [i].Name, achievements [i].PercentComplete));
				
				widget.SetProgress (achievements [i].PercentComplete);
			}
		} else {
			// A null or empty result counts as a failed load: all progress is reset to zero and
			// the offline warning is shown.
			UpdateWarning ();
		}
	}

	public void OfflineWarningTapped () {
		offlineWarning.gameObject.SetActive (false);
	}

	public void Close () {

		// The stored native-view callback is told once that the view closed successfully.
		if (doneCallback != null) {
			doneCallback (true, string.Empty);
			doneCallback = null;
		}

		gameObject.SetActive (false);
	}

	public void Show (Reign.ShowNativeViewDoneCallbackMethod callback) {

		offlineWarning.gameObject.SetActive (false);
		offlineConnectButton.gameObject.SetActive (false);

		doneCallback = callback;

		if (ReignScoresUI.plugin.IsAuthenticated) {

			loadingObject.SetActive (true);
			mainViewObject.SetActive (false);

			Singleton<LeaderboardManager>.Instance.LoadAchievements ();
		} else {
			loadingObject.SetActive (false);
			mainViewObject.SetActive (true);
			UpdateOffline ();
		}
	}
}
