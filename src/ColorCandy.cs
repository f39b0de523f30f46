/// <summary>
/// A single-colour piece whose burn checks all use that colour. A line counts when GetMaxLine plus
/// this piece reaches 3, for example two matching pieces in line. A dying piece matches no colour.
/// </summary>
public abstract class ColorCandy : BaseColorCandy
{
	internal ColorKind Color;

	protected override bool CanBurnLine()
	{
		int lineLength = GetMaxLine(Color, true);
		return 1 + lineLength >= 3;
	}

	protected void ManualStart(Cell cell, ColorKind color)
	{
		Color = color;
		ManualStart(cell);
	}

	public override void CheckBurnPrivate(bool forced)
	{
		CheckBurnPrivateWithColor(Color, forced);
	}

	public override ColorKind GetColor()
	{
		return Color;
	}

    public override bool CanBurn()
	{
		return CanBurnWithColor(Color, false);
	}

	public override bool FitColor(ColorKind checkColor)
	{
		return !killed && !needToKill && Color == checkColor;
	}
}
