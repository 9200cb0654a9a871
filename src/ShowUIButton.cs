/*
 * Shows the assigned UIInfo when the tk2dUIItem on this GameObject is clicked.
 */
using UnityEngine;

public class ShowUIButton : MonoBehaviour {

	[SerializeField] private UIInfo UI;

	private void Start() {
		tk2dUIItem button = GetComponent<tk2dUIItem>();
		button.OnClick += HandleOnClick;
	}

	private void HandleOnClick() {
		UI.Show();
	}
}
