// Stand-in for the Google Analytics v3 plug-in's e-commerce transaction hit builder (headless stand-in).
public class TransactionHitBuilder : HitBuilder<TransactionHitBuilder>
{
	public TransactionHitBuilder SetTransactionID(string zValue)
	{
		return Set("TransactionID", zValue);
	}

	public TransactionHitBuilder SetAffiliation(string zValue)
	{
		return Set("Affiliation", zValue);
	}

	public TransactionHitBuilder SetRevenue(double zValue)
	{
		return Set("Revenue", zValue);
	}

	public TransactionHitBuilder SetTax(double zValue)
	{
		return Set("Tax", zValue);
	}

	public TransactionHitBuilder SetShipping(double zValue)
	{
		return Set("Shipping", zValue);
	}

	public TransactionHitBuilder SetCurrencyCode(string zValue)
	{
		return Set("CurrencyCode", zValue);
	}
}
