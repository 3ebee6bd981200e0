/*
 * Flags in bits 24, 25 and 26 (1<<24, 1<<25 and 1<<26) that combine with bitwise OR; None is 0.
 */
using System;
using UnityEngine;

[Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = 16777216,
	FlipY = 33554432,
	Rot90 = 67108864
}
