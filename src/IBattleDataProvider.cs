/*
 * Contract for supplying battle data and assets. LoadData receives the battle and UI controllers
 * and an asset palette, then reports completion through onCompleted. The getters return prefabs,
 * textures, sprites and audio clips by name.
 */
using UnityEngine;
using System;

public interface IBattleDataProvider
{
    bool isTestScene { get; }

    void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, Action onCompleted);

    ShipInfo GetShipInfo(bool isPlayer);

    GameObject getRolePrefab(string name);

    Texture2D getRoleTexture(string roleName, string textureName);

    Sprite getRoleCutinSprite(string textureName);

    AudioClip getSkillRdySound(string roleName, int idx);

    AudioClip getSpecialSkillSound(string roleTextureName);

    GameObject getShipPrefab(string shipName);

    GameObject getWinEffect();

    AudioClip getUseItemSound(string soundName);
}
