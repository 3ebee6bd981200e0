/*
 * Holds one map's scene events. LoadSceneEventData parses a TextAsset into a ClientSceneEventData
 * and copies per-block settings onto the child MapBlock components. It then takes the loaded
 * spawn, trigger, rolling and marsh lists as its own, so later edits go into those same lists. The
 * Set methods toggle or select entries by grid coordinate and record the selection in fields such
 * as eliteEnemySpawn, treasureSpawn, triggerEvent, rollingBlock and npcSpawn. Several Delete and
 * reorder methods then act on that selection. The list fields stay null until LoadSceneEventData
 * runs, so the Set methods depend on it running first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene event data.
/// </summary>
public class SceneEventData : MonoBehaviour
{
    //===========================================
    // Public Attributes
    //===========================================
    private ClientSceneEventData data = new ClientSceneEventData();
    /// <summary>
    /// Both are reset by Clear.
    /// </summary>
    public TextAsset textAsset;
    public string fileName;
    //===========================================
    //===========================================
    public IList<EnemySpawn> enemySpawns;
    /// <summary>
    /// Like enemySpawns, these lists are assigned only by LoadSceneEventData.
    /// </summary>
    public IList<EnemySpawn> bossSpawns;
    public IList<NpcSpawn> npcSpawns;
    public IList<EnemySpawn> eliteEnemySpawns;
    public IList<TreasureSpawn> treasureSpawns;
    public IList<StoryTrigger> storyTriggers;
    public IList<NpcSpawn> triggerSpawns;
    /// <summary>
    /// The single cell chosen by SetStoryTrigger. It is not added to storyTriggers.
    /// </summary>
    public Vector2 storyBlock = Vector2.zero;
    public IList<RollingBlock> rollingBlocks;
    public IList<Vector2> marshs;
    /// <summary>
    /// The last marsh cell toggled on by SetMarsh. It is reset to zero when a marsh is toggled off
    /// or Clear runs.
    /// </summary>
    public Vector2 marsh = Vector2.zero;

    public EditMode editMode;
    public int select;
    public int npcFunc;
    public int triggerEventFunc;
    /// <summary>
    /// Current selections, set by the Set methods and cleared by the matching Delete methods.
    /// </summary>
    public EnemySpawn eliteEnemySpawn;
    public TreasureSpawn treasureSpawn;
    public NpcSpawn triggerEvent;
    public RollingBlock rollingBlock;
    public NpcSpawn npcSpawn;

	//===========================================
	/// <summary>
	/// Sets the enemy spawn.
	/// </summary>
	/// <param name='x'>
	/// The Col number.
	/// </param>
	/// <param name='y'>
	/// The Row number.
	/// </param>
    public void SetEnemySpawn(int x, int y)
    {
        // Toggles a cell: a spawn already at that cell is removed and the method returns,
        // otherwise a new spawn is added. For example, calling with (3,4) twice leaves the list as
        // it was.
        for (int i = 0; i < enemySpawns.Count; i++)
        {
            if (enemySpawns[i].position.x == x && enemySpawns[i].position.y == y)
            {
                enemySpawns.RemoveAt(i);
                return;
            }
        }
        enemySpawns.Add(new EnemySpawn(x, y));
    }

    /// <summary>
    /// Sets the boss spawn.
    /// </summary>
    /// <param name='x'>
    /// The X coordinate.
    /// </param>
    /// <param name='y'>
    /// The Y coordinate.
    /// </param>
    public void SetBossSpawn(int x, int y)
    {
        // Same toggle as SetEnemySpawn, applied to bossSpawns.
        for (int i = 0; i < bossSpawns.Count; i++)
        {
            if (bossSpawns[i].position.x == x && bossSpawns[i].position.y == y)
            {
                bossSpawns.RemoveAt(i);
                return;
            }
        }
        bossSpawns.Add(new EnemySpawn(x, y));
    }

    public void SetEliteEnemySpawn(int x, int y)
    {
        // Unlike the enemy toggle, an elite spawn already at the cell is selected rather than
        // removed. Only a missing one is created, added and selected.
        for (int i = 0; i < eliteEnemySpawns.Count; i++)
        {
            if (eliteEnemySpawns[i].position.x == x && eliteEnemySpawns[i].position.y == y)
            {
                eliteEnemySpawn = eliteEnemySpawns[i];
                return;
            }
        }

        eliteEnemySpawn = new EnemySpawn(x, y);
        eliteEnemySpawns.Add(eliteEnemySpawn);
    }

    public void DeletEliteEnemySpawn()
    {
        // With no selection there is nothing to match.
        if (eliteEnemySpawn == null)
        {
            return;
        }
        // Matches by position, not by reference. The first entry at the selected cell is removed,
        // and the selection is cleared only when such an entry is found.
        for (int i = 0; i < eliteEnemySpawns.Count; i++)
        {
            if (eliteEnemySpawns[i].position.x == eliteEnemySpawn.position.x && eliteEnemySpawns[i].position.y == eliteEnemySpawn.position.y)
            {
                eliteEnemySpawns.RemoveAt(i);
                eliteEnemySpawn = null;
                return;
            }
        }
    }

    public void SetTreasureSpawn(int x, int y)
    {
        // Selects the spawn at the cell, or creates one, in the same way as SetEliteEnemySpawn.
        for (int i = 0; i < treasureSpawns.Count; i++)
        {
            if (treasureSpawns[i].position.x == x && treasureSpawns[i].position.y == y)
            {
                treasureSpawn = treasureSpawns[i];
                return;
            }
        }

        treasureSpawn = new TreasureSpawn(x, y);
        treasureSpawns.Add(treasureSpawn);
    }

    public void DeleteTreasureSpawn()
    {
        // Mirrors DeleteEliteEnemySpawn: it matches by position and clears the selection only when
        // the cell is found.
        if (treasureSpawn != null)
        {
            for (int i = 0; i < treasureSpawns.Count; i++)
            {
                if (treasureSpawns[i].position.x == treasureSpawn.position.x && treasureSpawns[i].position.y == treasureSpawn.position.y)
                {
                    treasureSpawns.RemoveAt(i);
                    treasureSpawn = null;
                    return;
                }
            }
        }
    }

    public void SetStoryTrigger(int x, int y)
    {
        // Only records the cell; storyTriggers is not touched.
        storyBlock = new Vector2((float)x, (float)y);
    }

    public void DeleteStoryTrigger(int index)
    {
        // A negative or out-of-range index leaves the list unchanged.
        if (storyTriggers.Count > 0 && index >= 0 && index < storyTriggers.Count)
        {
            storyTriggers.RemoveAt(index);
        }
    }

    public void SetTriggerEvent(int x, int y)
    {
        // Selects the spawn at the cell, or creates one. A new NpcSpawn starts with an empty
        // npcEvents list.
        foreach (NpcSpawn i in triggerSpawns)
        {
            if (x == i.position.x && y == i.position.y)
            {
                triggerEvent = i;
                return;
            }
        }

        triggerEvent = new NpcSpawn();
        triggerEvent.position = new Vector2((float)x, (float)y);
        triggerSpawns.Add(triggerEvent);
    }

    public void SetRollingBlock(int x, int y)
    {
        // Before the lookup, every block without roads is removed. Walking backwards keeps the
        // remaining indexes valid while removing. For example, blocks A (0 roads), B (2 roads) and
        // C (0 roads) leave only B.
        for (int i = rollingBlocks.Count - 1; i >= 0; i--)
        {
            if (rollingBlocks[i].rollingRoads.Count == 0)
            {
                rollingBlocks.RemoveAt(i);
            }
        }

        foreach (RollingBlock i in rollingBlocks)
        {
            if (i.block.x == x && i.block.y == y)
            {
                rollingBlock = i;
                return;
            }
        }

        // A new block has no roads, so the next SetRollingBlock call removes it unless a road has
        // been added by then.
        rollingBlock = new RollingBlock();
        rollingBlock.block = new Vector2((float)x, (float)y);
        rollingBlocks.Add(rollingBlock);
    }

    public void SetMarsh(float x, float y)
    {
        // Toggles a cell: an exact x and y match removes it and resets marsh to zero, otherwise
        // the cell is added and becomes marsh. Floats are compared for exact equality.
        for (int i = 0; i < marshs.Count; i++)
        {
            if (marshs[i].x == x)
            {
                if (marshs[i].y == y)
                {
                    marshs.RemoveAt(i);
                    marsh = Vector2.zero;
                    return;
                }
            }
        }

        marsh = new Vector2(x, y);
        marshs.Add(marsh);
    }

    public void DeleteRollingRoad(int index)
    {
        // Acts on the current rollingBlock, which must already be set by SetRollingBlock. The
        // count check covers only the empty list, so the caller must pass an index within range.
        if (rollingBlock.rollingRoads.Count > 0)
        {
            rollingBlock.rollingRoads.RemoveAt(index);
        }
    }

    public void SetNpc(int x, int y)
    {
        // Selects the NPC at the cell, or creates one and adds it to npcSpawns.
        foreach (NpcSpawn i in npcSpawns)
        {
            if (x == i.position.x && y == i.position.y)
            {
                npcSpawn = i;
                return;
            }
        }

        npcSpawn = new NpcSpawn();
        npcSpawn.position = new Vector2((float)x, (float)y);
        npcSpawns.Add(npcSpawn);
    }

    public void ChangeNpcPosition(int x, int y)
    {
    }

    public void ChangeTriggerEventPosition(int x, int y)
    {
    }

    public void DeleteNPC()
    {
        // Removes the selected spawn by reference and clears the selection whenever the list
        // exists.
        if (npcSpawns != null)
        {
            npcSpawns.Remove(npcSpawn);
            npcSpawn = null;
        }
    }

    public void DeleteTriggerEvent()
    {
        // Needs both the list and a selection. Matching is by position, as in DeleteTreasureSpawn.
        if (triggerSpawns != null && triggerEvent != null)
        {
            for (int i = 0; i < triggerSpawns.Count; i++)
            {
                if (triggerSpawns[i].position.x == triggerEvent.position.x && triggerSpawns[i].position.y == triggerEvent.position.y)
                {
                    triggerSpawns.RemoveAt(i);
                    triggerEvent = null;
                    return;
                }
            }
        }
    }
	//===========================================
	private MapBlock GetMapBlock(int row , int col)
	{
		// Scans the child MapBlock components on every call, so each lookup is linear in the block
		// count. By default inactive children are not searched. Returns null when no block has
		// that row and col.
		MapBlock[] blocks = gameObject.GetComponentsInChildren<MapBlock>();
		
		foreach (MapBlock obj in blocks)
		{
			if ( obj.row == row && obj.col == col)
			{
				return obj;
			}
		}
		return null;
	}
    public void LoadSceneEventData(TextAsset t)
    {
        // Everything after this line reads from the freshly loaded data.
        data.Load(t);
        foreach (ClientMapBlock i in data.blocks)
        {
			// Blocks in the file with no matching child MapBlock are skipped.
			MapBlock block = GetMapBlock(i.row , i.col);
			if ( block != null ){
	            block.exitData = i.exitData;
	            block.transport = i.transport;
	            block.trasnToBlock = i.trasnToBlock;
	            block.transMap = i.transMap;
	            block.eventData = i.eventData;
	            block.shortCutStart = i.shortCutStart;
	            block.shortCutEnd = i.shortCutEnd;
			}
        }

        // Assigns the loaded list objects themselves, so edits made through the Set and Delete
        // methods change the contents of data.
        enemySpawns = data.enemySpawns;
        bossSpawns = data.bossSpawns;
        npcSpawns = data.npcSpawns;
        eliteEnemySpawns = data.eliteEnemySpawns;
        treasureSpawns = data.treasureSpawns;
        storyTriggers = data.storyTriggers;
        triggerSpawns = data.triggerSpawns;
        rollingBlocks = data.rollingBlocks;
        marshs = data.marshs;
    }

    public void SaveSceneEventData()
    {
    }

    public void Clear()
    {
        // Only the file reference, three selections, marsh and the transport and direction
        // settings of child blocks are reset. The spawn lists, eliteEnemySpawn, rollingBlock, and
        // block fields such as eventData and the shortcut flags are left as they are.
        textAsset = null;
        fileName = string.Empty;

        npcSpawn = null;
        triggerEvent = null;
        treasureSpawn = null;

        marsh = Vector2.zero;

        MapBlock[] blocks = gameObject.GetComponentsInChildren<MapBlock>();

        foreach (MapBlock obj in blocks)
        {
            // Unity's bool conversion skips components that have already been destroyed.
            if (obj)
            {
                obj.transport = TransportType.None;
                obj.transMap = string.Empty;
                obj.trasnToBlock = Vector2.zero;
                obj.up = false;
                obj.down = false;
                obj.left = false;
                obj.right = false;
            }
        }
    }

    public void DeleteEvent(NpcSpawn spawn, NpcEvent npcEvent)
    {
        // Acts only when spawn is in npcSpawns. It removes the first reference-equal event and
        // stops.
        foreach (NpcSpawn i in npcSpawns)
        {
            if (spawn == i)
            {
                for (int j = 0; j < spawn.npcEvents.Count; j++)
                {
                    if (spawn.npcEvents[j] == npcEvent)
                    {
                        spawn.npcEvents.RemoveAt(j);
                        return;
                    }
                }
            }
        }
    }

    public void DeleteTriggerEvent(NpcSpawn spawn, NpcEvent npcEvent)
    {
        // Same as DeleteEvent, but spawn must be in triggerSpawns.
        foreach (NpcSpawn i in triggerSpawns)
        {
            if (spawn == i)
            {
                for (int j = 0; j < spawn.npcEvents.Count; j++)
                {
                    if (spawn.npcEvents[j] == npcEvent)
                    {
                        spawn.npcEvents.RemoveAt(j);
                        return;
                    }
                }
            }
        }
    }

    public void EventUp(NpcEvent npcEvent, int index)
    {
        // Moves the event at index one place earlier in the selected npcSpawn. Index 0 or an index
        // out of range does nothing. For example, index 2 in [A,B,C] gives [A,C,B].
        if (index > 0 && index < npcSpawn.npcEvents.Count)
        {
            NpcEvent temp = npcSpawn.npcEvents[index];
            npcSpawn.npcEvents.RemoveAt(index);
            npcSpawn.npcEvents.Insert(index - 1, temp);
        }
    }

    public void EventDown(NpcEvent npcEvent, int index)
    {
        // The index must be below Count-1, so the last event cannot move down. For example, index
        // 0 in [A,B,C] gives [B,A,C].
        if (index >= 0 && index < npcSpawn.npcEvents.Count - 1)
        {
            NpcEvent temp = npcSpawn.npcEvents[index];
            npcSpawn.npcEvents.RemoveAt(index);
            npcSpawn.npcEvents.Insert(index + 1, temp);
        }
    }

    public void DeleteTrigger(NpcSpawn spawn, NpcEvent npcEvent, ExitTrigger bExit)
    {
        foreach (NpcSpawn a in npcSpawns)
        {
            if (a == spawn)
            {
                foreach (NpcEvent p in spawn.npcEvents)
                {
                    if (p == npcEvent)
                    {
                        // exitTriggers exists once EventKind has been set to ExitTrigger. The
                        // method returns right after Remove, so the enumeration never continues
                        // over the changed list.
                        foreach (ExitTrigger b in p.exitTriggers)
                        {
                            if (b == bExit)
                            {
                                p.exitTriggers.Remove(b);
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    public void DeleteItem(NpcSpawn spawn, NpcEvent npcEvent)
    {
        foreach (NpcSpawn a in npcSpawns)
        {
            if (a == spawn)
            {
                foreach (NpcEvent p in spawn.npcEvents)
                {
                    if (p == npcEvent)
                    {
                        // Clears the item cell to zero but keeps the event itself.
                        p.getItem = Vector2.zero;
                        return;
                    }
                }
            }
        }
    }

    public void DeleteTile(NpcSpawn spawn, NpcEvent npcEvent, int index)
    {
        foreach (NpcSpawn a in npcSpawns)
        {
            if (a == spawn)
            {
                foreach (NpcEvent p in spawn.npcEvents)
                {
                    if (p == npcEvent)
                    {
                        // RemoveAt is reached only when index is between 0 and Count-1, so an
                        // out-of-range index leaves the list unchanged.
                        for (int i = 0; i < p.replaceTiles.Count; i++)
                        {
                            if (i == index)
                            {
                                p.replaceTiles.RemoveAt(index);
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
