/*
 * Title screen. Awake connects the purchase client, wires the buttons and sets the sound toggle
 * from saved data. OnGameHome activates the panel and plays an intro animation. Start, help and
 * level each play an outro and then notify GameController. The end of the outro stops the
 * start-button pulse and hides the panel. The leaderboard button submits the best score and opens
 * the board, connecting to the game service first if needed. Purchase callbacks keep
 * removeadButton and GameController.IAP in step with what the store reports as bought.
 */
using UnityEngine;
using UnityEngine.UI;
using SA.Pattern;

public class HomePanel : MonoBehaviour {
    public Text bestscoreText;
    public Image logo;
    public Button startButton;
    public RectTransform buttonPanel;
    public Toggle soundToggle;
    public Button helpButton;
    public Button levelButton;
    public Button leaderboardButton;
    /// <summary>
    /// Looping alpha pulse on the start button, created at the end of the intro and cancelled at
    /// the end of the outro.
    /// </summary>
    private LTDescr tween;
    /// <summary>
    /// True while the intro or outro runs; it blocks Escape and makes OnGameResume and OnGameExit
    /// ignore the event.
    /// </summary>
    private bool isTransition = false;
    public Button removeadButton;


    void Awake () {

        // The button is disabled up front from saved data; the store check later in
        // OnBillingConnectFinishedAction can change this.
        if (GameData.Instance.GetIAP("remove_ad_connect")) {
            removeadButton.interactable = false;
        }
        
        UM_InAppPurchaseManager.Client.Connect();

        startButton.onClick.AddListener(() => {
            StartGame();
        });

        soundToggle.onValueChanged.AddListener((bool status) => {
            ChangeSound(status);
        });

        // The listener is already attached, so if this assignment changes the toggle's value,
        // Unity fires onValueChanged and the saved setting also reaches
        // GameController.SoundChange.
        if (GameData.Instance.GetSoundOn()) {
            soundToggle.isOn = true;
        } else {
            soundToggle.isOn = false;
        }

        helpButton.onClick.AddListener (() => {
            ShowHelp();
        });

        levelButton.onClick.AddListener(() => {
            ShowLevel();
        });

        leaderboardButton.onClick.AddListener(() => {
            Leaderboard();
        });

        removeadButton.onClick.AddListener(() => {
            RemoveAd();
        });
        
        GameController.OnGameHome += OnGameHome;
        GameController.OnGameResume += OnGameResume;
        GameController.OnGameExit += OnGameExit;

        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
    }

    void OnDestroy () {
        startButton.onClick.RemoveAllListeners();
        soundToggle.onValueChanged.RemoveAllListeners();
        helpButton.onClick.RemoveAllListeners();
        levelButton.onClick.RemoveAllListeners();
        leaderboardButton.onClick.RemoveAllListeners();
        removeadButton.onClick.RemoveAllListeners();
        GameController.OnGameHome -= OnGameHome;
        GameController.OnGameResume -= OnGameResume;
        GameController.OnGameExit -= OnGameExit;
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
    }

    void Start () {
        UpdateText();
    }

    void Update () {
        // On the title screen, Escape asks GameController to exit instead of closing a panel, but
        // not mid-animation.
        if (Input.GetKeyDown(KeyCode.Escape) && !isTransition) {
            GameController.GameExit();
        }
    }

    void UpdateText () {
        bestscoreText.text = Localization.Instance.GetText("best_score") + ": " + GameData.Instance.GetBestScore().ToString();
    }
    
    /// <summary>
    /// The logo drops from y 200 to -140 and the button panel rises from -200 to 140 over 0.4 s.
    /// The start button grows from scale 0 and alpha 0 over 0.6 s. Only the scale tween calls
    /// OnTransInEnd, so buttons unlock when the longest tween finishes.
    /// </summary>
    void OnTransInStart () {
        isTransition = true;
        EnableButtons(false);

        RectTransform lrT = logo.GetComponent<RectTransform>();
        lrT.anchoredPosition = new Vector2(0f, 200f);
        LeanTween.move(
            lrT, 
            new Vector2(0f, -140f),
            0.4f
        ).setEase(LeanTweenType.easeOutQuad);

        RectTransform brT = startButton.GetComponent<RectTransform>();
        brT.localScale = new Vector3(0f, 0f, 0f);
        var color = startButton.image.color;
        color.a = 0f;
        startButton.image.color = color;

        LeanTween.scale(
            brT, 
            new Vector3(1f, 1f, 1f),
            0.6f
        ).setEase(LeanTweenType.easeOutElastic).setOnComplete(OnTransInEnd);

        LeanTween.alpha(
            brT, 
            1f,
            0.6f
        ).setEase(LeanTweenType.easeOutElastic);

        buttonPanel.anchoredPosition = new Vector2(0f, -200f);
        LeanTween.move(
            buttonPanel, 
            new Vector2(0f, 140f),
            0.4f
        ).setEase(LeanTweenType.easeOutQuad);
    }

    private void OnTransInEnd () {
        isTransition = false;
        EnableButtons(true);
        // The start button's alpha swings between its current value and 0.6, each leg lasting 0.8
        // s, until cancelled.
        tween = LeanTween.alpha(
            startButton.GetComponent<RectTransform>(), 
            0.6f,
            0.8f
        ).setEase(LeanTweenType.easeOutQuad).setLoopPingPong();
    }

    /// <summary>
    /// Reverses the intro in 0.4 s; completeAction is attached to the start button's scale tween,
    /// the same one that ends the intro.
    /// </summary>
    void OnTransOutStart (System.Action completeAction) {
        isTransition = true;
        EnableButtons(false);

        RectTransform lrT = logo.GetComponent<RectTransform>();
        lrT.anchoredPosition = new Vector2(0f, -140f);
        LeanTween.move(
            lrT, 
            new Vector2(0f, 200f),
            0.4f
        ).setEase(LeanTweenType.easeOutQuad);

        RectTransform brT = startButton.GetComponent<RectTransform>();
        brT.localScale = new Vector3(1f, 1f, 1f);

        LeanTween.scale(
            brT, 
            new Vector3(0f, 0f, 0f),
            0.4f
        ).setEase(LeanTweenType.easeOutElastic).setOnComplete(completeAction);

        LeanTween.alpha(
            brT, 
            0f,
            0.4f
        ).setEase(LeanTweenType.easeOutElastic);

        buttonPanel.anchoredPosition = new Vector2(0f, 140f);
        LeanTween.move(
            buttonPanel, 
            new Vector2(0f, -200f),
            0.4f
        ).setEase(LeanTweenType.easeOutQuad);
    }

    void OnTransOutEnd () {
        isTransition = false;
        // Cancelling here keeps the old pulse from still looping when the next intro starts and
        // creates a new one.
        if (tween != null) {
            tween.cancel(); 
        }
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }

    void OnGameHome () {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        UpdateText();
        OnTransInStart();
    }

    /// <summary>
    /// Resume and exit toggle the buttons while the exit dialog opens or closes; mid-animation they
    /// are skipped so the tween's end decides.
    /// </summary>
    void OnGameResume () {
        if (isTransition) {
            return;
        }
        EnableButtons(true);
    }

    void OnGameExit () {
        if (isTransition) {
            return;
        }
        EnableButtons(false);
    }

    void EnableButtons (bool enabled) {
        startButton.enabled = enabled;
        soundToggle.enabled = enabled;
        helpButton.enabled = enabled;
        removeadButton.enabled = enabled;
        levelButton.enabled = enabled;
        leaderboardButton.enabled = enabled;
    }

    void StartGame () {
        // The outro is started before the controller call, so isTransition is already set when
        // other handlers react.
        OnTransOutStart(OnTransOutEnd);
        GameController.GameStart();
    }

    void ChangeSound (bool isOn) {
        GameController.SoundChange(isOn);
    }

    void ShowHelp () {
        OnTransOutStart(OnTransOutEnd);
        GameController.GameHelp();
    }

    void ShowLevel () {
        OnTransOutStart(OnTransOutEnd);
        GameController.GameLevel();
    }

    private void RemoveAd () {

        // An already-recorded purchase makes the button do nothing; otherwise a purchase needs a
        // live store connection.
        if (GameData.Instance.GetIAP("remove_ad_connect")) {
            return;
        }

        if (!UM_InAppPurchaseManager.Client.IsConnected) {
            new MobileNativeMessage("IAP", "Not connected!");
            return;
        }
        
        UM_InAppPurchaseManager.Client.Purchase("remove_ad_connect");
    }
    void Leaderboard () {
        if(UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED) {

            UM_GameServiceManager.instance.SubmitScore(GameData.LEADBOARD_ID, GameData.Instance.GetBestScore());
            UM_GameServiceManager.instance.ShowLeaderBoardUI(GameData.LEADBOARD_ID);

        } else {

            // Removed first, so presses before connecting leave one subscription; it removes
            // itself when it fires.
            UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
            UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
            UM_GameServiceManager.instance.Connect();
        }
    }

    /// <summary>
    /// The handler removes itself first, so later connections do not reopen the leaderboard
    /// unasked.
    /// </summary>
    private void OnPlayerConnected () {

        UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
        Debug.Log("Player Connected");

        UM_GameServiceManager.instance.SubmitScore(GameData.LEADBOARD_ID, GameData.Instance.GetBestScore());
        UM_GameServiceManager.instance.ShowLeaderBoardUI(GameData.LEADBOARD_ID);

    }

    void OnPlayerDisconnected() {
        Debug.Log("Player Disconnected");
    }

    // IAP Callbacks
    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result) {
        // On success the store's purchased flag is passed to GameController.IAP and decides
        // whether the button stays usable. On failure the button is disabled, since no purchase
        // can run without billing.
        if(result.isSuccess) {

            Debug.Log("Connected");

            //Now we can check if user alredy purshased some items
            if(UM_InAppPurchaseManager.Client.IsProductPurchased("remove_ad_connect")) {
                GameController.IAP("remove_ad_connect", true);
                removeadButton.interactable = false;
            } else {
                GameController.IAP("remove_ad_connect", false);
                removeadButton.interactable = true;
            }


        } else {
            Debug.Log("Failed to connect");
            removeadButton.interactable = false;
        }
    }

    /// <summary>
    /// The store is re-read whatever result.isSuccess says, so GameController.IAP always gets the
    /// store's current flag, including purchases that were already owned.
    /// </summary>
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
        if(result.isSuccess) {
            Debug.Log("Product " + result.product.id + " purchase Success");
        }else {
            Debug.Log("Product " + result.product.id + " purchase Failed");
        }

        if(UM_InAppPurchaseManager.Client.IsProductPurchased("remove_ad_connect")) {
            GameController.IAP("remove_ad_connect", true);
            removeadButton.interactable = false;
        } else {
            GameController.IAP("remove_ad_connect", false);
            removeadButton.interactable = true;
        }
    }
}
