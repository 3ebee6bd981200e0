/*
 * A plain record that pairs an integer ID with a strategy string.
 */
using UnityEngine;

/**
 * ボス召還スキルのデータ
 */
public class BossStrategyData
{
    public int ID;
    public string Strategy;
}
