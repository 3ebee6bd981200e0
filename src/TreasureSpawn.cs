using UnityEngine;

/// <summary>
/// Treasure spawn.
/// </summary>
public class TreasureSpawn 
{
	//===========================================
	// Public Attributes
	//===========================================
	public Vector2  position; // 地圖編輯的位置 , x: col , y: row
	/// <summary>
	/// Weight, Kind, ItemID and amount describe what the tile gives; got marks whether it was
	/// taken.
	/// </summary>
	public int 		Weight;
	public TreasureKind Kind;
	public int 		ItemID;
	public int 		amount;
	public bool 	got;
	//===========================================
	// Constructor
	//===========================================
	public TreasureSpawn(int row , int col){
		// The first argument goes into x and the second into y. SceneEventData passes (x, y), and
		// its lookups compare position.x with x.
		position = new Vector2((float)row , (float)col);
	}
}
