/*
 * Plain holder of one uint array; unlike the neighbouring records, it is not marked Serializable.
 */
using UnityEngine;

public class GameCoinExchangeTabData
{
	public uint[] Values;
}
