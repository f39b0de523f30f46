/*
 * Shows one child TargetItem row per level target candy. The first Sync builds the rows from the
 * level's TargetCandies, and every later Sync only asks each existing row to refresh itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectTargetItemsPanel : MonoBehaviour
{
	List<TargetItem> items;

	public void Sync()
	{
		if(items == null)
		{
			items = new List<TargetItem>();
			var targetCandies = The.Level.TargetCandies;
			var i = 0;
			var totalLines = targetCandies.Count;

			foreach( ItemCount targetCandy in targetCandies )
			{
				// Each row is a fresh copy of the GUI's shared target prefab. SetPosition gets the
				// index and the total so the row can place itself among its siblings.
				var go = NGUITools.AddChild(
					gameObject, 
					GameGui.instance.targetItemPrefab.gameObject);
				var ti = go.GetComponent<TargetItem>();
				ti.SetItemCount( targetCandy, gameObject );
				ti.SetPosition(i, totalLines);
				items.Add( ti );
				
				++i;
			}
			
		}
		else
		{
			foreach(TargetItem ti in items)
			{
				ti.Sync();
			}
		}
	}
}
