using UnityEngine;

/// <summary>
/// The thank-you list the system menu opens: a scrolling text from game_text, titled with
/// Text_ThankList. Back closes it and the menu comes back.
/// </summary>
public class ThankListView : MonoBehaviour
{
	public UILabel ContentLbl;
	public UIScrollView ScrollView;

	private IView view;

	public static ThankListView Create()
	{
		GameObject root = GameObject.Find("UI Root");
		GameObject prefab = Resources.Load("UI/Menu/ThankListView") as GameObject;
		if (root == null || prefab == null)
		{
			Util.LogError("could not load ThankListView prefab");
			return null;
		}
		return NGUITools.AddChild(root, prefab).GetComponent<ThankListView>();
	}

	void Awake()
	{
		view = new View(gameObject, GlobalString.Text_ThankList);
		ContentLbl.text = GlobalString.getString("ThankList_Content");
		ScrollView.ResetPosition();
	}
}
