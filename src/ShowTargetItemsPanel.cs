/*
 * Shows the level's target items as child objects. The first Sync builds one TargetItem for each
 * entry in The.Level.TargetCandies and places it by its index among all of them. Every later Sync
 * only forwards Sync to those same items, so entries added to the list afterwards never appear.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowTargetItemsPanel : MonoBehaviour
{
    private List<TargetItem> items;

    public void Sync()
    {
        if (items == null)
        {
            items = new List<TargetItem>();
            List<ItemCount> targetCandies = The.Level.TargetCandies;
            int itemCounts = targetCandies.Count;
            int index = 0;
            foreach (ItemCount itemCount in targetCandies)
            {
                GameObject go = NGUITools.AddChild(gameObject, GameGui.instance.targetItemPrefab.gameObject);
                TargetItem item = go.GetComponent<TargetItem>();
                item.SetItemCount(itemCount, gameObject);
                item.SetPosition(index, itemCounts);
                items.Add(item);
                index++;
            }
        }
        else
        {
            foreach (TargetItem item in items)
            {
                item.Sync();
            }
        }
    }
}
