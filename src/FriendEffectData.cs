/*
 * Serializable record holding a single integer buff percentage value.
 */
using System;

[Serializable]
public class FriendEffectData
{
    public int BuffPercent;
}
