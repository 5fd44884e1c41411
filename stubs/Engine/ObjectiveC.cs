// Stand-in for the iOS bridge that Global.GetObjectiveC() returns: Game Center and the store.
// Game Center records and prints what it is asked; the store answers unpaid. Only a test's own call
// to SetPurchasedForTest may mark a product bought.
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveC
{
    static readonly HashSet<string> purchased = new HashSet<string>();
    /// <summary>What Game Center was asked, in order.</summary>
    public static readonly List<string> requests = new List<string>();

    /// <summary>For tests only: the store reports this product as bought.</summary>
    public static void SetPurchasedForTest(string product, bool bought)
    {
        if (bought) purchased.Add(product); else purchased.Remove(product);
    }

    static void Record(string request)
    {
        requests.Add(request);
        System.Console.WriteLine("iOS bridge: " + request);
    }

    public void showLeaderboard() { Record("showLeaderboard"); }
    public void showAchievements() { Record("showAchievements"); }
    public void submitAchievementToGameCenter(string achievement, int percent) { Record("achievement " + achievement + " " + percent + "%"); }

    public bool isPurchased(string product) { return purchased.Contains(product); }

    /// <summary>Asks the store to buy the product; the listener gets "onPurchase" only when the
    /// store reports it made.</summary>
    public void purchase(string product, GameObject listener)
    {
        Record("purchase " + product);
        if (isPurchased(product) && listener) listener.SendMessage("onPurchase", SendMessageOptions.DontRequireReceiver);
    }
}
