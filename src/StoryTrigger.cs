using UnityEngine;

public class StoryTrigger
{
	//===========================================
	// Public Attributes
	//===========================================
	public Vector2 block; // 地圖編輯的位置 , x: col , y: row
	/// <summary>
	/// A single story ID per block.
	/// </summary>
	public int StoryID; // 玩家走到此格就會播出劇情
	//===========================================
	// Constructor
	//===========================================
	public StoryTrigger(int row , int col){
		// The first argument goes into x and the second into y, as in TreasureSpawn.
		block = new Vector2((float)row , (float)col);
	}
}
