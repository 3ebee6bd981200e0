/*
 * Shows the cards from a gacha draw as a scrolling grid of icons. CreateShowData loads the prefab
 * under the UI root and runs the newbie tutorial check for this screen. It then passes the card
 * IDs to the new instance, which looks up each card's data and adds one icon child per card. Awake
 * sets the static _newbieObject and OnDestroy clears it, so the tutorial check reads the
 * NewbieObject of the instance just created.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaResultMsg : MonoBehaviour
{
	public UIGrid GridComp;
	public UIScrollView ScrollViewComp;
	public GameObject IconChildObj;
	private List<CardData> mRewardList = new List<CardData>();

	private IView view;
	/// <summary>
	/// Static so that the static CreateShowData can reach it; it holds the component of the most
	/// recently awakened instance.
	/// </summary>
	private static NewbieObject _newbieObject;

	private void Awake()
	{
		this.view = new View(base.gameObject, string.Empty, null, null);
		_newbieObject = base.gameObject.GetComponent<NewbieObject>();
	}

	private void OnDestroy()
	{
		_newbieObject = null;
	}

	public static void CreateShowData(int[] cards)
    {
		GameObject uiRoot = GameObject.Find("UI Root");
		GameObject prefab = Resources.Load("UI/Gacha/GachaResultMsg") as GameObject;
		if (prefab == null)
        {
			Util.LogError("could not load card info prefab");
			return;
		}
		
		GameObject obj = NGUITools.AddChild(uiRoot, prefab) as GameObject;
		if (obj == null)
        {
			Util.LogError("could not instantiate card info view");
			return;
		}
	
		GachaResultMsg crv = obj.GetComponent<GachaResultMsg>();
		if (crv == null)
        {
			Util.LogError("could not get card info view from object");
			return;
		}

		SetNewbie();
		crv.SetData(cards);
	}

	private static void SetNewbie()
    {
		NewbieView.RunAndCheckNewbie(NewbieUIKind.GachaResultMsg, _newbieObject, false, false);
	}

	/// <summary>
	/// Entries keep input order, so list index i matches cards[i].
	/// </summary>
	void SetData(int[] cards)
	{
		for (int i = 0; i < cards.Length; i++)
		{
			CardData data = DataStore.GetCardData (cards [i]);
			mRewardList.Add (data);
		}

		CreateChild ();
	}
	
	private void CreateChild()
	{
		ScrollViewComp.ResetPosition ();
		
		if (GridComp != null && IconChildObj != null)
		{
			for (int i = 0; i < mRewardList.Count; i++)
			{
				if (mRewardList[i] == CardData.Null) 
				{ // certain reward card data may be missing; such entries are not shown
					Util.LogError("Gacha Reward Error ! i = " + i);
					continue;
				}
				
				GameObject child = NGUITools.AddChild(GridComp.gameObject, IconChildObj);
				// Named by list index, so a skipped entry leaves a gap in the names, e.g. 0, 2.
				child.name = i.ToString();
				child.AddComponent<UIDragScrollView>();
				IconSet iconSetObj = child.GetComponent<IconSet>();
				iconSetObj.SetData(mRewardList[i].RoleTextureName, string.Empty, string.Empty,
                                   mRewardList[i].Rank, ResourceMgr.IconKind.IK_CHARACTER, false);
			}
			GridComp.Reposition();
		}
		
		ScrollViewComp.ResetPosition ();   
	}

	public void DoClose()
	{
		this.view.Close();
	}
}
