/*
 * Adds a confirm button to a MessageDialogue on the same object, whose close button serves as
 * cancel.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MessageDialogue))]
public class ConfirmDialogue : MonoBehaviour {
	[SerializeField] tk2dUIItem confirmButton;

	MessageDialogue messageDialogue;
	tk2dTextMesh confirmButtonTextMesh;

	Action confirmCallback;

	void Awake () {
		messageDialogue = GetComponent<MessageDialogue> ();
		confirmButton.OnClick += Confirm;

		// Setup writes to this mesh, so Setup must not run before Awake.
		confirmButtonTextMesh = confirmButton.GetComponentInChildren<tk2dTextMesh> ();
	}

	/// <summary>
	/// The callback runs before the dialogue deactivates itself, and a null callback just closes
	/// it.
	/// </summary>
	void Confirm()
	{
		if (confirmCallback != null) {
			confirmCallback ();
		}
		gameObject.SetActive (false);
	}

	public void Setup (string message, Action confirmCallback, Action cancelCallback = null, string confirmText = "Confirm", string cancelText = "Cancel") {
		// The cancel text and cancel callback are handed to the message dialogue's close button.
		messageDialogue.Setup (message, cancelCallback, cancelText);
		confirmButtonTextMesh.text = confirmText;
		this.confirmCallback = confirmCallback;
	}
}
