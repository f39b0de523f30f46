using System;
using System.Collections.Generic;

/// <summary>
/// AvailableSpells[campaign][spell] = the max unlocked level index from which the spell can be
/// cast (Progress.IsSpellAvailable). Every spell is available from level 1 in every campaign.
/// </summary>
public static class SpellSetup
{
    public static Dictionary<Campaign, Dictionary<SpellKind, int>> AvailableSpells = Build();

    private static Dictionary<Campaign, Dictionary<SpellKind, int>> Build()
    {
        var result = new Dictionary<Campaign, Dictionary<SpellKind, int>>();
        foreach (Campaign campaign in Enum.GetValues(typeof(Campaign)))
        {
            var spells = new Dictionary<SpellKind, int>();
            foreach (SpellKind spell in Enum.GetValues(typeof(SpellKind)))
            {
                spells[spell] = 1;
            }
            result[campaign] = spells;
        }
        return result;
    }
}
