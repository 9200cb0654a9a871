using UnityEngine;

public class SocialManager : Singleton<SocialManager>
{
    [SerializeField]
    string twitterApiKey;
    [SerializeField]
    string twitterApiSecret;
    [SerializeField]
    string twitterHashTag = "#DopplerGame";

    [SerializeField]
    string followUser = "obletra";
    [SerializeField]
    string gifLink = "pic.example/doppler";

	string GetTweet() {
		string scoreBrag = ModeManager.Instance.current.GetScoreBragString();
		string storeLink = AppStoreManager.Instance.storeLink;
		
		// Parts are joined with single spaces; an empty part still adds a space.
		return string.Join(" ", new string[] { scoreBrag, twitterHashTag, storeLink, gifLink });
	}

    public void FollowUs() {
        Application.OpenURL("twitter://user?screen_name=" + followUser);
    }
    
    public void ShowShareUI() {
        // Uses the recording share dialog when a RecordingManager exists, and plain text sharing
        // otherwise.
        if (RecordingManager.Exists)
        {
            RecordingManager.Instance.ShowSharingDialog();
        } else {
            ShareHelper sh = new ShareHelper();
            sh.ShareText(GetTweet(), "Doppler", "Share!");
        }
    }
}
