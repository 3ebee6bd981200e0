using UnityEngine;

/// <summary>
/// One tavern slot: the character's icon and frame, and its price button (a PriceComponent).
/// </summary>
public class ExploreCharacter : MonoBehaviour
{
	[HideInInspector]
	public int CharacterID;

	public UITexture CharacterSprite;
	public PriceComponent Price;
	public UISprite ButtonBackground;
	public UISprite FrameSp;
}
