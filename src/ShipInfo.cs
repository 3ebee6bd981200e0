/// <summary>
/// A ship the player owns, as the SHIP_LIST blocks carry it. Index is the ship's ID in ShipDataTab,
/// and the player's Ships are keyed by it.
/// </summary>
public class ShipInfo
{
	public int Index;
	public int Level;
	public int Exp;

	/// <summary>
	/// Looked up from DataStore on every access, so it follows the current Index.
	/// </summary>
	public ShipData shipData {
		get {
			return DataStore.GetShipData(Index);
		}
	}

	/// <summary>
	/// The ship's power for its skills: Int plus IntGrow for each level above 1, 0 without table data.
	/// </summary>
	public int ShipINT {
		get {
			var data = shipData;
			return data == null ? 0 : data.Int + data.IntGrow * (Level - 1);
		}
	}
}
