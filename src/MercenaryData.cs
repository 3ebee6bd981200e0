/*
 * Serializable record of a friend or adventurer offered as a mercenary, with leader card, name and
 * last login in seconds. lastOnlineTime converts those seconds to a DateTime and caches the
 * result. GetKindColor writes the kind's text and colour onto a label.
 */
using UnityEngine;
using System;

[Serializable]
public class MercenaryData
{
	public enum eMercenaryKind
	{
		MK_FRIEND = 0,
		MK_ADVENTURER,
		MK_MAX
	}

	public	string				accountID;
	public	eMercenaryKind		kind;
	public	CardInfo			leaderInfo;
	// Player名表示
	public	string				playerName;
	// 最終ログイン日時（秒）
	public	long				lastOnLineTimeSec;
	// 서버에서 받은 카드를 공용할때 이용할 데이터
	public  CardSharedData		cardSharedData;

	private DateTime			m_lastOnlineTime = DateTime.MinValue;
	public DateTime lastOnlineTime
	{
		get{
			// DateTime.MinValue marks "not yet converted", so a conversion that yields MinValue is
			// simply repeated on each read.
			if( m_lastOnlineTime == DateTime.MinValue )
			{
				m_lastOnlineTime = Util.longToDateTime(lastOnLineTimeSec);
			}
			return m_lastOnlineTime;
		}
		set{
			m_lastOnlineTime = value;
		}
	}

	public void GetKindColor(UILabel labl)
	{
		switch(kind)
		{
		case eMercenaryKind.MK_FRIEND:
			{
				labl.text = GlobalString.Text_Mercenary_Friend;
				labl.color = new Color32( 130,220,20 , 255 );
			}
			break;
			
		case eMercenaryKind.MK_ADVENTURER:
			{
				labl.text = GlobalString.Text_Mercenary_Adventure;
				labl.color = new Color(0f, 0.71f , 1f );
			}
			break;
		}
	}
}
