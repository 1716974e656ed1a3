/*
 * A plain data holder for one store product: its identifier, display price, numeric price and
 * currency code.
 */
using UnityEngine;

public class rcIAPProduct {

	public string m_ProductID;
	public string m_FormattedPrice;	
	public double m_price;
	public string m_currencyCode;
}
