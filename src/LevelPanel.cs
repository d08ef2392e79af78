/*
 * Shows a sliding level-select grid of twelve buttons per page, one page at a time. Start builds
 * the buttons once for levels 1 to 12. Paging then never creates buttons: CheckLevels shifts each
 * button's level number by twelve and repaints it. The panel listens to GameController events,
 * sliding up on the level event and hiding on the home and play events. isTransition, set while a
 * tween runs, blocks Escape and puts off hiding until the slide-out completion callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPanel : MonoBehaviour
{
    public Button levelButton;
    public GameObject panel;
    public Button prevButton;
    public Button nextButton;
    public Button closeButton;
    /// <summary>
    /// Sprites picked by index: 0 for an unlocked button, 1 for a locked one, 2 for a slot past the
    /// last level, 3 for an earned star and 4 for an unearned star.
    /// </summary>
    public Sprite[] switchStates;
    int currLevelSet;
    int maxLevelSet;
    /// <summary>
    /// True while a slide tween runs; blocks Escape and makes OnGameHome and OnGamePlay leave the
    /// panel visible.
    /// </summary>
    bool isTransition;
    int levelsPerSet = 12;

    void Awake()
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -1200f);
        prevButton.onClick.AddListener(() => { PrevLevels(); });
        nextButton.onClick.AddListener(() => { NextLevels(); });
        closeButton.onClick.AddListener(() => { Close(); });
        GameController.OnGameHome += OnGameHome;
        GameController.OnGamePlay += OnGamePlay;
        GameController.OnGameLevel += OnGameLevel;
    }

    // Use this for initialization
    void Start()
    {
        currLevelSet = 0;
        // Page count rounded up, minus one. For example, 30 levels give 30 / 12 = 2.5, rounded up
        // to 3, so pages 0 to 2; exactly 24 levels give pages 0 and 1.
        maxLevelSet = Mathf.CeilToInt(GameData.Instance.GetMaxLevel() / (float)levelsPerSet) - 1;
        GenerateLevels();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isTransition)
        {
            Close();
        }
    }

    void OnDestroy()
    {
        prevButton.onClick.RemoveAllListeners();
        nextButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        GameController.OnGameHome -= OnGameHome;
        GameController.OnGamePlay -= OnGamePlay;
        GameController.OnGameLevel -= OnGameLevel;
    }

    void OnTransInStart()
    {
        isTransition = true;
        EnableButtons(false);
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0f, -1200f);
        // Resets to the parked offset before tweening to the centre, so every slide starts from
        // the same place; buttons come back only in OnTransInEnd.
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

    /// <summary>
    /// Hides only when no slide is running; during a slide-out the completion callback clears the
    /// flag and calls this again.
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

    void OnGameLevel()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Repaints the existing buttons from current progress without shifting their levels, since
        // unlocks or scores may have changed since the last visit.
        CheckLevels(0);
        OnTransInStart();
    }

    void EnableButtons(bool enabled)
    {
        prevButton.enabled = enabled;
        nextButton.enabled = enabled;
        closeButton.enabled = enabled;
    }

    /// <summary>
    /// Creates levelsPerSet buttons from the prefab for levels 1 to 12 in a four-column grid under
    /// panel; unlike CheckLevels it does not compare against the maximum level.
    /// </summary>
    void GenerateLevels()
    {
        // Levels up to one past the last completed level are playable; a completed count of 3
        // unlocks levels 1 to 4.
        int levelComplete = GameData.Instance.GetLevelComplete() + 1;
        const int numCols = 4;
        const float colSpace = 126f;
        const float rowSpace = 166f;
        float xPos;
        float yPos = 0f;
        Vector3 sc = new Vector3(1f, 1f, 1f);
        Vector3 pos = new Vector3();
        for (int levelVisual = 0; levelVisual < levelsPerSet; levelVisual++)
        {
            // Column from the remainder, row from integer division. For example, levelVisual 5
            // lands in column 1, row 1, at x = 7 + 126 = 133 and y = -7 - 166 = -173.
            xPos = (7f+(levelVisual%numCols)*colSpace);
            yPos = -7f-Mathf.Ceil(levelVisual / numCols)*rowSpace;
            Button go = Instantiate(this.levelButton, new Vector3(), Quaternion.identity);
            int level = levelVisual + 1;
            go.GetComponentInChildren<LevelButton>().level = level;
            LevelButton levelButton = go.GetComponentInChildren<LevelButton>();
            levelButton.levelText.text = level.ToString();
            if (level > levelComplete)
            {
                levelButton.scoreText.text = string.Empty;
                levelButton.locker.SetActive(true);
                levelButton.star1.SetActive(false);
                levelButton.star2.SetActive(false);
                levelButton.star3.SetActive(false);
                go.GetComponent<Image>().sprite = switchStates[1];
                go.GetComponentInChildren<Button>().enabled = false;
            }
            else
            {
                levelButton.scoreText.text = GameData.Instance.GetLevelBestScore(level).ToString();
                levelButton.locker.SetActive(false);
                levelButton.star1.SetActive(true);
                levelButton.star2.SetActive(true);
                levelButton.star3.SetActive(true);
                int starCount = GameData.Instance.GetLevelStar(level);
                // A star gets the earned sprite if the stored count reaches its position; two
                // stars give earned, earned, unearned.
                levelButton.star1.GetComponent<Image>().sprite = starCount >= 1 ? switchStates[3] : switchStates[4];
                levelButton.star2.GetComponent<Image>().sprite = starCount >= 2 ? switchStates[3] : switchStates[4];
                levelButton.star3.GetComponent<Image>().sprite = starCount >= 3 ? switchStates[3] : switchStates[4];
                go.GetComponent<Image>().sprite = switchStates[0];
                go.GetComponentInChildren<Button>().enabled = true;
            }
            go.transform.SetParent(panel.transform);
            go.GetComponent<RectTransform>().localScale = sc;
            pos.Set(xPos, yPos, 0f);
            go.GetComponent<RectTransform>().anchoredPosition = pos;
            // The listener reads the level from the button at click time, so it picks up the level
            // shifted in by paging rather than the value set here.
            go.onClick.AddListener(() => { GoLevel(go.GetComponentInChildren<LevelButton>()); });
        }
    }

    void GoLevel(LevelButton lvl)
    {
        OnTransOutStart(OnTransOutEndGameHome);
        GameController.LevelSelect(lvl.level);
        GameController.GameStart();
    }

    /// <summary>
    /// Finds every object tagged LevelButton, adds levelsToAdd to its level and repaints it: blank
    /// and disabled past the maximum level, locked past the next playable level, else showing best
    /// score and stars.
    /// </summary>
    void CheckLevels(int levelsToAdd)
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag("LevelButton");
        int levelDisp = 0;
        int levelComplete = GameData.Instance.GetLevelComplete() + 1;
        int maxLevel = GameData.Instance.GetMaxLevel();
        foreach (GameObject g in go)
        {
            LevelButton levelButton = g.GetComponentInChildren<LevelButton>();
            levelButton.level += levelsToAdd;
            levelDisp = levelButton.level;
            // A slot past the last level shows only the empty-slot sprite, as on a final page when
            // the level count is not a multiple of twelve.
            if (levelDisp > maxLevel)
            {
                levelButton.levelText.text = string.Empty;
                levelButton.scoreText.text = string.Empty;
                levelButton.locker.SetActive(false);
                levelButton.star1.SetActive(false);
                levelButton.star2.SetActive(false);
                levelButton.star3.SetActive(false);
                g.GetComponent<Image>().sprite = switchStates[2];
                g.GetComponentInChildren<Button>().enabled = false;
            }
            else
            {
                levelButton.levelText.text = levelDisp.ToString();
                if (levelDisp > levelComplete)
                {
                    levelButton.scoreText.text = string.Empty;
                    levelButton.locker.SetActive(true);
                    levelButton.star1.SetActive(false);
                    levelButton.star2.SetActive(false);
                    levelButton.star3.SetActive(false);
                    g.GetComponent<Image>().sprite = switchStates[1];
                    g.GetComponentInChildren<Button>().enabled = false;
                }
                else
                {
                    levelButton.scoreText.text = GameData.Instance.GetLevelBestScore(levelDisp).ToString();
                    levelButton.locker.SetActive(false);
                    levelButton.star1.SetActive(true);
                    levelButton.star2.SetActive(true);
                    levelButton.star3.SetActive(true);
                    int starCount = GameData.Instance.GetLevelStar(levelDisp);
                    levelButton.star1.GetComponent<Image>().sprite = starCount >= 1 ? switchStates[3] : switchStates[4];
                    levelButton.star2.GetComponent<Image>().sprite = starCount >= 2 ? switchStates[3] : switchStates[4];
                    levelButton.star3.GetComponent<Image>().sprite = starCount >= 3 ? switchStates[3] : switchStates[4];
                    g.GetComponent<Image>().sprite = switchStates[0];
                    g.GetComponentInChildren<Button>().enabled = true;
                }
            }
        }
    }

    void PrevLevels()
    {
        // Steps back a page; on the first page the index is restored and nothing is repainted, so
        // the buttons never go below level 1.
        currLevelSet--;
        if (currLevelSet < 0)
        {
            currLevelSet = 0;
            return;
        }
        else
        {
            CheckLevels(-levelsPerSet);
        }
    }

    void NextLevels()
    {
        currLevelSet++;
        if (currLevelSet > maxLevelSet)
        {
            currLevelSet = maxLevelSet;
            return;
        }
        else
        {
            CheckLevels(levelsPerSet);
        }
    }

    /// <summary>
    /// The slide-out starts first, so the flag is already set when GameController is told to go
    /// home; the panel is hidden when the slide ends.
    /// </summary>
    void Home()
    {
        //levels goto home
        OnTransOutStart(OnTransOutEndGameHome);
        GameController.GameHome();
    }

    void Close()
    {
        Home();
    }

}
