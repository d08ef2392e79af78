// Stand-in for the mobile ads plug-in (GoogleMobileAd): no ad network is reached; it prints what it does.
// An interstitial loads at once; showing one opens and closes it; a banner is shown and hidden.
using System;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
    public bool ShowOnLoad = true;

    public void Show() { Console.WriteLine("ad banner shown"); }

    public void Hide() { Console.WriteLine("ad banner hidden"); }
}

public static class GoogleMobileAd
{
    public static event Action OnInterstitialLoaded;

    public static event Action OnInterstitialOpened;

    public static event Action OnInterstitialClosed;

    public static void Init() { Console.WriteLine("ads ready"); }

    public static void AddTestDevice(string deviceId) { }

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        Console.WriteLine("ad banner created at " + anchor);
        return new GoogleMobileAdBanner();
    }

    public static void LoadInterstitialAd()
    {
        Console.WriteLine("interstitial loaded");
        if (OnInterstitialLoaded != null)
            OnInterstitialLoaded();
    }

    public static void ShowInterstitialAd()
    {
        Console.WriteLine("interstitial shown");
        if (OnInterstitialOpened != null)
            OnInterstitialOpened();
        if (OnInterstitialClosed != null)
            OnInterstitialClosed();
    }
}
