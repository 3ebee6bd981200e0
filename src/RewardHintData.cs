/*
 * Display fields for a reward hint; the count is held as text in Num.
 */
using UnityEngine;

public struct RewardHintData
{
	public string Name;

	public string Icon;

	public byte FrameCategory;

	public string Num;

	public ResourceMgr.IconKind IconKind;

	public bool isFragment;
}
