using UnityEngine;

/// <summary>
/// Where the game is found in the app store of the platform it runs on.
/// </summary>
public class AppStoreManager : Singleton<AppStoreManager>
{
    [SerializeField]
    PlatformString storeLinks = new PlatformString();

    public string storeLink
    {
        get { return storeLinks.value; }
    }
}
