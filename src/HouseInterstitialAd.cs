using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class ManagedHouseInterstitialAd : ManagedObject<HouseInterstitialAd> { }

/// <summary>
/// In-house interstitial. Close is disabled for timeUntilSkip seconds, and ad clicks are counted
/// and persisted per ID.
/// </summary>
public class HouseInterstitialAd : MonoBehaviour
{
    const string AD_FINISHED_KEY = "HouseAdFinished";
    const string AD_CLICKED_KEY = "HouseAdClicked";

    [SerializeField]
    private string ID;

    [SerializeField]
    private int maxClicks;

    [SerializeField]
    private tk2dUIItem adButton;

    [SerializeField]
    private tk2dUIItem closeButton;

    [SerializeField]
    private tk2dUIToggleControl closeButtonTextMeshToggle;

    [SerializeField]
    private float timeUntilSkip = 3;

    Action closeCallback;

    private int clicks;

    void Awake()
    {
        adButton.OnClick += HandleAdButtonClick;
        closeButton.OnClick += Close;
        // The key includes ID, so each ad keeps its own click count across sessions.
        clicks = SecurePrefs.ReadInt(AD_CLICKED_KEY + ID, 0);
    }

    void OnEnable()
    {
        StartCoroutine(EnableCloseButton());
    }

    IEnumerator EnableCloseButton()
    {
        closeButtonTextMeshToggle.IsOn = false;
        closeButton.enabled = false;
        float timer = 0;
        while(timer < timeUntilSkip)
        {
            // Unscaled time lets the delay elapse even when Time.timeScale is zero.
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        closeButton.enabled = true;
    }

    void HandleAdButtonClick()
    {
        ++clicks;
        SecurePrefs.SaveInt(AD_CLICKED_KEY + ID, clicks);
        closeButtonTextMeshToggle.IsOn = true;
    }

    public bool IsAvailable()
    {
        // A maxClicks of zero or less means no limit. With maxClicks 3, the ad becomes unavailable
        // after the third click. The saved count is read, so the prefab that the handler asks knows
        // the clicks made on its shown copy, in this session or an earlier one.
        return maxClicks <= 0 || SecurePrefs.ReadInt(AD_CLICKED_KEY + ID, 0) < maxClicks;
    }

    public void Close()
    {
        // The callback runs before the ad deactivates.
        if (closeCallback != null)
            closeCallback();

        gameObject.SetActive(false);
    }

    public void Setup(Action closeCallback)
    {
        this.closeCallback = closeCallback;
    }
}
