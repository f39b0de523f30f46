/*
 * One child TargetItem row per level target candy. The first Sync creates and positions the rows,
 * and every later Sync only refreshes the existing rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroyTargetItemsPanel : MonoBehaviour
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
				// Row count and order follow TargetCandies as it is at the time of the first Sync.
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
