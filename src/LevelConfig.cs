/*
 * Holds one level's settings as a scene component: grid size, colour count, move and time limits,
 * win condition, target items, item generators and a per-column list of cell configs that the grid
 * accessors index by column, then by row. The text methods build a localization key from the win
 * condition plus a suffix and fill it with target items, score, time and moves. Star ratings
 * compare a score against TargetScore and its 1.25 and 1.5 multiples, using either the player's
 * saved score or, in the in-game variant, a live score.
 */
using System.Collections.Generic;
using System.Text;
using Match3.Composition;
using UnityEngine;

public class LevelConfig : MonoBehaviour
{
    public Campaign Campaign;
    public int Index;

    public int numberOfColumns;
    public int numberOfRows;
    public int numberOfColours = 6;
    public int MoveLimit = 50;

    public WinCondition WinCondition;

    public int TimeLimit;

    public int TargetScore;

    public List<ItemCount> TargetCandies;

    public List<ItemGeneratorConfig> ItemGenerator;

    /// <summary>
    /// Record which stars the instance SetStarsActive has already animated and announced, so each
    /// announcement fires once for the life of this component; nothing in this class resets them.
    /// </summary>
    private bool gotStar1, gotStar2, gotStar3;

    public float ChocolateSpawnDelay;


    public List<ColumnStructure> columnStructures;

    public string Name
    {
        // Campaign's string form followed by Index zero-padded to at least two digits: Index 7
        // gives a suffix of 07, while Index 123 stays 123.
        get { return string.Format("{0}{1:00}", Campaign, Index); }
    }

    public int MaxSize
    {
        // The larger grid dimension; 9 columns by 7 rows gives 9.
        get { return numberOfColumns > numberOfRows ? numberOfColumns : numberOfRows; }
    }

    public bool IsTimeLimit
    {
        // Zero or a negative value turns the time limit off.
        get { return TimeLimit > 0; }
    }

    public bool IsMoveLimit
    {
        // On by default because MoveLimit starts at 50; set it to zero or less to turn the move
        // limit off.
        get { return MoveLimit > 0; }
    }

    public bool IsChocolateTimer
    {
        get { return ChocolateSpawnDelay > 0; }
    }

    /// <summary>
    /// Cells are stored column-major: columnStructures is indexed by column, and each column's
    /// cells by row.
    /// </summary>
    public ItemKind GetStartingItem(int column, int row)
    {
        return columnStructures[column].cells[row].startItem;
    }

    public CellConfig GetCell(int column, int row)
    {
        return columnStructures[column].cells[row];
    }

    public bool IsCellAvalable(int column, int row)
    {
        return columnStructures[column].cells[row].isAvalable;
    }

    /// <summary>
    /// Each ColumnStructure has its own cell list, so the height can differ from column to column.
    /// </summary>
    public int GetColumnSize(int column)
    {
        return columnStructures[column].cells.Count;
    }

    public CellKind GetCellKind(int column, int row)
    {
        return columnStructures[column].cells[row].cellKind;
    }

    /// <summary>
    /// Writes into this component's config data, so any later reader of the cell sees the new kind.
    /// </summary>
    public void SetCellKind(int columnIndex, int indexInColumn, CellKind cellKind)
    {
        columnStructures[columnIndex].cells[indexInColumn].cellKind = cellKind;
    }

    /// <summary>
    /// Проверяет, не исполнить ли target
    /// </summary>
    /// <param name="func">выполняется с тем, что пришло</param>
    public bool FitTarget(CandyObject candyObject, System.Action<ItemCount> func)
    {
        ItemKind kind = candyObject.GetKind();
        ColorKind color = candyObject.GetColor();
        // Stops at the first target that fits, so when targets overlap only the earliest one in
        // TargetCandies reaches func; passing a null func just tests for a match.
        foreach (var targetCandy in TargetCandies)
        {
            if (targetCandy.Fit(kind, color))
            {
                if (func != null) { func(targetCandy); }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Короткий вариант цели для списка уровней
    /// </summary>
    public string GetTargetText()
    {
        // The localized format takes the target score as {0}.
        string target = string.Format(Localization.Get("TargetScore"), TargetScore);
        return target.Trim();
    }

    /// <summary>
    /// Вариант цели для uiTargetGUI
    /// </summary>
    public string GetFullTargetText()
    {
        var description = string.Empty;
        string winConditionKey = string.Empty;
        // When both limits are set the suffix is TimeLimitMoveLimit; when neither is set there is
        // no suffix. For example, Scores with 30 moves gives the key WinConditionScoresMoveLimit.
        if (TimeLimit > 0) { winConditionKey += "TimeLimit"; }
        if (MoveLimit > 0) { winConditionKey += "MoveLimit"; }

        string itemsText = string.Empty;
        string target = "WinCondition" + WinCondition + winConditionKey;

        // Only the three target-item conditions produce item text: each target goes on its own
        // line, followed by a trailing newline. Every other condition leaves itemsText empty.
        switch (WinCondition)
        {
            case WinCondition.None:
                break;
            case WinCondition.Scores:
                break;
            case WinCondition.DestroyTargetItems:
            case WinCondition.CollectTargetItems:
            case WinCondition.ShowTargetItems:
                foreach (var targetItem in TargetCandies)
                {
                    itemsText += "\n" + targetItem.GetString();
                }
                itemsText += "\n";
                break;
            case WinCondition.DestroyAllJelly:
                break;
            case WinCondition.DestroyAllChocolate:
                break;
        }
        
        var timeOutText = string.Empty;
        if (TimeLimit > 0) { timeOutText = LanguageUtils.ToFullStringTime(TimeLimit); }

        var movesText = string.Empty;
        if (MoveLimit > 0) { movesText = LanguageUtils.GetUnits(MoveLimit, "Moves", "{0} {1}"); }

        // The arguments fill {0} items, {1} score, {2} time and {3} moves; a localized string may
        // use any subset of them.
        description = string.Format(Localization.Get(target), 
            itemsText, 
            TargetScore,
            timeOutText,
            movesText);

        // Trimming removes the newline that item text adds at the start and end.
        return description.Trim();
    }

    /// <summary>
    /// Вариант цели для экрана перед Match3
    /// </summary>
    public string GetShortTargetText()
    {
        var description = string.Empty;

        // For example, the key WinConditionScoresShort; only items ({0}) and score ({1}) are
        // supplied.
        string target = "WinCondition" + WinCondition + "Short";

        string itemsText = string.Empty;

        switch (WinCondition)
        {
            case WinCondition.None:
                break;
            case WinCondition.Scores:
                break;
            case WinCondition.DestroyTargetItems:
            case WinCondition.CollectTargetItems:
            case WinCondition.ShowTargetItems:
                foreach (var targetItem in TargetCandies)
                {
                    itemsText += "\n" + targetItem.GetString();
                }
                itemsText += "\n";
                break;
            case WinCondition.DestroyAllJelly:
                break;
            case WinCondition.DestroyAllChocolate:
                break;
        }
            
        description = string.Format(Localization.Get(target),
            itemsText,
            TargetScore);

        return description.Trim();
    }

    public string GetLostTargetText(LostCondition lostCondition)
    {
        var description = string.Empty;

        // The Failed suffix selects the failure wording for the same win condition.
        string target = "WinCondition" + WinCondition + "Failed";

        string itemsText = string.Empty;

        switch (WinCondition)
        {
            case WinCondition.None:
                break;
            case WinCondition.Scores:
                break;
            case WinCondition.DestroyTargetItems:
            case WinCondition.CollectTargetItems:
            case WinCondition.ShowTargetItems:
                foreach (var targetItem in TargetCandies)
                {
                    itemsText += "\n" + targetItem.GetString();
                }
                itemsText += "\n";
                break;
            case WinCondition.DestroyAllJelly:
                break;
            case WinCondition.DestroyAllChocolate:
                break;
        }

        description = string.Format(Localization.Get(target),
            itemsText,
            TargetScore);

        // Puts the localized loss reason on its own line above the description; any other
        // LostCondition leaves the description without a prefix.
        switch (lostCondition)
        {
            case LostCondition.TimeOut:
                description = Localization.Get("TimeOut") + "\n" + description;
                break;
            case LostCondition.MovesOut:
                description = Localization.Get("MovesOut") + "\n" + description;
                break;
            case LostCondition.ManualLost:
                description = Localization.Get("ManualLost") + "\n" + description;
                break;
        }

        return description.Trim();
    }

    public void NormalizeName()
    {
        // Renames the GameObject so it reads the same as Name.
        transform.name = Name;
    }

    public void Check()
    {
        // Reports mismatches to the log without changing any data; the row count is checked
        // against the first column only.
        if (columnStructures.Count < numberOfColumns)
        {
            Debug.LogError(transform.name + ": columnStructures.Count < numberOfColumns");
        }
        if (columnStructures[0].cells.Count < numberOfRows)
        {
            Debug.LogError(transform.name + ": columnStructures[0].cells.Count < numberOfRows");
        }
    }

    /// <summary>
    /// Map variant. It reads the saved score from the session player and picks one of four sprite
    /// names, and a null level shows zero stars. Example: with TargetScore 1000 and a saved score
    /// of 1300, the score passes 1250 but not 1500, so the sprite is star-map-2.
    /// </summary>
    public static void SetStarsActive(LevelConfig currentLevel, UISprite star)
    {
        if (currentLevel != null)
        {
            int score = Session.GetPlayer().GetLevelScores(currentLevel.Campaign, currentLevel.Index);

            if (score >= currentLevel.TargetScore)
            {
                if (score >= currentLevel.TargetScore * SecondStarKoef)
                {
                    if (score >= currentLevel.TargetScore * ThirdStarKoef)
                    {
                        star.spriteName = "star-map-3";
                    }
                    else
                    {
                        star.spriteName = "star-map-2";
                    }
                }
                else
                {
                    star.spriteName = "star-map-1";
                }
            }
            else
            {
                star.spriteName = "star-map-0";
            }
        }
        else
        {
            star.spriteName = "star-map-0";
        }
    }

    /// <summary>
    /// Live variant. A star whose threshold is not reached is dimmed to half grey with half alpha.
    /// Reaching a threshold the first time makes the star opaque white, plays the ghost animation
    /// and shows localized big text. Example: with TargetScore 2000 and score 2600, stars 1 and 2
    /// light up (2600 ≥ 2500) and star 3 stays dim (2600 &lt; 3000).
    /// </summary>
    public void SetStarsActive(int levelScores, UISprite star1, UISprite star2, UISprite star3)
    {
        if (levelScores >= TargetScore)
        {
            if (!gotStar1)
            {
                star1.color = new Color(1f, 1f, 1f, 1f);
                UIUtils.AnimateGhost(star1.gameObject, 2f, 0.5f);
                GuiBase.SpawnBigText(Localization.Get("FirstStar"));
                gotStar1 = true;
            }
            if (levelScores >= TargetScore * SecondStarKoef)
            {
                if (!gotStar2)
                {
                    star2.color = new Color(1f, 1f, 1f, 1f);
                    UIUtils.AnimateGhost(star2.gameObject, 2f, 0.5f);
                    GuiBase.SpawnBigText(Localization.Get("SecondStar"));
                    gotStar2 = true;
                }
                if (levelScores >= TargetScore * ThirdStarKoef)
                {
                    if (!gotStar3)
                    {
                        star3.color = new Color(1f, 1f, 1f, 1f);
                        UIUtils.AnimateGhost(star3.gameObject, 2f, 0.5f);
                        GuiBase.SpawnBigText(Localization.Get("ThirdStar"));
                        gotStar3 = true;
                    }
                }
                else
                {
                    star3.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                }
            }
            else
            {
                star2.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                star3.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            }
        }
        else
        {
            star1.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            star2.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            star3.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// The thresholds are multiples of TargetScore, at 125% and 150%; int scores are compared with
    /// them as floats.
    /// </summary>
    internal const float SecondStarKoef = 1.25f;
    internal const float ThirdStarKoef = 1.5f;

    /// <summary>
    /// Uses the same thresholds as SetStarsActive to return 0 to 3 stars from the saved score.
    /// </summary>
    public int GetStars()
    {
        int levelScores = Session.GetPlayer().GetLevelScores(Campaign, Index);

        if (levelScores >= TargetScore)
        {
            if (levelScores >= TargetScore * SecondStarKoef)
            {
                if (levelScores >= TargetScore * ThirdStarKoef)
                {
                    return 3;
                }
                return 2;
            }
            return 1;
        }
        return 0;
    }
}
