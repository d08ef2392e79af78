// Stand-in for the mobile services plug-in (UM_ billing, game services and share, MobileNativeMessage): no
// store, game service or share sheet is reached; it prints what it does. Billing answers a Connect on a
// later frame with success and finds every product unpaid; a purchase finishes unsuccessful and a restore
// restores nothing. Only a test's own call to SetPurchased marks a product bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_InAppProduct
{
    public string id;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager
{
    static UM_InAppPurchaseManager client;
    readonly HashSet<string> purchased = new HashSet<string>();

    public static UM_InAppPurchaseManager Client
    {
        get { return client ?? (client = new UM_InAppPurchaseManager()); }
    }

    public event Action<UM_BillingConnectionResult> OnServiceConnected;

    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    public bool IsConnected { get; private set; }

    /// <summary>The answer comes on the next frame, from a hidden behaviour.</summary>
    public void Connect()
    {
        Console.WriteLine("billing connecting");
        new GameObject("~billing").AddComponent<UM_BillingAnswer>();
    }

    internal void Connected()
    {
        IsConnected = true;
        Console.WriteLine("billing connected");
        if (OnServiceConnected != null)
            OnServiceConnected(new UM_BillingConnectionResult { isSuccess = true });
    }

    public bool IsProductPurchased(string productId) { return purchased.Contains(productId); }

    /// <summary>For tests alone: what the store would answer for the product from now on.</summary>
    public void SetPurchased(string productId, bool bought)
    {
        if (bought)
            purchased.Add(productId);
        else
            purchased.Remove(productId);
    }

    public void Purchase(string productId)
    {
        Console.WriteLine("purchase " + productId + " not paid");
        if (OnPurchaseFinished != null)
            OnPurchaseFinished(new UM_PurchaseResult { isSuccess = false, product = new UM_InAppProduct { id = productId } });
    }

    public void RestorePurchases() { Console.WriteLine("restore purchases: nothing to restore"); }
}

public class UM_BillingAnswer : MonoBehaviour
{
    void Update()
    {
        UM_InAppPurchaseManager.Client.Connected();
        Destroy(gameObject);
    }
}

public enum UM_ConnectionState { DISCONNECTED, CONNECTED }

public class UM_GameServiceManager
{
    static UM_GameServiceManager manager;

    public static UM_GameServiceManager instance
    {
        get { return manager ?? (manager = new UM_GameServiceManager()); }
    }

    public static event Action OnPlayerConnected;

    public UM_ConnectionState ConnectionSate = UM_ConnectionState.DISCONNECTED;

    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTED;
        Console.WriteLine("game service connected");
        if (OnPlayerConnected != null)
            OnPlayerConnected();
    }

    public void SubmitScore(string leaderboardId, long score) { Console.WriteLine("score " + score + " submitted to " + leaderboardId); }

    public void ShowLeaderBoardUI(string leaderboardId) { Console.WriteLine("leaderboard " + leaderboardId + " shown"); }
}

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message) { Console.WriteLine("share \"" + caption + "\": " + message); }
}

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message) { Console.WriteLine("popup " + title + ": " + message); }
}
