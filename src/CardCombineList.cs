/*
 * Shows a scrollable list of cards to pick as level-up material, reusing one panel through a
 * static reference. CreateShowData builds or reactivates the panel and stores the card list and
 * the caller's callbacks. Start wires the wrap content and opens the view, whose preload coroutine
 * waits for the background and then creates six pooled rows filled by SetListChild. Later calls
 * refresh those rows instead, and scrolling refills rows through onInitializeItem. OnDestroy
 * clears the static, so the next call builds a fresh panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardCombineList : MonoBehaviour
{
	public UITexture Bg;
	
	public UIScrollView ScrollViewComp;
	public UIWrapContent WrapContentComp;
	public GameObject ListChildObj;

	public UILabel SelectNumTitle;
	public UILabel SelectExpTitle;
	public UILabel SelectNum;
	public UILabel SelectExp;
	public GameObject OkBtnObj;
	public UILabel OkBtnLbl;

	/// <summary>
	/// Pool of the six row objects created in CreateChildObj. It stays empty until the background
	/// has loaded.
	/// </summary>
	private BetterList<GameObject> ChildObjList = new BetterList<GameObject>();

	private List<CardInfo> mCardList = new List<CardInfo>();
	private Action<int, bool, int> mBtnAct;
	private Action mOkAct;
	private Action mExitAct;
	private Func<bool> mCheckCanSelect;
	private Func<int, bool> mCheckFunc;
	
	private NewbieObject _newbieObject = null;
	
	private IView view;

	IEnumerator preload()
	{
		// load background
		bool backgroundLoaded = false;
		// The load callback may finish later, so the loop below polls each frame until the texture
		// is set, and only then are rows created.
		AssetLoader.loadUiBackground("UI_bg_player", 
		                             (Texture2D texture) => 
		                             {
			Bg.mainTexture = texture;
			backgroundLoaded = true;
		});
		while(!backgroundLoaded)
		{
			yield return null;
		}
		CreateChildObj(); 
	}
	
	void Start() 
	{
		OkBtnLbl.text = GlobalString.Ok;
		SelectNumTitle.text = GlobalString.SelectTeamMember;
		SelectExpTitle.text = GlobalString.GetExp;
		UIEventListener.Get(OkBtnObj).onClick = DoOk;

		_newbieObject = this.gameObject.GetComponent<NewbieObject>();

		// mCardList is already set here, because CreateShowData fills it right after instantiation
		// and before Start runs. Rows below the first get negative indexes: with 10 cards minIndex
		// is -9, and indexes 0 to -9 map through Math.Abs to cards 0 to 9.
		WrapContentComp.minIndex = 1 - mCardList.Count;
		WrapContentComp.onInitializeItem = (GameObject obj, int wrapIdx, int realIndex) =>
		{
			realIndex = Math.Abs(realIndex);
			this.SetListChild(obj, realIndex);
		};
		
		view = new View(this.gameObject, GlobalString.CardCombineList, null, preload());
		view.OnBack += DoBack;
	}
	
	void DoBack()
	{
		// Unsubscribing first keeps later back events from reaching this handler and running the
		// exit callback again.
		view.OnBack -= DoBack;
		
		if(mExitAct != null)
		{
			mExitAct();
		}
		
		view.Close();
	}
	
	void OnDestroy()
	{
		cardComebineList = null;
	}

	private static CardCombineList cardComebineList = null;
	public static void CreateShowData(List<CardInfo> cardlist, Func<bool> checkCanSelect, Func<int, bool> checkFunc, Action<int, bool, int> btnAct, Action exitAct, Action okAct)
	{
		if(cardComebineList == null)
		{
			// find ui root
			GameObject NGUIObject = GameObject.Find("UI Root");
			// load prefab
			GameObject loadedObject = Resources.Load("UI/Card/CardCombineList") as GameObject;
			if (loadedObject == null) 
			{
				Util.LogError("could not load equip list prefab");
				return;
			}
			// instance prefab
			GameObject instancedObject = NGUITools.AddChild (NGUIObject, loadedObject);
			if (instancedObject == null) 
			{
				Util.LogError("could not instantiate equip list view");
				return;
			}
			// get component with script
			cardComebineList = instancedObject.GetComponent<CardCombineList> ();
			if (cardComebineList == null) 
			{
				Util.LogError("could not get equip list view from object");
				return;
			}
		}
		else
		{
			// The panel is only reactivated here; the child rows are refreshed below, because preload
			// runs from Start only once.
			SetUIActive(true);
		}

		cardComebineList.mBtnAct = btnAct;
		cardComebineList.mOkAct = okAct;
		cardComebineList.mExitAct = exitAct;
		cardComebineList.mCheckFunc = checkFunc;
		
		cardComebineList.mCardList = cardlist;
		cardComebineList.mCheckCanSelect = checkCanSelect;

		// Rows exist only after preload has run. Before that, CreateChildObj reads the new list
		// itself when it fills the rows.
		if(cardComebineList.ChildObjList.size > 0)
		{
			cardComebineList.RefreshChildObj();
		}
	}

	private void RefreshChildObj()
	{
		WrapContentComp.minIndex = 1 - mCardList.Count;
		// Recycling is needed only when cards outnumber the pooled rows. With 4 cards and 6 rows,
		// wrapping is off and rows 4 and 5 are hidden.
		WrapContentComp.enabled = mCardList.Count > ChildObjList.size;
		for(int i=0; i<ChildObjList.size; i++)
		{
			ChildObjList[i].SetActive(i < mCardList.Count);
		}
		// Position and ordering are reset before filling, so row i again shows card i from the
		// top.
		ScrollViewComp.ResetPosition();
		WrapContentComp.SortAlphabetically();
		for(int i=0; i<ChildObjList.size && i<mCardList.Count; i++)
		{
			this.SetListChild(ChildObjList[i], i);
		}
	}
	
	public static void SetUIActive(bool isShow)
	{
		if(cardComebineList == null)
			return;
		
		cardComebineList.gameObject.SetActive(isShow);
	}

	public static void SetNumExpLabel(int num, int exp)
	{
		if(cardComebineList == null)
			return;
		
		cardComebineList.SelectNum.text = num.ToString();
		cardComebineList.SelectExp.text = exp.ToString();
	}
	
	void SetListChild(GameObject obj, int realIndex)
	{
		// Indexes outside the list are ignored, which leaves that row showing what it had before.
		if(realIndex < 0 || realIndex >= mCardList.Count)
			return;

		//set data
		CardMaterialChild comp = obj.GetComponent<CardMaterialChild>();
		int exp = mCardList[realIndex].GetCardLvUpMaterialExp();
		// The checked state comes from the caller's predicate on the card serial. Without a
		// predicate, every row starts unchecked.
		if(mCheckFunc != null)
		{
			//初始化的久的view就不会执行exitact,也就没有destroy选择框，
			comp.SetData(mCardList[realIndex], exp, GlobalString.Select, mCheckFunc(mCardList[realIndex].Serial), mBtnAct, mCheckCanSelect);
		}
		else
		{
			comp.SetData(mCardList[realIndex], exp, GlobalString.Select, false, mBtnAct, mCheckCanSelect);	
		}
	}
	
	void CreateChildObj()
	{
		SelectNum.text = "0";
		SelectExp.text = "0";
		
		ScrollViewComp.ResetPosition();
		if(WrapContentComp != null && ListChildObj != null)
		{
			//创建6个子物体
			for(int i=0; i<6; i++)
			{
				GameObject obj = NGUITools.AddChild(WrapContentComp.gameObject, ListChildObj);
				obj.name = i.ToString();
				
				ChildObjList.Add(obj);
				
				// Only the first row's check object is registered with the tutorial helper, in
				// slot 0.
				if(i == 0)
				{
					//设置新手教程节点
					CardMaterialChild co = obj.GetComponent<CardMaterialChild>();
					_newbieObject.SetObj(0, co.CheckObj.gameObject);
				}
			}
			
			ScrollViewComp.ResetPosition();
			
			//容器格式化
			WrapContentComp.SortAlphabetically();
			
			//小于sizelist数，则不用循环
			if(mCardList.Count <= ChildObjList.size)
			{
				WrapContentComp.enabled = false;
			}		

			for(int i=0; i<ChildObjList.size; i++)
			{
				if(i >= mCardList.Count)
				{
					ChildObjList[i].SetActive(false);
					continue;
				}
				
				this.SetListChild(ChildObjList[i], i);
			}
			
			// The tutorial check waits one frame, until the rows have been laid out and filled.
			App.runAtNextFrame
			(()=>
			 {
				NewbieView.RunAndCheckNewbie(NewbieUIKind.CardCombineList, _newbieObject, false, false); 
			});
		}
	}

	/// <summary>
	/// Plays the confirm sound, runs the caller's ok callback and closes the view. Unlike DoBack,
	/// it does not run the exit callback.
	/// </summary>
	void DoOk(GameObject obj)
	{
		App.playSound(AudioBox.instance.Sure01Sound);

		if(mOkAct != null)
		{
			mOkAct();
		}

		view.Close();
	}
}
