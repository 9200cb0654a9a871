/*
 * Rotates through the configured house interstitial ads, showing the next available one after the
 * last shown and reporting whether anything was shown.
 */
using System;
using UnityEngine;


[Serializable]
class HouseInterstitialAdHandler : InterstitialAdHandler
{
    [SerializeField]
    private ManagedHouseInterstitialAd[] ads;

    /// <summary>
    /// Starts at -1 so the first increment selects ads[0].
    /// </summary>
    private int index = -1;

    public HouseInterstitialAdHandler() { }

    public override string ToString()
    {
        return "(House) " + base.ToString();
    }

    protected override void Show()
    {
        ManagedHouseInterstitialAd ad = GetNextAvailableAd();

        bool success = (ad != null);

        if (success)
        {
            ad.Show();
            ad.instance.Setup(OnAdClosed);
        }

        // Called whether or not an ad was found.
        OnAdShowResult(success);
    }

    private ManagedHouseInterstitialAd GetNextAvailableAd()
    {
        index++;

        if (index >= ads.Length)
        {
            index = 0;
        }

        // Searches from index to the end, then wraps to 0..index-1; with three ads and ad 2
        // unavailable, ad 0 is tried next.
        int newIndex = Array.FindIndex(ads, index, IsAvailable);

        if (newIndex == -1)
        {
            newIndex = Array.FindIndex(ads, 0, index, IsAvailable);
            if (newIndex == -1)
            {
                return null;
            }
        }

        index = newIndex;
        return ads[index];
    }

    private bool IsAvailable(ManagedHouseInterstitialAd ad)
    {
        return ad.original.IsAvailable();
    }
}
