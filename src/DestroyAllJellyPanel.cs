/*
 * A TargetItem that tracks the jelly still on the board. Its count comes from the game logic's
 * jelly total, and both optional labels turn the zero colour at zero or below.
 */
using UnityEngine;

public class DestroyAllJellyPanel : TargetItem
{
	public UILabel leftJellies;

	void Awake()
	{
		icon.spriteName = GameLogic.GetSpriteCell(CellKind.Jelly, ColorKind.Random);
	}

	public override void SetNewCount()
	{
		newCount = (int)The.gameLogic.totalNoOfJellies;
	}

	public override void SyncLabels()
	{
		if(leftJellies != null)
		{
			// The localized "GlassLeft" text is a format string that receives currentCount.
			leftJellies.text = string.Format(Localization.Get("GlassLeft"), currentCount);

			if(currentCount <= 0)
			{
			    leftJellies.color = colorZero;
			}
			else
			{
				leftJellies.color = colorMany;
			}
		}
		if(count != null)
		{
		    count.text = currentCount.ToString();

			if(currentCount <= 0)
			{
			    count.color = colorZero;
			}
			else
			{
				count.color = colorMany;
			}
		}
	}
}
