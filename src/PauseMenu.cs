/*
 * Pause menu whose resume, replay and end-game buttons call the game manager and then hide the
 * menu. While the menu is enabled, the back input acts as resume. Replay ends the current game
 * with false and then starts a new one; end game passes true.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {

	[SerializeField]
	private tk2dUIItem resumeButton;
	[SerializeField]
	private tk2dUIItem replayButton;
	[SerializeField]
	private tk2dUIItem endGameButton;

	void Awake () {
		resumeButton.OnClick += HandleResumeButtonClickEvent;
		replayButton.OnClick += HandleReplayButtonClickEvent;
		endGameButton.OnClick += HandleEndGameButtonClickEvent;
	}

	void OnEnable () {
		Singleton<InputManager>.Instance.BackEvent += HandleResumeButtonClickEvent;
	}

	void OnDisable () {
		if (Singleton<InputManager>.Exists) {
			Singleton<InputManager>.Instance.BackEvent -= HandleResumeButtonClickEvent;
		}
	}

	void HandleResumeButtonClickEvent () {
		Singleton<GameManager>.Instance.Resume ();

		gameObject.SetActive (false);
	}

	void HandleReplayButtonClickEvent () {
		Singleton<GameManager>.Instance.EndGame (false);

		Singleton<GameManager>.Instance.StartGame ();

		gameObject.SetActive (false);
	}

	void HandleEndGameButtonClickEvent () {
		Singleton<GameManager>.Instance.EndGame (true);

		gameObject.SetActive (false);
	}
}
