/*
 * A colour bomb that clears its neighbourhood. Kill arms it, while a line burn or a swap with
 * another such bomb fires an immediate blast that leaves it alive and also arms it. ActivateBomb
 * notifies the neighbours and blocks input. Once the game logic is ready, each instance's Update
 * makes every armed bomb on the board start a killing blast that first releases input. Two
 * particle and rotation sets show whether the bomb is idle or armed.
 */
using System.Collections;
using UnityEngine;

public class FantikCandy : ColorCandy
{
	private bool bombActivated;
	private bool bombStarted;
	private int bombRadius;
	/// <summary>
	/// Read by Bomb before its first yield. The line-burn path sets it to delay the killing blast
	/// by 0.5 s.
	/// </summary>
	private bool bombWait;
	public ParticleSystem Level1Particles;
	public TweenRotation Level1TweenRotation;

	public ParticleSystem Level2Particles;
	public TweenRotation Level2TweenRotation;

	private int currentLevel;

	public void ManualStart(Cell cell, ColorKind color, bool silent)
	{
		ManualStart(cell, color);
		if (!silent)
		{
			SoundUtils.PlaySound(SoundFxManager.instance.TransformToFantik,1f);
		}
		if (Level1Particles != null)
		{
		    // Particle sizes are scaled to the board once, at creation.
		    Level1Particles.startSize *= GameGui.instance.boardScale;
		}

        if (Level2Particles != null)
        {
            Level2Particles.startSize *= GameGui.instance.boardScale;
        }

        SetLevel1();
	}

	private void SetLevel1()
	{
		if (currentLevel != 1)
		{
			if (Level1Particles != null)
			{
				Level1Particles.gameObject.SetActive(true);
			}
			if (Level1TweenRotation != null)
			{
				Level1TweenRotation.enabled = true;
			}
			if (Level2Particles != null)
			{
				Level2Particles.gameObject.SetActive(false);
			}
			if (Level2TweenRotation != null)
			{
				Level2TweenRotation.enabled = false;
			}
			currentLevel = 1;
		}
	}

	private void SetLevel2()
	{
		if (currentLevel != 2)
		{
			if (Level1Particles != null)
			{
				Level1Particles.gameObject.SetActive(false);
			}
			if (Level1TweenRotation != null)
			{
				Level1TweenRotation.enabled = false;
			}
			if (Level2Particles != null)
			{
				Level2Particles.gameObject.SetActive(true);
			}
			if (Level2TweenRotation != null)
			{
				Level2TweenRotation.enabled = true;
			}
			currentLevel = 2;
		}
	}

	public override ItemKind GetKind()
	{
		return ItemKind.Fantik;
	}

	public override bool CanExplode()
	{
		return !bombActivated && !bombStarted && !killed;
	}

	protected override IEnumerator BurnPrivate(bool scores, bool lineBurn)
	{
		if (lineBurn)
		{
			// The blast starts before ActivateBomb sets bombWait, so it reads the previous value.
			// Only the later killing blast is sure to wait.
			StartCoroutine(Bomb(1, false));
			ActivateBomb(1, true);
		}
		else
		{
			Kill();
		}
		yield break;
	}

	public override void Kill()
	{
		if (!bombActivated && !bombStarted)
		{
			ActivateBomb(1, false);
		}
	}

	private void ActivateBomb(int radius, bool wait)
	{
		// Neighbours are notified at arming, before the piece is removed. Input stays blocked
		// until CheckBomb starts the blast.
		OnCandyKilled();
		BlockInput();
		bombRadius = radius;
		bombActivated = true;
		bombWait = wait;
	}

	public override bool CanSwap(CandyObject b)
	{
		if (b is FantikCandy)
		{
			return true;
		}
		return base.CanSwap(b);
	}

	protected override bool ActvateOnSwapPrivate(CandyObject b)
	{
		var other = b as FantikCandy;
		if (other != null)
		{
			BigBurn();
			other.BigBurn();
			return true;
		}
		return false;
	}

	private void BigBurn()
	{
		StartCoroutine(Bomb(2, false));
		ActivateBomb(2, false);
	}

	private void Update()
	{
		base.Update();
		if (killed || needToKill || bombStarted)
		{
			SetLevel2();
		}
		else if (bombActivated)
		{
			SetLevel2();
		}
		else
		{
			SetLevel1();
		}
		// Every bomb scans the whole board each frame. CheckBomb's flags mean that only the first
		// call after arming starts a blast.
		if (The.gameLogic.IsReady() && !killed)
		{
			Cell[,] cells = The.gameLogic.cells;
			int lengthOuter = cells.GetLength(0);
			int lengthInner = cells.GetLength(1);
			for (int i = 0; i < lengthOuter; i++)
			{
				for (int j = 0; j < lengthInner; j++)
				{
					Cell cell = cells[i, j];
					var fantikCandy = cell.candy as FantikCandy;
					if (fantikCandy != null)
					{
						fantikCandy.CheckBomb();
					}
				}
			}
		}
	}

	private void CheckBomb()
	{
		if (!bombStarted && bombActivated && !killed)
		{
			UnblockInput();        
			bombStarted = true;
			bombActivated = false;
			StartCoroutine(Bomb(bombRadius, true));
		}
	}

	private IEnumerator Bomb(int radius, bool kill)
	{
		// Balanced by the effect, which is handed UnlockThis as its completion callback. The
		// CandyKill below therefore only marks the piece, and it dies when the effect ends.
		LockThis();

		if (bombWait)
		{
			yield return new WaitForSeconds(0.5f);
		}
		SoundUtils.PlaySound(SoundFxManager.instance.fantikExplodeSound, 1f);
		GameObject effect;
		if (!kill)
		{
			effect = Instantiate(GamePrefabs.instance.fantik1Explosion, transform.position, Quaternion.identity) as GameObject;
		}
		else
		{
			effect = Instantiate(GamePrefabs.instance.fantik2Explosion, transform.position, Quaternion.identity) as GameObject;
		}
		effect.AddComponent<CandyEffect>().ManualStart(UnlockThis);

		Cell currentCell = Cell;
		The.gameLogic.AddScoreNoMult(540, gameObject, GetColor());
		// Radius 1 covers the 8 surrounding cells and radius 2 the 24 of a 5×5 square. Occupied
		// cells get a non-scoring line burn; empty cells have their content cleared.
		for (int dx = -radius; dx <= radius; dx++)
		{
			for (int dy = -radius; dy <= radius; dy++)
			{
				if (dx != 0 || dy != 0)
				{
					Cell nextCell = The.gameLogic.GetCell(currentCell.column + dx, currentCell.row + dy);
					if (nextCell != null)
					{
						if (nextCell.candy != null)
						{
							nextCell.candy.BurnCoroutine(false, true);
						}
						else
						{
							nextCell.ClearContent();
						}
					}
				}
			}
		}
		if (kill)
		{
			CandyKill(false, true, true);
		}
		bombStarted = false;
	}
}
