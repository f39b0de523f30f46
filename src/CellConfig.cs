/*
 * Plain serializable data holders: settings for one board cell, a column made of a list of such
 * cells, and a generator entry that pairs an item kind and color with an interval and a count.
 */
using System;
[Serializable]
public class CellConfig
{
    public const int ColorOffset = 1;
    public bool isAvalable;

    public ItemKind startItem;

    public bool isPassable = true;


   
    public ColorKind startColor;

    public CellKind cellKind;

    public bool cage;

    public bool collector;
}

[Serializable]
public class ColumnStructure
{
    public System.Collections.Generic.List<CellConfig> cells;
    public ColumnStructure()
    {
    }
}

[Serializable]
public class ItemGeneratorConfig
{
    public ItemKind ItemKind;
    public ColorKind ColorKind;
    public int Interval;
    public int Count;

}
