/*
 * Share dialog that fills an editable text field with the current mode's score brag and shows the
 * logged-in user's name. The user button switches accounts, the tweet button posts the text, and
 * the close button hides the dialog.
 */
using UnityEngine;
using System;

public class ShareDialogue : MonoBehaviour {
	[SerializeField]
	tk2dUIItem	userButton;
	[SerializeField]
	tk2dUIItem closeButton;
	[SerializeField]
	tk2dUIItem tweetButton;
	
	tk2dUITextInput	textField;
	
	TextMeshScaler userText;
	string defaultUserText;
	
	void Awake () {
		textField = GetComponent<tk2dUITextInput>();
		userText = userButton.GetComponentInChildren<TextMeshScaler>();
		// The label is captured before any SetText call, so RefreshUser can restore it when nobody
		// is logged in.
		defaultUserText = userText.textMesh.text;
		
		userButton.OnClick += HandleUserButtonClick;
		tweetButton.OnClick += HandleTweetButtonClick;
		closeButton.OnClick += HandleCloseButtonClick;
	}
	
	/// <summary>
	/// This runs each time the dialog is shown, so the field is refilled and any earlier edits are
	/// overwritten.
	/// </summary>
	void OnEnable () {
		RefreshUser();
		
		string bragString = Singleton<ModeManager>.Instance.current.GetScoreBragString();
		string finalTweet = Singleton<SocialManager>.Instance.FinalizeTweet(bragString, true);
		
		textField.Text = finalTweet;
	}

	void RefreshUser () {
		if (Singleton<SocialManager>.Instance.IsLoggedIn()) {
			userText.SetText(Singleton<SocialManager>.Instance.userName);
		} else {
			userText.SetText(defaultUserText);
		}
	}

	void HandleUserButtonClick ()  {
		Singleton<SocialManager>.Instance.Logout();
		// The label is refreshed in the callback whether or not the login succeeds.
		Singleton<SocialManager>.Instance.Login(delegate(bool success) {
			RefreshUser();
		});
	}

	void HandleTweetButtonClick () {
		string tweetText = textField.Text.Trim();
		// Text that is empty or only whitespace posts nothing and leaves the dialog open.
		if (tweetText != string.Empty) {
			Singleton<SocialManager>.Instance.PostToTwitter(tweetText);
			gameObject.SetActive(false);
		}
	}
	void HandleCloseButtonClick () {
		gameObject.SetActive(false);
	}
}
