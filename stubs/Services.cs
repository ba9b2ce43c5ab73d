// Stand-ins for the outside services, not rebuilt: each logs what it is asked. AdNetwork stands in for
// the ad network's banner, Attribution for the attribution service, Store for the app store's billing
// (it answers unpaid; only a test's own call to PayNextPurchase lets one purchase through) and
// LeaderboardServer for the game's leaderboard server (scores kept in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AdNetwork
{
    public static bool isBannerShown;

    public static void LoadBanner() { isBannerShown = true; EngineHost.Log("ads banner shown"); }
    public static void HideBanner() { isBannerShown = false; EngineHost.Log("ads banner hidden"); }
}

public static class Attribution
{
    public static void Transaction(string productId, string currencyCode, int quantity, double unitPrice)
    {
        EngineHost.Log("attribution purchase " + productId + " " + currencyCode + " " + quantity + " " + unitPrice.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}

public static class Store
{
    static bool payNext;

    /// <summary>For tests only: the next purchase goes through.</summary>
    public static void PayNextPurchase() { payNext = true; }

    public static void Purchase(string productId, Action onPaid)
    {
        bool paid = payNext;
        payNext = false;
        EngineHost.Log("store purchase " + productId + (paid ? " paid" : " unpaid"));
        if (paid)
            onPaid();
    }
}

public static class LeaderboardServer
{
    static List<int> submitted = new List<int>();

    public static void Clear() { submitted.Clear(); }

    public static void Submit(int score) { submitted.Add(score); EngineHost.Log("leaderboard submit " + score); }

    /// <summary>Each score submitted so far, with how many players got it.</summary>
    public static Dictionary<int, int> FetchScores()
    {
        EngineHost.Log("leaderboard fetch");
        return submitted.GroupBy(s => s).ToDictionary(g => g.Key, g => g.Count());
    }
}
