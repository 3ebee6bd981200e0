/*
 * Supplies map-play assets such as role data, bgm, scene event text, cut-in sprites and the map
 * prefab; LoadData, loadMap and loadMapEvent deliver their results through callbacks.
 */
using UnityEngine;
using System;

public interface IMapPlayDataProvider 
{ 
    bool isTestScene { get; }
    RoleData[] playerRoleDatas { get; }
    AudioClip bgm { get; }
    void LoadData(Action onCompleted);
    void SetupMapData();
    TextAsset GetSceneEventData();
    Sprite getRoleCutinSprite(string textureName);
    void loadMap(string name, Action<tk2dTileMap> callback);
    void loadMapEvent(string name, Action<TextAsset> callback);
    GameObject GetMapPrefab();
}
