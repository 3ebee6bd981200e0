/*
 * Draws up to seven star sprites for a card or equipment rank. The Sprites property builds them on
 * first access: it clones BaseStarSp seven times under this object, sizes each clone, gives them
 * falling depths and lays them out with GridComp. Unless UseCurPos is set, it also moves the group
 * to the icon's top-left corner. SetRankSp then shows the first maxRank stars and lights the first
 * rank of those.
 */
using UnityEngine;

/// <summary>
/// 用于卡牌星星显示. Sprites[0]为第一颗星星，显示即为显示此星星(左下向右)
/// </summary>
public class StarGroup : MonoBehaviour
{
	#region Field
	private const string STAR_OFF = "icon_stars_off";
	private const string STAR_ON  = "icon_stars_on";
	
	/// <summary> 此开关为开的情况下，则根据当前的Position位置初始化 </summary>
	public bool UseCurPos = false;
	/// <summary> 默认使用的卡片头像宽度 </summary>
	public int IconWidth;
	/// <summary> 默认显示区域。 </summary>
	public int StarRange;
	/// <summary> default 20. 指UISprite的Depth属性 </summary>
	public int StarUpperDepth = 20;
	/// <summary> default 33 </summary>
	public int StarWidth = 33;
	
	public UIGrid GridComp;
	
	public GameObject BaseStarSp;
	
	private UISprite[] mSprites;
	#endregion
	
	#region Attribute
	public UISprite[] Sprites
	{
		get {
			if (mSprites == null)
			{ 
				mSprites = GetSpriteChild();
			}
			return mSprites;
		}
	}
	#endregion Attribute
	
	#region Method
	#region StarGroup
	private UISprite[] GetSpriteChild()
	{
		// Without BaseStarSp nothing is built and Sprites returns null. The next access tries
		// again.
		if (BaseStarSp == null)
		{
			return null;
		}
		
		if (!UseCurPos)
		{
			// Example: IconWidth 100 and StarWidth 33 place the group at x -33.5, y 43.5 and give
			// a cell width of about 14.29.
			gameObject.transform.localPosition = new Vector3(
				- (IconWidth - StarWidth) / 2f,
				(IconWidth - StarWidth) / 2f + 10,
				0);
			
			GridComp.cellWidth = IconWidth / 7f;
		}
		else
		{
			// A cell half a star wide makes neighbours overlap. With width 33, stars sit 16.5
			// apart.
			GridComp.cellWidth = StarWidth / 2f;
		}
		GridComp.pivot = UIWidget.Pivot.TopLeft;

		mSprites = new UISprite[7];
		for (int i = 0; i < 7; ++i)
		{
			GameObject temp = NGUITools.AddChild(gameObject, BaseStarSp);
			temp.name = string.Format("StarSp{0}", i + 1);
			mSprites[i] = temp.GetComponent<UISprite>();
			mSprites[i].SetDimensions(StarWidth, StarWidth);
			// Depth drops by one per star, from 20 down to 14 by default, so each star draws over
			// the next one in the row.
			mSprites[i].depth = StarUpperDepth - i;
		}
		
		GridComp.Reposition();
		
		return mSprites;
	}
	#endregion StarGroup
	
	public void SetRankSp(byte rank, byte maxRank)
	{
		// Example: rank 3 with maxRank 5 lights stars 0–2, dims stars 3–4 and hides stars 5–6. A
		// rank above maxRank lights only the shown stars.
		for (int i = 0; i < Sprites.Length; ++i)
		{
			if (i >= maxRank)
			{
				Sprites[i].gameObject.SetActive(false);
				continue;
			}
			Sprites[i].gameObject.SetActive(true);
			
			if (i < rank)
			{
				Sprites[i].spriteName = STAR_ON;
			}
			else
			{
				Sprites[i].spriteName = STAR_OFF;
			}
		}
		
		GridComp.repositionNow = true;
	}
	
	/// <summary>
	/// 根据当前的星级显示，如果为0位全部显示null的星星
	/// </summary>
	/// <param name="equipmentData">null为使用0, 0设置</param>
	public void SetEquipRankSp(EquipmentData equipmentData)
	{
		if (equipmentData == null)
		{
			// The values 0 and 0 hide all seven stars.
			SetRankSp(0, 0);
		}
		else
		{
			SetRankSp(equipmentData.BaseRank, equipmentData.LimitRank);
		}
	}
	/// <summary>
	/// 根据当前的星级显示，如果为0位全部显示null的星星
	/// </summary>
	/// <param name="cardData">null为使用0, 0设置</param>
	public void SetCardRankSp(CardData cardData)
	{
		if (cardData == null)
		{
			SetRankSp(0, 0);
		}
		else
		{
			SetRankSp(cardData.Rank, cardData.RankLimit);
		}
	}
	#endregion Method
}
