/*
 * Models one board square. The constructor reads the square's level config and, for usable
 * squares, places a randomly chosen background tile and builds the configured layers (jelly,
 * creme, chocolate, cage, collector) at a position centered on the board. The FillCandy and Add
 * methods spawn candy objects through The.gameLogic.AddChild and hand this cell to each new
 * component's ManualStart. Game events reach the layers in a fixed priority, with the cage taking
 * precedence over chocolate and content. FillNeighbours should run only once every cell exists,
 * because it looks up the cells below through The.gameLogic.
 */
using System;
using UnityEngine;

public class Cell
{
    /// <summary>
    /// Level data for this square, fetched by column and row in the constructor; availability,
    /// kind, cage, collector and passability are all read from it.
    /// </summary>
    internal CellConfig CellConfig;

    internal int column;
    internal int row;
    /// <summary>
    /// World position of the cell's center, from GetTargetPosition; candies and layers are placed
    /// here unless a spawn position is given.
    /// </summary>
    internal Vector3 position;

    private GameObject back;
    /// <summary>
    /// The candy currently in this cell; AddRandomColorCandy reads it right after an add call to
    /// judge the newly created candy.
    /// </summary>
    internal CandyObject candy;
    /// <summary>
    /// Jelly or creme layer; chocolate is tracked in its own field, so the two are stored
    /// independently.
    /// </summary>
    internal CellContent content;
    /// <summary>
    /// Kept only so RemoveCage can destroy the cage visual; the cage flag is what the logic reads.
    /// </summary>
    private GameObject cageObject;
    internal bool cage;
    public Chocolate chocolate;
    internal bool collector;

    public int fallCounter;
    /// <summary>
    /// Nearest usable cell below, cached by FillNeighbours; null when the column ends or is
    /// blocked.
    /// </summary>
    public Cell Down;
    public bool IsGenerator;

    public Cell(int column, int row)
    {
        this.column = column;
        this.row = row;
        CellConfig = The.Level.GetCell(column, row);
        position = GetTargetPosition(column, row);

        // Unavailable cells get no background and no layers, only their config and position.
        if (CellConfig.isAvalable)
        {
            GameObject back_prefab = GamePrefabs.instance.playingObjectBackPrefab[UnityEngine.Random.Range(0, GamePrefabs.instance.playingObjectBackPrefab.Length)];

            // The background is offset one unit on z from objects placed at the cell position.
            back = The.gameLogic.AddChild(back_prefab, position + new Vector3(0, 0, 1));
            FillContent();
        }
    }

    /// <summary>
    /// Builds layers from config: at most one kind-based layer (other kinds add nothing), then a
    /// cage and a collector if flagged.
    /// </summary>
    private void FillContent()
    {
        switch (CellConfig.cellKind)
        {
            case CellKind.Jelly:
                AddJelly();
                break;
            case CellKind.Jelly2:
                AddJelly2();
                break;
            case CellKind.Jelly3:
                AddJelly3();
                break;
            case CellKind.Jelly4:
                AddJelly4();
                break;
            case CellKind.Creme:
                AddCreme();
                break;
            case CellKind.Chocolate:
                AddChocolate();
                break;
        }

        if (CellConfig.cage)
        {
            AddCage();
        }

        if (CellConfig.collector)
        {
            AddCollector();
        }
    }

    public override string ToString()
    {
        // Formats as column x row, e.g. the cell at column 3, row 5 prints 3x5.
        return String.Format("{0}x{1}", column, row);
    }

    /// <summary>
    /// Returns the candy in the cell offset by dx columns and dy rows, or null when there is no
    /// cell there or it holds no candy.
    /// </summary>
    public CandyObject GetNeighbour(int dx, int dy)
    {
        Cell cell = The.gameLogic.GetCell(column + dx, row + dy);
        return cell == null ? null : cell.candy;
    }

    /// <summary>
    /// Centers the grid on the origin and flips rows so row 0 has the highest y. With 9 columns and
    /// 9 rows, column 0 gives x = 0 - 4 = -4 and row 0 gives y = -(0 - 4) = 4; with 8 columns the
    /// offset is 3.5, so column 0 sits at -3.5.
    /// </summary>
    public static Vector3 GetTargetPosition(int columnn, int row)
    {
        return new Vector3(
            columnn - (The.Level.numberOfColumns - 1) * 0.5f,
            -(row - (The.Level.numberOfRows - 1) * 0.5f),
            0);
    }

    public void FillCandy(int? offset, ItemKind kind, ColorKind? color, bool silent, CellConfig initialConfig = null)
    {
        Vector3? newPosition = null;

        // offset is a row index, not a distance: the candy is created at that row's position in
        // this column instead of at the cell itself.
        if (offset != null)
        {
            newPosition = GetTargetPosition(column, offset.Value);
        }

        switch (kind)
        {
            // Color-based kinds go through AddRandomColorCandy, which retries random colors when
            // none is given; harvest picks from its own color source, and mega and joker take no
            // color.
            case ItemKind.Normal:
                AddRandomColorCandy((ColorKind? c) => AddNormalCandy(c, newPosition, initialConfig), color);
                break;
            case ItemKind.LineCandy:
                AddRandomColorCandy((ColorKind? c) => AddLineCandy(c, null, newPosition, silent), color);
                break;
            case ItemKind.LineHorizontal:
                AddRandomColorCandy((ColorKind? c) => AddLineCandy(c, LineCandyOrientation.Horizontal, newPosition, silent), color);
                break;
            case ItemKind.LineVertical:
                AddRandomColorCandy((ColorKind? c) => AddLineCandy(c, LineCandyOrientation.Vertical, newPosition, silent), color);
                break;
            case ItemKind.Fantik:
                AddRandomColorCandy((ColorKind? c) => AddFantikCandy(c, newPosition, silent), color);
                break;
            case ItemKind.Harvest:
                AddHarvestCandy(color, newPosition);
                break;
            case ItemKind.Mega:
                AddMegaCandy(newPosition, silent);
                break;
            case ItemKind.Joker:
                AddJokerCandy(newPosition);
                break;
            // Chocolate ignores the offset and is always placed at the cell's own position.
            case ItemKind.Chocolate:
                AddChocolate();
                break;
            case ItemKind.None:
                break;
            default:
                Debug.Log("Unknown type " + CellConfig.startItem);
                break;
        }
    }

    public bool CanFill()
    {
        // Reads the configured kind, not the current content layer.
        return CellConfig.isAvalable && CellConfig.cellKind != CellKind.Jelly3 && CellConfig.cellKind != CellKind.Jelly4 &&
               CellConfig.cellKind != CellKind.Chocolate;
    }

    public void AddMegaCandy(Vector3? newPosition = null, bool silent = false)
    {
        GameObject mega_candy_prefabs = GamePrefabs.instance.universalPlayingObjectPrefab;
        // Each Add method spawns at newPosition when given, else at the cell position, then passes
        // this cell to ManualStart on the new component.
        GameObject mega_candy_object = The.gameLogic.AddChild(mega_candy_prefabs, newPosition != null ? newPosition.Value : position);
        UniversalCandy mega_candy = mega_candy_object.AddComponent<UniversalCandy>();
        mega_candy.ManualStart(this, silent);
    }

    public void AddJokerCandy(Vector3? newPosition = null)
    {
        GameObject joker_candy_prefabs = GamePrefabs.instance.jokerCandy;
        GameObject joker_candy_object = The.gameLogic.AddChild(joker_candy_prefabs, newPosition != null ? newPosition.Value : position);
        JokerCandy joker_candy = joker_candy_object.AddComponent<JokerCandy>();
        joker_candy.ManualStart(this);
    }

    public void AddLineCandy(ColorKind? color, LineCandyOrientation? orientation, Vector3? newPosition = null, bool silent = false, bool effect = true)
    {
        if (color == null)
        {
            color = The.gameLogic.GetRandomColor();
        }

        if (orientation == null)
            orientation = UnityEngine.Random.value < 0.5f ? LineCandyOrientation.Horizontal : LineCandyOrientation.Vertical;

        GameObject prefab;

        // Prefab arrays are indexed by color value minus one, so color value 1 maps to element 0
        // and color 3 to element 2.
        if (orientation.Value == LineCandyOrientation.Horizontal)
            prefab = GamePrefabs.instance.horizontalPrefabs[(int)color.Value - 1];
        else
            prefab = GamePrefabs.instance.verticalPrefabs[(int)color.Value - 1];

        GameObject lineGameObject = The.gameLogic.AddChild(prefab, newPosition != null ? newPosition.Value : position);
        LineCandy lineCandy = lineGameObject.AddComponent<LineCandy>();
        lineCandy.ManualStart(this, color.Value, orientation.Value, silent, effect);
    }

    public void AddRandomColorCandy(Action<ColorKind?> addCandy, ColorKind? color)
    {
        if (color != null)
        {
            addCandy(color);
            return;
        }

        // Up to 20 random colors are tried. After each add, the loop stops if the new candy cannot
        // burn. If it can, the candy is cleared from the cell and destroyed, and another color is
        // tried. On the 20th try (i == 19) the candy is kept whatever its state.
        for (int i = 0; i < 20; i++)
        {
            The.gameLogic.Lock();
            color = The.gameLogic.GetRandomColor();
            addCandy(color);

            The.gameLogic.Unlock();

            if (!candy.CanBurn() || i == 19)
                break;

            // The reference is saved first so the object can still be destroyed after ClearCell.
            CandyObject tempCandy = candy;
            candy.ClearCell();
            UnityEngine.Object.Destroy(tempCandy.gameObject);
        }
    }

    public void AddNormalCandy(ColorKind? color = null, Vector3? newPosition = null, CellConfig initialConfig = null)
    {
        if (color == null)
        {
            color = The.gameLogic.GetRandomColor();
        }

        GameObject candy_prefabs = GamePrefabs.instance.playingObjectPrefabs[(int)color.Value - 1];
        GameObject candy_object = The.gameLogic.AddChild(candy_prefabs, newPosition != null ? newPosition.Value : position);
        NormalCandy normal_candy = candy_object.AddComponent<NormalCandy>();
        normal_candy.ManualStart(this, color.Value, initialConfig);
    }

    public void AddHarvestCandy(ColorKind? color, Vector3? newPosition)
    {
        if (color == null)
        {
            // Harvest candies draw from GetRandomHarvestColor, a separate color source from the
            // other kinds.
            color = The.gameLogic.GetRandomHarvestColor();
        }

        GameObject candy_prefabs = GamePrefabs.instance.Harvest[(int)color.Value - 1];
        GameObject candy_object = The.gameLogic.AddChild(candy_prefabs, newPosition != null ? newPosition.Value : position);
        HarvestCandy harvest_candy = candy_object.AddComponent<HarvestCandy>();
        harvest_candy.ManualStart(this, color.Value);
    }

    public void AddFantikCandy(ColorKind? color, Vector3? newPosition, bool silent)
    {
        if (color == null)
        {
            color = The.gameLogic.GetRandomColor();
        }

        GameObject fantik_object = The.gameLogic.AddChild(GamePrefabs.instance.fantikPrefabs[(int)color.Value - 1], newPosition != null ? newPosition.Value : position);
        // Fantik prefabs already carry their component, so it is fetched rather than added.
        FantikCandy fantik_candy = fantik_object.GetComponent<FantikCandy>();
        fantik_candy.ManualStart(this, color.Value, silent);
    }

    public void AddJelly()
    {
        GameObject jelly_prefabs = GamePrefabs.instance.jellyPrefab;
        GameObject jelly_gameObject = The.gameLogic.AddChild(jelly_prefabs, position);
        content = jelly_gameObject.AddComponent<Jelly>();
        content.ManualStart(this);
    }

    public void AddJelly2()
    {
        GameObject jelly_gameObject = The.gameLogic.AddChild(GamePrefabs.instance.doubleJellyPrefab, position);
        content = jelly_gameObject.AddComponent<Jelly2>();
        content.ManualStart(this);
    }

    public void AddJelly3()
    {
        GameObject jelly_gameObject = The.gameLogic.AddChild(GamePrefabs.instance.Jelly3Prefab, position);
        content = jelly_gameObject.AddComponent<Jelly3>();
        content.ManualStart(this);
    }

    public void AddJelly4()
    {
        GameObject jelly_gameObject = The.gameLogic.AddChild(GamePrefabs.instance.Jelly4Prefab, position);
        content = jelly_gameObject.AddComponent<Jelly4>();
        content.ManualStart(this);
    }

    public void AddCreme()
    {
        GameObject creme_gameObject = The.gameLogic.AddChild(GamePrefabs.instance.CremePrefab, position);
        content = creme_gameObject.AddComponent<Creme>();
        content.ManualStart(this);
    }

    public void AddChocolate()
    {
        GameObject chocolate_gameObject = The.gameLogic.AddChild(GamePrefabs.instance.chocolate, position);
        chocolate = chocolate_gameObject.AddComponent<Chocolate>();
        chocolate.ManualStart(this);
    }

    public void AddCage()
    {
        cageObject = The.gameLogic.AddChild(GamePrefabs.instance.cagePrefab, position);
        cage = true;
    }

    public void AddCollector()
    {
        // The collector visual is not stored, so nothing in this class removes it; only the flag
        // is kept.
        The.gameLogic.AddChild(GamePrefabs.instance.Collector, position);
        collector = true;
    }

    public void RemoveCage()
    {
        UnityEngine.Object.Destroy(cageObject);
        cage = false;
    }

    /// <summary>
    /// A killed candy is absorbed by the cage first; the layer beneath is affected only once no
    /// cage remains.
    /// </summary>
    public void OnCandyKilled()
    {
        if (cage)
        {
            RemoveCage();
        }
        else if (content != null)
        {
            content.OnCandyKilled();
        }
    }

    /// <summary>
    /// Peels one layer per call, in the order cage, chocolate, content, and returns true if
    /// something was removed. For example, a caged jelly cell needs two calls: the first removes
    /// the cage, the second the jelly.
    /// </summary>
    public bool ClearContent()
    {
        if (cage)
        {
            RemoveCage();
            return true;
        }

        // Uses Unity's bool conversion, which is false for a missing or destroyed Chocolate.
        if (chocolate)
        {
            chocolate.ClearContent();
            return true;
        }

        if (content != null)
        {
            content.ClearContent();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chocolate reacts even under a cage, while content is shielded by one.
    /// </summary>
    public void OnNeighbourKilled()
    {
        if (chocolate != null)
        {
            chocolate.OnNeighbourKilled();
        }
        else if (!cage && content != null)
        {
            content.OnNeighbourKilled();
        }
    }

    /// <summary>
    /// Blocks when caged, when chocolate or content refuses, or when the cell is neither available
    /// nor passable; an unavailable but passable cell still returns true.
    /// </summary>
    public bool CanMove()
    {
        if (cage)
            return false;
        if (chocolate != null && !chocolate.CanMove())
            return false;
        if (content != null && !content.CanMove())
            return false;
        if (!CellConfig.isAvalable && !CellConfig.isPassable)
            return false;

        return true;
    }

    public void FillNeighbours()
    {
        Down = GetDownCellRaw();
    }
    
    private Cell GetDownCellRaw()
    {
        // Walks down the column from the next row, skipping unavailable but passable cells, and
        // returns the first available one. Example: from row 2, if row 3 is unavailable but
        // passable and row 4 is available, the result is row 4. An impassable gap, a null from
        // GetCell, or MaxSize - 1 steps without a match give null.
        for (int i = 1; i < The.Level.MaxSize; i++)
        {
            Cell cell = The.gameLogic.GetCell(column, row + i);

            if (cell == null)
                return null;

            if (!cell.CellConfig.isAvalable)
            {
                if (!cell.CellConfig.isPassable)
                    return null;
            }
            else
            {
                return cell;
            }
        }
        return null;
    }

    public bool CanShuffle()
    {
        // Requires a movable cell holding a candy that allows shuffling.
        return CanMove() && candy != null && candy.CanSuffle();
    }

    /// <summary>
    /// Unlike ClearContent, removes every layer in one call: candy, cage, content and chocolate.
    /// </summary>
    public void ActivateKiller()
    {
        if (candy != null)
        {
            candy.BurnCoroutine(true, false);
        }

        if (cage)
        {
            RemoveCage();
        }

        if (content != null)
        {
            content.Kill();
        }

        if (chocolate != null)
        {
            chocolate.Kill();
        }
    }
}
