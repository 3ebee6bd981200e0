/// <summary>
/// Tile action: Replace is 0, Remove is 1.
/// </summary>
public enum ReplaceTileType
{
	Replace,
	Remove
}
