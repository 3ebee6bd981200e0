/*
 * Provides battle assets for test scenes by loading them straight from project paths under Assets
 * with Resources.LoadAssetAtPath. Each getter builds a full path with a folder, name and
 * extension. For example, getRolePrefab("Hero") loads "Assets/Characters/Hero.prefab". Sound and
 * ship getters take a relative path from AssetLoader and wrap it in "Assets/" and an extension.
 * Subclasses supply the battle data through LoadData and GetShipInfo.
 */
using System;
using UnityEngine;

public abstract class TestBattleDataProviderBehaviour : MonoBehaviour, IBattleDataProvider 
{
    /// <summary>
    /// Returns true for every instance of this type, so callers can tell test data apart.
    /// </summary>
    public bool isTestScene { get { return true; } }

    public GameObject getRolePrefab(string name)
    {
        var path = "Assets/Characters/" + name + ".prefab";
        return Resources.LoadAssetAtPath<GameObject>(path);
    }

	public Texture2D getRoleTexture(string roleName, string textureName)
	{
		var path = "Assets/Characters/Textures/" + roleName + "/" + textureName + ".png";
		return Resources.LoadAssetAtPath<Texture2D>(path);
	}

	public Sprite getRoleCutinSprite(string textureName)
	{
		var path = "Assets/Characters/BigPictures/" + textureName + ".png";
		return Resources.LoadAssetAtPath<Sprite>(path);
	}
	
	public AudioClip getSkillRdySound(string roleName, int idx)
	{
		var soundPath = AssetLoader.getRoleSkillRdySoundPath(roleName, idx);
        // AssetLoader's path carries no "Assets/" prefix or extension, so both are added here. The
        // same holds for the ship and item-sound getters below.
        return Resources.LoadAssetAtPath<AudioClip>("Assets/" + soundPath + ".wav");
	}

	public AudioClip getSpecialSkillSound(string roleTextureName)
	{
		var soundPath = AssetLoader.getRoleSpecialSkillSoundPath(roleTextureName);
        return Resources.LoadAssetAtPath<AudioClip>("Assets/" + soundPath + ".wav");
	}
    
    public GameObject getShipPrefab(string shipName)
    {
        var shipPath = AssetLoader.getShipPath(shipName);
        return Resources.LoadAssetAtPath<GameObject>("Assets/" + shipPath + ".prefab");
    }


    public AudioClip getUseItemSound(string soundName)
    {
        var path = AssetLoader.getSoundPath(soundName);
        return Resources.LoadAssetAtPath<AudioClip>("Assets/" + path + ".wav");
    }


    public GameObject getWinEffect()
    {
		var path = "Assets/Effects/"+EffectManager.SHOW_WIN_EFFECT_NAME+ ".prefab";
		return Resources.LoadAssetAtPath<GameObject>(path);
    }

    /// <summary>
    /// Subclasses fill the controllers and palette, then call onCompleted when loading ends.
    /// </summary>
    public abstract void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, Action onCompleted);
    public abstract ShipInfo GetShipInfo(bool isPlayer);
}
