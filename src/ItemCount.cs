/*
 * A serializable record of how many items of one kind and color there are. It can test whether it
 * matches a requested kind and color, and it builds a debug string and a localized display string
 * that embeds the item's sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemCount
{
    public ItemKind ItemKind;
    public ColorKind Color;
    public int Count;

    public bool Fit(ItemKind itemKind, ColorKind color)
    {
        // A Random color in the argument matches any stored color. A stored Random color only
        // matches a Random argument. For example, Fit(Normal, Random) is true for an entry of any
        // color.
        return ItemKind == itemKind && (Color == color || color == ColorKind.Random);
    }

    public override string ToString()
    {
        return string.Format("ItemKind: {0}, Color: {1}, Count: {2}", ItemKind, Color, Count);
    }

    public string GetString()
    {
        switch (ItemKind)
        {
            case global::ItemKind.None:
                return Count + " " + "[" + GameLogic.GetSprite(ItemKind, Color) + "]" + " " + Localization.Get("ItemKind" + ItemKind);
            case global::ItemKind.Normal:
            case global::ItemKind.LineCandy:
            case global::ItemKind.Fantik:
            case global::ItemKind.Harvest:
                // These kinds look up count-based units under a key that includes the color, for
                // example "ItemKind" + Normal + the color name. Other kinds use the key without
                // the color. None uses a plain localization lookup that does not vary with the
                // count.
                return Count + " " + "[" + GameLogic.GetSprite(ItemKind, Color) + "]" + " " + LanguageUtils.GetUnits(Count, "ItemKind" + ItemKind + Color);
            default:
                return Count + " " + "[" + GameLogic.GetSprite(ItemKind, Color) + "]" + " " + LanguageUtils.GetUnits(Count, "ItemKind" + ItemKind);
        }
     }
}
