/// <summary>
/// Talk text rows by ID, plus lists of talk IDs for home NPCs.
/// </summary>
public class NpcTalkData
{
	public int ID;
	public string TalkData;
};

public class HomeNPCTalkData
{
	public int ID;
	public int[] NPCTalkIds;
};
