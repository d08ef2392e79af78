/*
 * Shows the pause panel: on the pause event it slides up from below after 0.2 s. Its buttons
 * resume, restart or go home, and each first slides the panel back down. Escape and the close
 * button resume. isTransition blocks Escape during slides and stops the home and play handlers
 * from hiding the panel until the slide-out completion callback clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour
{
    public Button homeButton;
    public Button resumeButton;
    public Button retryButton;
    public Button closeButton;
    /// <summary>
    /// True during slides and during the delay before the slide-in.
    /// </summary>
    bool isTransition;

    void Awake()
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -1000f);
        homeButton.onClick.AddListener(()=>{ Home(); });
        resumeButton.onClick.AddListener(()=>{ Resume(); });
        retryButton.onClick.AddListener(()=>{ Retry(); });
        closeButton.onClick.AddListener(()=>{ Close(); });
        GameController.OnGameHome += OnGameHome;
        GameController.OnGamePlay += OnGamePlay;
        GameController.OnGamePause += OnGamePause;
    }

    void OnDestroy()
    {
        homeButton.onClick.RemoveAllListeners();
        resumeButton.onClick.RemoveAllListeners();
        retryButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        GameController.OnGameHome -= OnGameHome;
        GameController.OnGamePlay -= OnGamePlay;
        GameController.OnGamePause -= OnGamePause;
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isTransition)
        {
            Close();
        }
    }

    void OnTransInStart()
    {
        isTransition = true;
        EnableButtons(false);
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0f, -1000f);
        // Starts from the parked offset below the screen, matching Awake, and re-enables buttons
        // only when it arrives.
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
        // The callback runs at the end of the tween to clear the flag and hide the panel.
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

    void OnGameHome()
    {
        if (gameObject.activeSelf && !isTransition)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides only when idle; during a slide-out the completion callback calls this again after the
    /// flag is cleared.
    /// </summary>
    void OnGamePlay()
    {
        if (gameObject.activeSelf && !isTransition)
        {
            gameObject.SetActive(false);
        }
    }

    void OnGamePause()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Set before the 0.2 s delay so Escape does nothing until the panel has slid in.
        isTransition = true;
        Invoke("OnTransInStart", 0.2f);
    }

    void EnableButtons(bool enabled)
    {
        homeButton.enabled = enabled;
        resumeButton.enabled = enabled;
        retryButton.enabled = enabled;
        closeButton.enabled = enabled;
    }

    /// <summary>
    /// Slides out, then asks GameController to resume; the panel is hidden when the slide
    /// completes.
    /// </summary>
    void Resume()
    {
        OnTransOutStart(OnTransOutEndGamePlay);
        GameController.GameResume();
    }

    void Home()
    {
        OnTransOutStart(OnTransOutEndGameHome);
        GameController.GameHome();
    }

    void Retry()
    {
        OnTransOutStart(OnTransOutEndGamePlay);
        GameController.GameStart();
    }

    /// <summary>
    /// Escape and the close button both resume rather than go home.
    /// </summary>
    void Close()
    {
        Resume();
    }

}
