/*
 * A collectable piece that never swaps, burns or explodes and opts out of shuffling. Unlike the
 * base check, it is harvested on reaching any collector cell, whatever the level type or target.
 */
using System.Collections;
using UnityEngine;

public class HarvestCandy : CandyObject
{
	internal ColorKind Color;

	public void ManualStart(Cell cell, ColorKind color)
	{
		Color = color;
		ManualStart(cell);
	}

	public override bool CanSwap(CandyObject b)
	{
		return false;
	}

	protected override bool ActvateOnSwapPrivate(CandyObject b)
	{
		return false;
	}

	protected override IEnumerator BurnPrivate(bool scores, bool lineBurn)
	{
		yield break;
	}

	public override bool CanBurn()
	{
		return false;
	}

	public override void CheckBurnPrivate(bool forced)
	{
	}

	public override ItemKind GetKind()
	{
		return ItemKind.Harvest;
	}

	public override ColorKind GetColor()
	{
		return Color;
	}

	public override bool CanExplode()
	{
		return false;
	}

	protected override void CheckHarvest()
	{
		if (Cell.collector)
		{
			Harvest();
		}
	}

    public override bool CanSuffle()
    {
        return false;
    }
}
