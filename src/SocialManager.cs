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

    public string userName {
        get { return TwitterClient.UserName; }
    }

    /// <summary>
    /// The brag with the hashtag, and with the store and picture links when withLinks is set.
    /// </summary>
    public string FinalizeTweet(string scoreBrag, bool withLinks) {
        if (!withLinks)
            return string.Join(" ", new string[] { scoreBrag, twitterHashTag });

        return string.Join(" ", new string[] { scoreBrag, twitterHashTag, AppStoreManager.Instance.storeLink, gifLink });
    }

    public bool IsLoggedIn() {
        return TwitterClient.IsLoggedIn;
    }

    public void Login(System.Action<bool> callback) {
        TwitterClient.Login(callback);
    }

    public void Logout() {
        TwitterClient.Logout();
    }

    public void PostToTwitter(string text) {
        // Posting signs in first when nobody is signed in.
        if (IsLoggedIn())
            TwitterClient.Post(text);
        else
            Login(delegate(bool success) {
                if (success)
                    TwitterClient.Post(text);
            });
    }

    public void FollowUs() {
        Application.OpenURL("twitter://user?screen_name=" + followUser);
    }
    
    public void ShowShareUI() {
        // Uses the recording share dialog when a RecordingManager exists with recording enabled,
        // and plain text sharing otherwise.
        if (RecordingManager.Exists && RecordingManager.Instance.recordingEnabled)
        {
            RecordingManager.Instance.ShowSharingDialog();
        } else {
            ShareHelper sh = new ShareHelper();
            sh.ShareText(GetTweet(), "Doppler", "Share!");
        }
    }
}
