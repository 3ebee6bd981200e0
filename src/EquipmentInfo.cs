/*
 * Holds one owned equipment instance and fetches its EquipmentData, ItemData and rank cap from
 * DataStore on first use, caching each. EffectValue is recomputed through CardDataController
 * whenever Level or RankValue is set, and computed on first read if neither setter has run.
 */
using UnityEngine;

public class EquipmentInfo
{
	public int ID = -1;
	public int Serial;
	public int CardIdx = -1;
	
	/// <summary>
	/// Set ID before Level or RankValue, since each setter reads EquipmentData and caches that
	/// lookup.
	/// </summary>
	private ushort mLevel = 1;
    public ushort Level
    {
        get { return mLevel; }
        set { mLevel = value; mEffectValue = GetEffectValue(); }
    }

    private byte mRankValue;
    public byte RankValue
    {
        get { return mRankValue; }
        set { mRankValue = value; mEffectValue = GetEffectValue(); }
    }

    /// <summary>
    /// 0xff means not yet loaded, so a real cap of 255 would be reloaded on every call.
    /// </summary>
    private byte mRankValueMax = 0xff;
	public byte RankValueLimit()
	{
		if(mRankValueMax == 0xff)
		{
			// The table index is 16 plus BaseRank; a BaseRank of 3 reads entry 19.
			mRankValueMax = (byte)DataStore.GetConstantTabData( ( byte )( 16 + EquipmentData.BaseRank ) );
		}

		return mRankValueMax;
	}

    /// <summary>
    /// -1 means not computed; a computed result of -1 is recomputed on each read.
    /// </summary>
    private int mEffectValue = -1;
    public int EffectValue { 
        get { 
            return
                (mEffectValue == -1)
                    ? mEffectValue = GetEffectValue()
                    : mEffectValue;
        }
    }

    private ItemData cachedData;
	public ItemData itemData{
		get{
			if( cachedData == null )
			{
				cachedData = DataStore.GetItemData(ID);
			}
			return cachedData;
		}
	}

    private EquipmentData equipData;
    public EquipmentData EquipmentData
    {
        get
        {
            // A null lookup is not cached and is retried on the next read.
            return
                equipData
                    ?? (equipData = DataStore.GetEquipmentData(ID));
        }
    }

    public EquipmentInfo clone()
    {
        // MemberwiseClone is shallow, so the clone shares the cachedData and equipData references.
        EquipmentInfo info = MemberwiseClone() as EquipmentInfo;
        return info;
    }

	private int GetEffectValue()
	{
		return GetEffectValue((int)Level,RankValue);
	}
	public int GetEffectValue(int level, byte rankvalue)
	{
		return CardDataController.GetEquipEffectValue(EquipmentData, level, rankvalue);
	}
}
