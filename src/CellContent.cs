/*
 * Defines the layers that sit on a board cell and how each reacts to a candy dying inside it, to a
 * neighbouring kill, and to movement checks. Cleared jelly layers step down a level: Jelly4 and
 * Jelly3 drop to the next layer on a neighbour kill, Jelly2 becomes Jelly when its candy dies, and
 * Jelly disappears. Every AbstractJelly, creme included, is counted in TotalNoOfJellies and scores
 * 1000 when killed. Chocolate keeps static state shared by all instances and spreads onto a
 * neighbouring candy, either on a timer or through CheckChocolate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class CellContent : MonoBehaviour
{

	/// <summary>
	/// Shared counter appended to every content object's name so the names stay distinct.
	/// </summary>
	private static int nameIndex;
	internal Cell cell;

	public abstract void OnCandyKilled();

	public abstract bool CanMove();
	public abstract void OnNeighbourKilled();
	public abstract void ClearContent();

	/// <summary>
	/// Must be called right after AddComponent, since the component gets its cell only here; it
	/// also adds CellContentTouch so clicks on the layer reach the cell's candy.
	/// </summary>
	public virtual void ManualStart(Cell newCell)
	{
		name = string.Format("{0} ({1}x{2}){3}", GetType().Name, newCell.column, newCell.row, nameIndex++);
		cell = newCell;
		gameObject.AddComponent<CellContentTouch>();
	}

	/// <summary>
	/// Detaches from the cell before destroying; subclasses that replace themselves add the new
	/// layer after this call.
	/// </summary>
	public virtual void Kill()
	{
		cell.content = null;
		Destroy(gameObject);
	}
}

public abstract class AbstractJelly : CellContent
{

    public override void ManualStart(Cell newCell)
    {
        base.ManualStart(newCell);
        // Paired with the decrement in Kill, so a layer that replaces itself leaves the count
        // unchanged while still scoring.
        The.gameLogic.TotalNoOfJellies++;
    }

    public override void Kill()
	{
	    SoundUtils.PlaySound(SoundFxManager.instance.JellyDestoryed, 1f);
        The.gameLogic.AddScoreNoMult(1000, gameObject, ColorKind.Random);
        The.gameLogic.TotalNoOfJellies--;
		Instantiate(GamePrefabs.instance.jellyParticles, transform.position, Quaternion.identity);
		base.Kill();
	}

}

public class Jelly : AbstractJelly
{

	public override void OnCandyKilled()
	{
		ClearContent();
	}

	public override void ClearContent()
	{
		Kill();
		// Of the jelly layers, only Jelly and Jelly2 call CheckJelly after clearing.
		The.gameLogic.CheckJelly();
	}

	public override bool CanMove()
	{
		return true;
	}

	public override void OnNeighbourKilled()
	{
	}

}
public class Jelly2 : AbstractJelly
{
    public override void OnCandyKilled()
    {
        ClearContent();
    }

    public override void ClearContent()
    {
        Kill();
        // Kill has already cleared cell.content, so the new single Jelly becomes the cell's
        // content; the count drops by one and rises by one again.
        cell.AddJelly();
        The.gameLogic.CheckJelly();
    }

    public override bool CanMove()
    {
        return true;
    }

    public override void OnNeighbourKilled()
    {
    }
}
public class Jelly3 : AbstractJelly
{
    public override void OnCandyKilled()
    {
        // Cells configured as Jelly3 are refused by Cell.CanFill, so a candy kill here is treated
        // as an error and only logged.
        Debug.LogError("Candy inside Jelly3");
    }

    public override bool CanMove()
    {
        return false;
    }

    public override void OnNeighbourKilled()
    {
        ClearContent();
    }

    public override void ClearContent()
    {
        Kill();
        // Steps down to Jelly2 instead of vanishing; neighbour kills are the only trigger, as
        // candy kills are just logged.
        cell.AddJelly2();
    }
}
public class Jelly4 : AbstractJelly
{
    public override void OnCandyKilled()
    {
        Debug.LogError("Candy inside Jelly4");
    }

    public override bool CanMove()
    {
        return false;
    }

    public override void OnNeighbourKilled()
    {
        ClearContent();
    }

    public override void ClearContent()
    {
        Kill();
        // Full chain: two neighbour kills take Jelly4 down to Jelly2, then two candy kills in the
        // cell remove Jelly2 and then Jelly.
        cell.AddJelly3();
    }
}
public class Creme : AbstractJelly
{
    public override void OnCandyKilled()
    {
        Debug.LogError("Candy inside Creme");
    }

    public override bool CanMove()
    {
        return false;
    }

    public override void OnNeighbourKilled()
    {
        ClearContent();
    }

    public override void ClearContent()
    {
        // Removed by a single neighbour kill; as an AbstractJelly, it still scores 1000 and
        // updates the jelly count.
        Kill();
    }
}

public class Chocolate : CellContent
{
    /// <summary>
    /// Static, so one timer and one flag serve every chocolate on the board.
    /// </summary>
    private static Timer nextSpawnTimer;
    private static bool anyChocolateKilled;

    public override void ManualStart(Cell newCell)
    {
        base.ManualStart(newCell);
        The.gameLogic.TotalNoOfChocolate++;
        SoundUtils.PlaySound(SoundFxManager.instance.ChocolateSpawn, 1f);
    }

    public override void OnCandyKilled()
    {
        Debug.LogError("Candy inside Chocolate");
    }

    public override bool CanMove()
    {
        return false;
    }

    public override void OnNeighbourKilled()
    {
        ClearContent();
    }

    public override void ClearContent()
    {
        Kill();
    }

    /// <summary>
    /// Replaces the base Kill entirely: it clears cell.chocolate rather than cell.content, and sets
    /// the flag so the next CheckChocolate does not spread.
    /// </summary>
    public override void Kill()
    {
        anyChocolateKilled = true;
        The.gameLogic.AddScoreNoMult(20, gameObject, ColorKind.Random);
        The.gameLogic.TotalNoOfChocolate--;
        cell.chocolate = null;
        SoundUtils.PlaySound(SoundFxManager.instance.ChocolateDestoryed, 1f);
        Instantiate(GamePrefabs.instance.chocolateParticles, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    private void Update()
    {
        // Every chocolate polls the shared timer, but the first to see it ended replaces it before
        // spawning, so one spread happens per delay however many chocolates exist; with no
        // chocolates left, nothing polls.
        if (The.Level.IsChocolateTimer)
        {
            if (nextSpawnTimer == null)
            {
                nextSpawnTimer = new Timer(The.Level.ChocolateSpawnDelay);
            }
            if (nextSpawnTimer.IsEnded())
            {
                nextSpawnTimer = new Timer(The.Level.ChocolateSpawnDelay);
                SpawnChocolate();
            }
        }
    }

    private static void SpawnChocolate()
    {
        // Candidates are candies next to uncaged chocolates; the HashSet counts a candy shared by
        // two chocolates once, so each candidate has the same chance.
        var chocolates = FindObjectsOfType(typeof(Chocolate));
        var list = new HashSet<CandyObject>();

        foreach (Chocolate chocolate in chocolates)
        {
            if (!chocolate.CanSpread())
                continue;

            foreach (GameLogic.XY neighbour in GameLogic.Neighbours)
            {
                var candyObject = chocolate.cell.GetNeighbour(neighbour.x, neighbour.y);

                if (!CanEat(candyObject))
                    continue;

                if (candyObject is NormalCandy)
                {
                    list.Add(candyObject);
                }
            }
        }

        // Normal candies are preferred; only when none qualify is any other edible candy taken.
        if (list.Count == 0)
        {
            foreach (Chocolate chocolate in chocolates)
            {
                if (!chocolate.CanSpread())
                    continue;

                foreach (GameLogic.XY neighbour in GameLogic.Neighbours)
                {
                    var candyObject = chocolate.cell.GetNeighbour(neighbour.x, neighbour.y);

                    if (!CanEat(candyObject))
                        continue;

                    list.Add(candyObject);
                }
            }
        }

        if (list.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, list.Count);

            // Random.Range with ints excludes the upper bound, so i is a valid index; the set is
            // copied to a list so it can be indexed.
            CandyObject candy = (new List<CandyObject>(list))[i];

            // The cell is read before the kill so chocolate can be placed in it afterwards.
            Cell cell = candy.Cell;

            candy.KillSilent(true, false);

            cell.AddChocolate();
        }
    }

    private bool CanSpread()
    {
        return !cell.cage;
    }

    private static bool CanEat(CandyObject n)
    {
        // Empty slots, candies that cannot move, and harvest candies are never eaten.
        return n != null && n.CanMove() && !(n is HarvestCandy);
    }

    /// <summary>
    /// Spreads only in turn mode, and only when no chocolate died since the last call; the flag is
    /// reset on every call, timer mode included.
    /// </summary>
    public static void CheckChocolate()
    {
        if (!anyChocolateKilled && !The.Level.IsChocolateTimer)
        {
            SpawnChocolate();
        }
        anyChocolateKilled = false;
    }
}
