using System.Collections.Generic;

/// <summary>
/// Economy values: lives, gifts, exchange rates and booster prices (in rubies).
/// </summary>
public static class RubySetup
{
    public static int MaxLives = 5;

    /// <summary>
    /// Seconds for one life to come back.
    /// </summary>
    public static float LifeIncomeDelay = 1800f;

    /// <summary>
    /// Seconds between two gift sendings.
    /// </summary>
    public static int GiftsInterval = 86400;

    /// <summary>
    /// Seconds before the lives counter checks again when no timer is running.
    /// </summary>
    public static int WealthUpdateTimeout = 15;

    /// <summary>
    /// Rubies per life.
    /// </summary>
    public static int LifeToRubyRatio = 3;

    /// <summary>
    /// Gold per ruby.
    /// </summary>
    public static int RubiesToGoldRatio = 10;

    /// <summary>
    /// Rubies a gold pack costs; bigger packs give a bonus.
    /// </summary>
    public static Dictionary<GoldPack, GoldPackConfig> GoldExchangeRatesDict = new Dictionary<GoldPack, GoldPackConfig>
    {
        {GoldPack.Pack25, new GoldPackConfig {Ruby = 3}},
        {GoldPack.Pack50, new GoldPackConfig {Ruby = 5}},
        {GoldPack.Pack100, new GoldPackConfig {Ruby = 9}},
        {GoldPack.Pack200, new GoldPackConfig {Ruby = 17}},
        {GoldPack.Pack500, new GoldPackConfig {Ruby = 40}},
        {GoldPack.Pack1000, new GoldPackConfig {Ruby = 75}}
    };

    /// <summary>
    /// Stars offer -> rubies it costs.
    /// </summary>
    public static Dictionary<int, int> StarsExchangeRatesDict = new Dictionary<int, int>
    {
        {1, 2}, {5, 8}, {10, 15}
    };

    private static readonly Dictionary<SpellKind, int> BoosterPrices = new Dictionary<SpellKind, int>
    {
        {SpellKind.TimeFreeze, 4}, {SpellKind.Shuffle, 3}, {SpellKind.Joker, 6}, {SpellKind.Mega, 8},
        {SpellKind.Killer, 8}, {SpellKind.AddMoves, 5}, {SpellKind.AddTime, 5}
    };

    /// <summary>
    /// How many boosters one purchase gives.
    /// </summary>
    public static int GetBoosterCount(SpellKind kind)
    {
        return kind == SpellKind.AddMoves || kind == SpellKind.AddTime ? 1 : 3;
    }

    /// <summary>
    /// Rubies one purchase costs.
    /// </summary>
    public static int GetBoosterPrice(SpellKind kind)
    {
        int price;
        return BoosterPrices.TryGetValue(kind, out price) ? price : 5;
    }
}
