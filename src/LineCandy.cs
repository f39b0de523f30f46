/*
 * A colored candy that, when burned, clears movable candies outward along its row or column, one
 * distance step at a time. Swapped with another line candy it clears its whole row and column at
 * once. Swapped with a FantikCandy it clears a three-wide horizontal band, waits half a second,
 * then clears a three-wide vertical band, with input blocked throughout. BurnCandyOnLine is the
 * shared per-cell step, and CreateEffect adds the wave visuals.
 */
using UnityEngine;
using System.Collections;



public class LineCandy : ColorCandy {
	private LineCandyOrientation orientation;
	bool effect;

	/// <summary>
	/// silent only mutes the creation sound; effect decides whether CreateEffect shows anything.
	/// </summary>
	public void ManualStart (Cell cell, ColorKind color, LineCandyOrientation orientation, bool silent, bool effect)
	{
		// Set first: placing the candy may burn it at once, and BurnPrivate reads both.
		this.orientation = orientation;
		this.effect = effect;
		this.ManualStart (cell, color);
		if (!silent) {
			SoundUtils.PlaySound(SoundFxManager.instance.TransformToLine, 1);
		}
	}

	public override bool CanSwap (CandyObject b)
	{
		// Line and Fantik partners always qualify; any other partner is left to the base rule.
		return b is LineCandy || b is FantikCandy || base.CanSwap (b);
	}

	protected override bool ActvateOnSwapPrivate (CandyObject b)
	{
		if (b is LineCandy) {
			StartCoroutine(BurnCross (b));
			return true;
		}

		if (b is FantikCandy) {
			StartCoroutine(BurnFantik (b));
			return true;
		}

		return base.ActvateOnSwapPrivate (b);
	}

	/// <summary>
	/// Clears this candy's row and column together. At step i it hits four cells at distance i; for
	/// a cell at column 3, row 4 and i = 2 those are (1,4), (5,4), (3,2) and (3,6).
	/// </summary>
	IEnumerator BurnCross (CandyObject b) {
		// Create animations at once
		this.CreateEffect (LineCandyOrientation.Vertical, false);
		this.CreateEffect (LineCandyOrientation.Horizontal, false);

		// Burn line
		var cell = this.Cell;

		this.Lock ();

		b.Kill ();
		this.CandyKill (processGravity: false);
		
		for (var i = 1; i < The.Level.MaxSize; ++i) {
			var burned = 0;

			burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column-i, cell.row));
			burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column+i, cell.row));
			burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column, cell.row-i));
			burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column, cell.row+i));

			// Pauses only after a step that hit something, so empty stretches pass in the same
			// frame.
			if (burned > 0) {
				yield return new WaitForSeconds(0.05f);
			}

		}

		this.Unlock ();
	}

	IEnumerator BurnFantik (CandyObject b) {
		BlockInput ();
		LockThis ();

		var cell = this.Cell;
		// The partner is killed with gravity and this candy without it, and the scan stays
		// centered on the saved cell.
		b.CandyKill (processGravity: true);
		this.CandyKill (processGravity: false);

		// Vertical:
		CreateEffect (LineCandyOrientation.Horizontal, true);
		// Covers the cells just above and below the center, which the band loop below never
		// reaches because it starts at column offset 1.
		for (int j = -1; j <= 1; ++j) {
			var burned = 0;
			if (j != 0) {
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column, cell.row + j));
			}
		}
		// Each step burns columns column-i and column+i across rows row-1 to row+1, up to six
		// cells.
		for (var i = 1; i < The.Level.MaxSize; ++i) {
			var burned = 0;

			for (int j = -1; j <= 1; ++j) {
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column-i, cell.row + j));
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column+i, cell.row + j));
			}
			

			if (burned > 0) {
				yield return new WaitForSeconds(0.05f);
			}

		}

		// Half-second gap between the horizontal and vertical bands.
		yield return new WaitForSeconds(0.5f);

		// Horizontal:
		CreateEffect (LineCandyOrientation.Vertical, true);

		// Covers the cells just left and right of the center, which the next loop never reaches.
		for (int j = -1; j <= 1; ++j) {
			var burned = 0;
			if (j != 0) {
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column + j, cell.row));
			}
		}

		// Each step burns rows row-i and row+i across columns column-1 to column+1.
		for (var i = 1; i < The.Level.MaxSize; ++i) {
			var burned = 0;
			
			for (int j = -1; j <= 1; ++j) {
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column + j, cell.row-i));
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column + j, cell.row+i));
			}

			if (burned > 0) {
				yield return new WaitForSeconds(0.05f);
			}
		}


		// Input and this candy stay blocked for the whole combo, both bands included. Input is
		// released first: the last UnlockThis kills this candy, which releases what it still holds.
		UnblockInput ();
		UnlockThis ();
	}

	// Burn all candies on axis of this candy.
	protected override IEnumerator BurnPrivate (bool scores, bool lineBurn)
	{
		var cell = this.Cell;

		this.Lock ();

		this.CreateEffect (orientation, false);
		this.CandyKill (processGravity: false);
		
		// Horizontal steps move through column±i, vertical ones through row±i; this candy's own
		// cell is never visited.
		for (var i = 1; i < The.Level.MaxSize; ++i) {
			var burned = 0;

			if (orientation == LineCandyOrientation.Horizontal) {
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column-i, cell.row));
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column+i, cell.row));
			} else {
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column, cell.row-i));
				burned = this.BurnCandyOnLine (burned, The.gameLogic.GetCell(cell.column, cell.row+i));
			}
			
			if (burned > 0) {
				yield return new WaitForSeconds(0.05f);
			}
			
		}
		
		this.Unlock ();
	}

	/// <summary>
	/// Returns burned plus one when it burns a movable candy other than this one, or when the
	/// cell's ClearContent reports success; otherwise returns it unchanged. A null cell adds
	/// nothing.
	/// </summary>
	int BurnCandyOnLine (int burned, Cell c) {
		if (c != null) {
			// If there is candy on the cell which can be moved.
			if (c.candy != null && c.CanMove ()) {
				// if it is not me,
				// because I will be steped over.
				if (c.candy != this) {
					// Burn it.
					c.candy.BurnCoroutine (scores: true);
					burned += 1;
				}
			} else if (c.ClearContent()) {
				// There is ice uder the candy. Burn it.
				burned += 1;
			}
		}
		return burned;
	}

	public override ItemKind GetKind ()
	{
		return ItemKind.LineCandy;
	}

	public override bool CanExplode ()
	{
		return true;
	}
	
	internal void CreateEffect (LineCandyOrientation orientation, bool wide) {

		// With effect off, neither the sound nor the waves appear.
		if (!effect) return;

		SoundUtils.PlaySound (SoundFxManager.instance.whopSound, 1);

		if (orientation == LineCandyOrientation.Horizontal) {
			
			// wide selects the broader wave prefab, which BurnFantik uses for its three-wide
			// bands.
			GameObject wave = (GameObject)Instantiate (wide ? GamePrefabs.instance.horWideWavePrefab : GamePrefabs.instance.horWavePrefab, transform.position, Quaternion.identity);
			// Every wave lives 1 s. Each is moved 18 units over 8 s, so only the first part of
			// that travel is ever shown.
			Destroy (wave, 1f);
			iTween.MoveBy(wave, new Vector3(18, 0, 0), 8f);

			GameObject mirroredWave = (GameObject)Instantiate (wide ? GamePrefabs.instance.horWideWavePrefab : GamePrefabs.instance.horWavePrefab, transform.position, Quaternion.identity);
			// A second copy turned 180 degrees about z, facing the opposite way along the same
			// axis.
			mirroredWave.transform.localEulerAngles = new Vector3(0, 0, 180);
			Destroy (mirroredWave, 1f);
			iTween.MoveBy(mirroredWave, new Vector3(18, 0, 0), 8f);
		} else {
			GameObject wave = (GameObject)Instantiate (wide ? GamePrefabs.instance.verWideWavePrefab : GamePrefabs.instance.verWavePrefab, transform.position, Quaternion.identity);
			Destroy (wave, 1f);
			iTween.MoveBy(wave, new Vector3(0, 18, 0), 8f);

			GameObject mirroredWave = (GameObject)Instantiate (wide ? GamePrefabs.instance.verWideWavePrefab : GamePrefabs.instance.verWavePrefab, transform.position, Quaternion.identity);
			mirroredWave.transform.localEulerAngles = new Vector3(0, 0, 180);
			Destroy (mirroredWave, 1f);
			iTween.MoveBy(mirroredWave, new Vector3(0, 18, 0), 8f);
		}
	}
}
