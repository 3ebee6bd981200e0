using System;
using System.Collections.Generic;
/// <summary>
/// ・아이템 정보。종류에 따라서는 존재하지 않는 멤버도 있다
/// 고유의 일련번호와 아이템 ID로 고유 하게
/// </summary>
public class SubItemData
{
	public ushort Level;				// 성장도(포션의 경우는 스택 수)
	public byte RankValue;				// 레어도(포션의 사용여부 1 = 사용)
	public int Holder;					// 장착한 캐릭터의 아이디
};

public class ItemInfo
{
	/// <summary>
	/// -1 means no serial is set; negative serials are used for equipped items.
	/// </summary>
	public int Serial = -1;				// 소지품의 Serial，-로 장비하고 있는 것(스코어 슬롯)
	public int ID = -1;					// 아이템 ID
	/// <summary>
	/// Stack count; equipment is always 1.
	/// </summary>
	public int Num;						// 그저 아이템만 소지하고 있는 수(장비종류는 1 고정)
	public SubItemData SubData;			// 장비종류가 되는 것은 1개도 소지하고 있지 않은 경우도 존재한다
	
	/// <summary>
	/// Looked up from DataStore on every access, so it follows the current ID.
	/// </summary>
	public ItemData itemData {
		get {
			return DataStore.GetItemData(ID);
		}
	}
	
	public EquipmentData equipmentData {
		get {
			return DataStore.GetEquipmentData(ID);
		}
	}
	
	// Serial，ID로 고유(예：강화후는 동일 아이템인데 다른 에물이 된다. 총 2개 소지하고 있는 상태가 된다。그러한 경우에도 Serial가 고유하므로 확실하게 분별할 수 있다)
	public string getIdString() {
		// Two 8-digit hex fields, e.g. ID 10, Serial 3 gives "0000000A00000003". A negative Serial
		// prints as its two's-complement form, e.g. -1 gives FFFFFFFF.
		return string.Format("{0:X8}{1:X8}", ID, Serial);
	}
	
	// Serial값 소트용IComparer
	public class Sorter : System.Collections.Generic.IComparer<ItemInfo> {
		/// <summary>
		/// Orders by ID, then Serial, to match the server's order; a null argument throws.
		/// </summary>
		public int Compare(ItemInfo lhs, ItemInfo rhs)
		{
			// id의 소트를 서버측의 기준에 맞춘다
			if (lhs.ID < rhs.ID) return -1;
			else if (lhs.ID > rhs.ID) return 1;
			else return lhs.Serial.CompareTo(rhs.Serial);
		}
	}
	
	public ItemInfo clone(){
		// Shallow copy: the clone shares the same SubData object.
		var itemInfo = MemberwiseClone() as ItemInfo;
		return itemInfo;
	}
}
