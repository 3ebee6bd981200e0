/*
 * One buyable buff entry. SetData fills the name, percentage, cost and sprites from a
 * TrialBuffData and keeps its ID. A click on the background raises OnBuyBuff with that ID.
 */
using UnityEngine;

public class TrialBuffObject : MonoBehaviour 
{
    public event System.Action<int> OnBuyBuff;

    public UILabel NameLabel;
    public UILabel RateLabel;
    public UILabel CrystalLabel;
    public UISprite Background;
    public UISprite BuffSprite;
    public UISprite IconSprite;

    int buffID;
	void Awake ()
    {
        // Subscribed in Awake, so a click before SetData sends the default buffID of 0.
        UIEventListener.Get(Background.gameObject).onClick += OnClickObj;
	}

	void Start ()
    {
	}

    void OnClickObj(GameObject g)
    {
        if (OnBuyBuff != null)
        {
            OnBuyBuff(buffID);
        }
    }

    public void SetData(TrialBuffData buffData)
    {
        buffID = buffData.ID;
        NameLabel.text = buffData.Name;
        // For example, an UpPrecentage of 15 shows as "+15%".
        RateLabel.text = string.Format("+{0}%",buffData.UpPrecentage);
        CrystalLabel.text = buffData.Cost.ToString();
        Background.spriteName = GetBackground(buffData);
        IconSprite.spriteName = GetIconSrpiteName(buffData.BuffKind);
    }

    /// <summary>
    /// Kinds 1 to 4 map to fixed icon names; any other kind gets an empty sprite name.
    /// </summary>
    string GetIconSrpiteName(int kind)
    {
        switch (kind)
        {
            case 1:
                return "icon_power";
            case 2:
                return "icon_force";
            case 3:
                return "icon_IQ";
            case 4:
                return "icon_speed";
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Joins the kind's prefix with SpriteKind as two digits: kind 2 with SpriteKind 3 gives
    /// "singing_power_03". Unknown kinds get an empty name.
    /// </summary>
    string GetBackground(TrialBuffData buffData)
    {
        switch (buffData.BuffKind)
        {
            case 1:
                return string.Format("singing_energy_{0:d2}", buffData.SpriteKind);
            case 2:
                return string.Format("singing_power_{0:d2}", buffData.SpriteKind);
            case 3:
                return string.Format("singing_smart_{0:d2}", buffData.SpriteKind);
            case 4:
                return string.Format("singing_speed_{0:d2}", buffData.SpriteKind);
            default:
                return string.Empty;
        }
    }
}
