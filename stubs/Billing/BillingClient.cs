// Stand-in for the app store's billing service: nothing is ever paid, so nothing is owned unless a test marks it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BillingClient
{
    static readonly List<string> owned = new List<string>();

    // An engine reset clears what tests marked.
    static BillingClient() { Engine.ResetEvent += owned.Clear; }

    // Always reachable: answers (true, the owned product ids).
    public static void Initialise(Action<bool, string[]> ownedCallback)
    {
        if (ownedCallback != null) ownedCallback(true, owned.ToArray());
    }

    // Answers (true, "") for a product marked owned, else (false, "not paid").
    public static void Purchase(string productId, Action<bool, string> callback)
    {
        bool paid = owned.Contains(productId);
        Debug.Log("store: purchase " + productId + (paid ? " owned" : " not paid"));
        if (callback != null) callback(paid, paid ? "" : "not paid");
    }

    // Answers the owned product ids (none unless a test marked some).
    public static void Restore(Action<string[]> callback)
    {
        Debug.Log("store: restore found " + (owned.Count == 0 ? "nothing" : string.Join(", ", owned)));
        if (callback != null) callback(owned.ToArray());
    }

    // For tests only: the store answers that this product is paid for.
    public static void MarkOwned(string productId)
    {
        if (!owned.Contains(productId)) owned.Add(productId);
    }
}
