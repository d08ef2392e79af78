/*
 * Shows a localized quit confirmation when GameController raises OnGameExit, and hides it on
 * OnGameHome or OnGameResume. Yes quits the application and No calls GameController.GameResume.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPanel : MonoBehaviour {
    public Text text;
    public Button yesButton;
    public Button noButton;

    void Awake () {
        yesButton.onClick.AddListener(() => {
            Yes();
        });

        noButton.onClick.AddListener(() => {
            No();
        });

        // These are static events, so the matching removals in OnDestroy stop the controller from
        // calling into a destroyed panel.
        GameController.OnGameHome += OnGameHome;
        GameController.OnGameResume += OnGameResume;
        GameController.OnGameExit += OnGameExit;
    }

    void OnDestroy () {
        yesButton.onClick.RemoveAllListeners();
        noButton.onClick.RemoveAllListeners();
        GameController.OnGameHome -= OnGameHome;
        GameController.OnGameResume -= OnGameResume;
        GameController.OnGameExit -= OnGameExit;        
    }

    void UpdateText () {
        text.text = Localization.Instance.GetText("quit");
    }

    void OnGameHome () {
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }

    void OnGameResume () {
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The text is refreshed on every exit event, even when the panel is already visible, so it
    /// follows the current language.
    /// </summary>
    void OnGameExit () {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        UpdateText();
    }

    void Yes () {
        Application.Quit();
    }

    void No () {
        GameController.GameResume();
    }



}
