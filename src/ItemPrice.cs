/// <summary>
/// Price entry for a purchasable item, pairing a local and a USD price with rubies split into base
/// and bonus.
/// </summary>
internal class ItemPrice
{
	public float price;

	public int baseRubies;

	public int bonusRubies;

	public float priceUsd;

	public int productId;

	public ItemPrice(float price, int baseRubies, int bonusRubies, float priceUsd, int productId = 0)
	{
		this.price = price;
		this.baseRubies = baseRubies;
		this.bonusRubies = bonusRubies;
		this.priceUsd = priceUsd;
		this.productId = productId;
	}

	/// <summary>
	/// Example: 100 base plus 20 bonus rubies gives 120.
	/// </summary>
	public int GetValue()
	{
		return baseRubies + bonusRubies;
	}
}
