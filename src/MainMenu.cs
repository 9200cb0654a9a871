/*
 * Runs the main menu. Awake wires the buttons once, and each enable refreshes the shown game mode
 * and listens for the back input. Play, settings and credits each hand off to another part of the
 * game and then deactivate this menu. The left and right buttons step the mode manager through its
 * modes. An unavailable mode greys the label and the play sprite and disables the play button's UI
 * item.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	[SerializeField]
	private tk2dUIItem playButton;
	[SerializeField]
	private tk2dSprite playButtonSprite;
	[SerializeField]
	private tk2dUIItem settingsButton;
	[SerializeField]
	private tk2dUIItem creditsButton;
	[SerializeField]
	private tk2dUIItem leftModeButton;
	[SerializeField]
	private tk2dUIItem rightModeButton;
	[SerializeField]
	private tk2dTextMesh modeText;
	[SerializeField]
	private Color disabledColour;
	[SerializeField]
	private Color enabledColour;

	void Awake () {

		playButton.OnClick += HandlePlayButtonClickEvent;
		settingsButton.OnClick += HandleSettingsButtonClickEvent;
		creditsButton.OnClick += HandleCreditsButtonClickEvent;
		leftModeButton.OnClick += HandleLeftModeOnClick;
		rightModeButton.OnClick += HandleRightModeOnClick;
	}

	void OnEnable () {
		UpdateGameMode ();

		Singleton<InputManager>.Instance.BackEvent += HandleBackEvent;
	}

	void OnDisable () {
		if (Singleton<InputManager>.Exists) {
			Singleton<InputManager>.Instance.BackEvent -= HandleBackEvent;
		}
	}

	void UpdateGameMode () {
		ModeHandler mode = Singleton<ModeManager>.Instance.current;

		modeText.text = mode.niceName;
		// Availability decides the colour of both the mode label and the play button sprite, so
		// the two always match.
		modeText.color = mode.isAvailable ? enabledColour : disabledColour;
		playButtonSprite.color = mode.isAvailable ? enabledColour : disabledColour;
		playButton.enabled = mode.isAvailable;
	}

	void HandleRightModeOnClick () {
		Singleton<ModeManager>.Instance.SetNextMode ();

		UpdateGameMode ();
	}

	void HandleLeftModeOnClick () {
		Singleton<ModeManager>.Instance.SetPreviousMode ();

		UpdateGameMode ();
	}

	void HandlePlayButtonClickEvent () {
		Singleton<ModeManager>.Instance.StartMode ();

		gameObject.SetActive (false);
	}

	void HandleSettingsButtonClickEvent () {
		Singleton<UIManager>.Instance.settingsUI.Show ();

		gameObject.SetActive (false);
	}

	void HandleCreditsButtonClickEvent () {
		Singleton<UIManager>.Instance.creditsUI.Show ();

		gameObject.SetActive (false);
	}

	void HandleBackEvent () {
		// The handler detaches itself while the dialog is open, so further back presses open no
		// extra dialogs. The cancel callback reattaches it; the quit path calls the game manager's
		// exit and does not reattach it.
		Singleton<InputManager>.Instance.BackEvent -= HandleBackEvent;

		Singleton<UIManager>.Instance.Confirm ("Are you sure you want to quit Doppler?\n\nWas it something we said?", Singleton<GameManager>.Instance.ExitGame, () => {
			Singleton<InputManager>.Instance.BackEvent += HandleBackEvent;
		}, "Quit", "Cancel");
	}
}
