/*
 * Holds one scene's map event data, parsed from a JSON text asset into typed lists of blocks,
 * spawns, triggers, rolling blocks and marsh points. Load walks the top-level sections in a fixed
 * order and appends one object per entry to the matching list. A section that is absent, not a
 * list or empty adds nothing. NPC event spawns and trigger events share a nested event parser, in
 * which each event type reads its own extra keys. Load never empties the lists, so Clear resets
 * the object before a different asset is loaded into it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MiniJSON;

public class ClientSceneEventData
{
    /// <summary>
    /// Taken from the JSON Name value; Clear sets it to an empty string.
    /// </summary>
    public string fileName;
    /// <summary>
    /// All lists start empty and are never reassigned here; Load only adds to them and Clear
    /// empties them in place.
    /// </summary>
    public IList<ClientMapBlock> blocks = new List<ClientMapBlock>();
    public IList<EnemySpawn> enemySpawns = new List<EnemySpawn>();
    public IList<EnemySpawn> bossSpawns = new List<EnemySpawn>();
    public IList<NpcSpawn> npcSpawns = new List<NpcSpawn>();
    public IList<EnemySpawn> eliteEnemySpawns = new List<EnemySpawn>();
    public IList<TreasureSpawn> treasureSpawns = new List<TreasureSpawn>();
    public IList<StoryTrigger> storyTriggers = new List<StoryTrigger>();
    /// <summary>
    /// Filled from the TriggerEvents section, which is parsed like npcSpawns but adds Guide events
    /// and reads no Battle or GetItem data.
    /// </summary>
    public IList<NpcSpawn> triggerSpawns = new List<NpcSpawn>();
    public IList<RollingBlock> rollingBlocks = new List<RollingBlock>();
    /// <summary>
    /// Marsh positions keep fractional coordinates because they are read as doubles, unlike the
    /// integer spawn positions.
    /// </summary>
    public IList<Vector2> marshs = new List<Vector2>();

    /// <summary>
    /// Resets the file name to an empty string and empties every list in place, keeping the same
    /// list instances.
    /// </summary>
    public void Clear()
    {
        fileName = string.Empty;
        blocks.Clear();
        enemySpawns.Clear();
        bossSpawns.Clear();
        npcSpawns.Clear();
        eliteEnemySpawns.Clear();
        treasureSpawns.Clear();
        storyTriggers.Clear();
        triggerSpawns.Clear();
        rollingBlocks.Clear();
        marshs.Clear();
    }

    /// <summary>
    /// Decodes the asset's bytes as UTF-8 JSON and appends its content to the lists, leaving any
    /// earlier content in place.
    /// </summary>
    public void Load(TextAsset t)
    {
        // Reused for each top-level section in turn.
        IList list = null;
        // Unity's object-to-bool conversion is false for a null or destroyed asset, so Load then
        // changes nothing.
        if(t)
        {
            string jsonData = Util.toUtf8String(t.bytes);

            // MiniJSON yields dictionaries for objects, lists for arrays, and long or double for
            // numbers; Convert.ToInt32 below accepts either number form.
            IDictionary data = Json.Deserialize(jsonData) as IDictionary;

            // Name is read without a presence check, so the top-level object needs it.
            fileName = data["Name"].ToString();

            list = data["Blocks"] as IList;
            if(list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;

                    ClientMapBlock cb = new ClientMapBlock();
                    // Row and Col are the block's grid position; Exit is kept as one raw integer
                    // here and is not split into flags.
                    cb.row = Convert.ToInt32(o["Row"]);
                    cb.col = Convert.ToInt32(o["Col"]);
                    cb.exitData = Convert.ToInt32(o["Exit"]);

                    // The transport type decides which extra keys are read: Transport reads a
                    // target block from TransX and TransY, TransToMap reads a map name and an
                    // event data name, and any other type reads neither. For example, Transport
                    // with TransX 3 and TransY 5 stores the vector (3, 5).
                    cb.transport = (TransportType)Convert.ToInt32(o["Transport"]);
                    if(cb.transport == TransportType.Transport)
						cb.trasnToBlock = new Vector2(Convert.ToInt32(o["TransX"]), Convert.ToInt32(o["TransY"]));
                    else if(cb.transport == TransportType.TransToMap)
                    {
                        cb.transMap = Convert.ToString(o["TransMap"]);
                        cb.eventData = Convert.ToString(o["TransEventData"]);
                    }
                    // Shortcut start and end are read for every block, whatever its transport
                    // type.
                    cb.shortCutStart = (ShortCutDirection)Convert.ToInt32(o["ShortCutStart"]);
                    cb.shortCutEnd = (ShortCutDirection)Convert.ToInt32(o["ShortCutEnd"]);
                    blocks.Add(cb);
                }
            }

            // Enemy and boss spawns keep only their X and Y grid position.
            list = data["EnemySpawns"] as IList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    int x = Convert.ToInt32(o["X"]);
                    int y = Convert.ToInt32(o["Y"]);
                    enemySpawns.Add(new EnemySpawn(x, y));
                }
            }

            list = data["BossSpawns"] as IList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    int x = Convert.ToInt32(o["X"]);
                    int y = Convert.ToInt32(o["Y"]);
                    bossSpawns.Add(new EnemySpawn(x, y));
                }
            }

            // Elite spawns also carry an Index value, set on the spawn after it is constructed.
            list = data["EliteEnemySpawns"] as IList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    int x = Convert.ToInt32(o["X"]);
                    int y = Convert.ToInt32(o["Y"]);
                    int index = Convert.ToInt32(o["Index"]);
                    EnemySpawn es = new EnemySpawn(x, y);
                    es.index = index;
                    eliteEnemySpawns.Add(es);
                }
            }

            list = data["TreasureSpawns"] as IList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    int x = Convert.ToInt32(o["X"]);
                    int y = Convert.ToInt32(o["Y"]);
                    TreasureSpawn ts = new TreasureSpawn(x, y);
                    // Kind and Weight are read only when the entry has a non-null Rare value;
                    // otherwise the TreasureSpawn keeps what its constructor set. A Rare entry
                    // without Weight gets weight 0, since Convert.ToInt32 maps null to 0.
                    if (o["Rare"] != null)
                    {
                        ts.Kind = (TreasureKind)Convert.ToInt32(o["Rare"]);
                        ts.Weight = Convert.ToInt32(o["Weight"]);
                    }
                    treasureSpawns.Add(ts);
                }
            }

            // Each NPC spawn is placed at its X, Y grid cell and then gets its events in file
            // order.
            list = data["NpcEventSpawns"] as IList;
            if(list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    int x = Convert.ToInt32(o["X"]);
                    int y = Convert.ToInt32(o["Y"]);
                    NpcSpawn spawn = new NpcSpawn();
                    spawn.position.x = x;
                    spawn.position.y = y;
                    npcSpawns.Add(spawn);

                    IList events = o["NpcEvents"] as IList;
                    // Repeat is read only when the entry has an NpcEvents list; entries without
                    // one keep the NpcSpawn default.
                    if (events != null)
                    {
                        spawn.repeatEvent = Convert.ToBoolean(o["Repeat"]);
                        for (int j = 0; j < events.Count; j++)
                        {
                            IDictionary e = events[j] as IDictionary;
                            // Entries that are not JSON objects are skipped. An event type with no
                            // case below is still added, carrying only its kind.
                            if (e != null)
                            {
                                NpcEventKind kind = (NpcEventKind)Convert.ToInt32(e["EventType"]);
                                NpcEvent ne = new NpcEvent(kind);
                                switch (ne.EventKind)
                                {
                                    case NpcEventKind.Talk:
                                        ne.talkID = Convert.ToInt32(e["TalkID"]);
                                        break;
                                    case NpcEventKind.ExitTrigger:
                                        // This array is indexed without a null check, so an
                                        // ExitTrigger event needs an ExitTriggers array.
                                        IList exitTriggers = e["ExitTriggers"] as IList;
                                        for (int k = 0; k < exitTriggers.Count; k++)
                                        {
                                            IDictionary exitTrigger = exitTriggers[k] as IDictionary;
                                            if (exitTrigger != null)
                                            {
                                                ExitTrigger et = new ExitTrigger();
                                                et.block.x = Convert.ToInt32(exitTrigger["X"]);
                                                et.block.y = Convert.ToInt32(exitTrigger["Y"]);
                                                // Exit is a bit mask: 1 up, 2 right, 4 down, 8 left.
                                                // For example, Exit 5 sets up and down and leaves
                                                // left and right false.
                                                int exitFlag = Convert.ToInt32(exitTrigger["Exit"]);
                                                et.up = (exitFlag & 1) == 1; ;
                                                et.down = (exitFlag & 4) == 4;
                                                et.left = (exitFlag & 8) == 8;
                                                et.right = (exitFlag & 2) == 2;
                                                ne.exitTriggers.Add(et);
                                            }
                                        }
                                        break;
                                    case NpcEventKind.GetItem:
                                        // GetItem reads no keys of its own and reuses the spawn's
                                        // X and Y.
                                        ne.getItem.x = x;
                                        ne.getItem.y = y;
                                        break;
                                    case NpcEventKind.Battle:
                                        // Enemy indexes are written by position into eventEnemys,
                                        // which must already have at least as many slots as this
                                        // array has entries.
                                        IList battleData = e["EventEnemyIndex"] as IList;
                                        for (int k = 0; k < battleData.Count; k++)
                                        {
                                            ne.eventEnemys[k] = Convert.ToInt32(battleData[k]);
                                        }
                                        break;
                                    case NpcEventKind.MoveCamera:
                                        IDictionary moveCamera = e["MoveCamera"] as IDictionary;
                                        if (moveCamera != null)
                                        {
                                            ne.moveCamera.block.x = Convert.ToInt32(moveCamera["X"]);
                                            ne.moveCamera.block.y = Convert.ToInt32(moveCamera["Y"]);
                                            // The sound is loaded only when the entry has a
                                            // "Sound" value, and an empty name clears it to
                                            // null.
                                            if (moveCamera["Sound"] != null)
                                            {
                                                string sndName = moveCamera["Sound"].ToString();
                                                ne.moveCamera.sound = string.IsNullOrEmpty(sndName) ? null : AssetLoader.getCachedSound(sndName);
                                            }
                                            // Time is needed whenever a MoveCamera object is
                                            // present, even when Sound is absent.
                                            ne.moveCamera.time = float.Parse(moveCamera["Time"].ToString());
                                        }
                                        break;
                                    case NpcEventKind.ReplaceTile:
                                        // Each replacement records a type, a tile position, a
                                        // layer and a tile ID; as with ExitTriggers, this event
                                        // type needs a ReplaceTiles array.
                                        IList replaceTile = e["ReplaceTiles"] as IList;
                                        for (int k = 0; k < replaceTile.Count; k++)
                                        {
                                            IDictionary rt = replaceTile[k] as IDictionary;
                                            if (rt != null)
                                            {
                                                ReplaceTile replace = new ReplaceTile();
                                                replace.type = (ReplaceTileType)Convert.ToInt32(rt["ReplaceTileType"]);
                                                replace.tile.x = Convert.ToInt32(rt["X"]);
                                                replace.tile.y = Convert.ToInt32(rt["Y"]);
                                                replace.layer = Convert.ToInt32(rt["Layer"]);
                                                replace.tileID = Convert.ToInt32(rt["TileID"]);
                                                ne.replaceTiles.Add(replace);
                                            }
                                        }
                                        break;
                                }
                                spawn.npcEvents.Add(ne);
                            }
                        }
                    }
                }
            }

            // Story triggers keep a grid position and the StoryID read from the same entry.
            list = data["StoryTriggers"] as IList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    int x = Convert.ToInt32(o["X"]);
                    int y = Convert.ToInt32(o["Y"]);
                    StoryTrigger st = new StoryTrigger(x, y);
                    st.StoryID = Convert.ToInt32(o["StoryID"]);
                    storyTriggers.Add(st);
                }
            }

            // Trigger events repeat the NPC event parsing into triggerSpawns, with three
            // differences: Battle reads no enemy data, GetItem has no case and keeps only its
            // kind, and Guide events are parsed.
            list = data["TriggerEvents"] as IList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    int x = Convert.ToInt32(o["X"]);
                    int y = Convert.ToInt32(o["Y"]);
                    NpcSpawn spawn = new NpcSpawn();
                    spawn.position.x = x;
                    spawn.position.y = y;
                    triggerSpawns.Add(spawn);

                    IList events = o["NpcEvents"] as IList;
                    if (events != null)
                    {
                        spawn.repeatEvent = Convert.ToBoolean(o["Repeat"]);
                        for (int j = 0; j < events.Count; j++)
                        {
                            IDictionary e = events[j] as IDictionary;
                            if (e != null)
                            {
                                NpcEventKind kind = (NpcEventKind)Convert.ToInt32(e["EventType"]);
                                NpcEvent ne = new NpcEvent(kind);
                                switch (ne.EventKind)
                                {
                                    case NpcEventKind.Talk:
                                        ne.talkID = Convert.ToInt32(e["TalkID"]);
                                        break;
                                    case NpcEventKind.ExitTrigger:
                                        IList exitTriggers = e["ExitTriggers"] as IList;
                                        for (int k = 0; k < exitTriggers.Count; k++)
                                        {
                                            IDictionary exitTrigger = exitTriggers[k] as IDictionary;
                                            if (exitTrigger != null)
                                            {
                                                ExitTrigger et = new ExitTrigger();
                                                et.block.x = Convert.ToInt32(exitTrigger["X"]);
                                                et.block.y = Convert.ToInt32(exitTrigger["Y"]);
                                                int exitFlag = Convert.ToInt32(exitTrigger["Exit"]);
                                                et.up = (exitFlag & 1) == 1;
                                                et.down = (exitFlag & 4) == 4;
                                                et.left = (exitFlag & 8) == 8;
                                                et.right = (exitFlag & 2) == 2;
                                                ne.exitTriggers.Add(et);
                                            }
                                        }
                                        break;
                                    case NpcEventKind.Battle:
                                        break;
                                    case NpcEventKind.MoveCamera:
                                        IDictionary moveCamera = e["MoveCamera"] as IDictionary;
                                        if (moveCamera != null)
                                        {
                                            ne.moveCamera.block.x = Convert.ToInt32(moveCamera["X"]);
                                            ne.moveCamera.block.y = Convert.ToInt32(moveCamera["Y"]);
                                            if (moveCamera["Sound"] != null)
                                            {
                                                string sndName = moveCamera["Sound"].ToString();
                                                ne.moveCamera.sound = string.IsNullOrEmpty(sndName) ? null : AssetLoader.getCachedSound(sndName);
                                            }
                                            ne.moveCamera.time = float.Parse(moveCamera["Time"].ToString());
                                        }
                                        break;
                                    case NpcEventKind.ReplaceTile:
                                        IList replaceTile = e["ReplaceTiles"] as IList;
                                        for (int k = 0; k < replaceTile.Count; k++)
                                        {
                                            IDictionary rt = replaceTile[k] as IDictionary;
                                            if (rt != null)
                                            {
                                                ReplaceTile replace = new ReplaceTile();
                                                replace.type = (ReplaceTileType)Convert.ToInt32(rt["ReplaceTileType"]);
                                                replace.tile.x = Convert.ToInt32(rt["X"]);
                                                replace.tile.y = Convert.ToInt32(rt["Y"]);
                                                replace.layer = Convert.ToInt32(rt["Layer"]);
                                                replace.tileID = Convert.ToInt32(rt["TileID"]);
                                                ne.replaceTiles.Add(replace);
                                            }
                                        }
                                        break;
                                    // Guide events always read AfterBattle, Icon, TalkID and Kind,
                                    // and the guide kind then selects any extra keys.
                                    case NpcEventKind.Guide:
                                        ne.guideEvent.Battle = Convert.ToBoolean(e["AfterBattle"]);
                                        ne.guideEvent.Icon = Convert.ToInt32(e["Icon"]);
                                        ne.guideEvent.TalkID = Convert.ToInt32(e["TalkID"]);
                                        ne.guideEvent.Kind = (GuideEventDataKind)Convert.ToInt32(e["Kind"]);
                                        switch (ne.guideEvent.Kind)
                                        {
                                            case GuideEventDataKind.ClickTarget:
                                                ne.guideEvent.ClickKind = (GuideClickKind)Convert.ToInt32(e["ClickKind"]);
                                                // X and Y here come from the event object, not the
                                                // spawn, and are read as doubles, so the point may
                                                // be fractional.
                                                ne.guideEvent.Point.x = (float)Convert.ToDouble(e["X"]);
                                                ne.guideEvent.Point.y = (float)Convert.ToDouble(e["Y"]);
                                                break;
                                            // Slide reads only a direction; other guide kinds read
                                            // no extra keys.
                                            case GuideEventDataKind.Slide:
                                                ne.guideEvent.SlideToDir = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(e["SlideToDir"]);
                                                break;
                                        }
                                        break;
                                }
                                spawn.npcEvents.Add(ne);
                            }
                        }
                    }
                }
            }

            // Rolling block entries that are not objects are skipped. Each kept entry has a grid
            // position and an optional RollingRoad list of start and end directions.
            list = data["RollingBlocks"] as IList;
            if(list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    if(o != null)
                    {
                        RollingBlock rb = new RollingBlock();
                        rb.block.x =Convert.ToInt32(o["X"]);
                        rb.block.y = Convert.ToInt32(o["Y"]);
                        rollingBlocks.Add(rb);

                        IList rolling = o["RollingRoad"] as IList;
                        if(rolling != null)
                        {
                            for(int j = 0; j < rolling.Count; j++)
                            {
                                IDictionary tmp = rolling[j] as IDictionary;
                                RollingRoad rr = new RollingRoad();
                                rr.start = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(tmp["Start"]);
                                rr.end = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(tmp["End"]);
                                rb.rollingRoads.Add(rr);
                            }
                        }
                    }
                }
            }

            // Marsh entries become Vector2 points; entries that are not objects are skipped.
            list = data["Marsh"] as IList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    IDictionary o = list[i] as IDictionary;
                    if(o != null)
                    {
                        Vector2 pos = Vector2.zero;
                        pos.x = (float)Convert.ToDouble(o["X"]);
                        pos.y = (float)Convert.ToDouble(o["Y"]);

                        marshs.Add(pos);
                    }
                }
            }
        }
    }
}
