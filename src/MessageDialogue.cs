/*
 * Shows a message with one close button, and closes on either that button or the back input while
 * enabled.
 */
using UnityEngine;
using System;

public class MessageDialogue : MonoBehaviour {
	[SerializeField] tk2dUIItem closeButton;
	[SerializeField] tk2dTextMesh messageTextMesh;

	tk2dTextMesh closeButtonTextMesh;

	Action closeCallback;

	void Awake () {
		closeButton.OnClick += Close;

		closeButtonTextMesh = closeButton.GetComponentInChildren<tk2dTextMesh> ();
	}

	/// <summary>
	/// The back subscription exists only while the dialogue is enabled, and OnDisable removes it.
	/// </summary>
	void OnEnable () {
		Singleton<InputManager>.Instance.BackEvent += Close;
	}

	void OnDisable () {
		// Unsubscribes only if the input manager still exists.
		if (Singleton<InputManager>.Exists) {
			Singleton<InputManager>.Instance.BackEvent -= Close;
		}
	}

	/// <summary>
	/// The callback runs before deactivation, and a null callback just closes the dialogue.
	/// </summary>
	void Close()
	{
		if (closeCallback != null) {
			closeCallback ();
		}
		gameObject.SetActive (false);
	}

	public void Setup (string message, Action closeCallback = null, string closeText = "Close") {
		messageTextMesh.text = message;
		closeButtonTextMesh.text = closeText;
		this.closeCallback = closeCallback;
	}
}
