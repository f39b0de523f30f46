using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The match rules of every coloured piece (ColorCandy and its kinds, JokerCandy): lines of three or
/// more of one colour across or down burn, and four in a line, an L or T, or five leave a line candy,
/// a bomb or a colour bomb in the cell where the move ended.
/// </summary>
public abstract class BaseColorCandy : CandyObject
{
	// Score of one burned piece, before the multiplier (a bomb's 540 is nine cells of it).
	private const int PieceScore = 60;

	protected abstract bool CanBurnLine();

	public abstract bool FitColor(ColorKind checkColor);

	/// <summary>
	/// Longest run across or down through this cell of pieces that fit the colour, this cell not
	/// counted. With onlyReady, pieces still moving, locked or held back do not count.
	/// </summary>
	public int GetMaxLine(ColorKind color, bool onlyReady)
	{
		if (Cell == null)
		{
			return 0;
		}
		return Math.Max(Walk(Cell, color, -1, 0, onlyReady, null) + Walk(Cell, color, 1, 0, onlyReady, null),
		                Walk(Cell, color, 0, -1, onlyReady, null) + Walk(Cell, color, 0, 1, onlyReady, null));
	}

	public bool CanBurnWithColor(ColorKind color, bool onlyReady)
	{
		return !killed && !needToKill && 1 + GetMaxLine(color, onlyReady) >= 3;
	}

	/// <summary>
	/// Burns every line of the colour through this cell, with the lines that cross them (an L or T met
	/// at another piece of the run), and leaves the special piece the shape earns. Unless forced (the
	/// check right after a swap), it waits until the columns involved have settled, so a cascade is
	/// seen whole.
	/// </summary>
	public void CheckBurnPrivateWithColor(ColorKind color, bool forced)
	{
		if (killed || needToKill || Cell == null || IsLocked() || activationDisabled || !FitColor(color))
		{
			return;
		}
		List<Cell> across = Run(Cell, color, 1, 0), down = Run(Cell, color, 0, 1);
		var runs = new List<List<Cell>>();
		if (across.Count >= 3)
		{
			runs.Add(across);
		}
		if (down.Count >= 3)
		{
			runs.Add(down);
		}
		if (runs.Count == 0)
		{
			return;
		}
		if (runs.Count == 1)
		{
			bool isAcross = runs[0] == across;
			foreach (Cell c in runs[0])
			{
				List<Cell> cross = c == Cell ? null : Run(c, color, isAcross ? 0 : 1, isAcross ? 1 : 0);
				if (cross != null && cross.Count >= 3)
				{
					runs.Add(cross);
				}
			}
		}
		// Cells in run order, this cell first.
		var cells = new List<Cell>();
		int longest = 0;
		foreach (List<Cell> run in runs)
		{
			longest = Math.Max(longest, run.Count);
			foreach (Cell c in run)
			{
				if (!cells.Contains(c))
				{
					cells.Add(c);
				}
			}
		}
		if (!forced)
		{
			foreach (Cell c in cells)
			{
				if (!The.gameLogic.IsReadyColumn(c.column) || c.candy.CanFallDown())
				{
					ScheduleCheckBurn();
					return;
				}
			}
		}
		var pieces = new List<CandyObject>();
		foreach (Cell c in cells)
		{
			pieces.Add(c.candy);
		}
		foreach (CandyObject piece in pieces)
		{
			piece.BurnCoroutine(true, false);
		}
		// The special piece goes to this cell, or to the first cell of the run left empty when this
		// piece does not leave at once (an armed bomb, a line candy still sweeping).
		Cell target = cells.Find(c => c.candy == null);
		if (target == null)
		{
			return;
		}
		if (longest >= 5)
		{
			target.AddMegaCandy(null, false);
		}
		else if (runs.Count > 1)
		{
			target.AddFantikCandy(color, null, false);
		}
		else if (longest == 4)
		{
			// A line candy clears along its own line: a run across gives one that clears the row.
			target.AddLineCandy(color, runs[0] == across ? LineCandyOrientation.Horizontal : LineCandyOrientation.Vertical, null, false);
		}
	}

	/// <summary>
	/// A swap is allowed when, with the two pieces exchanged, either of them makes a line.
	/// </summary>
	public override bool CanSwap(CandyObject b)
	{
		if (b == null || b.Cell == null || Cell == null)
		{
			return false;
		}
		The.gameLogic.SpawnCandyTemp(this, b);
		var other = b as BaseColorCandy;
		bool line = CanBurnLine() || (other != null && other.CanBurnLine());
		The.gameLogic.SpawnCandyTemp(this, b);
		return line;
	}

	/// <summary>
	/// Plain colours have no swap combination; the lines are burnt by the check after the swap.
	/// </summary>
	protected override bool ActvateOnSwapPrivate(CandyObject b)
	{
		return false;
	}

	protected override IEnumerator BurnPrivate(bool scores, bool lineBurn)
	{
		if (scores)
		{
			The.gameLogic.AddScore(PieceScore, gameObject, GetColor());
		}
		Kill();
		yield break;
	}

	private static bool Fits(CandyObject candy, ColorKind color, bool onlyReady)
	{
		var piece = candy as BaseColorCandy;
		return piece != null && !piece.killed && !piece.needToKill && piece.FitColor(color) &&
		       (!onlyReady || piece.IsUnlockedAndReadyOnProgress() && !piece.activationDisabled);
	}

	/// <summary>
	/// Counts the fitting pieces next to start in one direction, adding their cells to run if given.
	/// </summary>
	private static int Walk(Cell start, ColorKind color, int dx, int dy, bool onlyReady, List<Cell> run)
	{
		int count = 0;
		Cell next = The.gameLogic.GetCell(start.column + dx, start.row + dy);
		while (next != null && Fits(next.candy, color, onlyReady))
		{
			count++;
			if (run != null)
			{
				run.Add(next);
			}
			next = The.gameLogic.GetCell(next.column + dx, next.row + dy);
		}
		return count;
	}

	// The cells of the settled run through start along (dx, dy), start first.
	private static List<Cell> Run(Cell start, ColorKind color, int dx, int dy)
	{
		var run = new List<Cell> {start};
		Walk(start, color, -dx, -dy, true, run);
		Walk(start, color, dx, dy, true, run);
		return run;
	}
}
