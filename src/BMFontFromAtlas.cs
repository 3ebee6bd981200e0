/*
 * Inspector-set atlas, font size and spacing fields; requires a UIFont component.
 */
using UnityEngine;

[RequireComponent(typeof(UIFont))]
public class BMFontFromAtlas : MonoBehaviour
{
	public UIAtlas	atlas;
	public int		fontSize				= 16;
	public int		spacing;
	public bool		addSpriteToAtlas		= false;
	public bool		useAtlasMaterial		= true;
}
