/// <summary>
/// A wildcard piece with no colour of its own that matches any colour. Each neighbour in
/// GameLogic.Neighbours that is a ColorCandy lends its colour. The joker can burn if any such
/// colour would burn with it, and forms a line when GetMaxLine for that colour reaches 2.
/// CheckBurnPrivate runs the colour check once for each coloured neighbour.
/// </summary>
public class JokerCandy : BaseColorCandy
{
	public void ManualStart(Cell cell)
	{
		base.ManualStart(cell);
	}

	public override ItemKind GetKind()
	{
		return ItemKind.Joker;
	}

	public override ColorKind GetColor()
	{
		return ColorKind.Random;
	}

	public override bool CanExplode()
	{
		return false;
	}

	protected override bool CanBurnLine()
	{
		foreach (GameLogic.XY xy in GameLogic.Neighbours)
		{
			var colorCandy = GetNeighbour(xy.x, xy.y) as ColorCandy;
			if (colorCandy != null)
			{
				int lineLength = GetMaxLine(colorCandy.Color, true);
				if (lineLength >= 2)
				{
					return true;
				}
			}
		}
		return false;
	}

	public override bool FitColor(ColorKind checkColor)
	{
		return true;
	}


	public override bool CanBurn()
	{
		foreach (GameLogic.XY xy in GameLogic.Neighbours)
		{
			var colorCandy = GetNeighbour(xy.x, xy.y) as ColorCandy;
			if (colorCandy != null)
			{
				if (CanBurnWithColor(colorCandy.Color, false))
				{
					return true;
				}
			}
		}
		return false;
	}

	public override void CheckBurnPrivate(bool forced)
	{
		foreach (GameLogic.XY xy in GameLogic.Neighbours)
		{
			var colorCandy = GetNeighbour(xy.x, xy.y) as ColorCandy;
			if (colorCandy != null)
			{
				CheckBurnPrivateWithColor(colorCandy.Color, forced);
			}
		}
	}
}
