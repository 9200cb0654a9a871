/*
 * Runs the credits screen: the close button and the input manager's back event both show the main
 * menu and deactivate this object, and the privacy button asks the game manager to show the
 * privacy policy.
 */
using UnityEngine;

public class CreditsMenu : MonoBehaviour
{
	[SerializeField]
	private tk2dUIItem closeButton;

    [SerializeField]
    private tk2dUIItem privacyButton;

	void Start()
	{
		closeButton.OnClick += HandleCloseButtonClicked;
        privacyButton.OnClick += privacyButton_OnClick;
	}

    void privacyButton_OnClick()
    {
        Singleton<GameManager>.Instance.ShowPrivacyPolicy();
    }

	void OnEnable()
	{
		Singleton<InputManager>.Instance.BackEvent += HandleCloseButtonClicked;
	}

	void OnDisable()
	{
		if (Singleton<InputManager>.Exists)
			Singleton<InputManager>.Instance.BackEvent -= HandleCloseButtonClicked;
	}

	void HandleCloseButtonClicked()
	{
		Singleton<UIManager>.Instance.mainMenu.Show();
		gameObject.SetActive(false);
	}
}
