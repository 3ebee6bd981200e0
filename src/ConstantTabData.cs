/*
 * Plain data record pairing a byte index with an integer value, with no logic.
 */
using LitJson;

public class ConstantTabData
{
	public byte Idx;
    public int Value;
}
