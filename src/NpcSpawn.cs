/*
 * A grid position, a repeat flag and an ordered list of events.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcSpawn
{
	public Vector2 position; // 所在的位置
	public bool repeatEvent; // 是否重複事件
	public IList<NpcEvent> npcEvents = new List<NpcEvent>(); // 事件
}
