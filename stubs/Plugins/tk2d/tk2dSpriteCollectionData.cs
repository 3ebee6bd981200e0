// tk2d stand-in: tk2dSpriteCollectionData, a sprite collection; its definitions name the tiles (blank art).
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions;

	public tk2dSpriteCollectionData inst { get { return this; } }
}
