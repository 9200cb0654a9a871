/*
 * Logs a screen view each time the object is enabled. The name is screenName, or the GameObject's
 * name when screenName is empty, followed by a suffix.
 */
using UnityEngine;

public class GoogleAnalyticsHelper : MonoBehaviour
{
    [SerializeField] string screenName;
    [SerializeField] string enabledPostfix = "Enabled";

    void OnEnable()
    {
        // The fallback name is stored, so later enables reuse it.
        if (string.IsNullOrEmpty(screenName))
            screenName = gameObject.name;

        GoogleAnalytics.Instance.LogScreen(screenName + enabledPostfix);
    }
}
