/*
 * Represents one line of a story script and the two events a line can apply to a target object.
 * StoryData resolves its speaker lazily: one fixed ID is replaced by the player's main team
 * member, and the name and texture are read from card data and cached on first use. The sprite and
 * emotion name properties build asset keys from TextureName, so they share that cache.
 * ShakeStoryEvent shakes its target with HOTween, while DisplayStoryEvent leaves the target
 * unchanged.
 */
using UnityEngine;
using Holoville.HOTween;

public class DisplayStoryEvent : IStoryEvent
{
	#region IStoryEvent implementation
	public void Play (GameObject g)
	{
	}
	#endregion
}

public class ShakeStoryEvent : IStoryEvent
{
	#region IStoryEvent implementation
	public void Play (GameObject g)
	{
		// A missing target is ignored, so a line whose target could not be found plays no shake.
		if(g == null) return;
		// The shake is built around a localPosition 30 units right of the current one, and
		// HOTween.Shake runs it for 2 seconds with the two remaining shake settings.
		var tparm = new TweenParms()
			.Prop("localPosition", new Vector3(g.transform.localPosition.x+30f,g.transform.localPosition.y,g.transform.localPosition.z));
		HOTween.Shake(g.transform, 2f, tparm, 0.1f, 0.12f);
	}
	#endregion
}

public class StoryData
{
	public int Sequence; // story sequence
	private int characterID;
	private string characterName;
	private string textureName;
	public string StoryText;
	public CharacterSide Side;
	public StoryEventKind EventKind;
	public StoryEventTarget EventTarget;
	public string Effect;
	public int ItemID;
	public int Emotion;
	public string BgBattle;
	public string BgStage;
	public string BgUI;
	
	public int CharacterID
	{
		get
		{
			// The swap happens on every read, so the result follows whoever is currently the main
			// team member.
			if(IsRolePlayer(characterID))
			{
				return DataStore.player.GetMainPlayerIDinTeam();
			}
			return characterID;
		}
		set { characterID = value;}
	}
	
	public string CharacterName
	{
		get
		{
			// Only a non-empty name counts as cached, so a failed lookup is retried on every later
			// read.
			if(!string.IsNullOrEmpty(characterName)) return characterName;
			if(IsRolePlayer(characterID))
			{
				// Lines with the fixed ID use the player's own name instead of a card name.
				characterName = DataStore.player.Name;
			}
			else
			{
				var cardData = DataStore.GetCardData(characterID);
				if(cardData != null)
				{
					characterName = cardData.Name;
				}
			}
			
			return characterName;
		}
	}
	
	public string TextureName
	{
		get
		{
			if(!string.IsNullOrEmpty(textureName)) return textureName;
			// The raw field is tested so the fixed ID can be recognised, then swapped the same way
			// as in CharacterID.
			int cardID = characterID;
			if(IsRolePlayer(cardID))
			{
				cardID = DataStore.player.GetMainPlayerIDinTeam();
			}
			var cardData = DataStore.GetCardData(cardID);
			if(cardData != null)
			{
				textureName = cardData.RoleTextureName;
			}
			
			return textureName;
		}
	}
	
	public string SpriteName
	{
		// With TextureName "abc" this gives "abc_1".
		get { return TextureName+"_1"; }
	}
	
	public string EmotionTextureName
	{
		// With TextureName "abc" and Emotion 3 this gives "abc_3", and EmotionSpriteName then
		// gives "abc_3_0".
		get { return TextureName+"_"+Emotion.ToString(); }
	}
	
	public string EmotionSpriteName
	{
		get { return EmotionTextureName+"_0"; }
	}

	public Vector2 EmotionPosition
	{
		get
		{
			// This goes through CharacterID, so the fixed ID reads the offsets of the main team
			// member's card, and it falls back to zero when no card exists.
			var cardData = DataStore.GetCardData(CharacterID);
			
			if(cardData != null)
			{
				return new Vector2(cardData.EmotionX, cardData.EmotionY);
			}
			return Vector2.zero;
		}
	}
	
	bool IsRolePlayer(int ID)
	{
		// This single fixed ID marks a line as spoken by the player.
		return ID == 1015003;
	}
}
