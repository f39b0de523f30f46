using System;
using UnityEngine;

/// <summary>
/// The moves counter of a level with a move limit only (TimeMovesPanel shows it when there is a
/// time limit too).
/// </summary>
public class MovesPanel : MonoBehaviour
{
    public UILabel leftMoves;

    public void Sync()
    {
        // Clamped at zero, as on TimeMovesPanel.
        leftMoves.text = Math.Max(0, (int)The.gameLogic.MoveLimit - (int)The.gameLogic.moves).ToString();
    }
}
