/*
 * Opens either the leaderboard or the achievements UI on click, logging in first if the player is
 * not signed in.
 */
using UnityEngine;

public class LeaderboardsButton : MonoBehaviour {
	public enum UIType {
		Leaderboards,
		Achievements
	}

	public UIType uiType;
	System.Action ShowUI;

	/// <summary>
	/// The target is bound once here, so changing uiType after Start has no effect.
	/// </summary>
	void Start () {
		if (uiType == UIType.Leaderboards) {
			ShowUI = Singleton<LeaderboardManager>.Instance.ShowLeaderboard;
		} else {
			ShowUI = Singleton<LeaderboardManager>.Instance.ShowAchievements;
		} 

		tk2dUIItem button = GetComponent<tk2dUIItem> ();
		button.OnClick += HandleOnClick;
	}

	void HandleOnClick ()
	{
		if (Singleton<LeaderboardManager>.Instance.IsLoggedIn ()) {
			ShowUI ();
		} else {
			// The UI opens only if the login succeeds, and a failed login does nothing further.
			Singleton<LeaderboardManager>.Instance.Login (loggedIn => {
				if (loggedIn) {
					ShowUI ();
				}
			}, false);
		}
	}
}
