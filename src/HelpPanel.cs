/*
 * Help screen that activates on OnGameHelp, loads localized text and slides in from the left.
 * Close, by button or Escape, slides it out to the right, calls GameController.GameHome and hides
 * the panel once the slide ends. isTransition is set for the length of each slide. On iPhone a
 * restore-purchases button is shown and wired; on other platforms it is hidden.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class HelpPanel : MonoBehaviour {
    public Text restoreText;
    public Text help1Text;
    public Button closeButton;
    public Button restoreButton;
    /// <summary>
    /// True while a slide tween runs; it blocks Escape and keeps OnGameHome from hiding the panel
    /// mid-slide.
    /// </summary>
    private bool isTransition = false;

    void Awake () {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            restoreButton.gameObject.SetActive(true);
            restoreButton.onClick.AddListener(() => {
                RestoreIAP();
            });
        } else {
            restoreButton.gameObject.SetActive(false);
        }

        closeButton.onClick.AddListener(() => {
            Close();
        });

        GameController.OnGameHome += OnGameHome;
		GameController.OnGameHelp += OnGameHelp;
	}

    void OnDestroy () {
        restoreButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
		GameController.OnGameHome -= OnGameHome;
		GameController.OnGameHelp -= OnGameHelp;
	}
    
    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape) && !isTransition) {
            Close();
        }
    }

    void UpdateText () {
        restoreText.text = Localization.Instance.GetText("restore");
        help1Text.text = Localization.Instance.GetText("help1");
    }

    void OnTransInStart () {
        isTransition = true;
        closeButton.enabled = false;

        RectTransform rT = gameObject.GetComponent<RectTransform>();
        // The panel starts 900 units left of its rest position and eases to 0 over 0.4 s, with
        // close input off until it arrives.
        rT.anchoredPosition = new Vector2(-900f, 0f);
        LeanTween.move(
            rT, 
            new Vector2(0f, 0f),
            0.4f
        ).setEase(LeanTweenType.easeOutQuad).setOnComplete(OnTransInEnd);
    }

    void OnTransInEnd () {
        isTransition = false;
        closeButton.enabled = true;
    }

    void OnTransOutStart () {
        isTransition = true;
        closeButton.enabled = false;

        RectTransform rT = gameObject.GetComponent<RectTransform>();
        rT.anchoredPosition = new Vector2(0f, 0f);
        LeanTween.move(
            rT, 
            new Vector2(900f, 0f),
            0.4f
        ).setEase(LeanTweenType.easeOutQuad).setOnComplete(OnTransOutEnd);
    }

    void OnTransOutEnd () {
        isTransition = false;
        // The flag is cleared first, so the OnGameHome check can now actually hide the panel.
        OnGameHome();
    }

    void OnGameHome () {
        // If GameHome raises OnGameHome at once, isTransition is still true here, so the slide-out
        // keeps playing and OnTransOutEnd hides the panel afterwards.
        if (gameObject.activeSelf && !isTransition) {
            gameObject.SetActive(false);
        }
    }

    void OnGameHelp () {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        UpdateText();
        OnTransInStart();
    }

    private void RestoreIAP () {

        // If GameData already records this product, there is nothing to restore.
        if (GameData.Instance.GetIAP("remove_ad_connect")) {
            return;
        }

        // Without a store connection the user gets a native message and no restore is attempted.
        if (!UM_InAppPurchaseManager.Client.IsConnected) {
            new MobileNativeMessage("IAP", "Not connected!");
            return;
        }
        
        UM_InAppPurchaseManager.Client.RestorePurchases();
    }

    private void Close () {
        // The slide-out starts before the controller call, so isTransition is already set when
        // home handlers run.
        OnTransOutStart();
        GameController.GameHome();
    }
}
