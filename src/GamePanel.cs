/*
 * In-game HUD that shows the current level and the moves used against the level's limit, all read
 * from GameData. It redraws on play, on each move, on a hint, on a win and on game over. The pause
 * button is usable only while state is PLAY. Home, exit, pause, win and game over switch it off
 * and set IDLE, while play and resume switch it back on. Pressing it forwards to
 * GameController.GamePause.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : MonoBehaviour {
	/// <summary>
	/// PLAY while a level is running and can be paused; IDLE on every other screen.
	/// </summary>
	public enum State {
        IDLE,
        PLAY
    }

    private State state;
    public Text levelText;
    public Text moveText;
    public Button pauseButton;
    public Button hintButton;
    
	void Awake () {
        pauseButton.onClick.AddListener(() => {
            GamePause();
        });

		GameController.OnGameHome += OnGameHome;
		GameController.OnGamePlay += OnGamePlay;
		GameController.OnGameResume += OnGameResume;
		GameController.OnGameExit += OnGameExit;
        GameController.OnGamePause += OnGamePause;
        GameController.OnGameWin += OnGameWin;
        GameController.OnGameOver += OnGameOver;

        GameController.OnPlayMove += OnPlayMove;
        GameController.OnLevelHint += OnLevelHint;
	}

    void OnDestroy () {
        pauseButton.onClick.RemoveAllListeners();
        GameController.OnGameHome -= OnGameHome;
        GameController.OnGamePlay -= OnGamePlay;
        GameController.OnGameResume -= OnGameResume;
        GameController.OnGameExit -= OnGameExit;
        GameController.OnGamePause -= OnGamePause;
        GameController.OnGameWin -= OnGameWin;
        GameController.OnGameOver -= OnGameOver;

        GameController.OnPlayMove -= OnPlayMove;
        GameController.OnLevelHint -= OnLevelHint;
    }

    void Update2 () {
    
        if (state == State.IDLE) {
            return;
        }

        UpdateText();

         
    }

    void OnGameHome () {
               
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }

        // Disabling the Button component stops it taking clicks but leaves it visible on screen.
        pauseButton.enabled = false;
        state = State.IDLE;
    }

    void OnGamePlay () {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        UpdateText();

        pauseButton.enabled = true;
        // Both flags are reset on each play, so a hint button turned off during the last level
        // works again.
        hintButton.enabled = true;
        hintButton.interactable = true;
        state = State.PLAY;
    }

    /// <summary>
    /// Resume only restores pause input and state; visibility and text are kept from before the
    /// pause.
    /// </summary>
    void OnGameResume () {
        pauseButton.enabled = true;
        state = State.PLAY;
    }

    void OnGameExit () {
        pauseButton.enabled = false;
        state = State.IDLE;
    }

    void OnGamePause () {
        pauseButton.enabled = false;
        state = State.IDLE;
    }

    void OnGameWin () {
        UpdateText();
        pauseButton.enabled = false;
        state = State.IDLE;
    }

    void OnGameOver () {
        UpdateText();
        pauseButton.enabled = false;
        state = State.IDLE;
    }

    void GamePause () {
        GameController.GamePause();
    }

    void OnPlayMove () {
        UpdateText();   
    }

    void OnLevelHint () {
        UpdateText();
    }

    void UpdateText () {
        // For example, level 3 with 5 of 20 moves used shows "LEVEL 3" and "5/20".
        levelText.text = "LEVEL " + GameData.Instance.GetCurrLevel();
        moveText.text = GameData.Instance.GetLevelMoves().ToString() + "/" + GameData.Instance.GetLevelMaxMoves().ToString();
    }
}
