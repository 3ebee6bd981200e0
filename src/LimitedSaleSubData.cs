/*
 * Limited sale entry: items sold, coin type, price, quota and reset flag.
 */
using System;
public class LimitedSaleSubData
{
	public string Name;
	public int Num;
	public ItemGroup []SaleItem;
	public int CoinType;
	public int Price;
	public int Quota;
	public Byte Reset;
};
