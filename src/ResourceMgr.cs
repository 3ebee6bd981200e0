/*
 * Resolves icon kinds and names to resource paths and puts textures or atlas sprites onto NGUI
 * widgets. A texture request goes through GetIconTexturePath, then the AssetLoader cache, and
 * otherwise falls back to an asynchronous load whose callback assigns the texture later. Id-based
 * requests first look the texture name up in a DataStore record. Atlas sprites are loaded through
 * loadPrefab, and when the requested sprite is missing the atlas's first sprite is shown. Kinds
 * with no mapped path give an empty string, and on that string the texture setters return without
 * touching the widget.
 */
using UnityEngine;

// 贴图资源管理类。
// 设置贴图时先判断贴图是否已加载，已加载则直接使用，否则以AssetLoader加载后再设置mainTexture
public class ResourceMgr
{
	//----------------------------精灵集合-----------------------------
	// 以下特殊的精灵已放入主图集，直接引用，不用加载
	public const string BG_CARD_UI = "BG_for_UI";
	public const string BG_CARD_FRAME = "frame_character_bg";
	public const string BG_ITEM_UI = "UI_bg_items";
	public const string BG_PLAYER_UI = "UI_bg_player";
	public const string BG_SAINT_PLACE = "SAINT_PLACE_BG";
	public const string BG_CATELOG = "catalog_BG";

	// 常用图标名称
	public const string Icon_Empty = "empty_item";
	public const string Icon_Unknown = "unknown_icon";
    
    /// <summary>
    /// IK_MAX and any unlisted value map to an empty path, on which the texture setters return
    /// early and NeedPreloadIconTexture reports false.
    /// </summary>
    public enum IconKind
    {
        IK_EMPTY,       // 空图标
        IK_UNKNOWN,     // UnKnown图标（问号图标）
        IK_CHARACTER,   // 角色图标
        IK_SKILL,       // 技能图标
        IK_PROP,        // 道具图标
		IK_ACTIVITIES,  // 活动图片
		IK_SHIP,
		IK_SKILLAGAINST,
		IK_SKILLPROPERTY,
		IK_MAX
    }

	// 设置空白图标
	public static void SetEmptyIcon( UITexture sp )
	{
		SetIconTexture( IconKind.IK_EMPTY, Icon_Empty, sp );
	}
	
	// 设置Unknown图标
	public static void SetUnknowIcon( UITexture sp )
	{
		SetIconTexture( IconKind.IK_UNKNOWN, Icon_Unknown, sp );
	}

	public static void SetSkillAgainstSp(byte effect, UISprite targetSprite)
	{
		// The effect byte is turned into a sprite name by CardDataController, while the atlas is
		// always the one named AgainstIcons.
		string SkillName = CardDataController.GetEffectSpriteName(effect);
		SetAtlasIcon(IconKind.IK_SKILLAGAINST, "AgainstIcons", SkillName, targetSprite);
	}

	public static void SetSkillPropertySp(string spname, UISprite targetSprite)
	{
		SetAtlasIcon(IconKind.IK_SKILLPROPERTY, "SkillProperty", spname, targetSprite);
	}

	// 取得纹理图片真实路径
	public static string GetIconTexturePath(IconKind kind, string name)
	{
		// Example: IK_SKILL with "fire" gives "Icons/Skill/fire". IK_EMPTY and IK_UNKNOWN share
		// the Common folder, and both atlas kinds share Icons/Atlas, where name is the atlas name
		// rather than a sprite name.
		switch (kind) {
		case IconKind.IK_CHARACTER:
			return string.Format ("Icons/Card/{0}", name);
		case IconKind.IK_SKILL:
			return string.Format ("Icons/Skill/{0}", name);
		case IconKind.IK_PROP:
			return string.Format ("Icons/Item/{0}", name);
		case IconKind.IK_ACTIVITIES:
			return string.Format ("Icons/Activity/{0}", name);
		case IconKind.IK_SHIP:
			return string.Format ("Icons/Ship/{0}", name);
		case IconKind.IK_EMPTY:
		case IconKind.IK_UNKNOWN:
			return string.Format ("Icons/Common/{0}", name);
		case IconKind.IK_SKILLAGAINST:
			return string.Format ("Icons/Atlas/{0}", name);
		case IconKind.IK_SKILLPROPERTY:
			return string.Format("Icons/Atlas/{0}", name);
		default:
			return string.Empty;
		}
	}


	// 判断texture是否尚未加载、需要预加载
	public static bool NeedPreloadIconTexture(IconKind kind, string textureName)
	{
		// Unmapped kinds report false, so callers are not asked to preload a path that the setters
		// would ignore anyway.
		string textureRealPath = GetIconTexturePath(kind, textureName);
		if (string.IsNullOrEmpty(textureRealPath))
		{
			return false;
		}
		
		Texture2D texture = AssetLoader.getCachedTexture(textureRealPath, textureName);
		if (texture != null)
		{
			return false;
		}
		return true;
	}

	// 设置纹理图标，用于直接设置纹理名称的图标
	public static void  SetIconTexture(IconKind kind, string textureName, UITexture targetTexture)
	{
		string textureRealPath = GetIconTexturePath(kind, textureName);
		if (string.IsNullOrEmpty(textureRealPath))
		{
			return;
		}
		
		if (targetTexture == null)
		{
			Debug.Log("No targetTexture kind=" + kind + " textureName=" + textureName);
			return;
		}

        // 先置空。
		targetTexture.mainTexture = null;

		// 先尝试获取已经加载的，避免重复加载了
		Texture2D texture = AssetLoader.getCachedTexture(textureRealPath, textureName);
		// 贴图已加载，直接使用
		if (texture != null)
		{ 
			targetTexture.mainTexture = texture; 
		}
		else
		{
			// The callback runs later. It assigns even a null result, which leaves the widget
			// empty, and the Unity truthiness check skips widgets that were destroyed while the
			// load was pending.
			AssetLoader.loadTexture( textureRealPath, textureName, delegate( Texture2D inTexture ) {
				if( null == inTexture )
				{
					Util.Log( "Check Error Texture: path = " + textureRealPath );
				}

                if (targetTexture)
				{
					targetTexture.mainTexture = inTexture as Texture;
				}
			} );
		}
		
	}

	// 设置纹理图标，用于需要Data中配置的纹理图标
	public static void SetIconTexture(IconKind kind, int id, UITexture targetTexture)
	{
		// Only the character, skill, prop and ship kinds have data lookups. Any other kind yields
		// an empty name, so this logs an error and loads nothing.
		string textureName = GetIconDataPath(kind, id);
		if (string.IsNullOrEmpty(textureName))
		{
			Debug.LogError("Can't find its IconData");
			return;
		}
		
		SetIconTexture(kind, textureName, targetTexture);
	}
	
	// 判断得到图标名
	private static string GetIconDataPath(IconKind kind, int id)
	{
		// Each case reads the texture name field of the DataStore record for id.
		switch (kind)
		{
		case IconKind.IK_CHARACTER:
			CardData cardData = DataStore.GetCardData(id);
			return cardData.RoleTextureName;
			
		case IconKind.IK_SKILL:
			SkillTableData skill = DataStore.GetSkillTableData(id);
			return skill.Icon;
			
		case IconKind.IK_PROP:
			ItemData prop = DataStore.GetItemData(id);
			return prop.Icon;
			
		case IconKind.IK_SHIP:
			ShipData ship = DataStore.GetShipData(id);
			return ship.ShipTextureName;
		}
		
		return string.Empty;
	}

	static void SetAtlasIcon(IconKind kind, string iconSetName, string iconName, UISprite targetSprite)
	{

		// The atlas name is also the last part of the path, so IK_SKILLPROPERTY with SkillProperty
		// loads Icons/Atlas/SkillProperty.
		string assetPath = GetIconTexturePath(kind, iconSetName);
		
		AssetLoader.loadPrefab<UIAtlas>(assetPath, iconSetName, (UIAtlas atlas) =>
		                                {
			if (atlas == null)
			{
				Util.Log("SetIcon: Can't find atlas! kind = {0}, iconSetName = {1}, iconName={2}",kind,iconSetName,iconName);
				return;
			}
			targetSprite.atlas = atlas;

			//校正
			if (atlas.GetSprite(iconName) == null)
			{
				BetterList<string> names = atlas.GetListOfSprites();
				if (names.size > 0)
				{
					iconName = names[0];
				}
			}

			targetSprite.spriteName = iconName;
		});
	}
}
