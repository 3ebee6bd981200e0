/*
 * Event spot at map cell X, Y, holding its event objects, raw event data and current index.
 */
using System.Collections.Generic;

public class NpcEventData
{
	public bool repeat;
    public int X;
    public int Y;
    public IList<INpcEventType> npcEvents = new List<INpcEventType>();
	
	public int EventIndex = -1;
	public IList<NpcEvent> EventDatas = new List<NpcEvent>();
};
