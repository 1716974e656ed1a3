// Stand-in for the Google Analytics v3 plug-in's e-commerce item hit builder (headless stand-in).
public class ItemHitBuilder : HitBuilder<ItemHitBuilder>
{
	/// <summary>
	/// The item's fields are only stored for printing, not sent to Google Analytics.
	/// </summary>
	public ItemHitBuilder SetTransactionID(string zValue)
	{
		return Set("TransactionID", zValue);
	}

	public ItemHitBuilder SetName(string zValue)
	{
		return Set("Name", zValue);
	}

	public ItemHitBuilder SetSKU(string zValue)
	{
		return Set("SKU", zValue);
	}

	public ItemHitBuilder SetCategory(string zValue)
	{
		return Set("Category", zValue);
	}

	public ItemHitBuilder SetPrice(double zValue)
	{
		return Set("Price", zValue);
	}

	public ItemHitBuilder SetQuantity(long zValue)
	{
		return Set("Quantity", zValue);
	}

	public ItemHitBuilder SetCurrencyCode(string zValue)
	{
		return Set("CurrencyCode", zValue);
	}
}
