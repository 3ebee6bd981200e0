/*
 * Gives battle scenes a base component for IBattleDataProvider: each asset getter forwards a name
 * to an AssetLoader lookup, while loading the battle and describing each side's ship are left to
 * subclasses. isTestScene is fixed to false, so callers that branch on it never take a test-scene
 * path through this provider.
 */
using UnityEngine;

public abstract class BattleDataProviderBehaviour : MonoBehaviour, IBattleDataProvider {
    public bool isTestScene { get { return false; } }

    /// <summary>
    /// Subclasses fill the battle here and must call onCompleted when done; the getters below look
    /// assets up by name and do not load anything themselves.
    /// </summary>
    public abstract void LoadData( BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, System.Action onCompleted );
    public GameObject getRolePrefab( string name ) { return AssetLoader.getCachedCharacter( name ); }
    public Texture2D getRoleTexture( string roleName, string roleTexture) {return AssetLoader.getCachedCharacterTexture( roleName, roleTexture ); }
    public Sprite getRoleCutinSprite( string textureName ) { return AssetLoader.getCachedCutinSprite( textureName); }
    public AudioClip getSkillRdySound(string roleName, int idx) { return AssetLoader.getCatchedRoleSkillRdySound(roleName, idx); }
    public AudioClip getSpecialSkillSound( string roleTextureName ) { return AssetLoader.getCatchedRoleSpecialSkillSound(roleTextureName); }
    public GameObject getShipPrefab(string shipName){return AssetLoader.getCachedShip(shipName);}
    public abstract ShipInfo GetShipInfo(bool isPlayer);
    public AudioClip getUseItemSound( string soundName ) { return AssetLoader.getCachedSound(soundName); }
    public GameObject getWinEffect() { return AssetLoader.getCachedEffect( EffectManager.SHOW_WIN_EFFECT_NAME ); }
}
