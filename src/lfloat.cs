using UnityEngine;

/// <summary>
/// A number that grows with the level: a + b * level + c * level^2 (GoldSetup's ruby rewards).
/// </summary>
public struct lfloat
{
    private readonly float a;
    private readonly float b;
    private readonly float c;

    public lfloat(float a, float b, float c)
    {
        this.a = a;
        this.b = b;
        this.c = c;
    }

    /// <summary>
    /// Rounded to the nearest int. The second argument is unused: every caller passes null.
    /// </summary>
    public int GetIntValue(int level, object unused)
    {
        return Mathf.RoundToInt(a + b * level + c * level * level);
    }
}
