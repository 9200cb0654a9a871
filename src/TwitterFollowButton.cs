/*
 * Opens the social manager's follow action when the attached UI item is clicked.
 */
using UnityEngine;

public class TwitterFollowButton : MonoBehaviour {
	void Start () {
		GetComponent<tk2dUIItem> ().OnClick += HandleOnClick;
	}

	void HandleOnClick ()
	{
		Singleton<SocialManager>.Instance.FollowUs ();
	}
}
