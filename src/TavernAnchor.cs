using UnityEngine;


/// <summary>
/// Per-class tavern slot in the scene: the NPC sprite, its talk bubble and the sprite scale.
/// </summary>
public class TavernAnchor : MonoBehaviour {
	public GameObject NpcSprite;
	public GameObject NpcTalk;
	public CharacterClassKind ClassKind;
	public float NpcSpriteScale =1f;
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	}
}
