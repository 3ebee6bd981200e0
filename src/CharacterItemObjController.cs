using UnityEngine;

/// <summary>
/// A role's portrait row (UI/Common/CharacterItemObj): icon, frame, name and, by style, its HP or
/// MP bar; clicking it reports the role.
/// </summary>
public class CharacterItemObjController : MonoBehaviour
{
	public enum eHPBarStyle
	{
		DO_NOT_SHOW,
		SHOW_HP,
		SHOW_MP
	}

	/// <summary>
	/// HP bar sprites: above half, above a quarter, and the rest.
	/// </summary>
	public static readonly string HPSpriteName = "hp_bar";
	public static readonly string HPMiddleSpriteName = "hp_bar_middle";
	public static readonly string HPLowSpriteName = "hp_bar_low";
	public static readonly string MPSpriteName = "mp_bar";

	public UITexture roleIcon;
	public UISprite roleFrame;
	public UILabel nameLabel;
	public GameObject barBase;
	public UISlider valueBar;
	public UISprite valueForeground;
	public UILabel valueLabel;
	public GameObject flash;

	public event DelegateDefine.DelegateRoleDataAndGameObjReturnVoid OnRoleSelected;

	private RoleData myRoleData;
	private CardData myCardData;

	void Start()
	{
		UIEventListener.Get(gameObject).onClick = OnItemClicked;
	}

	public void SetData(RoleData data, eHPBarStyle style)
	{
		myRoleData = data;
		SetCardData(data.m_CardInfo.data);
		nameLabel.text = data.Name;

		barBase.SetActive(style != eHPBarStyle.DO_NOT_SHOW);
		if (style == eHPBarStyle.SHOW_HP)
		{
			SetBar(data.HP, data.MaxHP);
			// The same thresholds as the battle's HP bars: above half normal, above a quarter
			// middle, else low.
			if (valueBar.value > 0.5f)
			{
				valueForeground.spriteName = HPSpriteName;
			}
			else if (valueBar.value > 0.25f)
			{
				valueForeground.spriteName = HPMiddleSpriteName;
			}
			else
			{
				valueForeground.spriteName = HPLowSpriteName;
			}
		}
		else if (style == eHPBarStyle.SHOW_MP)
		{
			SetBar(data.MP, data.MaxMP);
			valueForeground.spriteName = MPSpriteName;
		}
	}

	/// <summary>
	/// A card without a role, as the pause menu lists the partners got this stage.
	/// </summary>
	public void SetCardData(CardData data)
	{
		myCardData = data;
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.RoleTextureName, roleIcon);
		CardDataController.SetFrame(eFrameSpKind.card, data.Rank, roleFrame);
		nameLabel.text = data.Name;
		barBase.SetActive(false);
	}

	public RoleData GetMyRoleData()
	{
		return myRoleData;
	}

	public CardData GetMyCardData()
	{
		return myCardData;
	}

	public void SetFlashActive(bool isFlash)
	{
		flash.SetActive(isFlash);
	}

	private void SetBar(int value, int maxValue)
	{
		valueLabel.text = string.Format("{0}/{1}", value, maxValue);
		valueBar.value = maxValue > 0 ? (float)value / maxValue : 0f;
	}

	private void OnItemClicked(GameObject obj)
	{
		if (OnRoleSelected != null)
		{
			OnRoleSelected(myRoleData, gameObject);
		}
	}
}
