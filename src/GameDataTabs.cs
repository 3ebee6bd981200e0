/*
 * Holds gacha tables keyed by a byte, each an array of GachaSubData.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameDataTabs
{
	public Dictionary<byte, GachaSubData[]> GachaInfoTab{ get; set; }
}
