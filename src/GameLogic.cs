/*
 * Runs one level of a match-three board and decides when that level is won or lost. Awake picks
 * the level config, clones it and copies its move, time and target limits; Start builds the cells
 * grid, marks the spawn cells, fills the board and shows the start popup before StartGame opens
 * play. Each frame, Update advances the timer, calls Fall to drop and spawn candies and, once the
 * board settles after a swap, calls AfterMove for the burn, win, lose and hint checks. Several
 * counters are shared by all of these: locked, inputIsBlocked, lockedFall and timerLock. Each
 * Lock, BlockInput, LockFall or LockTimer has to be matched by its release call, or the board
 * stays frozen. Candies report back through OnDestroyCandy, OnCreateCandy, OnHarvestCollected and
 * AddScore, and boosters enter through the Booster methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

// After the pieces, so that AfterMove sees the checks they deferred to their Update in the same frame.
[DefaultExecutionOrder(100)]
public class GameLogic : MonoBehaviour
{
    static ProjectConfig config;

    /// <summary>
    /// Level used when the session is not a campaign game. Awake clones it instead of reading
    /// The.NextLevel.
    /// </summary>
    public LevelConfig DevLevel;
    public Transform Board;
    public List<PrefabConfig> prefabConfig;

    /// <summary>
    /// Score, move count and the two remaining-obstacle counts are reset in Awake and then changed
    /// only through this class and its properties.
    /// </summary>
    internal pint score;
    internal pint moves;
    internal pint totalNoOfJellies;
    internal pint totalNoOfChocolate;

    /// <summary>
    /// Indexed as [row, column]. GetCell takes (column, row) and swaps the order when it reads the
    /// array.
    /// </summary>
    internal Cell[,] cells;

    /// <summary>
    /// The four orthogonal offsets (left, right, the row above, the row below); fields left out of
    /// an initializer stay zero. Hint search, reshuffle checks and OnNeighbourKilled all walk this
    /// list.
    /// </summary>
    public static XY[] Neighbours =
    {
        new XY {x = -1},
        new XY {x = 1},
        new XY {y = -1},
        new XY {y = 1},
    };

    /// <summary>
    /// Set in Awake for non-campaign games. It starts play without the mission popup and lets Swap
    /// move candies even when the swap is illegal.
    /// </summary>
    internal bool dev;

    /// <summary>
    /// The setter stores negative values and only logs an error, so a count that runs below zero
    /// still counts as won in WinByDestroyAllChocolate.
    /// </summary>
    internal int TotalNoOfChocolate
    {
        get { return totalNoOfChocolate; }
        set
        {
            totalNoOfChocolate = value;
            if (totalNoOfChocolate < 0)
            {
                Debug.LogError("totalNoOfChocolate < 0");
            }
        }
    }

    internal int TotalNoOfJellies
    {
        get { return totalNoOfJellies; }
        set
        {
            totalNoOfJellies = value;
            if (totalNoOfJellies < 0)
            {
                Debug.LogError("totalNoOfJellies < 0");
            }
        }
    }

    /// <summary>
    /// Runs before Start, so The.gameLogic, The.Level and the copied limits exist before any other
    /// object reads them in its own Start.
    /// </summary>
    void Awake()
    {
        GlobalSetup.CheckProjectSettings();

        score = 0;
        moves = 0;
        totalNoOfJellies = 0;
        totalNoOfChocolate = 0;

        // Other objects reach this instance through this shared reference.
        The.gameLogic = this;
        PrefabLibrary.Add(prefabConfig);
		Music.Play (MusicTrackKind.InGame, false);

        LevelConfig levelConfig;
        if (Session.GameKind == GameKind.Campaign)
        {
            levelConfig = The.NextLevel;
        }
        else
        {
            dev = true;
            levelConfig = DevLevel;

            // With the seed fixed, a non-campaign level gets the same random sequence every run,
            // including the colours and hint picks that come from Random.
            Random.seed = 0;
            Debug.Log("Fixed random");
			Session.Progress = Session.LoadSave(false);
			if (Session.Progress == null) {
			    Session.Progress = new Progress();
			}
        }

        // clone
        GameObject level = Instantiate(levelConfig.gameObject) as GameObject;
        // Everything after this point works on the clone rather than the asset, so changes such as
        // WinCoroutine raising numberOfColours do not touch the source config.
        The.Level = level.GetComponent<LevelConfig>();
        The.Level.Check();

        // The limits are copied into fields because boosters and cheats change these copies during
        // play. TargetCandies is a new list, so adding or removing entries does not change the
        // level's list.
        MoveLimit = The.Level.MoveLimit;
        TimeLimit = The.Level.TimeLimit;
		TargetCandies = new List<ItemCount>(The.Level.TargetCandies);
	}

	/// <summary>
	/// The grid is built here rather than in Awake, so the level clone made in Awake is ready to
	/// read its cell configs.
	/// </summary>
	void Start()
	{
        IntegrationService.sendAppScreenHit("level_" + The.Level.Campaign + "_" + The.Level.Index, string.Empty);

        // Premium accounts and sessions with no integration service start the level without
        // spending a life.
        if(IntegrationService.IntegrationServiceExists() && !The.IntegrationService.IsPremiumAccount())
	    {
            The.IntegrationService.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
            Debug.Log("Taking one live. Left:" + The.IntegrationService.Get(WealthType.LIVES));
	    }

        ResetScoreMult();
        GameGui.instance.SetWinCondition(The.Level.WinCondition);

        // All cells are created before any neighbour lookup, because FillNeighbours needs the
        // whole grid to exist.
        cells = new Cell[The.Level.numberOfRows, The.Level.numberOfColumns];
        for (int i = 0; i < The.Level.numberOfColumns; i++)
        {
            for (int j = 0; j < The.Level.numberOfRows; j++)
            {
                cells[j, i] = new Cell(i, j);
            }
        }

        // In each column the scan goes down from row 0, skipping cells that are unavailable but
        // passable. The first available cell becomes that column's generator. An unavailable cell
        // that cannot be passed ends the scan with no generator in that column. Example: rows 0
        // and 1 passable gaps and row 2 available gives the generator at row 2.
        for (int i = 0; i < The.Level.numberOfColumns; i++)
        {
            for (int j = 0; j < The.Level.numberOfRows; j++)
            {
                Cell cell = cells[j, i];
                if (cell.CellConfig.isAvalable == false)
                {
                    if (cell.CellConfig.isPassable)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    cell.IsGenerator = true;
                    break;
                }
            }
        }

        foreach (Cell cell in cells)
        {
            cell.FillNeighbours();
        }

        // FillCandies runs before BlockInput and Lock. These two are released only by StartGame,
        // so nothing can fall or be swapped until the player has seen the mission popup.
        FillCandies();
        BlockInput();

        if (The.Level.WinCondition == WinCondition.None)
        {
            Debug.LogError("No win condition");
        }

        Lock();

        // Dev games start at once. Campaign games wait and then start from the popup's close
        // callback.
        if (dev)
        {
            StartGame();
        }
        else
        {
            UIUtils.SetTimeout(delegate
            {
                GuiBase.ShowMissionStartPopup(The.Level.GetShortTargetText(),
                                              delegate { StartGame(); }
                    )
                    ;
            }, 1000);
        }
	}

    /// <summary>
    /// Releases the single Lock and BlockInput taken in Start, and zeroes passedTime so the time
    /// limit counts from this moment.
    /// </summary>
    void StartGame()
    {
        Unlock();
        gameStarted = true;
        passedTime = 0;
        UnblockInput();
        GameGui.instance.Sync();
        SoundUtils.PlaySound(SoundFxManager.instance.StartGame);
    }

    /// <summary>
    /// Called by name through Invoke and CancelInvoke, so renaming it also means changing those
    /// strings.
    /// </summary>
    void ResetScoreMult()
    {
        ScoreMult = 1;
    }

    /// <summary>
    /// Only cells for which CanFill is true get a starting candy, taken from each cell's config.
    /// </summary>
    void FillCandies()
    {
        foreach (Cell cell in cells)
        {
            if (cell.CanFill())
            {
                ColorKind? color = null;
                // Random is passed as null, which leaves the colour to FillCandy.
                if (cell.CellConfig.startColor != ColorKind.Random)
                {
                    color = cell.CellConfig.startColor;
                }

                cell.FillCandy(null, cell.CellConfig.startItem, color, true, cell.CellConfig);
            }
        }

        // Clears hintShowed so the first settled frame after the start looks for a hint.
        ResetHintTimer();
    }

    /// <summary>
    /// Entry point shared by a hint search that finds no moves, the shuffle booster and the F10
    /// cheat. The rearranging itself runs in ReshuffleCoroutine.
    /// </summary>
    void Reshuffle()
    {
        GuiBase.SpawnBigText(Localization.Get("ShuffleAction"));
        SoundUtils.PlaySound(SoundFxManager.instance.Shuffle);

        StartCoroutine(ReshuffleCoroutine());
    }

    /// <summary>
    /// Holds the timer and the board lock while it works, then tries up to 300 random arrangements
    /// until one has at least one legal swap. If none of them does, the level is lost with
    /// NoPossibleMoves.
    /// </summary>
    IEnumerator ReshuffleCoroutine()
    {
        LockTimer();
        Lock();
        yield return new WaitForSeconds(1);
        
        bool success = false;
        // Each attempt starts from the layout left by the previous attempt and shuffles it again.
        // success is only ever set to true, and the loop exits as soon as that happens.
        for (int attempt = 0; attempt < 300; attempt++)
        {
            Debug.Log("Shuffle " + attempt);
            List<CandyObject> candies = new List<CandyObject>();
            List<Cell> shuffledCells = new List<Cell>();
            Cell[,] cells = this.cells;
            int rows = cells.GetLength(0);
            int columns = cells.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    Cell cell = cells[i, j];
                    if (cell.CanShuffle())
                    {
                        CandyObject candy = cell.candy;
                        shuffledCells.Add(cell);
                        candy.ClearCell();
                        candies.Add(candy);
                    }
                }
            }

            // candies has exactly one entry per cell in shuffledCells, so the k < candies.Count
            // guard below always passes in the shown code.
            candies.Shuffle();

            int k = 0;

            foreach (Cell cell in shuffledCells)
            {
                if (k < candies.Count)
                {
                    CandyObject candy = candies[k];
                    // A candy that asks to be replaced is removed without effects, and a fresh
                    // normal candy is put in its cell.
                    if (candy.ReplaceOnShuffle())
                    {
                        candy.KillSilent();
                        cell.AddNormalCandy();
                    }
                    else
                    {
                        // SetCellRaw only records the placement; the visible move happens in the
                        // SetCell pass once an attempt succeeds.
                        candy.SetCellRaw(cell);
                    }
                    k++;
                }
            }

            if (k < candies.Count)
            {
                Debug.LogError("i < candies");
            }

            // Marks every movable candy and its neighbours Ready, then tests each neighbour pair
            // with the same CanSwap rule that hints use.
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    Cell cell = cells[i, j];
                    CandyObject candy = cell.candy;
                    if (candy != null && candy.CanMove())
                    {
                        candy.Ready = true;
                        foreach (XY n in Neighbours)
                        {
                            CandyObject c = cell.GetNeighbour(n.x, n.y);
                            if (c != null)
                            {
                                c.Ready = true;
                                if (CanSwap(candy, c))
                                {
                                    success = true;
                                }
                            }
                        }
                    }
                }
            }

            // Only the successful layout is animated, by calling SetCell on every occupied cell.
            if (success)
            {
                foreach (Cell cell in cells)
                {
                    if (cell.candy != null)
                    {
                        cell.candy.SetCell(cell);
                    }
                }

                break;
            }
        }

        // On this path the Lock and LockTimer taken at the start are not released before Lose.
        if (!success)
        {
            Lose(LostCondition.NoPossibleMoves);
            yield break;
        }

        bool ready;
        // Waits one frame at a time until every candy on the board reports Ready again, so input
        // does not return mid-animation.
        do
        {
            ready = true;
            Cell[,] cells = this.cells;
            int rows = cells.GetLength(0);
            int columns = cells.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    Cell cell = cells[i, j];
                    ready = ready && (cell.candy == null || cell.candy.Ready);
                }
            }

            if (ready == false)
            {
                yield return null;
            }
        } while (ready == false);

        // Releases in reverse order of the locks taken at the start, and clears hintShowed so a
        // hint is searched for on the new layout.
        yield return new WaitForSeconds(1f);
        Unlock();
        ResetHintTimer();
        UnlockTimer();
    }

    /// <summary>
    /// Count of holders that pause the level clock. Update adds time only while it is zero.
    /// </summary>
    int timerLock;

    void LockTimer()
    {
        timerLock++;
    }

    void UnlockTimer()
    {
        timerLock--;
    }

    bool IsTimerLocked()
    {
        return timerLock > 0;
    }

    /// <summary>
    /// x is the column and y the row. Anything outside the grid returns null, which lets callers
    /// such as OnNeighbourKilled and GetDownCell probe edges without bounds checks.
    /// </summary>
    public Cell GetCell(int x, int y)
    {
        if (x < 0 || x >= The.Level.numberOfColumns || y < 0 || y >= The.Level.numberOfRows)
        {
            return null;
        }
        return cells[y, x];
    }

    #region Swap and animation

    /// <summary>
    /// Returns true when the candies moved. A legal swap counts as a move and plays the activation;
    /// in dev mode an illegal swap still exchanges the two candies, with no move counted and no
    /// activation.
    /// </summary>
    public bool Swap(CandyObject a, CandyObject b)
    {
        if (CanSwap(a, b) && The.gameLogic.CanMove())
        {
            MakeMove();

            // Two locks, one for each SetCell callback below. Each CheckActivate call releases
            // one, so the board stays locked until both candies have arrived.
            Lock();
            Lock();

            Cell aCell = a.Cell;
            Cell bCell = b.Cell;
            a.SetReadyFalse();
            b.SetReadyFalse();

            a.ClearCell();
            b.ClearCell();

            // Both callbacks call CheckActivate with the same argument order, so a is always the
            // one asked first to activate against b.
            a.SetCell(bCell, delegate { CheckActivate(a, b); });
            b.SetCell(aCell, delegate { CheckActivate(a, b); });

            return true;
        }

        // Dev path: candies are exchanged with no move counted, no lock and no activation
        // callback.
        if (The.gameLogic.dev)
        {
            Cell aCell = a.Cell;
            Cell bCell = b.Cell;

            a.ClearCell();
            b.ClearCell();

            a.SetCell(bCell);
            b.SetCell(aCell);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Called once per arriving candy, and each call gives back one of the two locks taken in Swap.
    /// </summary>
    void CheckActivate(CandyObject a, CandyObject b)
    {
        Unlock();

        // The activation and burn run only when both candies pass IsUnlockedAndReadyOnProgress at
        // this call.
        if (a.IsUnlockedAndReadyOnProgress() && b.IsUnlockedAndReadyOnProgress())
        {
            if (!a.ActvateOnSwap(b))
            {
                if (b != null && a != null)
                {
                    b.ActvateOnSwap(a);
                }
            }

            a.CheckBurn(true);
            b.CheckBurn(true);
        }
    }

    #endregion

    /// <summary>
    /// Starts a player move: cancels any pending multiplier reset from the previous cascade, counts
    /// the move and clears the hint.
    /// </summary>
    void MakeMove()
    {
        // Without this cancel, a reset scheduled by the last AfterMove could drop ScoreMult back
        // to 1 in the middle of this move's cascade.
        CancelInvoke("ResetScoreMult");
        // Arms Update to run AfterMove once, the first time the board is ready and input is free.
        afterMoveCalled = false;

        CancelHint();
        moves = moves + 1;
        ResetHintTimer();
        GameGui.instance.Sync();
    }

    /// <summary>
    /// Starts true so Update does not run AfterMove before the first player move.
    /// </summary>
    private bool afterMoveCalled = true;

    #region New shuffle

    /// <summary>
    /// The candy pair currently shown as a hint: empty, or the two entries picked by ShowHint.
    /// </summary>
    List<CandyObject> hint = new List<CandyObject>();

    /// <summary>
    /// Stops the animation on every candy on the board, not just the hinted pair, so no hint
    /// animation is left running.
    /// </summary>
    public void CancelHint()
    {
        foreach (CandyObject candyObject in hint)
        {
            candyObject.StopAnimating();
        }
        hint = new List<CandyObject>();

        Cell[,] cells = this.cells;
        int rows = cells.GetLength(0);
        int columns = cells.GetLength(1);
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                Cell cell = cells[i, j];
                if (cell.candy != null)
                {
                    cell.candy.StopAnimating();
                }
            }
        }
    }

    /// <summary>
    /// Set once a hint search has run; ResetHintTimer clears it so CheckHint will search again.
    /// </summary>
    bool hintShowed = false;

    public void ResetHintTimer()
    {
        hintShowed = false;
    }
    #endregion

    /// <summary>
    /// Counters rather than flags: each BlockInput or LockFall adds one, and input or falling stays
    /// blocked until every holder has released.
    /// </summary>
    int inputIsBlocked = 0;
    int lockedFall = 0;

    /// <summary>
    /// The AI cheat ignores game state. Otherwise moves are allowed only between StartGame and a
    /// win or loss, because &amp;&amp; binds tighter than ||.
    /// </summary>
    bool CanMove()
    {
        return CheatsAi || gameStarted && !gameEnded;
    }

    /// <summary>
    /// The test is symmetric: both candies must be able to move, and either one may accept the
    /// other.
    /// </summary>
    bool CanSwap(CandyObject a, CandyObject b)
    {
        return a.CanMove() && b.CanMove() && (a.CanSwap(b) || b.CanSwap(a));
    }

    /// <summary>
    /// Exchanges the two candies' cell references and cell entries directly, with no clearing,
    /// animation or locking.
    /// </summary>
    public void SpawnCandyTemp(CandyObject a, CandyObject b)
    {
        Cell aCell = a.Cell;
        a.Cell = b.Cell;
        b.Cell = aCell;

        a.Cell.candy = a;
        b.Cell.candy = b;
    }

    /// <summary>
    /// One-shot flag set by BoosterKillerCandy and consumed by the next CustomTouch.
    /// </summary>
    bool killerActivated = false;

    #region Update

    /// <summary>
    /// When on, ProcessAI plays each hint automatically, CanMove always returns true, and the win
    /// and lose checks return early.
    /// </summary>
    bool CheatsAi = false;

    bool gameStarted;

    /// <summary>
    /// The GUI sync for the obstacle counts and the hacking check run even before the game has
    /// started. Everything after the gameStarted test needs a running game.
    /// </summary>
    void Update()
    {
        // Compared with the values from the previous frame, so the GUI syncs once per frame
        // however many times the counts changed.
        if (TotalNoOfJellies != totalNoOfJelliesPrev)
        {
            totalNoOfJelliesPrev = TotalNoOfJellies;
            GameGui.instance.Sync();
        }

        if (TotalNoOfChocolate != totalNoOfChocolatePrev)
        {
            totalNoOfChocolatePrev = TotalNoOfChocolate;
            GameGui.instance.Sync();
        }

        PintHelper.CheckHacking();

        if (!gameStarted)
        {
            return;
        }

        // The clock pauses while any popup is open or timerLock is held. timerScale is 0.5 after
        // BoosterTimeFreeze, so 1 real second then adds 0.5.
        if (!gameEnded && !IsTimerLocked() && !IngamePopup.PopupsShown())
        {
            passedTime = passedTime + Time.deltaTime*timerScale;
        }

        Cheats();

        // Fall keeps running while input is blocked, so cascades finish on their own after a swap.
        if (!IsFallLocked())
        {
            Fall();
        }

        // IsInputLocked already includes a not-ready board. This block therefore runs only when
        // nothing blocks input and every candy is settled.
        if (!IsInputLocked() && IsReady())
        {
            if (!afterMoveCalled)
            {
                afterMoveCalled = true;
                AfterMove();
            }

            // Checked again because AfterMove can start burns or chocolate growth that unsettle
            // the board.
            if (IsReady())
            {
                // Hint
                CheckHint();
                CheckWin();
                CheckLoseTimeLimit();
            }
        }
    }

    /// <summary>
    /// Runs once per player move after the cascade settles. Burns come first so their results count
    /// before the win and lose checks.
    /// </summary>
    void AfterMove()
    {
        CheckBurn();

        Chocolate.CheckChocolate();

        CheckWin();
        CheckLose();

        // The multiplier is reset one second after the move settles, unless MakeMove cancels that
        // reset first.
        ScheduleResetScoreMove();
        CheckHint();
    }

    void ScheduleResetScoreMove()
    {
        CancelInvoke("ResetScoreMult");
        Invoke("ResetScoreMult", 1);
    }

    /// <summary>
    /// Runs ShowHint at most once until ResetHintTimer clears the flag again.
    /// </summary>
    void CheckHint()
    {
        if (!hintShowed)
        {
            hintShowed = true;
            ShowHint();
        }
    }

    /// <summary>
    /// Lists every adjacent pair that could be swapped and shows one at random. With no pair, the
    /// board is reshuffled instead.
    /// </summary>
    void ShowHint()
    {
        CancelHint();

        CheckBurn();

        // A burn started just above can unsettle the board. The flag is cleared so the search is
        // retried on a later ready frame.
        if (!IsReady())
        {
            ResetHintTimer();
            return;
        }

        // Each legal pair is found once from each of its two candies, so it appears twice. That
        // doubles every pair equally and leaves the random pick uniform.
        List<List<CandyObject>> possibleComs = new List<List<CandyObject>>();

        Cell[,] cells = this.cells;
        int rows = cells.GetLength(0);
        int columns = cells.GetLength(1);
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                Cell cell = cells[i, j];

                CandyObject candy = cell.candy;
                if (candy != null && candy.CanMove())
                {
                    foreach (XY n in Neighbours)
                    {
                        CandyObject c = cell.GetNeighbour(n.x, n.y);
                        if (c != null)
                        {
                            if (CanSwap(candy, c))
                            {
                                List<CandyObject> com = new List<CandyObject>();
                                com.Add(candy);
                                com.Add(c);
                                possibleComs.Add(com);
                            }
                        }
                    }
                }
            }
        }

        // Example: 6 entries gives Random.Range(0, 6), an index from 0 to 5.
        if (possibleComs.Count > 0)
        {
            hint = possibleComs[Random.Range(0, possibleComs.Count)];

            UpdateHint();

            ProcessAI();
        }
        else
        {
            Reshuffle();
        }
    }

    /// <summary>
    /// With the AI cheat on, the hinted pair is swapped straight away, so each settled board plays
    /// the next move by itself.
    /// </summary>
    void ProcessAI()
    {
        if (CheatsAi && hint.Count >= 2)
        {
            Swap(hint[0], hint[1]);
        }
    }

    /// <summary>
    /// Restarts the animation on both hinted candies so they animate from the start.
    /// </summary>
    void UpdateHint()
    {
        foreach (CandyObject candyObject in hint)
        {
            candyObject.StopAnimating();
            candyObject.AnimateIn();
        }
    }

    /// <summary>
    /// Keyboard shortcuts that work only when GlobalSetup.Cheats is on.
    /// </summary>
    void Cheats()
    {
        if (!GlobalSetup.Cheats)
        {
            return;
        }

        if (Utils.GetKeyDown(KeyCode.KeypadPlus))
        {
            // Time scale grows or shrinks by 1.5 per press, kept between about 0.01 and 100.
            // Example: 1 becomes 1.5, then 2.25.
            Utils.SetTimeScale(Mathf.Clamp(Time.timeScale*1.5f, 0.011f, 99f));
        }
        else
            if (Utils.GetKeyDown(KeyCode.KeypadMinus))
            {
                Utils.SetTimeScale(Mathf.Clamp(Time.timeScale/1.5f, 0.01f, 100));
            }

        // Each shift sets a speed only for as long as it is held, and releasing either shift
        // brings the speed back to 1. None of this applies while the time scale is near zero.
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            if (Math.Abs(Time.timeScale) > 0.0001f)
            {
                Utils.SetTimeScale(0.1f);
            }
        }
        if (Input.GetKeyDown(KeyCode.RightShift)) // 10
        {
            if (Math.Abs(Time.timeScale) > 0.0001f)
            {
                Utils.SetTimeScale(10f);
            }
        }
        if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
        {
            if (Math.Abs(Time.timeScale) > 0.0001f)
            {

                Utils.SetTimeScale(1f);
            }
        }

        // Dumps the lock counters and every locked candy, to find what keeps IsReady or input
        // blocked.
        if (Input.GetKeyDown(KeyCode.F2))
        {
            Debug.Log("Locked count = " + locked);
            Debug.Log("Locked fall = " + lockedFall);
            Debug.Log("inputIsBlocked = " + inputIsBlocked);
            Cell[,] cells = this.cells;
            int rows = cells.GetLength(0);
            int columns = cells.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    Cell cell = cells[i, j];
                    CandyObject candy = cell.candy;
                    if (candy != null)
                    {
                        if (candy.IsLocked())
                        {
                            Debug.Log("Locked " + candy);
                        }
                        if (candy.IsLockedSoft())
                        {
                            Debug.Log("Locked soft " + candy);
                        }
                    }
                }
            }
        }

        if (Utils.GetKeyDown(KeyCode.F10))
        {
            Reshuffle();
        }
        if (Utils.GetKeyDown(KeyCode.F11))
        {
            Win();
        }
        // Sets the used moves and time to their limits, so the next lose check finds the level
        // ended.
        if (Utils.GetKeyDown(KeyCode.F11, false, false, true))
        {
            moves = MoveLimit;
            passedTime = TimeLimit.GetValue();
            GameGui.instance.Sync();
        }
        // Also raises MoveLimit to one million so the AI is not stopped by the move limit.
        if (Utils.GetKeyDown(KeyCode.F12))
        {
            CheatsAi = !CheatsAi;
            MoveLimit = 1000000;
            ProcessAI();
        }

        if (Utils.GetKeyDown(KeyCode.F8))
        {
            Debug.Log("ADd");
            The.IntegrationService.Add(WealthType.RUBIES, 1000, TransactionType.Cheats);
        }
    }
    #endregion

    bool checkLoseStarted = false;
    
    #region Win


    /// <summary>
    /// Starts Win when IsWin holds. The returned value is false in every case, and both callers
    /// ignore it.
    /// </summary>
    bool CheckWin()
    {
        // A detected value tamper (PintHelper.WasHacked) blocks winning, as do the AI cheat and a
        // game that has not started or has already ended.
        if (!gameStarted || gameEnded || CheatsAi || PintHelper.WasHacked)
        {
            return false;
        }

        bool win = false;

        win = IsWin();

        if (win)
        {
            Win();
        }

        return false;
    }

    /// <summary>
    /// Tests the level's goal without ending the game. CheckLoseCoroutine also calls it so that a
    /// last-move win is not turned into a loss.
    /// </summary>
    bool IsWin()
    {
        bool win = false;
        switch (The.Level.WinCondition)
        {
            case WinCondition.None:
                break;
            case WinCondition.Scores:
                if (WinByScores())
                {
                    win = true;
                }
                break;
            case WinCondition.DestroyTargetItems:
            case WinCondition.CollectTargetItems:
            case WinCondition.ShowTargetItems:
                if (WinByEmptyTargetItems())
                {
                    win = true;
                }
                break;
            case WinCondition.DestroyAllJelly:
                if (WinByDestroyAllJelly())
                {
                    win = true;
                }
                break;
            case WinCondition.DestroyAllChocolate:
                if (WinByDestroyAllChocolate())
                {
                    win = true;
                }
                break;
            // A WinCondition not handled above throws here.
            default:
                throw new ArgumentOutOfRangeException();
        }
        return win;
    }

    /// <summary>
    /// True when every target count is zero or less. An empty TargetCandies list counts as met.
    /// </summary>
    bool WinByEmptyTargetItems()
    {
        foreach (ItemCount candy in TargetCandies)
        {
            if (candy.Count > 0)
            {
                return false;
            }
        }
        return true;
    }

    bool WinByDestroyAllChocolate()
    {
        return TotalNoOfChocolate <= 0;
    }

    bool WinByDestroyAllJelly()
    {
        return TotalNoOfJellies <= 0;
    }

    /// <summary>
    /// On a timed score level the target only counts once time is up. Example: 5000 points with 10
    /// seconds left is not yet a win.
    /// </summary>
    bool WinByScores()
    {
        return (!The.Level.IsTimeLimit || IsGameEndedByTimeLimit()) && (score >= The.Level.TargetScore);
    }

    FinishState finishState;

    /// <summary>
    /// Runs at most once, because gameEnded is set before the coroutine starts and later calls
    /// return early.
    /// </summary>
    void Win()
    {
        if (gameEnded)
        {
            return;
        }

        gameEnded = true;
        finishState = FinishState.Win;

        StartCoroutine(WinCoroutine());
    }

    /// <summary>
    /// Finishes pending explosions, spends each unused move on a line candy, waits for those to
    /// explode, then saves progress and shows the win popup.
    /// </summary>
    IEnumerator WinCoroutine()
    {
        BlockInput();
        // From here on GetRandomColor draws from at least 5 colours.
        The.Level.numberOfColours = Mathf.Max(5, The.Level.numberOfColours);

        // Nested coroutine; the bonus loop starts only after every explodable candy has gone off.
        yield return StartCoroutine(WaitForCrash());

        float delay = 0.2f;
        bool[] rows = new bool[The.Level.numberOfRows];
        bool[] cols = new bool[The.Level.numberOfColumns];

        // MakeMove raises moves each turn, so the loop runs once per remaining move and stops
        // early when no normal candy is left.
        while (moves < MoveLimit)
        {
            var possibleCandies = new List<NormalCandy>();

            Cell[,] cells = The.gameLogic.cells;
            int rowCount = cells.GetLength(0);
            int columns = cells.GetLength(1);
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    Cell cell = cells[i, j];
                    NormalCandy n = cell.candy as NormalCandy;
                    if (n != null)
                    {
                        possibleCandies.Add(n);
                    }
                }
            }

            if (possibleCandies.Count > 0)
            {
                // Each bonus turn replaces a random normal candy with a line candy of the same
                // colour and a random orientation.
                MakeMove();
                NormalCandy victim = possibleCandies[Random.Range(0, possibleCandies.Count)];
                ColorKind color = victim.GetColor();
                Cell victimCell = victim.Cell;
                victim.Kill();

                LineCandyOrientation orientation = Random.value < 0.5f ? LineCandyOrientation.Horizontal : LineCandyOrientation.Vertical;

                bool effect;
                if (orientation == LineCandyOrientation.Horizontal)
                {
                    // effect is true only the first time a row (or column) is picked in this
                    // sequence.
                    effect = !rows[victimCell.row];
                    rows[victimCell.row] = true;
                }
                else
                {
                    effect = !cols[victimCell.column];
                    cols[victimCell.column] = true;
                }
                victimCell.AddLineCandy(color == ColorKind.Random ? null : (ColorKind?)color, orientation, effect: effect);

                yield return new WaitForSeconds(delay);
                // The gap shrinks by 5% each turn: 0.2, 0.19, 0.1805 seconds and so on.
                delay *= 0.95f;
            }
            else
            {
                break;
            }
        }

        // Wait for last line candy
        yield return StartCoroutine(WaitForCrash());
        yield return new WaitForSeconds(2f);
        bool justCompleted = false;
        // justCompleted is worked out before SetLevelCompleted, so it is true only the first time
        // this level is finished.
        if (Session.Progress != null)
        {
            if (!Session.Progress.IsLevelCompleted(The.Level))
            {
                justCompleted = true;
            }

            Session.Progress.SetLevelCompleted(The.Level.Campaign, The.Level.Index,
                                           score);
        }

        SoundUtils.PlaySound(SoundFxManager.instance.Win);

        GuiBase.ShowWinPopup();
        Progress.GetReward(The.Level, justCompleted: justCompleted);
    }

    /// <summary>
    /// Each round explodes the first explodable candy in row order and waits until the board is
    /// ready. It ends after a round that finds none, or after 1000 rounds.
    /// </summary>
    IEnumerator WaitForCrash()
    {
        for (int i = 0; i < 1000; i++)
        {
            bool any = false;

            Cell[,] cells = The.gameLogic.cells;
            int rows = cells.GetLength(0);
            int columns = cells.GetLength(1);
            // The !any test ends the row loop once the inner loop has found and burned one candy,
            // so only one explosion starts per round.
            for (int j = 0; j < rows && !any; j++)
            {
                for (int k = 0; k < columns; k++)
                {
                    Cell cell = cells[j, k];
                    CandyObject candy = cell.candy;
                    if (candy != null && candy.CanExplode())
                    {
                        candy.BurnCoroutine();
                        any = true;
                        break;
                    }
                }
            }

            while (!IsReady())
            {
                yield return null;
            }

            if (!any)
            {
                break;
            }
        }
    }
    #endregion

    #region Lose

    /// <summary>
    /// Starts the delayed lose check when moves or time are used up. The coroutine itself guards
    /// against running twice.
    /// </summary>
    void CheckLose()
    {
        if (!gameStarted || gameEnded || CheatsAi)
        {
            return;
        }

        if (IsGameEnded())
        {
            StartCoroutine(CheckLoseCoroutine());
        }
    }

    /// <summary>
    /// Replaced with a fresh Timer(1) on each ResetLoseTimer, which pushes back the point at which
    /// the lose check may act.
    /// </summary>
    Timer checkLoseTimer = new Timer();

    /// <summary>
    /// Polls once a second. It acts only after checkLoseTimer has ended, and a win found at that
    /// point cancels the loss.
    /// </summary>
    IEnumerator CheckLoseCoroutine()
    {
        Debug.Log("Check lose coroutine");
        // Only one copy runs at a time: a second start returns at once while the flag is set.
        if (checkLoseStarted)
        {
            yield break;
        }
        checkLoseStarted = true;

        while (true)
        {
            if (checkLoseTimer.IsEnded())
            {
                if (IsWin())
                {
                    yield break;
                }

                // The move limit is checked before the time limit, so a level that runs out of
                // both offers extra moves.
                if (IsGameEndedByMoveLimit())
                {
                    MayLose(SpellKind.AddMoves, delegate
                    { Lose(LostCondition.MovesOut); }
                        );
                    break;
                }
                if (IsGameEndedByTimeLimit())
                {
                    MayLose(SpellKind.AddTime, delegate
                    { Lose(LostCondition.TimeOut); }
                        );
                    break;
                }
            }
            yield return new WaitForSeconds(1f);
        }

        checkLoseStarted = false;
    }

    /// <summary>
    /// Offers a booster instead of losing at once, holding one board Lock while the popup is open.
    /// Either close callback releases it. onCancel ends the level if the booster is not used or
    /// does not lift the limit.
    /// </summary>
    void MayLose(SpellKind spell, System.Action onCancel)
    {
        Debug.Log("MayLose");

        Lock();
        // After the buy popup closes, the spell is cast if the player can cast it now, probably
        // just bought. Otherwise the level is lost.
        var onBuyPopupClosed = new System.Action(delegate
        {
            Unlock();

            if (Session.GetPlayer().CanCastNow(spell))
            {
                Session.GetPlayer().CastBooster(spell);
            }
            else
            {
                onCancel();
            }
        }
            )
            ;

        // After the spell popup, the level is lost only if a limit is still reached, so a cast
        // that added moves or time lets play go on.
        var onSpellPopupClosed = new System.Action(delegate
        {
            Unlock();

            if (IsGameEnded())
            {
                onCancel();
            }
        }
            )
            ;

        if (Session.GetPlayer().CanCastNow(spell))
        {
            GuiBase.ShowSpellPopup(spell, onSpellPopupClosed);
        }
        else
        {
            GuiBase.ShowBuySpellPopup(spell, false, onBuyPopupClosed);
        }
    }


    /// <summary>
    /// True when either limit is reached. A limit counts only if the level enables it.
    /// </summary>
    bool IsGameEnded()
    {
        return IsGameEndedByMoveLimit() || IsGameEndedByTimeLimit();
    }

    /// <summary>
    /// Called every ready frame from Update, because time can run out while no move is being made.
    /// </summary>
    void CheckLoseTimeLimit()
    {
        if (!gameStarted || gameEnded || CheatsAi)
        {
            return;
        }

        if (IsGameEndedByTimeLimit())
        {
            StartCoroutine(CheckLoseCoroutine());
        }
    }

    bool IsGameEndedByMoveLimit()
    {
        return The.Level.IsMoveLimit && moves >= MoveLimit;
    }

    bool IsGameEndedByTimeLimit()
    {
        return The.Level.IsTimeLimit && passedTime >= TimeLimit;
    }

    public void Lose(LostCondition lostCondition)
    {
        // Lose runs once, like Win: a later quit or lost check does not end the level again.
        if (gameEnded)
        {
            return;
        }

        Debug.Log("LOSE!");
        gameEnded = true;
        finishState = FinishState.Lose;

        Debug.LogWarning("Lose: " + lostCondition);
        SoundUtils.PlaySound(SoundFxManager.instance.GameFailed);

        GuiBase.ShowLosePopup(lostCondition);
    }
    #endregion

    #region Util

    bool gameEnded;

    /// <summary>
    /// True only when every candy on the board is Ready, cannot fall and is not locked. Empty cells
    /// do not block. Input, hints, win checks and both coroutines wait on this.
    /// </summary>
    public bool IsReady()
    {
        Cell[,] cells = this.cells;
        int rows = cells.GetLength(0);
        int columns = cells.GetLength(1);
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                Cell cell = cells[i, j];
                CandyObject candy = cell.candy;

                if (candy != null)
                {
                    if (!candy.Ready || candy.CanFallDown() || candy.IsLocked())
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Narrower test for one column: it needs the global lock to be free and only checks Ready, not
    /// falling or locked candies.
    /// </summary>
    public bool IsReadyColumn(int column)
    {
        if (column < 0 || column >= The.Level.numberOfColumns)
        {
            return false;
        }
        if (!IsUnlocked())
        {
            return false;
        }

        for (int i = 0; i < The.Level.numberOfRows; i++)
        {
            if (cells[i, column].candy != null && !cells[i, column].candy.Ready)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Asks every candy to check itself for a burn. This is the false variant; CheckActivate uses
    /// true after a swap.
    /// </summary>
    void CheckBurn()
    {
        Cell[,] cells = this.cells;
        int rows = cells.GetLength(0);
        int columns = cells.GetLength(1);
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                Cell cell = cells[i, j];
                if (cell.candy != null)
                {
                    cell.candy.CheckBurn(false);
                }
            }
        }
    }

    /// <summary>
    /// One step of gravity per frame: spawn at generators, then straight falls, then diagonal
    /// slides.
    /// </summary>
    void Fall()
    {
        // Generator
        for (int i = 0; i < The.Level.numberOfColumns; i++)
        {
            for (int j = 0; j < The.Level.numberOfRows; j++)
            {
                Cell cell = cells[j, i];
                if (cell.IsGenerator)
                {
                    if (cell.candy == null && cell.CanMove())
                    {
                        AddNewCandy(cell);
                        SoundFxManager.instance.PlaySpawn();
                    }
                    // Stops at the first generator cell from the top of the column. A column with
                    // no generator is scanned to the bottom and gets no spawn.
                    break;
                }
            }
        }

        // Used only by the diagonal pass, and built again each frame.
        bool[] blockedColumns = new bool[The.Level.numberOfColumns];

        // Down
        for (int j = The.Level.numberOfRows - 2; j >= 0; j--)
        {
            // Rows go from the second-lowest up to the top, so lower candies move first and free
            // space for the ones above. The bottom row has nowhere to fall.
            for (int i = 0; i < The.Level.numberOfColumns; i++)
            {
                Cell cell = cells[j, i];

                if (cell.candy != null)
                {
                    if (cell.candy.CanFallDown())
                    {
                        if (cell.candy.IsUnlockedAndReadyOnProgress())
                        {
                            cell.candy.CheckFallDown();
                        }
                    }
                }
            }
        }
        // Diagonal
        for (int j = The.Level.numberOfRows - 2; j >= 0; j--)
        {
            for (int i = 0; i < The.Level.numberOfColumns; i++)
            {
                // After a column is blocked in this frame, the rows above it in that column skip
                // diagonal moves.
                if (blockedColumns[i])
                {
                    continue;
                }

                Cell cell = cells[j, i];
                if (cell.candy != null)
                {
                    // Only candies that cannot fall straight try a diagonal. A locked candy, or
                    // one that did slide, blocks its column for the rest of this pass.
                    if (cell.candy.CanFallDiagonal() && !cell.candy.CanFallDown())
                    {
                        if (!cell.candy.IsUnlockedAndReadyOnProgress())
                        {
                            blockedColumns[i] = true;
                        }
                        else if (cell.candy.CheckFallDiagonal())
                        {
                            blockedColumns[i] = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts every candy spawned at a generator, across all columns, for the rest of the level.
    /// </summary>
    int generated;

    /// <summary>
    /// Each generator entry with items left fires when the spawn count is a multiple of its
    /// Interval. The first matching entry wins. Example: Interval 5 fires on spawns 5, 10, 15 until
    /// its Count reaches zero.
    /// </summary>
    void AddNewCandy(Cell cell)
    {
        ++generated;
        foreach (ItemGeneratorConfig itemGeneratorConfig in The.Level.ItemGenerator)
        {
            if (itemGeneratorConfig.Count > 0)
            {
                if (generated%itemGeneratorConfig.Interval == 0)
                {
                    cell.FillCandy(-1, itemGeneratorConfig.ItemKind,
                                   itemGeneratorConfig.ColorKind, true, null);
                    itemGeneratorConfig.Count--;
                    return;
                }
            }
        }
        // A normal candy starts at the position of row -1, above the board, so it falls into the
        // cell rather than appearing in it.
        cell.AddNormalCandy(newPosition: Cell.GetTargetPosition(cell.column, -1));
    }

    /// <summary>
    /// Creates the prefab as a child of Board at the given local position, with unit scale.
    /// </summary>
    public GameObject AddChild(GameObject prefab, Vector3 localPosition)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = Board;
        go.transform.localPosition = localPosition;
        go.transform.localScale = Vector3.one;
        return go;
    }

    #endregion

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so numberOfColours 5 gives colours
    /// 1 to 5.
    /// </summary>
    public ColorKind GetRandomColor()
    {
        return (ColorKind)Random.Range(1, The.Level.numberOfColours + 1);
    }

    /// <summary>
    /// Harvest items only take colour values 1 or 2.
    /// </summary>
    public ColorKind GetRandomHarvestColor()
    {
        return (ColorKind)Random.Range(1, 3);
    }

    /// <summary>
    /// Tells each of the four orthogonal neighbours of a removed candy; cells off the grid are
    /// skipped.
    /// </summary>
    public void OnNeighbourKilled(int column, int row)
    {
        foreach (var xy in Neighbours)
        {
            Cell cell = GetCell(column + xy.x, row + xy.y);
            if (cell != null)
            {
                cell.OnNeighbourKilled();
            }
        }
    }

    /// <summary>
    /// Score multiplier for cascades. It rises by one for each frame that scores, is capped at 7,
    /// and goes back to 1 through ResetScoreMult.
    /// </summary>
    internal int ScoreMult;

    /// <summary>
    /// Adds points without the multiplier, syncs the GUI and shows the number in the candy's colour
    /// at the context object's position.
    /// </summary>
    public void AddScoreNoMult(int scores, GameObject context, ColorKind colorKind)
    {
        score += scores;
        GameGui.instance.Sync();

        GuiBase.SpawnColoredText(context.transform.position, scores, colorKind);
    }

    /// <summary>
    /// Frame of the last AddScore, used to give the same multiplier to every score within one
    /// frame.
    /// </summary>
    int lastScoreMultIncreaseFrame = 0;

    /// <summary>
    /// Every score in a frame gets the same multiplier, and the multiplier rises only between
    /// frames. Example: two scores of 10 in the first frame give 10 and 10, then the next frame's
    /// 10 becomes 20.
    /// </summary>
    public void AddScore(int scores, GameObject context, ColorKind colorKind)
    {
        // A second score in the same frame undoes the increment made by the first, so it reuses
        // that multiplier.
        if (lastScoreMultIncreaseFrame == Time.frameCount)
        {
            ScoreMult--;
        }
        else
        {
            // Only the first score of a frame is capped and plays the burn sound, pitched by
            // multiplier minus one.
            if (ScoreMult > 7)
            {
                ScoreMult = 7;
            }
            SoundFxManager.instance.PlayLineBurn(ScoreMult - 1);
        }
        AddScoreNoMult(scores * ScoreMult, context, colorKind);
        lastScoreMultIncreaseFrame = Time.frameCount;

        ScoreMult++;
    }

    /// <summary>
    /// A destroyed hint candy cancels the hint and clears hintShowed so a new one is searched for.
    /// </summary>
    public void OnDestroyCandy(CandyObject candy)
    {
        if (hint.Contains(candy))
        {
            CancelHint();
            ResetHintTimer();
        }

        // Every TargetCandies entry that fits is updated; the loop does not stop at the first
        // match.
        if (The.Level.WinCondition == WinCondition.DestroyTargetItems || The.Level.WinCondition == WinCondition.ShowTargetItems)
        {
            ItemKind kind = candy.GetKind();
            ColorKind color = candy.GetColor();
            foreach (ItemCount itemCount in TargetCandies)
            {
                if (itemCount.Fit(kind, color))
                {
                    if (The.Level.WinCondition == WinCondition.DestroyTargetItems)
                    {
                        itemCount.Count--;
                    }
                    else
                    {
                        // For ShowTargetItems, destroying a fitting candy adds to the count and
                        // OnCreateCandy takes away, so the targets have to be created on the
                        // board.
                        itemCount.Count++;
                    }
                    Debug.Log("Left " + itemCount);
                    UpdateGoal();
                }
            }
        }
    }

    /// <summary>
    /// Counts down ShowTargetItems targets as fitting candies appear.
    /// </summary>
    public void OnCreateCandy(ItemKind itemKind, ColorKind color)
    {
        if (The.Level.WinCondition == WinCondition.ShowTargetItems)
        {
            foreach (ItemCount itemCount in TargetCandies)
            {
                if (itemCount.Fit(itemKind, color))
                {
                    itemCount.Count--;
                    Debug.Log("Left " + itemCount);
                    UpdateGoal();
                }
            }
        }
    }

    void UpdateGoal()
    {
        GameGui.instance.Sync();
    }

    public Cell GetDownCell(int column, int row)
    {
        Cell cell = GetCell(column, row);
        if (cell == null)
        {
            return null;
        }
        return cell.Down;

    }

    /// <summary>
    /// Counts down collect targets. Each fitting entry also plays the harvest sound.
    /// </summary>
    public void OnHarvestCollected(CandyObject candy)
    {
        if (The.Level.WinCondition == WinCondition.CollectTargetItems)
        {
            ItemKind kind = candy.GetKind();
            ColorKind color = candy.GetColor();
            foreach (ItemCount itemCount in TargetCandies)
            {
                if (itemCount.Fit(kind, color))
                {
                    itemCount.Count--;
                    Debug.Log("Left " + itemCount);
                    UpdateGoal();
                    SoundUtils.PlaySound(SoundFxManager.instance.HarvestCollected);
                }
            }
        }
    }

    /// <summary>
    /// Halves how fast the level clock runs, from this point for the rest of the level.
    /// </summary>
    public void BoosterTimeFreeze()
    {
        timerScale = 0.5f;
    }

    public void BoosterShuffle()
    {
        Reshuffle();
    }

    /// <summary>
    /// Extends the limits themselves. Moves and passedTime are not touched, so IsGameEnded can turn
    /// false again.
    /// </summary>
    public void BoosterAddTime(int seconds)
    {
        TimeLimit += seconds;
        Debug.Log("Now time: " + TimeLimit);
        GameGui.instance.Sync();
    }

    public void BoosterAddMoves(int movesToAdd)
    {
        MoveLimit += movesToAdd;
        Debug.Log("Now moves: " + MoveLimit);
        GameGui.instance.Sync();
    }

    /// <summary>
    /// Takes a board Lock at once. The coroutine releases it once popups are closed.
    /// </summary>
    public void BoosterMegaCandy()
    {
        Lock();
        StartCoroutine(BoosterMegaCandyCoroutine());
    }

    /// <summary>
    /// Waits for popups to close plus half a second, then replaces one random normal candy with a
    /// mega candy. With no normal candy, it only logs an error.
    /// </summary>
    IEnumerator BoosterMegaCandyCoroutine()
    {
        while (IngamePopup.PopupsShown())
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        Unlock();

        var possibleCandies = new List<BaseColorCandy>();

        Cell[,] cells = The.gameLogic.cells;
        int rows = cells.GetLength(0);
        int columns = cells.GetLength(1);
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                Cell cell = cells[i, j];
                NormalCandy n = cell.candy as NormalCandy;
                if (n != null)
                {
                    possibleCandies.Add(n);
                }
            }
        }

        if (possibleCandies.Count > 0)
        {
            BaseColorCandy victim = possibleCandies[Random.Range(0, possibleCandies.Count)];
            Debug.Log(victim);
            Cell victimCell = victim.Cell;
            victim.Kill();

            victimCell.AddMegaCandy();
        }
        else
        {
            Debug.LogError("No space for Mega candy");
        }
    }

    /// <summary>
    /// Takes a board Lock at once. The coroutine releases it after every joker is placed.
    /// </summary>
    public void BoosterPackOfSanta(int count)
    {
        Lock();
        StartCoroutine(BoosterPackOfSantaCoroutine(count));
    }

    /// <summary>
    /// Places count jokers, 0.1 seconds apart, each on a random normal candy. Input stays blocked
    /// for the whole sequence.
    /// </summary>
    IEnumerator BoosterPackOfSantaCoroutine(int count)
    {
        while (IngamePopup.PopupsShown())
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        BlockInput();

        var newCandies = new List<CandyObject>();

        for (int jokerIndex = 0; jokerIndex < count; jokerIndex++)
        {

            var possibleCandies = new List<BaseColorCandy>();

            Cell[,] cells = The.gameLogic.cells;
            int rows = cells.GetLength(0);
            int columns = cells.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    Cell cell = cells[i, j];
                    NormalCandy n = cell.candy as NormalCandy;
                    if (n != null)
                    {
                        possibleCandies.Add(n);
                    }
                }
            }

            if (possibleCandies.Count > 0)
            {
                BaseColorCandy victim = possibleCandies[Random.Range(0, possibleCandies.Count)];
                Cell victimCell = victim.Cell;
                victim.KillSilent();

                victimCell.AddJokerCandy();
                // Each new joker stays locked until all of them are placed, so none of them reacts
                // while the others are still being added.
                victimCell.candy.Lock();
                newCandies.Add(victimCell.candy);
            }
            else
            {
                Debug.LogError("No space for Santa candy");
            }

            yield return new WaitForSeconds(0.1f);
        }

        // All jokers are unlocked together, the board lock is released, and then a burn check runs
        // over the new layout.
        foreach (CandyObject candy in newCandies)
        {
            candy.Unlock();
        }
        Unlock();

        CheckBurn();

        UnblockInput();
    }

    /// <summary>
    /// Arms the killer, so the next touch on a candy or cell content goes to CustomTouch.
    /// </summary>
    public void BoosterKillerCandy()
    {
        killerActivated = true;
    }

    /// <summary>
    /// Returns true when the touch was used by the killer booster. The flag is cleared first, so
    /// only one cell is affected.
    /// </summary>
    public bool CustomTouch(CandyObject candy)
    {
        if (killerActivated)
        {
            killerActivated = false;

            candy.Cell.ActivateKiller();
            return true;
        }
        return false;
    }

    public bool CustomTouch(CellContent content)
    {
        if (killerActivated)
        {
            killerActivated = false;
            content.cell.ActivateKiller();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Board lock depth; IsUnlocked is true only at zero.
    /// </summary>
    int locked;

    public void Lock()
    {
        locked++;
    }

    public void Unlock()
    {
        locked--;
        if (locked < 0)
        {
            Debug.LogError("locked < 0");
        }
    }

    public bool IsUnlocked()
    {
        return locked == 0;
    }

    /// <summary>
    /// Each block also restarts the lose timer, so no loss is declared while something holds input.
    /// </summary>
    public void BlockInput()
    {
        inputIsBlocked++;

        ResetLoseTimer();
    }

    public void ResetLoseTimer()
    {
        checkLoseTimer = new Timer(1);
    }

    /// <summary>
    /// The lose timer restarts only while other holders still block input. The last release leaves
    /// the one-second timer from the latest restart running.
    /// </summary>
    public void UnblockInput()
    {
        inputIsBlocked--;

        if (inputIsBlocked > 0)
        {
            ResetLoseTimer();
        }

        if (inputIsBlocked < 0)
        {
            Debug.LogError("inputIsBlocked < 0");
        }
    }

    /// <summary>
    /// Input also counts as locked while the board is not ready.
    /// </summary>
    public bool IsInputLocked()
    {
        return inputIsBlocked > 0 || IsReady() == false;
    }

    /// <summary>
    /// While lockedFall is above zero, Update skips Fall completely, so nothing spawns or drops.
    /// </summary>
    public void LockFall()
    {
        lockedFall++;
    }

    public void UnlockFall()
    {
        lockedFall--;
        if (lockedFall < 0)
        {
            Debug.LogError("lockedFall < 0");
        }
    }

    bool IsFallLocked()
    {
        return lockedFall > 0;
    }

    /// <summary>
    /// Counts jelly cells on the board and logs an error when that differs from TotalNoOfJellies;
    /// it changes nothing.
    /// </summary>
    public void CheckJelly()
    {
        int count = 0;
        Cell[,] cells = this.cells;
        int rows = cells.GetLength(0);
        int columns = cells.GetLength(1);
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                Cell cell = cells[i, j];
                if (cell.content is AbstractJelly)
                {
                    count++;
                }
            }
        }

        if (count != TotalNoOfJellies)
        {
            Debug.LogError(count + " " + TotalNoOfJellies);
        }
    }

    #region Support

    /// <summary>
    /// Returns "Block" for normal cells and the enum name for the others. startColor is not used.
    /// </summary>
    public static string GetSpriteCell(CellKind cellKind, ColorKind startColor = ColorKind.Random)
    {
        switch (cellKind)
        {
            case CellKind.Normal:
                return "Block";
            case CellKind.Jelly:
                return cellKind.ToString();
            case CellKind.Jelly2:
                return cellKind.ToString();
            case CellKind.Jelly3:
                return cellKind.ToString();
            case CellKind.Jelly4:
                return cellKind.ToString();
            case CellKind.Chocolate:
                return cellKind.ToString();
            case CellKind.Creme:
                return cellKind.ToString();
            default:
                Debug.LogError("Unknown start item:" + cellKind);
                return string.Empty;
        }
    }

    /// <summary>
    /// Coloured kinds add the colour name to the kind name. Example: Normal with a colour gives
    /// "Normal" followed by that colour's name.
    /// </summary>
    public static string GetSprite(ItemKind startItem, ColorKind startColor = ColorKind.Random)
    {
        switch (startItem)
        {
            case ItemKind.None:
                return string.Empty;
            case ItemKind.Normal:
                return startItem + startColor.ToString();
            case ItemKind.Mega:
                return startItem.ToString();
            case ItemKind.Fantik:
                return startItem + startColor.ToString();
            case ItemKind.Joker:
                return startItem.ToString();
            case ItemKind.Harvest:
                return startItem + startColor.ToString();
            // LineCandy has no sprite of its own and uses the horizontal line sprite for its
            // colour.
            case ItemKind.LineCandy:
                return ItemKind.LineHorizontal + startColor.ToString();
            case ItemKind.LineHorizontal:
                return startItem + startColor.ToString();
            case ItemKind.LineVertical:
                return startItem + startColor.ToString();
            case ItemKind.Chocolate:
                return startItem.ToString();
            default:
                Debug.LogError("Unknown start item:" + startItem);
                return string.Empty;
        }
    }

    /// <summary>
    /// Grid offset used by Neighbours; x moves across columns and y across rows.
    /// </summary>
    public struct XY
    {
        internal int x;
        internal int y;
    }

    #endregion

    /// <summary>
    /// Copies of the level limits made in Awake; boosters and cheats change these copies.
    /// </summary>
    internal pint MoveLimit;
    internal pint TimeLimit;
	private List<ItemCount> TargetCandies;
    internal pfloat passedTime;
    /// <summary>
    /// Multiplier for how much each frame's deltaTime adds to passedTime. It starts at 1 and only
    /// BoosterTimeFreeze changes it.
    /// </summary>
    private float timerScale = 1f;
    private int totalNoOfJelliesPrev;
    private int totalNoOfChocolatePrev;
}
