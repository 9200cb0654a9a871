using UnityEngine;


/// <summary>
/// Opens the assigned share dialog whenever this object's tk2d UI item is clicked.
/// </summary>
public class TweetButton : MonoBehaviour {
	[SerializeField]
	UIInfo	shareDialogue;
	
	void Start () {
		GetComponent<tk2dUIItem>().OnClick += HandleOnClick;
	}

	void HandleOnClick () {
		shareDialogue.Show();
	}
}
