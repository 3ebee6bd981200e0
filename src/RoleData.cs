/*
 * Holds a battle character's name, kill rewards, HP and MP, and the status effects applied to it
 * during a fight. Effects live in m_MyEffects keyed by effect ID, so each ID has at most one
 * entry. Every method here that adds or removes effects then calls RecalculateTotalEffectValues,
 * which sums the effect bonuses plus any proficiency bonuses whose HP condition currently holds.
 * MaxHP and MaxMP combine the card's total values with that sum, and the HP and MP setters clamp
 * to them. ParsePassiveSkills fills the proficiency and protect lists, and
 * CheckNeedToRemoveEffects ages and expires effects at round end.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//战斗中的某个效果在其生命周期中的相关属性
public class EffectInfo
{
	public EffectData data;							//效果本身的数据
	public int passRounds;							//该效果实际经过的轮数
	public int hurtValue;							//该效果可能引起的伤害，随该效果一起生成，并不会随其未来发生的某些变化而改变
	public int skillLv = 1;							//技能等级，计算用
}

// 角色基本信息
public class RoleData
{
	public string Name;								// 角色名
	public int giveMoney;						//死亡后玩家得到的金钱
	public int giveExp;							//死亡后玩家得到的经验
	public bool giveCard;						//死亡后玩家是否可以得到一张卡牌
	
	/// <summary>
	/// Keyed by effect ID, and AddEffect keeps each key equal to the entry's data.EffectID.
	/// </summary>
	public Dictionary<int,EffectInfo> m_MyEffects = new Dictionary<int,EffectInfo>();
	public CardInfo m_CardInfo;						//卡牌的基本相关信息

	private CharacterValues totalEffectValues;
	private int m_HP;			//HP
	private int m_MP;			//MP
	
	public uint m_RolePos;							//角色卡在该玩家牌堆中的位置

	public bool bIsPlayer;							//是否是玩家一方
	public bool bIsMercenary;						//是否是佣兵
	public bool isBoss;								// 是否是boss
	
	public SkillTableData[] roleSkillDatas;			//该角色拥有的技能、注意，是应该按在牌面上出现的顺序排列
	public bool m_InDefence;						//是否正开启防御
	public bool m_IsBackLine;						//是否处于战斗区后半部
	public List<EffectInfo> ProficiencyEffects = new List<EffectInfo>();//熟练度技能记录
	public List<EffectInfo> ProtectEffects = new List<EffectInfo>();//保护技能记录
    public Vector3 m_BattlePosition;			// 战斗中的位置

	public bool m_HadTakenAction;					//是否已经执行过行动
	public int m_MaxGetAp;							//总共可以获得的AP数
	public int m_CurrentGetAp;						//已经获得的AP数

	// 当前HP
	public int HP
	{
		get { return m_HP; }
		// Only the upper bound is enforced: values above MaxHP are cut to it, while lower values,
		// including negatives, are stored as given.
		set
		{ 
			if(value > MaxHP) m_HP = MaxHP;
			else m_HP = value;
		}
	}
	
	// 最大HP
	public int MaxHP 
	{
		// Rounds half away from zero, so card HP 100 plus an effect sum of 12.5 gives 113.
		get { return (int)Math.Round(m_CardInfo.TotalValues.HP + TotalEffectValues.HP, MidpointRounding.AwayFromZero); }
	}
	
	// 当前MP
	public int MP
	{
		get { return m_MP; }
		set 
		{ 
			if(value > MaxMP) m_MP = MaxMP;
			else m_MP = value;
		}
	}
	
	// 最大MP
	public int MaxMP 
	{
		get { return (int)Math.Round(m_CardInfo.TotalValues.MP + TotalEffectValues.MP, MidpointRounding.AwayFromZero); }
	}
	
	/// <summary>
	/// Built on first read. After that it changes only when RecalculateTotalEffectValues runs, so
	/// direct edits to m_MyEffects are not reflected until then.
	/// </summary>
	public CharacterValues TotalEffectValues
	{
		get
		{
			if (totalEffectValues == null)
			{
				RecalculateTotalEffectValues();
			}
			return totalEffectValues;
		}
	}

	public void RecalculateTotalEffectValues()
	{
		if (totalEffectValues == null)
		{
			totalEffectValues = new CharacterValues();
		}
		// The same object is reset and refilled, so references taken earlier see the new totals.
		totalEffectValues.Reset();
		foreach (KeyValuePair<int, EffectInfo> pair in m_MyEffects)
		{
			totalEffectValues +=RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(pair.Value.data, m_CardInfo.BaseValues, m_CardInfo.EquipmentValues, m_CardInfo.TotalValues,pair.Value.skillLv);
		}
		// 重算熟练度
		ReCalculateProficiency();
		// 技能带来的一定会加到最后，因为这个很难判断什么时候改过来
		totalEffectValues += proficiencyEffectValues;
	}

	/// <summary>
	/// Reused buffer; only its contents are added into the total.
	/// </summary>
	CharacterValues proficiencyEffectValues = new CharacterValues(); // 熟练度计算buffer
	/// <summary>
	/// 重算熟练度相关
	/// </summary>
	void ReCalculateProficiency()
	{
		proficiencyEffectValues.Reset();
		foreach(EffectInfo ei in ProficiencyEffects)
		{
			EffectData ed = ei.data;
			float excerciseConditionHP = ed.getEffectValue(0, ei.skillLv);
			// This runs after the effect sum is rebuilt but before proficiency is added, so MaxHP
			// here excludes proficiency bonuses. Example: a threshold of 0.5 from value 0, with HP
			// 40 and MaxHP 100, gives 0.4, which qualifies.
			float current = ((float)HP/MaxHP);
			if(current <= excerciseConditionHP)
			{
				proficiencyEffectValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(ei.data, m_CardInfo.BaseValues, m_CardInfo.EquipmentValues, m_CardInfo.TotalValues,ei.skillLv);
			}
		}
	}
	
	//为该角色添加一个效果
	public void AddEffect(EffectData effect, RoleData attackerData, SkillTableData attackerSkillData, int skillLv)
	{
		//1、如果已有相同ID的效果，要首先把那个效果去掉，再进行添加。
		//2、已有效果4时，不再添加效果2或3。
		//3、效果6与效果7互斥，添加一个时去掉另一个；添加效果8时去掉效果10。
		
		if(effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_PALSY || effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SLEEP)
		{
			// This check comes before the same-ID removal, so a blocked effect leaves any existing
			// palsy or sleep entry untouched.
			if(m_MyEffects.ContainsKey(4)) return;
		}
		// Removing first lets the Add below succeed, since Dictionary.Add throws on a duplicate
		// key.
		if (m_MyEffects.ContainsKey(effect.EffectID))
		{
			m_MyEffects.Remove(effect.EffectID);
		}
		if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SPEED_UP)
        {
			m_MyEffects.Remove(6);
        }
        else if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN)
        {
			m_MyEffects.Remove(7);
        }
		else if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_WEAK)
		{
			m_MyEffects.Remove(10);
		}
		// 这个更新应该在所有Buff发作前,以便在加血减血等等时获得正确的血量
		// 相当于更新buff列表
		else if(RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effect))
		{
			m_MyEffects.Remove(effect.EffectID);
		}

		EffectInfo info = new EffectInfo();
		info.data = effect;
		info.passRounds = 0;	// 默认设置为0
		info.skillLv = skillLv;// 获得技能等级

		if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_POISON)	//火焰（持续伤害、DCDamage)
		{
			// Burn damage is fixed when the effect is added: the attacker's base magic value is
			// scaled by effect value 2. For example, a base of 80 with a scale of 1.5 gives 120.
			float hurt = RoleSkillEffectMgr.Instance.GetMagicSkillBaseMK(attackerData, attackerSkillData, this, 0f, true);
			float scale = effect.getEffectValue(2, skillLv);	//燃烧效果会放大MK
			hurt *= scale;
			info.hurtValue = (int)Math.Round(hurt, MidpointRounding.AwayFromZero);
		}
		m_MyEffects.Add(effect.EffectID, info);
		// 使用新的效果重计算数值
		RecalculateTotalEffectValues();
	}

	//移除一个效果
	public void RemoveEffect(int EffectID)
	{
		m_MyEffects.Remove(EffectID);
		// 使用新的效果重计算数值
		RecalculateTotalEffectValues();
	}

	//移除此角色拥有的负面的状态（在祝福效果生效后）
	public void RemoveAllBadEffects()
	{
		List<int> shouldRemove = new List<int>();
		foreach (KeyValuePair<int, EffectInfo> pair in m_MyEffects)
		{
			if (RoleSkillEffectMgr.Instance.IsBadStatusEffect(pair.Value.data))
			{
				shouldRemove.Add(pair.Value.data.EffectID);
			}
		}
		foreach (int i in shouldRemove)
		{
			m_MyEffects.Remove(i);
		}
		// 使用新的效果重计算数值
		RecalculateTotalEffectValues();
	}
	//移除此角色拥有的所有类型的状态（在战斗结束后回到队伍时）
	public void RemoveAllEffects()
	{
		m_MyEffects.Clear();
		// 使用新的效果重计算数值
		RecalculateTotalEffectValues();
	}

	//此角色是否还存在某类状态
	public bool EffectExists(BattlePlayCommonDefine.eEffectType type)
	{
		foreach (KeyValuePair<int, EffectInfo> pair in m_MyEffects)
		{
			if (pair.Value.data.EffectID == (int)type)
			{
				return true;
			}
		}
		
		return false;

	}

	//获得此角色身上某类状态的效果信息，不存在时返回null
	public EffectInfo GetEffectInfo(BattlePlayCommonDefine.eEffectType type)
	{
		EffectInfo info = null;
		if (m_MyEffects.TryGetValue((int)type, out info))
		{
			return info;
		}
		return null;
	}

	//判断此角色身上是否处于负面状态（在判断当前角色卡能否组成集体技时需要使用）
	public bool HasBadStatus()
	{
		foreach (KeyValuePair<int,EffectInfo> pair in m_MyEffects)
		{
			if (RoleSkillEffectMgr.Instance.IsBadStatusEffect(pair.Value.data))
			{
				return true;
			}
		}
		
		return false;
	}

	//在众多HP增减的效果中，获得ID最大的那个效果ID。目前的用途是：特效的切换
	public int MaxBadChgCharacterValueEffectID
	{
		get
		{
			int maxID = -1;
			
			foreach (KeyValuePair<int, EffectInfo> pair in m_MyEffects)
			{
				EffectInfo info = pair.Value;
				//1改变数值&减少
				if (RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(info.data) && info.data.getEffectValue(0,info.skillLv) < 0 && info.data.EffectID > maxID)
				{
					maxID = pair.Value.data.EffectID;
				}
			}
			
			// -1 means no effect qualifies.
			return maxID;
		}
	}

	//在回合结束时，检查需要去掉的状态
	public void CheckNeedToRemoveEffects()
	{
		List<int> needToRemove = new List<int>();
		foreach (KeyValuePair<int, EffectInfo> pair in m_MyEffects)
		{
			// Every entry ages by one round here, including those that never expire by count.
			pair.Value.passRounds += 1;
			//这些类型表示只有经历了指定回合才去除的状态
			if (pair.Key == 1 ||
				pair.Key == 5 ||
				pair.Key == 6 || pair.Key == 8 ||
				pair.Key == 23 || pair.Key == 40 ||
				pair.Key == 25 || pair.Key == 42 ||
				pair.Key == 26 || pair.Key == 43 ||
				pair.Key == 27 || pair.Key == 44 ||
				pair.Key == 28 || pair.Key == 45 ||
				pair.Key == 29 || pair.Key == 46 ||
				pair.Key == 30 || pair.Key == 47 ||
				pair.Key == 31 || pair.Key == 48 ||
				pair.Key == 32 || pair.Key == 49 ||
				pair.Key == 33 || pair.Key == 50 ||
				pair.Key == 34 || pair.Key == 51 ||
				pair.Key == 35 || pair.Key == 52 ||
				pair.Key == 36 || pair.Key == 53 ||
				pair.Key == 37 || pair.Key == 54 ||
				pair.Key == 38 || pair.Key == 55 ||
				pair.Key == 39 || pair.Key == 56 ||
				pair.Key == 57 || pair.Key == 59 ||
				pair.Key == 58 || pair.Key == 60 ||
				pair.Key == 61 || pair.Key == 62)
			{
				// Example: a duration value of 3 removes the effect at the end of its third round,
				// because passRounds is incremented before this test.
				if(pair.Value.passRounds >= (int)pair.Value.data.getEffectValue(1,pair.Value.skillLv))
				{
					needToRemove.Add(pair.Key);
				}
			}
			else if (pair.Key == 7 || pair.Key == 10)
			{
				if(pair.Value.passRounds >= (int)pair.Value.data.getEffectValue(0,pair.Value.skillLv))
				{
					needToRemove.Add(pair.Key);
				}
			}
			//这些类型表示有概率解除的状态，每回合逐渐升高
			else if (pair.Key == 2 || pair.Key == 4)
			{
				// The removal chance climbs from 30 to 50 to 70 percent, then stays at 90 percent
				// from the fourth round on, with one roll per effect per round.
				int randNum = Util.GetNextRand(1, 101);//1~100随机数
				if (pair.Value.passRounds == 1)//第一回合30%的概率
				{
					if (randNum <= 30)
						needToRemove.Add(pair.Key);
				}
				else if (pair.Value.passRounds == 2)//第二回合50%的概率
				{
					if (randNum <= 50)
						needToRemove.Add(pair.Key);
				}
				else if (pair.Value.passRounds == 3)//第三回合70%的概率
				{
					if (randNum <= 70)
						needToRemove.Add(pair.Key);
				}
				else if (randNum <= 90)
				{
					needToRemove.Add(pair.Key);
				}
			}
		}
		// Removal is deferred to this loop because a dictionary cannot be changed while it is
		// being enumerated.
		foreach (int i in needToRemove)
		{
			m_MyEffects.Remove(i);

		}
		// 使用新的效果重计算数值
		RecalculateTotalEffectValues();
	}

	//当此角色回到队伍中时应该去掉战斗状态
	public void ClearBattleEffects()
	{
		List<int> needToRemove = new List<int>();
		foreach (KeyValuePair<int, EffectInfo> pair in m_MyEffects)
		{
			// Burn entries are kept and every other entry is dropped.
			if (pair.Value.data.EffectID != (int)BattlePlayCommonDefine.eEffectType.ET_POISON/*火焰燃烧不算作一种状态*/)
			{
				needToRemove.Add(pair.Key);
			}
		}
		foreach (int i in needToRemove)
		{
			m_MyEffects.Remove(i);
		}
		// 使用新的效果重计算数值
		RecalculateTotalEffectValues();
	}

	/// <summary>
	/// 计算熟练度和保护技能
	/// </summary>
	public void ParsePassiveSkills()
	{
		// Both lists are rebuilt from scratch, so calling this again after skills change does not
		// duplicate entries. Proficiency bonuses only count after this has run and the totals are
		// recalculated.
		ProficiencyEffects.Clear();
		ProtectEffects.Clear();
		// 判断角色身上是否存在熟练度技能
		int SkillNum = m_CardInfo.LearnedSkillCount;
		for(int i=0; i< SkillNum; i++)
		{
			SkillTableData std = m_CardInfo.GetLearnedSkill(i);
			// 0代表被动技能
			if(std != null && std.SkillType == 0){
				// 判断该技能内部的所有effectData，查看是否存在熟练度技能和守护技能
				foreach(EffectData ed in std.effectDatas)
				{
					if(ed.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_PROFICIENCY)	//熟练度
					{
						EffectInfo ei = new EffectInfo();
						ei.data = ed;
						ei.passRounds = 0;// 默认设置为0
						// The level is read at the same position i as the skill, so all effects of
						// one skill share its level.
						ei.skillLv = m_CardInfo.GetSkillLevelAtPos(i);// 获得技能等级
						ProficiencyEffects.Add(ei);
					}
					if(ed.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_PROTECT)	//有攻击时一定概率触发守护，避免伤害
					{
						EffectInfo ei = new EffectInfo();
						ei.data = ed;
						ei.passRounds = 0;// 默认设置为0
						ei.skillLv = m_CardInfo.GetSkillLevelAtPos(i);// 获得技能等级
						ProtectEffects.Add(ei);
					}
				}
			}
		}
	}
}
