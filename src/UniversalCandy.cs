using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/**
 * Object which has mass destroying functions. 
 * Can be created if match 5.
 */
public class UniversalCandy : CandyObject {
	/// <summary>
	/// When not silent, this candy stays locked until the creation particle finishes, because
	/// CandyEffect calls UnlockThis at that point.
	/// </summary>
	public void ManualStart(Cell cell, bool silent) {
		base.ManualStart (cell);

		if (!silent) {
			GameObject candyEffect = Instantiate(GamePrefabs.instance.megaCandyCreation, this.transform.position, Quaternion.identity) as GameObject;
			LockThis();
			candyEffect.AddComponent<CandyEffect>().ManualStart(this.UnlockThis);
			SoundUtils.PlaySound(SoundFxManager.instance.TransformToMegaGem, 1);
		}
	}

	/**
	 * Verify can we combine this candy with the other. 
	 * 
	 * Useful is here we check combine with Normal, LineCandy and UniveralCandy. 
	 * 
	 * returns true if there is at least something which could be activated when candies swaps on the field.
	 */
	public override bool CanSwap (CandyObject b)
	{
		return b is NormalCandy || 
					 b is UniversalCandy || 
					 b is FantikCandy || 
					 b is LineCandy ||
					 b is JokerCandy;
	}



	/**
	 * burn combination. 
	 */ 
	protected override bool ActvateOnSwapPrivate (CandyObject b) {
		// At most one cast is non-null. The checks run in the order normal, joker, line, fantik,
		// universal; any other partner still returns true with nothing started.
		var normal = b as NormalCandy;
		var lineCandy = b as LineCandy;
		var fantik = b as FantikCandy;
		var universal = b as UniversalCandy;
		var joker = b as JokerCandy;

		GameObject explosion;

		// Effect with light. Shows where we can create new candy.
		explosion = Instantiate(GamePrefabs.instance.megaCandyExplosion, this.transform.position, Quaternion.identity) as GameObject;

		if (normal) {
			StartCoroutine(this.BurnNormal(normal.Color));

		} else if (joker != null) {
			StartCoroutine (this.BurnUniversal (joker));

		} else if (lineCandy != null) {
			StartCoroutine (this.BurnLine (lineCandy.Color, lineCandy));
			
		} else if (fantik != null) {
			StartCoroutine (this.BurnFantik(fantik.Color, b.Cell));

		} else if (universal) {
			StartCoroutine(this.BurnUniversal(universal));
		}
		return true;
	}


	/// <summary>
	/// First pass turns every candy of the colour, except existing line candies, into a line candy,
	/// one every 0.15 s; the second pass then burns them.
	/// </summary>
	IEnumerator BurnLine(ColorKind color, LineCandy lineCandy) {
		this.LockThis ();
		this.Lock ();

		this.CandyKill (processGravity: false);
		lineCandy.Kill ();

		Cell[,] cells = The.gameLogic.cells;
		int rows = cells.GetLength(0), cols = cells.GetLength(1);
		for (int y = 0; y < rows; y++) {
			for (int x = 0; x < cols; x++) {
				var cell = cells[y, x];
				var candy = cell.candy as BaseColorCandy;
				if (!(candy is LineCandy) && candy != null && candy.FitColor(color)) {

					candy.KillSilent (true, false);
					cell.AddLineCandy (color, null, null, false, true);

					// Disable activation until all candies will be 
					// transformed to line candies.
					// Otherwise, case can be invoked,
					// when first row gems was created (activationDisabled = false)
					// and finally exploded.
					cell.candy.activationDisabled = true;

					// Display electric effect if required.
					this.InstanciateElectricEffect (cell.candy.transform);
					SoundUtils.PlaySound(SoundFxManager.instance.tickSound, 1);

					yield return new WaitForSeconds (.15f);
				} 
			}
		}

		this.Unlock ();

		// Delay between gem exploding.
		// Explode candies from bottom to top.
		Cell[,] boardCells = The.gameLogic.cells;
		int boardRows = boardCells.GetLength(0), boardCols = boardCells.GetLength(1);
		for (int y = 0; y < boardRows; y++) {
			for (int x = 0; x < boardCols; x++) {
				var cell = boardCells[y, x];
				var candy = cell.candy as BaseColorCandy;
				if (candy != null && candy.FitColor(color)) {
					// Now activate candies.
					candy.activationDisabled = false;
					candy.BurnCoroutine (true, false);
					yield return new WaitForSeconds (.15f);
				}
			}
		}

		this.UnlockThis ();

		this.Kill ();
	}

	/**
	 * burn all NormalCandies with specified color.
	 */
	IEnumerator BurnNormal(ColorKind color) {
		this.LockThis ();
		this.LockFall ();

		Cell[,] cells = The.gameLogic.cells;
		int rows = cells.GetLength(0), cols = cells.GetLength(1);
		for (int y = 0; y < rows; y++) {
			for (int x = 0; x < cols; x++) {
				var cell = cells[y, x];
				if (cell.candy != null) {
					var candy = cell.candy as BaseColorCandy;
					if (candy != null && candy.FitColor(color)) {
						this.InstanciateElectricEffect (candy.transform);
						cell.candy.BurnCoroutine (scores: true);
						yield return new WaitForSeconds(0.05f);
					}
				}
			}
		}

		// Wait a little after last candy will burned.
		yield return new WaitForSeconds (.5f);

		this.UnlockFall ();
		this.UnlockThis ();
		this.CandyKill (processGravity: false);
	}

	/// <summary>
	/// Used for both universal and joker partners: every candy on the board except the two swapped
	/// ones burns, 0.035 s apart.
	/// </summary>
	IEnumerator BurnUniversal(CandyObject another) {
		// Kill another universal candy silently without burn and score.
		another.Kill ();
		// Kill this without gravity processing to avoid falling gems
		// on the board.
		this.LockThis ();
		this.CandyKill (processGravity: false);

		// Burning here strats from left bottom corner 
		// to left top, then to right bottom then right top, etc.
		for (int x = 0; x < The.Level.numberOfColumns; ++x) {
			for (int y = 0; y < The.Level.numberOfRows; ++y) {
				var cell = The.gameLogic.GetCell(x, y);
				// Null cells and empty cells are skipped.
				if (cell != null
				    && cell.candy != null
				    && cell.candy != this
				    && cell.candy != another) 
				{
					this.InstanciateElectricEffect(cell.candy.transform);
					cell.candy.BurnCoroutine(scores: true);
					yield return new WaitForSeconds(0.035f);
				}
			}
		}

		this.UnlockThis ();
	}

	/// <summary>
	/// All matching candies burn at once, with no per-candy delay. After 1 s, and once the board
	/// reports ready, whatever now sits in the partner's cell is activated against this candy if
	/// CanSwap allows it, so the combo can chain.
	/// </summary>
	IEnumerator BurnFantik(ColorKind color, Cell partnerCell) {
		BlockInput();

		partnerCell.candy.CandyKill (burning: true, processGravity: true);

		Cell[,] cells = The.gameLogic.cells;
		int rows = cells.GetLength(0), cols = cells.GetLength(1);
		for (int y = 0; y < rows; y++) {
			for (int x = 0; x < cols; x++) {
				var cell = cells[y, x];
				if (cell.candy != null) {
					var candy = cell.candy as BaseColorCandy;
					if (candy != null && candy.FitColor(color)) {
						this.InstanciateElectricEffect(candy.transform);
						cell.candy.BurnCoroutine(scores: true);
					}
				}
			}
		}

		// Givett the time to burned candy.
		yield return new WaitForSeconds (1f);

		// Wait if another gems are falling.
		while (!The.gameLogic.IsReady()) {
			yield return null;
		}

		// Now activate the another candy which was swapped 
		// with the candy that caused the burning.
		if (partnerCell.candy != null && CanSwap(partnerCell.candy)) {
			ActvateOnSwapPrivate(partnerCell.candy);
		}

		UnblockInput();
	}

	/// <summary>
	/// A universal candy burned by something other than a swap clears a random colour.
	/// </summary>
	protected override IEnumerator BurnPrivate (bool scores, bool lineBurn)
	{
		this.Lock ();
		yield return StartCoroutine (BurnNormal (The.gameLogic.GetRandomColor ()));
		this.Unlock ();

		this.Kill ();
	}

	/// <summary>
	/// True as soon as any neighbour offset holds a candy; a universal candy with no neighbours
	/// cannot burn.
	/// </summary>
	public override bool CanBurn () {
		foreach (GameLogic.XY offset in GameLogic.Neighbours) {
			CandyObject neighbour = GetNeighbour(offset.x, offset.y);
			if (neighbour != null) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing, so a forced or regular burn check never burns this candy.
	/// </summary>
	public override void CheckBurnPrivate (bool forced)
	{
		
	}

	public override ItemKind GetKind ()
	{
		return ItemKind.Mega;
	}

	public override ColorKind GetColor() {
		return ColorKind.Random;
	}

	public override bool CanExplode () {
		return true;
	}

	/**
	 * Instanciate animation between Universal candy and target.
	 */ 
	void InstanciateElectricEffect(Transform target) {
		SoundUtils.PlaySound (SoundFxManager.instance.electricZapSound, 1);

		var targetPos = target.position;
		var pos = transform.position;
		// The field is centred midway between this candy and the target and stretched to their
		// distance. Example: candies at (0,0) and (3,4) give a centre of (1.5,2) and an x scale of
		// 5.
		var spawnPos =  (pos + targetPos) * 0.5f + new Vector3 (0, 0, -1);

		var electricField = (GameObject) Instantiate(GamePrefabs.instance.electricFieldPrefab, spawnPos, Quaternion.identity);
		electricField.transform.localScale = new Vector3 (Vector2.Distance (pos, targetPos), electricField.transform.localScale.y, electricField.transform.localScale.z);
		electricField.transform.rotation = Quaternion.LookRotation (pos - targetPos);

		var angle = electricField.transform.localEulerAngles.x;
		
		// The pitch from LookRotation becomes a z angle, mirrored when the target lies to the
		// left.
		if (targetPos.x < pos.x)
			angle = 180 - angle;
		
		electricField.transform.localEulerAngles = new Vector3 (0f, 0f, angle);
		
		var scaleTime = 0.3f;

		// Make electricity field moving.
		UIUtils.SetTimeout (delegate() {
			if (electricField != null) {
				electricField.transform.localScale = new Vector3 (-electricField.transform.localScale.x, electricField.transform.localScale.y);
			}
		}, (int) ((scaleTime / 5) * 1000));
		
		UIUtils.SetTimeout (delegate() {
			if (electricField != null) {
				electricField.transform.localScale = new Vector3 (electricField.transform.localScale.x, -electricField.transform.localScale.y);
			}
		}, (int) ((scaleTime / 5 * 2) * 1000));
		
		UIUtils.SetTimeout (delegate() {
			if (electricField != null) {
				electricField.transform.localScale = new Vector3 (-electricField.transform.localScale.x, electricField.transform.localScale.y);
			}
		}, (int) ((scaleTime / 5 * 3) * 1000));
		
		UIUtils.SetTimeout (delegate() {
			if (electricField != null) {
				electricField.transform.localScale = new Vector3 (electricField.transform.localScale.x, -electricField.transform.localScale.y);
			}
		}, (int) ((scaleTime / 5 * 4) * 1000));
		
		Destroy (electricField, scaleTime);
	}
	
}
