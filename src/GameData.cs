/*
 * Keeps the player's progress and settings in a lazily created singleton that listens to
 * GameController's static events and mirrors most of its state into PlayerPrefs. Level events
 * drive a per-level cycle: init clears the counters, loaded records the level and its move limit,
 * and move and hint events count moves. On complete, the remaining moves become a score and stars,
 * which are saved only when they beat the stored ones. The handlers are attached when Instance is
 * first read, so events raised before then are not recorded.
 */
using UnityEngine;


public class GameData
{

    /// <summary>
    /// Product id for ad removal. GetIAP uses this same string directly as its PlayerPrefs key.
    /// </summary>
    public const string REMOVE_AD_ID = "remove_ad_connect";

    public const string LEADBOARD_ID = "lb_connect";

	public const string ANDROID_URL	 = "https://play.google.com/store/apps/details?id=com.galvito.game.connect";

	public const string IOS_URL		 = "https://itunes.apple.com/app/idYOUR_IOS_APP_ID";

	public const string ANDROID_GALVITO_URL	= "https://play.google.com/store/apps/dev?id=YOUR_ANDROID_DEVELOPER_ID";

	public const string IOS_GALVITO_URL		= "https://itunes.apple.com/developer/galvito-ltd/idYOUR_IOS_DEVELOPER_ID";

    /// <summary>
    /// Created on the first read of Instance and never cleared, so its event subscriptions last for
    /// the whole run.
    /// </summary>
    private static GameData instance = null;

    private int bestScore;

    private MapDecoder currlevelItem;

	private int currlevel=1;

    /// <summary>
    /// The highest level number. GetCurrLevel and OnLevelSelect clamp to it, and GetNextLevel wraps
    /// past it back to 1.
    /// </summary>
    private int levelMax=66;

    private int currLevelScore;

    private int currLevelStar;

    private int levelMoves;

    private int levelMaxMoves;

    /// <summary>
    /// The highest level completed so far, 0 before any. OnLevelComplete only ever raises it.
    /// </summary>
    private int levelComplete;

    /// <summary>
    /// Held as 1 or 0. GetSoundOn treats any value other than 1 as off.
    /// </summary>
    private int soundOn;


    private GameData()
    {
		GameController.OnSoundChange += OnSoundChange;
        GameController.OnLevelInit += OnLevelInit;
        GameController.OnLevelLoaded += OnLevelLoaded;
        GameController.OnLevelComplete += OnLevelComplete;
        GameController.OnLevelSelect += OnLevelSelect;
        GameController.OnLevelHint += OnLevelHint;
        GameController.OnPlayMove += OnPlayMove;
        GameController.OnIAP += OnIAP;


        // Saved values replace the defaults only when their key exists, so a fresh install starts
        // at level 1, with nothing completed and sound on. The stored "best_score" read here is
        // later overwritten by GetBestScore's own sum.
        if (PlayerPrefs.HasKey("best_score"))
        {
            bestScore = PlayerPrefs.GetInt("best_score");
        }
        else
        {
            bestScore = 0;
        }



        if (PlayerPrefs.HasKey("current_level"))
        {
            currlevel = PlayerPrefs.GetInt("current_level");
        }
        else
        {
            currlevel = 1;
        }

        if (PlayerPrefs.HasKey("level_complete"))
        {
            levelComplete = PlayerPrefs.GetInt("level_complete");
        }
        else
        {
            levelComplete = 0;
        }

        if (PlayerPrefs.HasKey("sound_on"))
        {
            soundOn = PlayerPrefs.GetInt("sound_on");
        }
        else
        {
            soundOn = 1;
        }

    }


    public static GameData Instance
    {
        get
        {

            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }


    #region Events


    /// <summary>
    /// Clears the per-level counters, including the move limit. If init were raised after loaded,
    /// levelMaxMoves would stay at 0.
    /// </summary>
    private void OnLevelInit(MapDecoder levelItem)
    {
        currLevelScore = 0;
        currLevelStar = 0;
        levelMoves = 0;
        levelMaxMoves = 0;
    }


    private void OnLevelLoaded(MapDecoder levelItem)
    {
        currlevelItem = levelItem;
        currlevel = levelItem.level;
        levelMaxMoves=levelItem.maxMoves;
        // Saving the level on load lets the next launch resume from it.
        PlayerPrefs.SetInt("current_level", currlevel);
    }

    #endregion

    #region Getters

    public int GetLevelMoves()
    {
        return levelMoves;
    }

    public int GetLevelMaxMoves()
    {
        return levelMaxMoves;
    }


    public int GetMaxLevel()
    {
        return levelMax;
    }

    public int GetCurrLevel()
    {
		// The clamp is written back to the field, so a stored level of 70 becomes 66 from this
		// point on.
		if (currlevel >= levelMax)
			currlevel = levelMax;
        return currlevel;
    }

    public int GetNextLevel()
    {
        // Wraps to level 1 after the last level: with currlevel 66 the result is 1. It reads the
        // raw field and does not depend on GetCurrLevel's clamp.
        int nextLevel = currlevel + 1;
        if (nextLevel > levelMax)
        {
            nextLevel = 1;
        }

        return nextLevel;
    }

    public MapDecoder GetLevelItem()
    {
        return currlevelItem;
    }

    public int GetLevelComplete()
    {
        return levelComplete;
    }


    public int GetCurrLevelBestScore()
    {
        return GetLevelBestScore(currlevel);
    }

    public int GetLevelBestScore(int level)
    {
        // Keys look like "level_5score". A level with no saved result returns 0.
        string key = "level_" + level + "score";
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }

        return 0;
    }

    public int GetLevelStar(int level)
    {
        string key = "level_" + level + "star";
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        return 0;
    }


    public int GetBestScore()
    {
        // Sums the saved per-level bests from level 1 upward and stops at the first level with no
        // saved score. Saved scores are at least 50, so 0 means missing. With 120 and 150 on
        // levels 1 and 2 and nothing on level 3, the result is 270 even if later levels have
        // scores.
        bestScore = 0;
        int tempScore = 0;

        for (int i = 1; i < levelMax + 1; i++)
        {
            tempScore = GetLevelBestScore(i);
            if (tempScore == 0)
            {
                break;
            }
            bestScore = bestScore + tempScore;
        }
        return bestScore;
    }

    public int GetCurrLevelScore()
    {
        return currLevelScore;
    }

    public int GetCurrLevelStar()
    {
        return currLevelStar;
    }

    /// <summary>
    /// With maxMoves 10, 7 moves made and level 5, the moves left are 3 and the score is
    /// 100 + 5*(10+3) = 165. A negative remainder can drop the score, but it is floored at
    /// 50.
    /// </summary>
    private void OnLevelComplete(MapDecoder levelItem)
    {
        int movesLeft = levelMaxMoves - levelMoves;
        // Example of the floor: with level 10, a limit of 10 and 30 moves made, movesLeft is -20.
        // The sum is 100 + 10*(-10) = 0, which is then raised to 50.
        currLevelScore = 100 + currlevel * (10 + movesLeft);
        currLevelScore = currLevelScore < 50 ? 50 : currLevelScore;


        string key = "level_" + currlevel + "score";
        // The saved best is replaced only by a higher score, so replaying a level never lowers it.
        if (PlayerPrefs.HasKey(key))
        {
            if (currLevelScore > PlayerPrefs.GetInt(key))
            PlayerPrefs.SetInt(key,currLevelScore);
        }else
            PlayerPrefs.SetInt(key,currLevelScore);

        currLevelStar = 0;
        // Moves left map to stars: 4 or more give 3, 2 or 3 give 2, and 0 or 1 give 1. Any
        // negative remainder leaves 0 stars. For example, 3 moves left gives 2 stars.
        if (movesLeft >= 4)
        {
            currLevelStar = 3;
        }
        else if (movesLeft >= 2 && movesLeft < 4)
        {
            currLevelStar = 2;
        }
        
		if (movesLeft >= 0 && movesLeft < 2)
        {
            currLevelStar = 1;
        }

        key = "level_" + currlevel + "star";
        // As with the score, saved stars are replaced only when they improve.
        if (PlayerPrefs.HasKey(key))
        {
            if (currLevelStar > PlayerPrefs.GetInt(key))
                PlayerPrefs.SetInt(key, currLevelStar);
        }
        else
            PlayerPrefs.SetInt(key, currLevelStar);

        // Progress only moves forward. With levelComplete at 5, finishing level 3 returns here,
        // while finishing level 6 stores 6. When the key is absent, the current level is stored
        // regardless.
        if (PlayerPrefs.HasKey("level_complete") && (currlevel <= levelComplete))
            return;

        levelComplete = currlevel;
        PlayerPrefs.SetInt("level_complete", levelComplete);

    }

    #endregion

    #region Setters

    private void OnLevelSelect(int level)
    {
		// Only the upper bound is clamped; a level of 0 or below is stored as given.
		if (level >= levelMax)
			level = levelMax;
		 
		currlevel = level;
        PlayerPrefs.SetInt("current_level", currlevel);
    }

    private void OnPlayMove()
    {
        levelMoves++;
    }

    private void OnLevelHint()
    {
        // A hint counts as a move, which lowers movesLeft and so the score and stars.
        levelMoves++;
    }
	
    private void OnSoundChange(bool isOn)
    {
        soundOn = isOn ? 1 : 0;
        PlayerPrefs.SetInt("sound_on", soundOn);
    }

    #endregion


    public bool GetSoundOn()
    {
        return soundOn==1?true:false;
    }


    private void OnIAP(string itemId, bool purchased)
    {
        // The item id itself is the key, so item ids share the PlayerPrefs namespace with the keys
        // above.
        PlayerPrefs.SetInt(itemId, purchased ? 1 : 0);

    }

	public bool GetIAP(string itemId)
	{
		// A missing key reads as not purchased, and only a stored 1 counts as purchased.
		bool purchased = false;
		if (PlayerPrefs.HasKey (itemId)) {
			purchased = PlayerPrefs.GetInt (itemId) == 1 ? true : false;
		}
        return purchased;
    }

}
