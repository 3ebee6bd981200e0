/*
 * Serializable record for a gift: ID, kind code and friendship gain value.
 */
using System;

[Serializable]
public class GiftData
{
    public int ID; //編號
    public int Kind; //1:禮物、2:花束、3:蔬菜
    public int FriendshipValue; //當日第1次贈與禮物時，該卡片的羈絆度上升量
}
