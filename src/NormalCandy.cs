/*
 * A plain colored candy that cannot explode and keeps its starting cell configuration.
 */
using UnityEngine;

public class NormalCandy : ColorCandy {
	CellConfig initialConfig = null;

	public override ItemKind GetKind ()
	{
		return ItemKind.Normal;
	}
	
	public override bool CanExplode ()
	{
		return false;
	}
		
	public void ManualStart (Cell cell, ColorKind color, CellConfig initialConfig) {
		this.initialConfig = initialConfig;
		this.ManualStart (cell, color);
	}

	/// <summary>
	/// It can be replaced when it was placed with no configuration or with a random start color.
	/// </summary>
	public override bool ReplaceOnShuffle() {
		return initialConfig == null || initialConfig.startColor == ColorKind.Random;
	}
}
