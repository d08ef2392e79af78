/*
 * Shows the win panel. On the win event it fills stars, score, best score and localized texts from
 * GameData, waits 0.7 s, then slides up from below. Its buttons go to the next level, go home,
 * share the store link or open the developer store page, and each navigation first slides the
 * panel down with input disabled. isTransition blocks Escape and puts off hiding until the
 * slide-out completion callback clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WonPanel : MonoBehaviour
{
    public Image star1;
    public Image star2;
    public Image star3;
    /// <summary>
    /// Index 0 is the earned-star sprite and 1 the unearned one.
    /// </summary>
    public Sprite[] starSwitchStates;
    public Text bestscoreText;
    public Text scoreText;
    public Button homeButton;
    public Button playButton;
    public Button closeButton;
    public Button shareButton;
    public Button moreButton;
    public Text moreText;
    /// <summary>
    /// True from the win event until the slide-in ends, and during a slide-out.
    /// </summary>
    bool isTransition;

    void Awake()
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -1200f);
        homeButton.onClick.AddListener(() =>{ Home(); });
        playButton.onClick.AddListener(()=>{ Play(); });
        shareButton.onClick.AddListener(()=>{ Share(); });
        moreButton.onClick.AddListener(()=>{ More(); });
        closeButton.onClick.AddListener(() => { Close(); });
        GameController.OnGameHome += OnGameHome;
        GameController.OnGamePlay += OnGamePlay;
        GameController.OnGameWin += OnGameWin;
    }

    void OnDestroy()
    {
        homeButton.onClick.RemoveAllListeners();
        playButton.onClick.RemoveAllListeners();
        shareButton.onClick.RemoveAllListeners();
        moreButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        GameController.OnGameHome -= OnGameHome;
        GameController.OnGamePlay -= OnGamePlay;
        GameController.OnGameWin -= OnGameWin;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isTransition)
        {
            Close();
        }
    }

    void UpdateText()
    {
        int starCount = GameData.Instance.GetCurrLevelStar();
        // A star is earned when the current level's count reaches its position; a count of 2 gives
        // earned, earned, unearned.
        star1.sprite = starCount >= 1 ? starSwitchStates[0] : starSwitchStates[1];
        star2.sprite = starCount >= 2 ? starSwitchStates[0] : starSwitchStates[1];
        star3.sprite = starCount >= 3 ? starSwitchStates[0] : starSwitchStates[1];
        bestscoreText.text = Localization.Instance.GetText("best_score") + ": " + GameData.Instance.GetCurrLevelBestScore();
        scoreText.text = Localization.Instance.GetText("score") + ": " + GameData.Instance.GetCurrLevelScore();
        moreText.text = Localization.Instance.GetText("more");
    }

    void OnTransInStart()
    {
        isTransition = true;
        EnableButtons(false);
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0f, -1200f);
        LeanTween.move(rectTransform, new Vector2(0f, 0f), 0.4f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnTransInEnd);
    }

    void OnTransInEnd()
    {
        isTransition = false;
        EnableButtons(true);
    }

    void OnTransOutStart(System.Action action)
    {
        isTransition = true;
        EnableButtons(false);
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0f, 0f);
        // Runs the callback when the tween completes; it clears the flag and hides the panel.
        LeanTween.move(rectTransform, new Vector2(0f, -1200f), 0.4f).setEase(LeanTweenType.easeOutBack).setOnComplete(action);
    }

    void OnTransOutEndGameHome()
    {
        isTransition = false;
        OnGameHome();
    }

    void OnTransOutEndGamePlay()
    {
        isTransition = false;
        OnGamePlay();
    }

    void OnGameHome()
    {
        if (gameObject.activeSelf && !isTransition)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides only when idle; the slide-out callback repeats this after clearing the flag.
    /// </summary>
    void OnGamePlay()
    {
        if (gameObject.activeSelf && !isTransition)
        {
            gameObject.SetActive(false);
        }
    }

    void OnGameWin()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Set before the 0.7 s delay so Escape cannot close a panel that has not yet slid in.
        isTransition = true;
        UpdateText();
        Invoke("OnTransInStart", 0.7f);
    }

    void EnableButtons(bool enabled)
    {
        homeButton.enabled = enabled;
        playButton.enabled = enabled;
        shareButton.enabled = enabled;
        moreButton.enabled = enabled;
        closeButton.enabled = enabled;
    }

    /// <summary>
    /// Slides out, then asks GameController for the next level; the panel is hidden through the
    /// play callback.
    /// </summary>
    void Play()
    {
        OnTransOutStart(OnTransOutEndGamePlay);
        GameController.GameNext();
    }

    void Home()
    {
        OnTransOutStart(OnTransOutEndGameHome);
        GameController.GameHome();
    }

    void Share()
    {
        // On platforms other than Android and iOS the url stays empty, so only the localized text
        // is shared.
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            url = "https://play.store.example/apps/details?id=com.example.game.connect";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = "https://apps.store.example/app/id1000000001";
        }
        string txt = Localization.Instance.GetText("share2") + " " + url;
        // Shares with the localized title and a message made of the localized text plus the store
        // url.
        UM_ShareUtility.ShareMedia(Localization.Instance.GetText("share"), txt);
    }

    void More()
    {
        // Opens a store page only on Android or iOS; elsewhere the button does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.store.example/apps/dev?id=1000000000000000000");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://apps.store.example/developer/sample-studio/id1000000000");
        }
    }

    /// <summary>
    /// Escape and the close button both go home.
    /// </summary>
    void Close()
    {
        Home();
    }

}
