/*
 * A TargetItem that tracks the chocolate still on the board. Its new count comes from the game
 * logic's chocolate total. Both optional labels switch to the zero colour once the count reaches
 * zero or below.
 */
using UnityEngine;

public class DestroyAllChocolatePanel : TargetItem
{
	public UILabel leftChockolate;

	void Awake()
	{
		icon.spriteName = GameLogic.GetSpriteCell(CellKind.Chocolate, ColorKind.Random);
	}

	public override void SetNewCount()
	{
		newCount = The.gameLogic.TotalNoOfChocolate;
	}

	public override void SyncLabels()
	{
		if(leftChockolate != null)
		{
			// The localized string is used as a format string, with currentCount as its only
			// argument.
			leftChockolate.text = string.Format(Localization.Get("ChockolateLeft"), currentCount);
			if(currentCount <= 0)
			{
			    leftChockolate.color = colorZero;
			}
			else
			{
				leftChockolate.color = colorMany;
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
