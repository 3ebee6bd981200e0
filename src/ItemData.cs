/// <summary>
/// Item table row with display, price and source fields. ItemData.Null gives one shared
/// NullItemData whose IsNull returns true, while every ordinary ItemData returns false.
/// </summary>
public class ItemData
{
	public int ID;
	public string Name;
	public byte Category;
	public string Explain;
	public string Icon;
	public int Price;
	public int Resource;
	public int[] FragmentStageNo;
	public string ResourceText;
	public int Rare;

	// Null Object Pattern 
	private static readonly ItemData nullItemData = new NullItemData();
	virtual public bool IsNull {
		get {
			return false;
		}
	}
	public static ItemData Null {
		get {
			return nullItemData;
		}
	}
};

class NullItemData : ItemData {
	public override bool IsNull {
		get {
			return true;
		}
	}
}
