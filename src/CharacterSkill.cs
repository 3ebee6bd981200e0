/// <summary>
/// Lists skill IDs with level limits per ID, plus one friend skill ID.
/// </summary>
public class NormalSkill
{
    public int SkillID;
    public int LimitLv;
}

public class CharacterSkill
{
    public int ID = 0;
    public NormalSkill[] NormalSkill;
    public int FriendSkillID = 0;
}
