/*
 * Acts as a static event hub for the game. Each public static method raises its matching static
 * event, so screens, data and ad components communicate without holding references to one another.
 * Subscribers attach with += and must detach themselves, because static events keep their handlers
 * for the whole run. Some state methods also set Time.timeScale: home, start, next, play, pause
 * and resume set it to 1, and exit sets it to 0. The remaining methods leave it as it is. On
 * startup the component sets the frame rate and then raises the home state once.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public delegate void GameState();

    public delegate void SoundAction(bool isOn);

    /// <summary>
    /// LevelAction carries the level's MapDecoder, which is passed unchanged to every listener.
    /// </summary>
    public delegate void LevelAction(MapDecoder levelItem);

    public delegate void LevelSelectAction(int level);

    public delegate void LevelHintAction();

    public delegate void PlayAction();

    public delegate void IAPAction(string itemId,bool purchased);

    /// <summary>
    /// One signature serves drag start, move and end, passing the dragged object with its position
    /// and angle at that moment.
    /// </summary>
    public delegate void ObjectDragAction(GameObject go,Vector3 position,float angle);

    public static event GameState OnGameHome;

    public static event GameState OnGameStart;

    public static event GameState OnGameNext;

    public static event GameState OnGamePlay;

    public static event GameState OnGameWin;

    public static event GameState OnGameOver;

    public static event GameState OnGameLevel;

    public static event GameState OnGameShop;

    public static event GameState OnGameHelp;

    public static event GameState OnGamePause;

    public static event GameState OnGameResume;

    public static event GameState OnGameExit;

    public static event LevelAction OnLevelInit;

    public static event LevelAction OnLevelLoaded;

    public static event LevelAction OnLevelComplete;

    public static event LevelHintAction OnLevelHint;

    public static event LevelSelectAction OnLevelSelect;

    public static event PlayAction OnPlayMove;

    public static event ObjectDragAction OnObjectDragStart;

    public static event ObjectDragAction OnObjectDrag;

    public static event ObjectDragAction OnObjectDragEnd;

    public static event SoundAction OnSoundChange;


    public static event IAPAction OnIAP;



    void Awake()
    {
		// The frame rate is capped at 60 and vSync is turned off. Unity ignores targetFrameRate
		// while vSyncCount is non-zero on most platforms, so both settings are needed together.
		Application.targetFrameRate = 60;

		QualitySettings.vSyncCount = 0;

    }

    void Start()
    {
        // Immersive mode is requested only on Android, through a shared singleton instance.
        if (Application.platform == RuntimePlatform.Android)
        {
            //To Enable Immersive Mode
            SA.Pattern.Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
        }
        // The home state is raised from Start rather than Awake. Unity runs every scene object's
        // Awake before any Start, so components that subscribe in their own Awake receive this
        // first state change.
        GameHome();
    }

    void OnApplicationPause(bool pauseStatus)
    {

    }

    #region Events

    /// <summary>
    /// Every raiser checks for null because a C# event with no subscribers is null. With no
    /// listeners the call does nothing beyond any timeScale change.
    /// </summary>
    public static void GameHome()
    {
        // Setting timeScale back to 1 undoes the 0 left by GameExit, so time-based code runs again
        // after returning home.
        Time.timeScale = 1;
        if (OnGameHome != null)
            OnGameHome();
    }

    public static void GameStart()
    {
        Time.timeScale = 1;
        if (OnGameStart != null)
            OnGameStart();
    }

    public static void GameNext()
    {
        Time.timeScale = 1;
        if (OnGameNext != null)
            OnGameNext();
    }

    public static void GamePlay()
    {
        Time.timeScale = 1;
        if (OnGamePlay != null)
            OnGamePlay();
    }

    public static void GameWin()
    {
        // Win, over, level, shop and help leave Time.timeScale untouched, so they keep whatever
        // value the previous state set.
        if (OnGameWin != null)
            OnGameWin();
    }

    public static void GameOver()
    {
        if (OnGameOver != null)
            OnGameOver();
    }

    public static void GameLevel()
    {
        if (OnGameLevel != null)
            OnGameLevel();
    }

    public static void GameShop()
    {
        if (OnGameShop != null)
            OnGameShop();
    }

    public static void GameHelp()
    {
        if (OnGameHelp != null)
            OnGameHelp();
    }

    public static void GamePause()
    {
        // Both pause and resume set timeScale to 1, so this call does not freeze scaled time. Any
        // pausing effect is up to the listeners.
        Time.timeScale = 1;
        if (OnGamePause != null)
            OnGamePause();
    }

    public static void GameResume()
    {
        Time.timeScale = 1;
        if (OnGameResume != null)
            OnGameResume();
    }

    public static void GameExit()
    {
        // Setting timeScale to 0 before notifying listeners halts scaled-time work such as Invoke,
        // timed coroutine waits and physics steps. This lasts until a state method sets it back to
        // 1.
        Time.timeScale = 0;
        if (OnGameExit != null)
            OnGameExit();
    }

    /// <summary>
    /// Init, loaded and complete pass the same MapDecoder. GameData resets its counters on init and
    /// takes the move limit on loaded, so init must be raised first.
    /// </summary>
    public static void LevelInit(MapDecoder levelItem)
    {
        if (OnLevelInit != null)
            OnLevelInit(levelItem);
    }

    public static void LevelLoaded(MapDecoder levelItem)
    {
        if (OnLevelLoaded != null)
            OnLevelLoaded(levelItem);
    }

    public static void LevelComplete(MapDecoder levelItem)
    {
        if (OnLevelComplete != null)
            OnLevelComplete(levelItem);
    }

    /// <summary>
    /// Hint and move events carry no data. GameData counts each one as a single move.
    /// </summary>
    public static void LevelHint()
    {
        if (OnLevelHint != null)
            OnLevelHint();
    }

    public static void LevelSelect(int level)
    {
        if (OnLevelSelect != null)
            OnLevelSelect(level);
    }

    public static void PlayMove()
    {
        if (OnPlayMove != null)
            OnPlayMove();
    }

    public static void ObjectDragStart(GameObject go,Vector3 position,float angle)
    {
        if (OnObjectDragStart != null)
            OnObjectDragStart(go,position,angle);
    }

    public static void ObjectDrag(GameObject go,Vector3 position,float angle)
    {
        if (OnObjectDrag != null)
            OnObjectDrag(go,position,angle);
    }

    public static void ObjectDragEnd(GameObject go,Vector3 position,float angle)
    {
        if (OnObjectDragEnd != null)
            OnObjectDragEnd(go,position,angle);
    }


    public static void SoundChange(bool isOn)
    {
        if (OnSoundChange != null)
            OnSoundChange(isOn);
    }

	/// <summary>
	/// Reports a purchase result by item id. GameData stores it in PlayerPrefs using that id as the
	/// key.
	/// </summary>
	public static void IAP(string itemId,bool purchased)
	{
        if (OnIAP != null)
            OnIAP(itemId,purchased);
	}

    #endregion
}
