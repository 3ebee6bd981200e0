/*
 * Map scene view for NPC events that raises scene, trigger and treasure-open events, and offers
 * camera, tile, collider, weather, message and sound control. MoveCamera takes a block position
 * and a duration, and ReplaceTile takes a layer, position and tile, with a flag for playing sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface INpcEventView 
{
    event Action<Action> OnSceneEvent;
    event Action<GameObject> OnNpcEventTrigger;
    event Action<TreasureKind, int, int> OnOpenTreasure;

    void TrackPlayer(bool b);
    void SetMessage(string s, bool showAni = true);
    void MoveCamera(Vector2 block, float time);
    void ReplaceTile(int layer, Vector2 pos, int tile, bool bPlaySound);
    void BuildMap();
    void SetExit(int row, int col, int exit);
    void PlaySound(AudioClip ac);
    void SetColliderEnabled(bool b);
    void SetMapColliderEnabled(bool b);
    void SetWeatherPanel(WeatherUIKind kind);

    void CreateNpcEventTrigger(int eventID, NpcEventData data);
    void CreateTreasures(IList<TreasureSpawn> ts);
    void CreateMarsh(Vector2 marsh);
    void ShowGetItem(int itemID);
    void PlayTreasureSound();
    void ShowGetTreasureItem(TreasureKind kind, int itemID, int row, int col);
}
