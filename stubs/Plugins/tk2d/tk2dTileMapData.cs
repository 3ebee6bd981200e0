// tk2d stand-in: tk2dTileMapData, the map's settings asset (only the tile origin is read).
using UnityEngine;

public class tk2dTileMapData : Object
{
	public Vector3 tileOrigin;
}
