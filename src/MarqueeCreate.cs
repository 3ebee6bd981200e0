/*
 * On Awake, places the MarqueeView prefab under this object and keeps its MarqueeView component in
 * view.
 */
using UnityEngine;

public class MarqueeCreate : MonoBehaviour
{
	public MarqueeView view = null;
	
	void Awake()
	{
		GameObject Resource = Resources.Load<GameObject> ("UI/Common/MarqueeView");
		GameObject MarqueeObject = NGUITools.AddChild(base.gameObject, Resource);
		view = MarqueeObject.GetComponent<MarqueeView>();
	}
}
