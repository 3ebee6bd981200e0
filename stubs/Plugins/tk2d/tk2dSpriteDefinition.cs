// tk2d stand-in: tk2dSpriteDefinition, one sprite of a collection (only its name is read).
[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
}
