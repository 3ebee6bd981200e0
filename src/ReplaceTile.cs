using UnityEngine;

/// <summary>
/// Replace tile.
/// </summary>
public class ReplaceTile
{
    //===========================================
    // Public Attributes
    //===========================================
    public ReplaceTileType type; // 替換的方式
    /// <summary>
    /// Grid cell whose tile is swapped; layer and tileID pick what replaces it, and fold is UI
    /// state.
    /// </summary>
    public Vector2 tile; // 要替換的格子
    public int layer; // 替換的圖層
    public int tileID; // 更換哪一塊tile
    public bool fold;
}
