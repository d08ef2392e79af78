/*
 * Drives banner and interstitial ads from game state events through the GoogleMobileAd plugin API.
 * Awake creates the banner and starts loading an interstitial. After that, home hides the banner,
 * while start, help and level show it. Pause and the end of a round may show a loaded
 * interstitial. Interstitials are throttled by two call counters and by a loaded flag that the
 * plugin callbacks keep current, and each closed interstitial triggers loading the next one.
 */
using UnityEngine;

/// <summary>
/// Every ad setup and every event subscription is skipped once ad removal has been bought, and
/// OnDestroy checks for the banner that only that setup makes, so that subscribe and unsubscribe
/// stay paired even when ad removal is bought in between.
/// </summary>
public class GoogleAds : MonoBehaviour
{
	private GoogleMobileAdBanner banner;
    /// <summary>
    /// Set by the loaded callback and cleared when an interstitial opens, so each load is shown at
    /// most once.
    /// </summary>
    private bool isInterstitialLoaded = false;
    /// <summary>
    /// Both counters start at 1 and advance on every attempt. Pause shows on the 4th, 8th and later
    /// multiples of 4; win and over show on the 3rd, 6th and later multiples of 3.
    /// </summary>
    private int adInterstitialPauseCount = 1;
    private int adInterstitialCount = 1;
    
	private void Awake()
	{
		if (GameData.Instance.GetIAP (GameData.REMOVE_AD_ID))
			return;
        isInterstitialLoaded = false;
        adInterstitialPauseCount = 1;
        adInterstitialCount = 1;

        GoogleMobileAd.Init();
        

        GoogleMobileAd.AddTestDevice("YOUR_TEST_DEVICE_ID"); 
        
        banner = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
        
        // The banner is created hidden and appears only when ShowBanner runs.
        banner.ShowOnLoad = false;

        GoogleMobileAd.OnInterstitialLoaded+=OnInterstisialsLoaded;
        GoogleMobileAd.OnInterstitialOpened += OnInterstisialsOpen;
        GoogleMobileAd.OnInterstitialClosed += OnInterstitialClosed;
        if (!isInterstitialLoaded)
            GoogleMobileAd.LoadInterstitialAd();

        GameController.OnGameHome += OnGameHome;
        GameController.OnGameStart += OnGameStart;
        GameController.OnGameLevel += OnGameLevel;
        GameController.OnGameHelp += OnGameHelp;

        GameController.OnGamePause += OnGamePause;
        GameController.OnGameWin += OnGameWin;
        GameController.OnGameOver += OnGameOver;
    }

	void OnDestroy()
	{
		if (banner == null)
			return;

        GoogleMobileAd.OnInterstitialLoaded -= OnInterstisialsLoaded;
        GoogleMobileAd.OnInterstitialOpened -= OnInterstisialsOpen;
        GoogleMobileAd.OnInterstitialClosed -= OnInterstitialClosed;
        GameController.OnGameHome -= OnGameHome;
        GameController.OnGameStart -= OnGameStart;
        GameController.OnGameLevel -= OnGameLevel;
        GameController.OnGameHelp -= OnGameHelp;

        GameController.OnGamePause -= OnGamePause;
        GameController.OnGameWin -= OnGameWin;
        GameController.OnGameOver -= OnGameOver;
    }
    private void OnInterstisialsLoaded()
    {
        isInterstitialLoaded = true;
    }
    private void OnInterstisialsOpen()
    {
        isInterstitialLoaded = false;
    }
    
    private void OnInterstitialClosed()
    {
        // Requesting a new interstitial on close keeps one ready for the next counter hit. The
        // loaded callback then sets the flag again.
        GoogleMobileAd.LoadInterstitialAd();
    }
    private void ShowBanner()
    {
        // The purchase is checked again on each call, so buying ad removal mid-session stops new
        // banners. A banner already visible stays until HideBanner runs.
        if (GameData.Instance.GetIAP(GameData.REMOVE_AD_ID))
            return;
            try
            {
                if (banner != null)
                    banner.Show();
            }
            catch
            {
                Debug.Log("Error showing ads");
            }
     }
     
     private void HideBanner()
     {
         // Exceptions from hiding are swallowed without logging.
         try{
            if (banner != null)
                banner.Hide();

         }catch{
             
         }
     }

    private void ShowInterstitialPause()
    {
		if (GameData.Instance.GetIAP (GameData.REMOVE_AD_ID))
			return;
        try
        {
            // Example: calls at counts 1, 2 and 3 do nothing, and count 4 shows the ad if one is
            // loaded. If none is loaded, that chance is lost and the next one comes at 8.
            if (adInterstitialPauseCount % 4 == 0)
            {
                if (isInterstitialLoaded)
                GoogleMobileAd.ShowInterstitialAd();
            }
            adInterstitialPauseCount++;
        }
        catch
        {
            Debug.Log("Error showing ads");
        }
    }
    
    private void ShowInterstitial()
    {
        if (GameData.Instance.GetIAP(GameData.REMOVE_AD_ID))
            return;

        try
        {
            if (adInterstitialCount % 3 == 0)
            {
                if (isInterstitialLoaded)
                    GoogleMobileAd.ShowInterstitialAd();
            }
            adInterstitialCount++;
        }
        catch
        {
            Debug.Log("Error showing ads");
        }
    }


    #region Game Events

    private void OnGameHome()
    {
        HideBanner();
    }

    private void OnGameStart()
    {
        ShowBanner();
    }

    private void OnGameHelp()
    {
        ShowBanner();
    }

    private void OnGameLevel()
    {
        ShowBanner();
    }


    private void OnGamePause()
    {
        ShowInterstitialPause();
    }

    private void OnGameWin()
    {
        // Invoke finds the method by its name string after 0.5 s of scaled time. Renaming
        // ShowInterstitial requires updating this string, and a timeScale of 0 holds the call
        // back.
        Invoke("ShowInterstitial",0.5f);
    }

    private void OnGameOver()
    {
        Invoke("ShowInterstitial", 0.5f);
    }

    #endregion
    
}
