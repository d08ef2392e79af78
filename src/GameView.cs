/*
 * Builds and runs a sliding-tile puzzle board. GameController state events rebuild the level or
 * switch a two-value State that gates input. Start sets the cell size and creates the TileData
 * catalog and both decoders, so it must run before any CreateLevel call. CreateLevel lays out
 * tiles from MapDecoder at grid positions, and CreateLevelHint lays out a copy from MapDecoder2
 * with no colliders under levelHint. Drags come from Tile through GameController: the dragged tile
 * is locked to one axis, clamped to the range MapDecoder allows, snapped to a cell, written back
 * into MapDecoder, and the level is then checked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class GameView : MonoBehaviour
{

	/// <summary>
	/// IDLE makes the drag handlers and GameHintOn return early; PLAY lets them act.
	/// </summary>
	enum State
	{

		IDLE,
		PLAY
	}
	;

	State state;
	/// <summary>
	/// OnGameExit saves the live state here, and OnGameResume restores it and then resets it to
	/// PLAY.
	/// </summary>
	State resumeState = State.PLAY;
	public GameObject levelHint;
	public GameObject tile;
	public Material spriteMaterial;
	public AudioClip soundStart;
	public AudioClip soundLost;
	public AudioClip soundWin;
	public AudioClip soundPush;
	private AudioSource sound;

	/// <summary>
	/// Value written into the cell a tile leaves; it matches the catalog's entry 0.
	/// </summary>
	private int emptyTile = 0;

	public List<Sprite> tileTextures;

	private List<TileData> tileDatas; // catalog of tileDatas for reference
	/// <summary>
	/// Start-flagged tiles of the current level, passed with the catalog to CheckLevel on each drag
	/// end.
	/// </summary>
	private List<TileData> startTileDatas;

	private int rows;
	private int columns;
	/// <summary>
	/// Working position of the dragged tile; seeded from its transform on drag start, then clamped
	/// while dragging and snapped on release.
	/// </summary>
	private float xMove;
	private float yMove;
	private float scale;
	private float spacer;
	private float tileSize;

	/// <summary>
	/// World position of every cell, indexed [column, row], empty cells included.
	/// </summary>
	private Vector2[,] gridPositions;
	/// <summary>
	/// Clamp bounds for the current drag: the world positions of the farthest reachable cells on
	/// the locked axis.
	/// </summary>
	private Vector2 min;
	private Vector2 max;

	private List<GameObject> tiles;
	private List<GameObject> tiles2;
	/// <summary>
	/// Tile being dragged, or null between drags, so only one tile moves at a time.
	/// </summary>
	private Tile selected;

	private MapDecoder mapDecoder;
	private MapDecoder2 mapDecoder2;

	private bool moveHorizontal;
	private bool moveVertical;
	/// <summary>
	/// Reachable cell indices from GetMoveLimit; OnObjectDragEnd reuses them as its snap search
	/// range.
	/// </summary>
	private int left;
	private int right;
	private int up;
	private int down;

	/// <summary>
	/// The events are static, so OnDestroy must remove each of these handlers or the events keep
	/// referencing this component.
	/// </summary>
	void Awake ()
	{
		// Game States
		GameController.OnGameHome += OnGameHome;
		GameController.OnGameStart += OnGameStart;
		GameController.OnGameNext += OnGameNext;
		GameController.OnGameWin += OnGameWin;
		GameController.OnGamePlay += OnGamePlay;
		GameController.OnGameOver += OnGameOver;
		GameController.OnGameResume += OnGameResume;
		GameController.OnGamePause += OnGamePause;
		GameController.OnGameExit += OnGameExit;

	GameController.OnObjectDragStart += OnObjectDragStart;
	GameController.OnObjectDrag += OnObjectDrag;
	GameController.OnObjectDragEnd += OnObjectDragEnd;
	}

	void OnDestroy ()
	{
		// Game States
		GameController.OnGameHome -= OnGameHome;
		GameController.OnGameStart -= OnGameStart;
		GameController.OnGameNext -= OnGameNext;
		GameController.OnGameWin -= OnGameWin;
		GameController.OnGamePlay -= OnGamePlay;
		GameController.OnGameOver -= OnGameOver;
		GameController.OnGameResume -= OnGameResume;
		GameController.OnGamePause -= OnGamePause;
		GameController.OnGameExit -= OnGameExit;

	GameController.OnObjectDragStart -= OnObjectDragStart;
	GameController.OnObjectDrag -= OnObjectDrag;
	GameController.OnObjectDragEnd -= OnObjectDragEnd;
	}

	/* GAME Callbacks */
	void OnGameHome ()
	{
		DestroyLevel();
		// levelOnly true builds the board without raising GamePlay and without the hint, and input
		// stays idle.
		CreateLevel(GameData.Instance.GetCurrLevel(), true);
		state = State.IDLE;
	}

	void OnGameStart ()
	{
		// Old tiles are destroyed before each rebuild so boards never stack.
		DestroyLevel();
		CreateLevel(GameData.Instance.GetCurrLevel());
	}

	void OnGameNext ()
	{
		DestroyLevel();
		CreateLevel(GameData.Instance.GetNextLevel());
	}

	void OnGameWin ()
	{
		state = State.IDLE;
	}

	void OnGamePlay ()
	{
		if (GameData.Instance.GetSoundOn())
		{
			GetComponent<AudioSource>().PlayOneShot(soundStart);
		}
		state = State.PLAY;
	}

	void OnGameOver ()
	{
		state = State.IDLE;
	}

	void OnGameResume ()
	{
		// No in the exit dialog goes back to the state the dialog found, so the home board stays inert.
		state = resumeState;
		resumeState = State.PLAY;
		// A hint let go during the pause skipped its game-over check; it runs now.
		if (state == State.PLAY)
			CheckGameOver();
	}

	void OnGamePause ()
	{
		state = State.IDLE;
	}

	void OnGameExit ()
	{
		resumeState = state;
		state = State.IDLE;
	}

	/* Callbacks */

	void Start ()
	{
		// The first sprite's width sets the cell size for all tiles; 128 px gives a spacer of 1.0
		// world unit.
		tileSize = tileTextures[0].rect.width;
		
		tileDatas = new List<TileData>();
		// Entry 0 is the empty tile, so a value n maps to tileDatas[n] and to sprite
		// tileTextures[n - 1]; the list ends with tileTextures.Count + 1 entries.
		tileDatas.Insert(0, new TileData(0));
		for (int i = 1; i < tileTextures.Count + 1; i++)
		{
			tileDatas.Add(new TileData(i));
		}

		mapDecoder = new MapDecoder();
		// Events are hooked only on the main decoder; mapDecoder2 raises nothing here.
		mapDecoder.LevelPlay += OnLevelPlay;
		mapDecoder.LevelComplete += OnLevelComplete;

		mapDecoder2 = new MapDecoder2();
	}

	void OnLevelPlay ()
	{
		CheckGameOver();
	}

	void OnLevelComplete ()
	{
		if (GameData.Instance.GetSoundOn())
		{
			GetComponent<AudioSource>().PlayOneShot(soundWin);
		}
		GameController.LevelComplete(GameData.Instance.GetLevelItem());
		GameController.GameWin();

		foreach (GameObject tile in tiles)
		{
			// Spins each board tile once over 0.5 s as the win effect.
			LeanTween.rotateAroundLocal(tile, new Vector3(1, 1, 0), 360, 0.5f).setEase(LeanTweenType.easeInOutQuad);
		}
	}

	void CheckGameOver ()
	{
		// Reaching the cap already loses: with a maximum of 10, a move count of 10 ends the game.
		if (GameData.Instance.GetLevelMoves() >= GameData.Instance.GetLevelMaxMoves())
		{
			if (GameData.Instance.GetSoundOn())
			{
				GetComponent<AudioSource>().PlayOneShot(soundLost);
			}
			GameController.GameOver();
		}
	}

	public void DestroyLevel ()
	{
		// Both lists are null until a first level has been built.
		if (startTileDatas != null)
			startTileDatas.Clear();

		if (tiles != null)
		{
			foreach (GameObject tile in tiles)
			{
				Destroy(tile);
			}
		}

		if (tiles2 != null)
		{
			foreach (GameObject tile in tiles2)
			{
				Destroy(tile);
			}
		}
	}

	public void CreateLevel (int level)
	{
		// Shows the board and hides the hint, then builds both; levelOnly false makes the inner
		// call raise GamePlay.
		gameObject.SetActive(true);
		levelHint.SetActive(false);
		CreateLevel(level, false);
		CreateLevelHint(level);
	}

	public void CreateLevel (int level, bool levelOnly)
	{
		// Must load first, because rows, columns and every tile below are read from the decoder.
		mapDecoder.LoadLevelFromResources(level);
		GameController.LevelInit(mapDecoder);

		rows = mapDecoder.rows;
		columns = mapDecoder.columns;
		scale = 1.0f;
		// Cell spacing in world units: 128 px tiles give 1.0, 64 px give 0.5.
		spacer = tileSize / 128.0f;
		gridPositions = new Vector2[columns, rows];
		tiles = new List<GameObject>();
		startTileDatas = new List<TileData>();

		// With 4 rows and a spacer of 1.0, rows y = 3, 2, 1, 0 sit at 1, 0, -1, -2.
		float yOffset = (rows - 2.0f) * 0.5f * spacer;

		// Indices count down while the offsets shrink, so index 0 ends up lowest and leftmost,
		// matching gridPositions[x, y].
		for (int y = rows - 1; y >= 0; y--)
		{
			float xOffset = (columns - 2.0f) * 0.5f * spacer;

			for (int x = columns - 1; x >= 0; x--)
			{
				int tile = mapDecoder.GetTile(x, y);

				TileData tileData = new TileData(tile);
				tileData.initPos = new Vector2(x, y);
				// Start-flagged tiles are collected for the completion check.
				if (tileData.isStart)
				{
					startTileDatas.Add(tileData);
				}

				if (tileData.isEmpty == false)
				{
					// Only tiles whose TileData allows movement keep a collider, so only they can
					// be picked by touch.
					GameObject go = CreateTile(transform, new Vector2(xOffset, yOffset), tileTextures[tile - 1], tileData.canMove);
					Tile t = go.GetComponent<Tile>();
					t.xGrid = x;
					t.yGrid = y;
					t.value = tile;
					tiles.Add(go);
				}

				// Empty cells get a position even without a GameObject, so a dragged tile can land
				// on them.
				gridPositions[x, y] = new Vector2(xOffset, yOffset);
				xOffset -= spacer;
			}

			yOffset -= spacer;
		}

		GameController.LevelLoaded(mapDecoder);

		if (levelOnly == false)
		{
			GameController.GamePlay();
		}
	}

	/// <summary>
	/// Same spacing and ordering as the board, but with no colliders, no start tracking and no
	/// gridPositions update.
	/// </summary>
	public void CreateLevelHint (int level)
	{

		mapDecoder2.LoadLevelFromResources(level);

		int rows2 = mapDecoder2.rows;
		int columns2 = mapDecoder2.columns;
		float spacer2 = tileSize / 128.0f;
		tiles2 = new List<GameObject>();

		float yOffset = (rows2 - 2.0f) * 0.5f * spacer2;

		for (int y = rows2 - 1; y >= 0; y--)
		{
			float xOffset = (columns2 - 2.0f) * 0.5f * spacer2;

			for (int x = columns2 - 1; x >= 0; x--)
			{
				int tile = mapDecoder2.GetTile(x, y);

				TileData tileData = new TileData(tile);
				tileData.initPos = new Vector2(x, y);

				if (tileData.isEmpty == false)
				{
					GameObject go = CreateTile(levelHint.transform, new Vector2(xOffset, yOffset), tileTextures[tile - 1], false);
					Tile t = go.GetComponent<Tile>();
					t.xGrid = x;
					t.yGrid = y;
					t.value = tile;
					tiles2.Add(go);
				}

				xOffset -= spacer2;
			}

			yOffset -= spacer2;
		}
	}

	/// <summary>
	/// Places the prefab at world position pos and then reparents it; assigning transform.parent
	/// keeps that world position. With a collider, the box covers one cell, offset half a cell up
	/// and right from the tile's origin.
	/// </summary>
	GameObject CreateTile (Transform parent, Vector2 pos, Sprite sprite, bool collider)
	{
		float size = tileSize / 128.0f;
		GameObject grid = Instantiate(tile, new Vector3(pos.x, pos.y, 0.0f), Quaternion.identity);
		grid.transform.parent = parent;
		grid.transform.localScale = new Vector3(scale, scale, scale);

		SpriteRenderer renderer = grid.GetComponent<SpriteRenderer>();
		renderer.sprite = sprite;
		renderer.material = spriteMaterial;

		if (collider)
		{
			BoxCollider2D col = grid.GetComponent<BoxCollider2D>();
			col.size = new Vector2(size, size);
			col.offset = new Vector2(size / 2, size / 2);
		}
		else
		{
			Destroy(grid.GetComponent<BoxCollider2D>());
		}
		return grid;
	}

	/* Object Drag */
	void OnObjectDragStart (GameObject tile, Vector3 position, float angle)
	{
		// Drags are ignored while idle. The first tile grabbed stays selected until its own drag
		// end, so a second touch cannot take over.
		if (state == State.IDLE)
			return;
		if (selected == null)
		{
			selected = tile.GetComponent<Tile>();
			// Clears the axis lock so the next drag update chooses it again.
			moveHorizontal = moveVertical = false;
			// Seeding both coordinates lets the axis that is not dragged keep the tile's current
			// value.
			yMove = selected.transform.position.y;
			xMove = selected.transform.position.x;
		}
	}

	void OnObjectDrag (GameObject tile, Vector3 position, float angle)
	{
		if (state == State.IDLE)
			return;
		if (selected != null)
		{
			// and touch not moved
			if (selected.transform.position == new Vector3(gridPositions[selected.xGrid, selected.yGrid].x, gridPositions[selected.xGrid, selected.yGrid].y, 0))
			{
				// Angles arrive in 0–360. Near 0/360 or 180 locks horizontal, near 90 or 270 locks
				// vertical; for example 100° locks vertical. The lock can only change while the
				// tile sits exactly on its cell.
				if ((angle >= 0 && angle < 45) || (angle >= 315 && angle <= 360))
				{
					moveHorizontal = true;
					moveVertical = false;
				}
				else if (angle >= 135 && angle < 225)
				{
					moveHorizontal = true;
					moveVertical = false;
				}
				else if (angle >= 45 && angle < 135)
				{
					moveHorizontal = false;
					moveVertical = true;
				}
				else if (angle >= 225 && angle < 315)
				{
					moveHorizontal = false;
					moveVertical = true;
				}
			}

			Vector2 vPos = new Vector2(selected.xGrid, selected.yGrid);

			if (moveHorizontal)
			{
				xMove = position.x;
				// As used here, code 3 limits leftward and 1 rightward (0 up and 2 down below).
				// For example, at xGrid 2 with limits 1 and 2, the tile slides between cells 1 and
				// 4.
				left = selected.xGrid - mapDecoder.GetMoveLimit(vPos, 3);
				right = selected.xGrid + mapDecoder.GetMoveLimit(vPos, 1);
				min = gridPositions[left, selected.yGrid];
				max = gridPositions[right, selected.yGrid];
				if (xMove > max.x)
				{
					xMove = max.x;
				}
				if (xMove < min.x)
				{
					xMove = min.x;
				}
				// yMove keeps its seeded value, so the tile moves along its row only.
				selected.transform.position = new Vector3(xMove, yMove, 0);
			}

			if (moveVertical)
			{
				yMove = position.y;
				up = selected.yGrid + mapDecoder.GetMoveLimit(vPos, 0);
				down = selected.yGrid - mapDecoder.GetMoveLimit(vPos, 2);
				min = gridPositions[selected.xGrid, down];
				max = gridPositions[selected.xGrid, up];
				if (yMove > max.y)
				{
					yMove = max.y;
				}
				if (yMove < min.y)
				{
					yMove = min.y;
				}
				// xMove keeps its seeded value, so the tile moves along its column only.
				selected.transform.position = new Vector3(xMove, yMove, 0);
			}
		}
	}

	void OnObjectDragEnd (GameObject tile, Vector3 position, float angle)
	{
		if (state == State.IDLE)
			return;
		// Only the tile that started the drag can end it.
		if (selected != null && tile == selected.gameObject)
		{
			int newX = selected.xGrid;
			int newY = selected.yGrid;

			if (moveHorizontal)
			{
				for (int i = left; i <= right; i++)
				{
					// The snap radius is half a cell, tileSize*scale/256, which is 0.5 for 128 px
					// against a 1.0 spacing, so the nearest cell wins; exactly halfway, the low one.
					if (Mathf.Abs(selected.transform.position.x - gridPositions[i, selected.yGrid].x) <= (tileSize * scale) / 256)
					{
						newX = i;
						break;
					}
				}
			}

			if (moveVertical)
			{
				for (int i = down; i <= up; i++)
				{
					if (Mathf.Abs(selected.transform.position.y - gridPositions[selected.xGrid, i].y) <= (tileSize * scale) / 256)
					{
						newY = i;
						break;
					}
				}
			}

			// Each lookup uses the current index on the other axis. Since only one axis was
			// locked, the result is the centre of the target cell.
			xMove = gridPositions[newX, selected.yGrid].x;
			yMove = gridPositions[selected.xGrid, newY].y;
			selected.transform.position = new Vector3(xMove, yMove, 0);

			// A drag that snaps back to its own cell counts no move and plays no sound.
			if (selected.xGrid != newX || selected.yGrid != newY)
			{
				// mapDecoder's map feeds later move limits and CheckLevel, so it is updated along
				// with the tile's own indices.
				mapDecoder.SetTile(newX, newY, selected.value);
				mapDecoder.SetTile(selected.xGrid, selected.yGrid, emptyTile);
				selected.xGrid = newX;
				selected.yGrid = newY;

				GameController.PlayMove();
				if (GameData.Instance.GetSoundOn()) {
					GetComponent<AudioSource>().PlayOneShot(soundPush);
				}
			}

			selected = null;
		}

		// Runs on every drag end that passes the IDLE check, including releases that moved
		// nothing.
		mapDecoder.CheckLevel(startTileDatas, tileDatas);
	}


	public void GameHintOn()
	{
		// The hint can only be opened during play; it hides the board and shows the hint tiles.
		if (state == State.IDLE)
			return;
		gameObject.SetActive(false);
		levelHint.SetActive(true);

		GameController.LevelHint();
	}

	public void GameHintOff()
	{
		// The board always comes back; only the game-over check waits for play.
		gameObject.SetActive(true);
		levelHint.SetActive(false);
		if (state == State.IDLE)
			return;

		CheckGameOver();
	}

}
