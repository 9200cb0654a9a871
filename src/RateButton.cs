/*
 * Logs an analytics screen event and a debug message when the child UI item is clicked.
 */
using UnityEngine;

public class RateButton : MonoBehaviour {
	void Awake () {
		GetComponentInChildren<tk2dUIItem> ().OnClick += HandleOnClick;
	}

	void HandleOnClick ()
	{
		Singleton<GoogleAnalytics>.Instance.LogScreen ("Rate Button Pressed");
		Debug.Log ("Going to rate...");
	}
}
