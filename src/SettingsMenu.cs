/*
 * Runs the settings screen. The volume sliders write to the audio controller's Music and SFX
 * categories as they move. The vibration and warning toggles are copied into the game manager and
 * saved only when the screen closes. OnEnable loads the current values into the controls. Reset
 * and logout go through confirmation dialogs, restore goes to the store manager, and closing
 * returns to the main menu.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour {

	[SerializeField]
	private tk2dUIScrollbar musicVolumeOption;
	[SerializeField]
	private tk2dUIScrollbar sfxVolumeOption;
	[SerializeField]
	private tk2dUIItem resetButton;
	[SerializeField]
	private tk2dUIToggleControl vibrateOption;
	[SerializeField]
	private tk2dUIToggleControl showWarningOption;
	[SerializeField]
	private tk2dUIItem closeButton;
	[SerializeField]
	private tk2dUIItem logoutButton;
	[SerializeField]
	private tk2dUIItem restoreButton;

	public float maxHitPenalty = 100f;

	private AudioSource tkAudioSource;

	void Awake () {

		// The tk2d UI audio source plays the interface's own sounds; its volume follows the SFX
		// slider directly.
		tkAudioSource = tk2dUIAudioManager.Instance.GetComponent<AudioSource> ();

		musicVolumeOption.OnScroll += HandleMusicOptionOnScroll;
		sfxVolumeOption.OnScroll += HandleSFXOnScroll;
		resetButton.OnClick += HandleResetButtonClicked;
		closeButton.OnClick += HandleCloseButtonClicked;
		logoutButton.OnClick += HandleLogoutButtonClicked;
		restoreButton.OnClick += HandleRestoreButtonClicked;
		// Subscribed once in Awake and never removed here, unlike the back-input handler, which is
		// added on enable and removed on disable.
		Singleton<GameManager>.Instance.GameResetEvent += HandleGameResetEvent;
	}

	void OnEnable () {

		Singleton<InputManager>.Instance.BackEvent += HandleCloseButtonClicked;

		musicVolumeOption.Value = AudioController.GetCategoryVolume ("Music");
		sfxVolumeOption.Value = AudioController.GetCategoryVolume ("SFX");

		vibrateOption.IsOn = Singleton<GameManager>.Instance.allowVibration;
		showWarningOption.IsOn = Singleton<GameManager>.Instance.showGameWarnings;
	}

	/// <summary>
	/// A confirmed reset shows the reloaded toggles, so that closing saves them rather than the old ones.
	/// </summary>
	void HandleGameResetEvent () {
		vibrateOption.IsOn = Singleton<GameManager>.Instance.allowVibration;
		showWarningOption.IsOn = Singleton<GameManager>.Instance.showGameWarnings;
	}

	void OnDisable () {

		if (Singleton<InputManager>.Exists) {
			Singleton<InputManager>.Instance.BackEvent -= HandleCloseButtonClicked;
		}
	}

	void HandleSFXOnScroll (tk2dUIScrollbar obj) {
		AudioController.SetCategoryVolume ("SFX", obj.Value);
		tkAudioSource.volume = obj.Value;
	}

	void HandleMusicOptionOnScroll (tk2dUIScrollbar obj) {
		AudioController.SetCategoryVolume ("Music", obj.Value);
	}

	void HandleResetButtonClicked () {
		// The game manager's Reset runs only when the player confirms; no cancel action is passed.
		Singleton<UIManager>.Instance.Confirm ("This will reset all game settings, including your scores in all modes and levels on this device.\nAre you sure?", Singleton<GameManager>.Instance.Reset, null, "Confirm", "Cancel");
	}

	void HandleLogoutButtonClicked () {
		string pendingMessage = "This will remove your connection to the leaderboards system.\nAre you sure?";
		Singleton<UIManager>.Instance.Confirm (pendingMessage, Singleton<GameManager>.Instance.Logout, null, "Confirm", "Cancel");
	}

	void HandleCloseButtonClicked () {
		// The close button and the back input both come here, and this is the only place the
		// toggle states are written to the game manager before SaveSettings.
		Singleton<GameManager>.Instance.allowVibration = vibrateOption.IsOn;
		Singleton<GameManager>.Instance.showGameWarnings = showWarningOption.IsOn;

		Singleton<GameManager>.Instance.SaveSettings ();

		gameObject.SetActive (false);

		Singleton<UIManager>.Instance.mainMenu.Show ();
	}

	void HandleRestoreButtonClicked () {
		Singleton<StoreManager>.Instance.Restore ();
	}
}
