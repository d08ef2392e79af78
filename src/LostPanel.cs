/*
 * Shows the lost-game panel. On the game-over event it fills the best-score and localized texts,
 * waits 0.7 s, then slides up from below. Its buttons retry, go home, open the level list or open
 * a store page, and each navigation first slides the panel down with input disabled. isTransition
 * blocks Escape and stops the home and play handlers from hiding the panel until the slide-out
 * completion callback clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LostPanel : MonoBehaviour
{
    public Text bestscoreText;
    public Button homeButton;
    public Button retryButton;
    public Button levelButton;
    public Button closeButton;
    public Button moreButton;
    public Text moreText;
    /// <summary>
    /// True from the game-over event until the slide-in ends, and again during a slide-out.
    /// </summary>
    bool isTransition;

    void Awake()
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -1000f);
        homeButton.onClick.AddListener(()=>{ Home(); });
        retryButton.onClick.AddListener(()=>{ Retry(); });
        levelButton.onClick.AddListener(()=>{ ShowLevel(); });
        moreButton.onClick.AddListener(()=>{ More(); });
        closeButton.onClick.AddListener(()=>{ Close(); });
        GameController.OnGameHome += OnGameHome;
        GameController.OnGamePlay += OnGamePlay;
        GameController.OnGameOver += OnGameOver;
    }

    void OnDestroy()
    {
        homeButton.onClick.RemoveAllListeners();
        retryButton.onClick.RemoveAllListeners();
        levelButton.onClick.RemoveAllListeners();
        moreButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        GameController.OnGameHome -= OnGameHome;
        GameController.OnGamePlay -= OnGamePlay;
        GameController.OnGameOver -= OnGameOver;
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
        // Filled on every game-over before the panel slides in, so the shown text matches GameData
        // at that moment.
        bestscoreText.text = Localization.Instance.GetText("best_score") + ": " + GameData.Instance.GetCurrLevelBestScore();
        moreText.text = Localization.Instance.GetText("more");
    }

    void OnTransInStart()
    {
        isTransition = true;
        EnableButtons(false);
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0f, -1000f);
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
        // The callback passed in runs when the tween completes; it clears the flag and hides the
        // panel.
        LeanTween.move(rectTransform, new Vector2(0f, -1000f), 0.4f).setEase(LeanTweenType.easeOutBack).setOnComplete(action);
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

    /// <summary>
    /// Skips hiding while a slide runs; the slide-out completion callback clears the flag and calls
    /// this again.
    /// </summary>
    void OnGameHome()
    {
        if (gameObject.activeSelf && !isTransition)
        {
            gameObject.SetActive(false);
        }
    }

    void OnGamePlay()
    {
        if (gameObject.activeSelf && !isTransition)
        {
            gameObject.SetActive(false);
        }
    }

    void OnGameOver()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Set before the 0.7 s delay so Escape cannot close the panel before it has slid in.
        isTransition = true;
        UpdateText();
        // Invoke calls by method name, so renaming OnTransInStart would break this delay without a
        // compile error.
        Invoke("OnTransInStart", 0.7f);
    }

    void EnableButtons(bool enabled)
    {
        homeButton.enabled = enabled;
        retryButton.enabled = enabled;
        levelButton.enabled = enabled;
        moreButton.enabled = enabled;
        closeButton.enabled = enabled;
    }

    void Retry()
    {
        OnTransOutStart(OnTransOutEndGamePlay);
        GameController.GameStart();
    }

    void Home()
    {
        OnTransOutStart(OnTransOutEndGameHome);
        GameController.GameHome();
    }

    void ShowLevel()
    {
        // The level list is opened after the slide starts; this panel is hidden through the home
        // callback when its own slide ends.
        OnTransOutStart(OnTransOutEndGameHome);
        GameController.GameLevel();
    }

    void More()
    {
        // On other platforms the button does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.store.example/apps/dev?id=1000000000000000000");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://apps.store.example/developer/sample-studio/id1000000000");
        }
    }

    void Close()
    {
        Home();
    }

}
