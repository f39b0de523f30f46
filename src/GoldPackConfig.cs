/// <summary>
/// One entry of RubySetup.GoldExchangeRatesDict: the rubies the pack costs.
/// </summary>
public class GoldPackConfig
{
    public int Ruby;
}
