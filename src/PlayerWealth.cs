using System;
/*
* Provides interface for storage type-independent work wiht player's wealth properties
* eg. Ruby, Gold etc without paying attention of how concrete implementation works 
*/

public interface PlayerWealth
{
    /// <summary>
    /// Returns amount of resource of specified type available for userhave
    /// </summary>
    /// <param name="resourceType">Resource type to ask about</param>
    /// <returns>How muchower bank have of specified resource</returns>
    int Get(WealthType resourceType);

    /// <summary>
    /// Sets amount of resource to be equal the amount value. Will throw an
    /// exception if amount is bigger. Parameter amount must be in the corresponding range
    /// </summary>
    /// <param name="resourceType">Type of resource to be set</param>
    /// <param name="amount">In order to successfully set the value should be less then the existing one</param>
    void Set(WealthType resourceType, int amount);

    /// <summary>
    /// Returns true if specified item type stored in the player's bank
    /// </summary>
    bool HasEnchant(WealthType itemType);

    /// <summary>
    /// Saves info about specified item kind to be bought
    /// </summary>
    /// <param name="itemType">Type of enchant to be saved</param>
    void GiveEnchant(WealthType itemType);

    /// <summary>
    /// Consumes specified resource from player's bank. Result of operation depends
    /// upon actual realization of the class
    /// </summary>
    /// <param name="resourceType">Resource, which need to be comsumed</param>
    /// <param name="value">Amount of value to be consumed</param>
    /// <param name="type">Transaction type</param>
    /// <returns>True if operation was successful otherwise false. (Example of predictable unsuccessful operation
    /// could be the situation, when actual resource amount is lesser, then ammount needed to be consumed)</returns>
    bool Consume(WealthType resourceType, int value, TransactionType type);

	/// <summary>
	/// Last time player has received ruby, life, gold and so on..
	/// </summary>
	DateTime LastHeartIncrease { get; set; }

    /// <summary>
    /// Unlike Consume, this returns no result and takes the change time explicitly, so callers
    /// cannot learn from it whether the amount was applied.
    /// </summary>
    void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime when);
}
