/*
 * Shows remaining moves, clamped at zero once the limit is passed.
 */
using System;
using UnityEngine;

public class TimeMovesPanel : MonoBehaviour
{
	public UILabel leftMoves;

	public void Sync()
	{
		this.leftMoves.text = Math.Max(0, (int)The.gameLogic.MoveLimit - (int)The.gameLogic.moves).ToString();
	}
}
