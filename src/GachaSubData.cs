/*
 * Serializable gacha entry: a set ID, a float percent array and a separate first-ten percent.
 */
using System;

[Serializable]
public class GachaSubData
{
	public int GachaSetID;

	public float[] Percent;

    public float FirstTenPercent;
}
