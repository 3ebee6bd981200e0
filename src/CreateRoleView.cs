using UnityEngine;
using System.Collections;

/// <summary>
/// Role creation screen: a scroll view with two role entries, where the confirm button stays
/// disabled while dragging or centering.
/// </summary>
public class CreateRoleView : MonoBehaviour, ICreateRoleView
{
	public UITexture BgTexture;
	public UIButton BtnComp;
	
	/// <summary>
	/// The wrap content component.
	/// </summary>
	public UIWrapContent wrapContentComp;
	
	/// <summary>
	/// The center on child component.
	/// </summary>
	public UICenterOnChild centerOnChildComp;
	
	/// <summary>
	/// The scroll view component.
	/// </summary>
	public UIScrollView scrollViewComp;
	
	/// <summary>
	/// The left object.
	/// </summary>
	public GameObject LeftObj, RightObj;
	
	/// <summary>
	/// The role object.
	/// </summary>
	public GameObject[] RoleObj;
	
	/// <summary>
	/// The role name.
	/// </summary>
	public UILabel[] NameLbl;
	
	/// <summary>
	/// The (select)on change role.
	/// </summary>
	public event System.Action DoChageRole;
	
	/// <summary>
	/// The (select)on select role.
	/// </summary>
	public event System.Action<int> DoSelectRole;
	
	/// <summary>
	/// The (select)on finish select.
	/// </summary>
	public event System.Action<System.Action> DoFinishSelect;
	
	System.Action DoFinishAct;
	
	bool bSlide = false;
    void Awake()
    {
       	UIEventListener.Get(LeftObj).onClick += ChangeRole;
		UIEventListener.Get(RightObj).onClick += ChangeRole;
		
		scrollViewComp.onDragStarted += () =>{ Util.enableButton(BtnComp.gameObject, false); };
		scrollViewComp.onDragFinished += () =>{ Util.enableButton(BtnComp.gameObject, true); };
		
		for (int i = 0; i < RoleObj.Length; ++i)
		{
			// bSlide limits the slide sound to one per press: the first drag plays it, and
			// releasing re-arms it.
			UIEventListener.Get(RoleObj[i]).onPress = (g,bDown)=>{
				if(!bDown)
				{
					bSlide = false;
				}
			};
			UIEventListener.Get(RoleObj[i]).onDrag = (g,v2)=>{
			if(!bSlide)
			{
				bSlide = true;
				App.playSound(AudioBox.instance.Slide02Sound);
			}
			};
		}
	}

    static CreateRoleView mInstance;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	static CreateRoleView Instance
	{
		get
		{
			if(mInstance == null)
			{
				// find template
				GameObject uiroot = GameObject.Find("UI Root");
				
				if(uiroot == null)
				{
					Util.LogError(uiroot + " not found.");
					return null;
				}
				
				// load prefab ang instantiate
				GameObject prefab = Resources.Load("UI/CreateRole/CreateRoleView") as GameObject;
				
				if(prefab == null)
				{
					Util.LogError("could not load CreateRoleView prefab");
					return null;
				}
				
				GameObject instobj = NGUITools.AddChild(uiroot, prefab);
				
				if(instobj == null)
				{
					Util.LogError("could not instantiate CreateRoleView");
					return null;
				}
				
				// get component
				mInstance = instobj.GetComponent<CreateRoleView>();
			}
			
			return mInstance;
		}
	}

	/// <summary>
	/// Create the specified onFinishAct.
	/// </summary>
	/// <param name='onFinishAct'>
	/// On finish act.
	/// </param>
	public static GameObject Create(System.Action onFinishAct)
	{
		CreateRoleView instance = Instance;
		CreateRolePresenter repo = new CreateRolePresenter(instance);
		
		instance.DoSelectRole += repo.DoSelectData;
		instance.DoChageRole += repo.DoChangeRole;
		instance.DoFinishSelect += repo.DoFinishSelect;
		instance.DoFinishAct += onFinishAct;
		instance.initView(repo.Init());
        return instance.gameObject;
	}
	
	void OnDestroy()
	{
		mInstance = null;
	}

	/// <summary>
	/// Inits the view.
	/// </summary>
	/// <param name='preload'>
	/// whether preload.
	/// </param>
	void initView(IEnumerator preload)
	{
		CreateRoleView instance = Instance;
		
		// An empty name is passed to View, which runs the preload coroutine on this object.
		new View(instance.gameObject, string.Empty, null, preload);
	}
	
	/// <summary>
	/// Sets the name of the role.
	/// </summary>
	/// <param name='idx'>
	/// Index.
	/// </param>
	/// <param name='name'>
	/// Name.
	/// </param>
	public void SetRoleName(int idx, string name)
	{
		// Only the upper bound is checked; a negative index still throws.
		if(idx >= NameLbl.Length)
		{
			return;
		}
		
		NameLbl[idx].text = name;
	}
	
	/// <summary>
	/// Changes the background.
	/// </summary>
	/// <param name='filename'>
	/// Filename.
	/// </param>
	public void ChangeBackground(string filename)
	{
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
	}

	/// <summary>
	/// Selects the current index.
	/// </summary>
	void SelectCurIdx()
	{
		GameObject centerobj = centerOnChildComp.centeredObject;
		
		if(centerobj == null)
			return;
		
		int idx = 0;

		if(!int.TryParse(centerobj.name, out idx))
			return;

		if(DoSelectRole != null)
		{
			DoSelectRole(idx);
		}		
	}
		
	/// <summary>
	/// Changes the role.
	/// </summary>
	/// <param name='obj'>
	/// The clicked object.
	/// </param>
	void ChangeRole(GameObject obj)
	{
		if(DoChageRole != null)
		{
			DoChageRole();
		}
	}
	
	/// <summary>
	/// Centers the index.
	/// </summary>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public void CenterOnIndex(int idx)
	{
		if(idx < 0 || idx >= RoleObj.Length)
		{
			return;
		}	
		
		Util.enableButton(BtnComp.gameObject, false);
		
		// The button is re-enabled only in the onFinished callback. If the center component or the
		// role object is missing, the button stays disabled.
		if (centerOnChildComp && RoleObj[idx])
		{
			centerOnChildComp.onFinished = ()=>{
				SelectCurIdx();
				Util.enableButton(BtnComp.gameObject, true);
			};
			
			centerOnChildComp.CenterOn(RoleObj[idx].transform);
		}
	}
	
	public void DoBtn()
	{
		App.playSound(AudioBox.instance.Sure01Sound);
		
		if(DoFinishSelect != null)
		{
			// The screen is hidden and DoFinishAct runs only after the presenter's server call
			// succeeds.
			DoFinishSelect(()=>{
				
				gameObject.SetActive(false);
			
			    DoFinishAct();
			});
		}
	}
}
