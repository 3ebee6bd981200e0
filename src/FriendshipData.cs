/*
 * Serializable records: FriendshipData pairs an ID with an array of FriendShipGroup entries, each
 * holding a name, condition, condition value and effect ID.
 */
using System;

[Serializable]
public class FriendShipGroup
{
    public string Name;//name
    public int Condition;//condition
    public int ConditionVal;//value
    public int EffectID;//效果
}

[Serializable]
public class FriendshipData
{
    public int ID;
    public FriendShipGroup[] Data;
    public FriendshipData()
    {
        ID = 0;
    }
}
