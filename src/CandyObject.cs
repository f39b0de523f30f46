/*
 * Base behaviour for a board piece. It binds to a Cell, travels there by a falling or flying
 * coroutine, becomes ready after a short delay, and then asks its subclass whether it burns. If
 * the piece may still fall, that check is deferred to Update, which runs it once the game logic is
 * ready and the piece is unlocked. Lock counters live on the piece, and common, fall and input
 * locks are mirrored into the game logic, so every lock call needs its matching unlock. A piece
 * killed while hard-locked is only marked, and dies when UnlockThis brings the count back to zero.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Subclasses supply kind, colour, burn rules and the burn coroutine. ManualStart must run before
/// any movement, because it caches the renderer, the material and the rest scale that later steps
/// use.
/// </summary>
public abstract class CandyObject : MonoBehaviour
{
	internal Cell Cell;
	internal bool isSelected;
	internal bool activationDisabled;
	private Material material;
	private Vector3 initialScale;
	internal bool Ready;
	private bool activated;
	private bool activatedThis;
	/// <summary>
	/// Hard lock count. While it is above zero a non-forced kill is only recorded in needToKill,
	/// and Delete waits before destroying the object.
	/// </summary>
	private int locked;
	/// <summary>
	/// Soft lock count, fed by fall and input locks. It does not defer kills, but Delete still
	/// waits for it to reach zero.
	/// </summary>
	private int softLocked;
	/// <summary>
	/// Set when a kill arrives while the piece is locked. UnlockThis performs the kill once the
	/// hard lock count returns to zero.
	/// </summary>
	internal bool needToKill;
	private Renderer render;
	/// <summary>
	/// Consumed by Update, which runs the deferred burn check once the game logic is ready and this
	/// piece is not locked.
	/// </summary>
	private bool checkBurnScheduled;
	public bool killed;
	/// <summary>
	/// Fall speed in local units per second. It is kept across consecutive drops so that chained
	/// falls keep their momentum.
	/// </summary>
	private float velocity;
	/// <summary>
	/// Frame on which the last move finished. A Drop starting more than one frame later restarts
	/// from rest.
	/// </summary>
	private int lastvecolityFrame;
	private Vector3 lastDirection;
	private bool killEffectPlayed;
	private bool animated;
	private bool ReadyInProgress;

	public void CheckBurn(bool forced)
	{
		if (killed)
		{
			return; // was detected as alive on check. Will die on wave end.
		}
		// When the game logic is locked and the check is not forced, the check is deferred to
		// Update through the scheduled flag rather than dropped.
		if (The.gameLogic.IsUnlocked() || forced)
		{
			CheckHarvest();
			CheckBurnPrivate(forced);
		}
		else
		{
			ScheduleCheckBurn();
		}
	}

	protected void ScheduleCheckBurn()
	{
		// Each deferral also resets the game logic's lose timer.
		checkBurnScheduled = true;
		The.gameLogic.ResetLoseTimer();
	}

	protected virtual void CheckHarvest()
	{
		// Harvest happens only in collect-target levels, for a piece on a collector cell that the
		// level's target accepts.
		if (The.Level.WinCondition == WinCondition.CollectTargetItems)
		{
			if (Cell.collector)
			{
				if (The.Level.FitTarget(this, null))
				{
					Harvest();
				}
			}
		}
	}

	public abstract bool CanSwap(CandyObject b);

	public bool ActvateOnSwap(CandyObject b)
	{
		return ActvateOnSwapPrivate(b);
	}

	protected abstract bool ActvateOnSwapPrivate(CandyObject b);

	public void BurnCoroutine(bool scores = true, bool lineBurn = false)
	{
		// activatedThis makes the burn one-shot, so a second request, for example from an
		// overlapping blast, is ignored. The coroutine runs on the game logic object, so this
		// piece's StopAllCoroutines does not end it.
		if (!activatedThis && !activationDisabled)
		{
			activatedThis = true;
			The.gameLogic.StartCoroutine(BurnPrivate(scores, lineBurn));
		}
	}

	protected abstract IEnumerator BurnPrivate(bool scores, bool lineBurn);

	public abstract bool CanBurn();
	public abstract void CheckBurnPrivate(bool forced);
	public abstract ItemKind GetKind();
	public abstract ColorKind GetColor();

	public abstract bool CanExplode();

	private static int nameIndex;

	protected void ManualStart(Cell cell)
	{
		render = GetComponentInChildren<Renderer>();
		// Reading Renderer.material gives this renderer its own material instance, so the tint
		// changes in SelectMe affect only this piece.
		material = render.material;
		material.shader = GamePrefabs.instance.ObjectsShader;
		initialScale = transform.localScale;
		gameObject.AddComponent<CandyObjectTouch>();
		SetCell(cell, null, true, false);
		// A new piece takes the speed of the piece in the row below (dy = 1), so it joins a
		// falling column at that column's speed.
		CandyObject other = GetNeighbour(0, 1);
		if (other != null)
		{
			velocity = other.velocity;
		}
		name = string.Format("{0}x{1} {2} {3} {4}", cell.column, cell.row, GetKind(), GetColor(), nameIndex++);
		The.gameLogic.OnCreateCandy(GetKind(), GetColor());
	}

	// The hint waits this pause before it pulses; a touch or a move stops it first (StopAnimating).
	internal void AnimateIn(float time = 5f)
	{
		Invoke("Animate", time);
	}

	internal void Animate()
	{
		animated = true;
		CancelInvoke("Animate");
		StopCoroutine("AnimateCoroutine");
		StartCoroutine("AnimateCoroutine");
	}

	private IEnumerator AnimateCoroutine()
	{
		while (true)
		{
			// Pulses between 1/1.2 and 1.2 times the rest scale, taking 0.8 s each way. Only a
			// stop by name ends it, which is why it is started by string.
			Vector3 grownScale = initialScale*1.2f;

			Vector3 shrunkScale = initialScale/1.2f;

			Timer t = new Timer(0.8f);
			while (!t.IsEnded())
			{
				transform.localScale = Vector3.Lerp(shrunkScale, grownScale, t.GetCompletePercent());
				yield return null;
			}
			t = new Timer(0.8f);
			while (!t.IsEnded())
			{
				transform.localScale = Vector3.Lerp(grownScale, shrunkScale, t.GetCompletePercent());
				yield return null;
			}
			yield return null;
		}
	}

	internal void StopAnimating()
	{
		// Unity's destroyed-object check lets this run on a destroyed piece. Scale is restored
		// only for a live piece that was pulsing, so a shrink to zero from KillEffect is not
		// undone.
		if (this != null)
		{
			CancelInvoke("Animate");
			StopCoroutine("AnimateCoroutine");
			if (!killed && !needToKill && animated)
			{
				transform.localScale = initialScale;
			}
		}
		animated = false;
	}

	internal void SelectMe()
	{
		isSelected = true;
		material.SetColor("_TintColor", new Color(1, 1, 1, 0.5f));
	}

	internal void UnSelectMe()
	{
		isSelected = false;
		material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
	}

	public CandyObject GetNeighbour(int dx, int dy)
	{
		if (Cell == null)
		{
			return null;
		}
		// A positive dy is the row below, matching the fall code. The result is null when either
		// the cell or its candy is missing.
		Cell other = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
		return other == null ? null : other.candy;
	}

	public void SetCell(Cell newCell, Action onReady = null, bool bounce = true, bool forced = false)
	{
		SetCellRaw(newCell);
		NormalizePosition(onReady, bounce, forced);
	}

	public void SetCellRaw(Cell newCell)
	{
		// The old cell is not cleared here, so moving callers go through MoveToCell. This only
		// logs when the piece's current cell already holds a different piece.
		if (Cell != null && Cell.candy != null && Cell.candy != this)
		{
			Debug.LogError("Replacing candy " + Cell.candy + " with " + this + " at " + newCell);
		}
		Cell = newCell;
		Cell.candy = this;
	}

	public void ClearCell()
	{
		if (Cell == null || Cell.candy == null)
		{
			return;
		}
		// The cell is released only while it still points at this piece, so a cell already taken
		// by another piece keeps that piece.
		if (Cell.candy == this)
		{
			Cell.candy = null;
			Cell = null;
		}
	}

	public void NormalizePosition(Action onReady, bool bounce, bool forced)
	{
		Action onArrival = () =>
		{
			SetReadyTrue();
			transform.localPosition = Cell.position;
			// A piece that can or may still fall only schedules its burn check, so matches are
			// judged after the column settles.
			if (MaybeWillFallDown() || CanFallDiagonal() || CanFallDown())
			{
				ScheduleCheckBurn();
			}
			else
			{
				CheckBurn(false);
			}
			if (onReady != null)
			{
				onReady();
			}
		};
		float distance = Vector3.Distance(Cell.position, transform.localPosition);
		// Within 0.01 units the piece counts as arrived at once. Otherwise a forced move flies at
		// fixed speed and any other move drops under gravity. Readiness is cleared first so the
		// moving piece is not treated as settled.
		if (distance > 0.01f)
		{
			SetReadyFalse();
			if (forced)
			{
				StartCoroutine(Fly(onArrival, Cell.position - transform.localPosition));
			}
			else
			{
				StartCoroutine(Drop(bounce, onArrival, Cell.position - transform.localPosition));
			}
		}
		else
		{
			onArrival();
		}
	}

	private void SetReadyTrue()
	{
		StartCoroutine("SetReady");
	}

	public void SetReadyFalse()
	{
		Ready = false;
		ReadyInProgress = false;
		StopCoroutine("SetReady");
	}

	private IEnumerator SetReady()
	{
		// ReadyInProgress covers the 0.1 s before Ready turns true, so
		// IsUnlockedAndReadyOnProgress already treats the piece as settled. SetReadyFalse stops
		// this by name if the piece moves again.
		ReadyInProgress = true;

		yield return new WaitForSeconds(0.1f);
		Ready = true;
		ReadyInProgress = false;
		CheckBurn(false);
	}

	private IEnumerator Drop(bool bounce, Action callback, Vector3 direction)
	{
		CancelInvoke("PlayDropSound");

		float targetPath = direction.magnitude;
		direction = direction.normalized;
		float path = 0;
		// A drop that does not continue straight on from the previous move starts at rest. A
		// direction change of more than 0.2 between unit vectors quarters the speed; for example,
		// vertical to a 45° diagonal differs by about 0.77.
		if (lastvecolityFrame + 1 < Time.frameCount)
		{
			velocity = 0;
		}
		if (Vector3.Distance(direction, lastDirection) > 0.2f)
		{
			velocity /= 4;
		}
		lastDirection = direction;
		CheckCollision();
		while (true)
		{
			float currentPath = velocity*Time.deltaTime;
			path += currentPath;
			// The last partial step is not drawn; the position snaps to the cell below.
			if (path >= targetPath)
			{
				break;
			}
			transform.localPosition += direction*currentPath;
			// Gravity of 40 units per second squared: starting at rest, the speed is 10 units/s
			// after 0.25 s.
			velocity += 40f*Time.deltaTime;
			CheckCollision();
			yield return null;
		}
		if (Cell == null)
		{
			yield break;
		}
		transform.localPosition = Cell.position;
		bool canFallDiagonal = CanFallDiagonal();
		bool canFallDown = CanFallDown();
		bool maybeWillFallDown = MaybeWillFallDown();
		Invoke("PlayDropSound", 0.005f);
		// The piece bounces when it cannot fall now but MaybeWillFallDown still holds. Its speed
		// is reversed at 15%, so landing at 20 units/s sends it back at 3. The path then runs
		// negative and the loop ends when gravity returns it past zero, after about 0.15 s.
		if (!canFallDiagonal && !canFallDown && maybeWillFallDown && bounce)
		{
			path = 0;
			velocity = -velocity*0.15f;
			while (true)
			{
				float currentPath = velocity*Time.deltaTime;
				path += currentPath;
				if (path > 0)
				{
					break;
				}
				transform.localPosition += direction*currentPath;
				velocity += 40f*Time.deltaTime;
				yield return null;
			}
		}
		lastvecolityFrame = Time.frameCount;
		if (Cell == null)
		{
			yield break;
		}
		transform.localPosition = Cell.position;
		callback();
	}

	private void PlayDropSound()
	{
		SoundFxManager.instance.PlayCandyDropSound();
	}

	private IEnumerator Fly(Action callback, Vector3 direction)
	{
		float targetPath = direction.magnitude;
		direction = direction.normalized;
		float path = 0;
		lastDirection = direction;
		// Forced moves use a constant 7.5 units/s with no gravity or bounce. Speed and direction
		// are left set so that a following Drop can chain from them.
		velocity = 7.5f;
		while (true)
		{
			float currentPath = velocity*Time.deltaTime;
			path += currentPath;
			if (path >= targetPath)
			{
				break;
			}
			transform.localPosition += direction*currentPath;
			yield return null;
		}
		if (Cell == null)
		{
			yield break;
		}
		transform.localPosition = Cell.position;
		lastvecolityFrame = Time.frameCount;
		if (Cell == null)
		{
			yield break;
		}
		transform.localPosition = Cell.position;
		callback();
	}

	private void CheckCollision()
	{
		if (Cell == null)
		{
			return;
		}
		Cell downCell = The.gameLogic.GetCell(Cell.column, Cell.row + 1);
		if (downCell != null)
		{
			if (downCell.candy != null)
			{
				if (downCell.candy != this)
				{
					// Within 0.8 units of the piece below, a falling piece cannot go faster than
					// that piece, so it never passes through it.
					if (Vector3.Distance(transform.localPosition, downCell.candy.transform.localPosition) < 0.8f)
					{
						velocity = Math.Min(velocity, downCell.candy.velocity);
					}
				}
			}
		}
	}

	internal bool MaybeWillFallDown()
	{
		Cell downCell = The.gameLogic.GetCell(Cell.column, Cell.row + 1);
		// True when the cell below accepts movement and is either empty or holds a piece whose
		// velocity vector differs from this one's by more than 0.2.
		return CanMove() && downCell != null && downCell.CanMove() && (downCell.candy == null || Vector2.Distance(downCell.candy.velocity*downCell.candy.lastDirection, velocity*lastDirection) > 0.2f);
	}

	public void CandyKill(bool forced, bool stopCoroutines, bool effect)
	{
		// The destruction is reported to the game logic at most once. An unlocked piece, or a
		// forced kill, dies now; a locked piece only plays its effect and is marked.
		if (!killed && !needToKill)
		{
			The.gameLogic.OnDestroyCandy(this);
		}
		if (locked == 0 || forced)
		{
			KillRaw(stopCoroutines, effect);
		}
		else if (!needToKill)
		{
			if (effect)
			{
				KillEffect();
			}
			needToKill = true;
		}
	}

	// Older call form: burning plays the kill effect. processGravity needs no flag: a piece still locked by
	// its combo is only marked (never forced), so its cell stays filled until UnlockThis kills it.
	public void CandyKill(bool burning = false, bool processGravity = true)
	{
		CandyKill(false, true, burning);
	}

	public virtual void Kill()
	{
		CandyKill(false, true, true);
	}

	public void MoveToCell(Cell emptyCell, Action callback, bool bounce, bool forced)
	{
		ClearCell();
		SetCell(emptyCell, callback, bounce, forced);
	}

	public bool CheckFallDiagonal()
	{
		// The fall counter alternates which side is tried first: odd counts try the right, even
		// counts the left.
		Cell.fallCounter++;
		if (Cell.fallCounter%2 == 0)
		{
			return CheckFallDiagonal(-1, 1) || CheckFallDiagonal(1, 1);
		}
		return CheckFallDiagonal(1, 1) || CheckFallDiagonal(-1, 1);
	}

	public bool CheckFallDown()
	{
		// The move is unconditional; CanFallDown tests this same cell beforehand.
		Cell nextCell = The.gameLogic.GetDownCell(Cell.column, Cell.row);
		MoveToCell(nextCell, null, true, false);
		return true;
	}

	public bool CanFallDiagonal()
	{
		return !killed && (CanFallDiagonal(-1, 1) || CanFallDiagonal(1, 1));
	}

	public bool CanFallDown()
	{
		Cell nextCell = The.gameLogic.GetDownCell(Cell.column, Cell.row);
		if (nextCell != null && nextCell.candy == null && nextCell.CanMove() && CanMove())
		{
			return true;
		}
		return false;
	}

	private bool CheckFallDiagonal(int dx, int dy)
	{
		if (CanFallDiagonal(dx, dy))
		{
			// A piece still locked or not yet settled in the cell straight below blocks the
			// diagonal slide for now.
			Cell sideCell = The.gameLogic.GetCell(Cell.column, Cell.row + dy);
			if (sideCell != null && sideCell.candy != null && !sideCell.candy.IsUnlockedAndReadyOnProgress())
			{
				return false;
			}

			Cell nextCell = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
			MoveToCell(nextCell, null, false, false);
			return true;
		}
		return false;
	}

	public bool IsUnlockedAndReadyOnProgress()
	{
		return locked == 0 && (Ready || ReadyInProgress);
	}

	public bool CanFallDiagonal(int dx, int dy)
	{
		if (!CanMove() || killed)
		{
			return false;
		}
		// A piece that would already burn stays where it is.
		if (CanBurn())
		{
			return false;
		}
		//check column for emply cell
		for (int checkDy = 0; checkDy < The.Level.MaxSize; checkDy++)
		{
			Cell cell = The.gameLogic.GetCell(Cell.column + dx, Cell.row - checkDy);
			if (cell == null || !cell.CanMove())
			{
				break;
			}
			if (cell.candy != null)
			{
				return false;
			}
		}
		Cell nextCell = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
		if (nextCell != null && nextCell.CellConfig.isAvalable && nextCell.candy == null && nextCell.CanMove() && !nextCell.IsGenerator)
		{
			return true;
		}
		return false;
	}

	public void KillRaw(bool stopCoroutines, bool effect)
	{
		if (!killed)
		{
			// OnCandyKilled runs first because KillSilent clears Cell, which the notification
			// needs.
			OnCandyKilled();
			KillSilent(stopCoroutines, effect);
		}
	}

	protected void OnCandyKilled()
	{
		Cell.OnCandyKilled();
		The.gameLogic.OnNeighbourKilled(Cell.column, Cell.row);
	}

	public void KillSilent(bool stopCoroutines = true, bool effect = false)
	{
		if (killed)
		{
			Debug.LogWarning("Already killed?");
			return;
		}
		if (this == null)
		{
			Debug.LogWarning("Already killed");
			return;
		}
		StopAnimating();
		ClearCell();
		needToKill = false;
		// Releasing every fall, input and common lock before stopping coroutines keeps the game
		// logic's counters balanced. A coroutine that is stopped could no longer release its
		// locks.
		if (stopCoroutines)
		{
			UnlockAll();
			CheckLocks();
			StopAllCoroutines();
		}
		killed = true;
		// Delete is started after StopAllCoroutines, so it survives that call.
		StartCoroutine(Delete(effect));
	}

	private IEnumerator Delete(bool effect)
	{
		if (effect)
		{
			KillEffect();
		}
		else
		{
			// Without the effect the piece vanishes at once by scaling to zero. In both cases the
			// object lingers at least 1 s and until every lock is gone.
			transform.localScale = Vector3.zero;
		}
		yield return new WaitForSeconds(1);
		while (IsLocked() || IsLockedSoft())
		{
			yield return null;
		}
		iTween.Stop(gameObject);
		CheckLocks();
		Destroy(gameObject);
	}

	private void CheckLocks()
	{
		if (IsLocked())
		{
			Debug.LogError("StopAllCoroutines on locked " + this);
		}
	}

	private void KillEffect()
	{
		StopAnimating();
		// This makes the effect one-shot, so a deferred kill that already showed the effect does
		// not spawn a second burst when it completes.
		if (killEffectPlayed)
		{
			return;
		}
		killEffectPlayed = true;
		iTween.ScaleTo(gameObject, Vector3.zero, 0.8f);
		Instantiate(GamePrefabs.instance.starParticles, transform.position, Quaternion.identity);
	}

	protected void Update()
	{
		if (killed || needToKill || Cell == null)
		{
			return;
		}
		if (Cell != null)
		{
			if (checkBurnScheduled && The.gameLogic.IsReady() && !IsLocked())
			{
				checkBurnScheduled = false;
				CheckHarvest();
				CheckBurnPrivate(false);
			}
		}
		// If the cell now names another piece, this one is orphaned and is force-killed without an
		// effect.
		if (!killed && Cell.candy != this)
		{
			Debug.LogError("Unknown candy " + this);
			CandyKill(true, true, false);
		}
	}

	public bool CanMove()
	{
		return !killed && !needToKill && Cell.CanMove();
	}

	protected void Harvest()
	{
		The.gameLogic.OnHarvestCollected(this);
		Kill();
	}

	public void Lock()
	{
		if (killed)
		{
			return;
		}
		// Each Lock adds a common lock both here and in the game logic. Unlock undoes both, and
		// may then run a deferred kill.
		lockedCommon++;
		LockThis();
		The.gameLogic.Lock();
	}

	protected void LockThis()
	{
		if (killed)
		{
			return;
		}
		locked++;
	}

	protected void LockThisSoft()
	{
		if (killed)
		{
			return;
		}
		softLocked++;
	}

	protected void UnlockThisSoft()
	{
		softLocked--;
	}

	protected void UnlockThis()
	{
		locked--;
		if (!IsLocked() && needToKill)
		{
			KillRaw(true, true);
		}
	}

	public void Unlock()
	{
		lockedCommon--;
		The.gameLogic.Unlock();
		UnlockThis();
	}

	protected void UnlockFall()
	{
		lockedFall--;
		UnlockThisSoft();
		The.gameLogic.UnlockFall();
	}

	protected void LockFall()
	{
		if (killed)
		{
			return;
		}
		lockedFall++;
		LockThisSoft();
		The.gameLogic.LockFall();
	}

	protected void BlockInput()
	{
		if (killed)
		{
			return;
		}
		lockedInput++;
		LockThisSoft();
		The.gameLogic.BlockInput();
	}

	protected void UnblockInput()
	{
		lockedInput--;
		UnlockThisSoft();
		The.gameLogic.UnblockInput();
	}

	public bool IsLocked()
	{
		return locked > 0;
	}

	public bool IsLockedSoft()
	{
		return softLocked > 0;
	}

	private int lockedFall;
	private int lockedInput;
	private int lockedCommon;

	/// <summary>
	/// Drains each counter through the regular unlock calls, so the game logic's counters drop by
	/// the same amounts.
	/// </summary>
	private void UnlockAll()
	{
		while (lockedFall > 0)
		{
			UnlockFall();
		}
		while (lockedInput > 0)
		{
			UnblockInput();
		}
		while (lockedCommon > 0)
		{
			Unlock();
		}
	}

	private void OnDestroy()
	{
		if (IsLocked() || IsLockedSoft())
		{
			Debug.LogWarning("Destroying locked candy " + this);
		}
	}

    public virtual bool CanSuffle()
    {
        return true;
    }

    public virtual bool ReplaceOnShuffle()
	{
		return false;
	}
}
