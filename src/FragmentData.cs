/*
 * Serializable record holding a fragment's ID, kind byte, combination ID and combination count.
 */
using System;

[Serializable]
public class FragmentData
{
	public int ID; //編號
	public byte FragmentKind;
	public int CombinationID;
	public ushort CombinationNum;
}
