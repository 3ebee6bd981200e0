// tk2d stand-in: tk2dTileMap, a blank placeholder map holding a width x height grid of tile ids per layer (-1 is empty); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
	public tk2dTileMapData data;
	public GameObject renderData;
	public string spriteCollectionName;
	public int width = 128;
	public int height = 128;
	[SerializeField] tk2dSpriteCollectionData spriteCollection;
	List<int[]> layers = new List<int[]>();

	public tk2dSpriteCollectionData Editor__SpriteCollection
	{
		get { return spriteCollection; }
		set { spriteCollection = value; }
	}

	public tk2dSpriteCollectionData SpriteCollectionInst
	{
		get { return spriteCollection != null ? spriteCollection.inst : null; }
	}

	public void SetTile(int x, int y, int layer, int tile)
	{
		if (x < 0 || y < 0 || x >= width || y >= height || layer < 0) return;
		while (layers.Count <= layer)
		{
			var cells = new int[width * height];
			for (int i = 0; i < cells.Length; i++) cells[i] = -1;
			layers.Add(cells);
		}
		layers[layer][y * width + x] = tile;
	}

	public int GetTile(int x, int y, int layer)
	{
		if (x < 0 || y < 0 || x >= width || y >= height || layer < 0 || layer >= layers.Count) return -1;
		return layers[layer][y * width + x];
	}

	// Rebuilds the render data object (blank: there is no mesh to make).
	public void Build()
	{
		if (renderData == null)
		{
			renderData = new GameObject(name + " Render Data");
			renderData.transform.SetParent(transform, false);
		}
	}
}
