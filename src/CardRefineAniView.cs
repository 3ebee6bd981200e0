/*
 * Plays the card refine result screen. A static factory instantiates the prefab under the UI root
 * and stores the card before and after refining, the consumed material, two callbacks and the
 * tutorial flag. Start hooks animation sound events and both buttons and opens a View whose
 * preload loads textures, fills the material slot, names and stat labels, wires the animation
 * trigger and plays the intro. Skip jumps to the closing state; exit either returns Home in the
 * tutorial or runs the end callback and closes.
 */
using System.Collections;
using UnityEngine;
using System;

public class CardRefineAniView : MonoBehaviour {
    /// <summary>
    /// NGUI color markup: the value is wrapped in a color tag and [-] restores the previous color;
    /// used for the after name and after stats.
    /// </summary>
    private const string COLOR_AFTER_REFINE = "[4FDC44]{0}[-]";

    public Animator animator;
    public UITexture BgTexture;

    public UITexture Material;
    public UISprite MaterialFrame;
    public UITexture EffectCardIcon;
    public UITexture EffectCardAlpha;
    public GameObject EffectBtn1Obj;
    public GameObject EffectBtn2Obj;
    public UIButton Btn1Comp;
    public UIButton Btn2Comp;
    public UILabel[] ValueBefContent;
    public UILabel[] ValueAfContent;
    public UILabel   CardBefName;
    public UILabel   CardAfName;

    public CardRefineSpAniCtrl AniCtrl;

    private Action mEndAniAct;    
    private Action mBefEndAct;
    private CardInfo BefInfo;
    private CardInfo AfInfo;

    private IView view;
    static private CardRefineAniView cardRefineAniview = null;

    private bool mIsInNewbie;

    private NewbieObject _newbieObject;

	/// <summary>
	/// Replaced by CreateShowData; a null material shows an empty slot.
	/// </summary>
	private CardInfo mMaterialData=new CardInfo();


	void Start()
	{
        _newbieObject = gameObject.GetComponent<NewbieObject>();
        animator.gameObject.SetActive(false);
        // Animation events send an id: 0, 1 and 2 each pick a sound, and any other id plays
        // nothing.
        animator.GetComponent<AnimationTrigger>().ActPlaySound += delegate(int id)
        {
            switch (id)
            {
                case 0:
                    App.playSound(AudioBox.instance.Btn04Sound);
                    break;
                case 1:
                    App.playSound(AudioBox.instance.Award03Sound);
                    break;
                case 2:
                    App.playSound(AudioBox.instance.Success01Sound);
                    break;
            }
        };
		
		
        UIEventListener.Get(EffectBtn1Obj).onClick = SkipEffect;
        UIEventListener.Get(EffectBtn2Obj).onClick = ExitAni;
        
        view = new View(gameObject, string.Empty, null, preload());
        view.OnBack += DoBack;
	}

    /// <summary>
    /// Removes itself from OnBack before closing and re-enables the main buttons that preload
    /// disabled.
    /// </summary>
    void DoBack()
    {
        view.OnBack -= DoBack;
        MainUI.SetFuncBtnClick(true);
        view.Close();
    }

    /// <summary>
    /// Runs after the texture load and before Play, so TriggerAct1 is set before the intro reaches
    /// the trigger. The trigger runs the before-end callback; in the tutorial it also unlocks the
    /// exit button, advances the guide and clears itself, so that part runs once.
    /// </summary>
    void SetLockBtn()
    {
        if (mIsInNewbie)
        {
            Util.enableButton(Btn1Comp.gameObject, false);
            Util.enableButton(Btn2Comp.gameObject, false);
        }

        AniCtrl.TriggerAct1 = () =>
        {
            if (mBefEndAct != null)
            {
                mBefEndAct();
            }
            if (mIsInNewbie)
            {
                SetUnlockBtn();
                NewbieView.RunAndCheckNewbie(NewbieUIKind.CardRefineAni, _newbieObject, false, false);
                AniCtrl.TriggerAct1 = null;
            }
        };        
    }

    void SetUnlockBtn()
    {
        Util.enableButton(Btn2Comp.gameObject, true);
    }
    
	void OnDestroy()
	{
        cardRefineAniview = null;
	}

    /// <summary>
    /// Passed to the View in Start; after both textures load it locks the main buttons, fills the
    /// labels, sets the lock and trigger, then plays.
    /// </summary>
    IEnumerator preload()
    {
        var group = new CallbackGroup()
            .add<string, Texture2D>(AssetLoader.loadUiBackground, "UI_bg_player", texture =>
            {
                Texture texture_temp = texture;
                BgTexture.mainTexture = texture_temp;
                return texture_temp;
            })
            .add<string, Texture2D>(AssetLoader.loadCardTexture, BefInfo.data.RoleTextureName, texture =>
            {
				if(EffectCardIcon)
				{
					EffectCardIcon.mainTexture=texture;
				}
				if(EffectCardAlpha)
				{
					EffectCardAlpha.mainTexture =texture;
				}
                return texture;
            });
        
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext()) yield return wait.Current;
        MainUI.SetFuncBtnClick(false);
        ShowEffectInit();
        SetLockBtn();
        Play();
    }
    
    /// <summary>
    /// Must be called before the new object's Start, which reads these fields; info[0] is the card
    /// before refining and info[1] after. On any load failure it logs and returns with no view
    /// created.
    /// </summary>
    public static void CreateShowData(CardInfo[] info, CardInfo material, Action endaniact, Action befEndAniAct, bool isInNewbie)
	{
        GameObject ui_root = GameObject.Find("UI Root");
		
        GameObject prefab = Resources.Load("UI/Card/CardRefineAniView") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load CardRefineAniView prefab");
            return;
        }
		
        GameObject obj = NGUITools.AddChild(ui_root, prefab);
        if (obj == null)
        {
            Util.LogError("could not instantiate CardRefineAniView hint");
            return;
        }
		
        cardRefineAniview = obj.GetComponent<CardRefineAniView>();
        if (cardRefineAniview == null)
        {
            Util.LogError("could not get CardRefineAniView from object");
            return;
        }
		
        cardRefineAniview.mEndAniAct = endaniact;
        cardRefineAniview.mBefEndAct = befEndAniAct;
        cardRefineAniview.BefInfo = info[0];
        cardRefineAniview.AfInfo = info[1];
        cardRefineAniview.mMaterialData = material;
        cardRefineAniview.mIsInNewbie = isInNewbie;
	}
	
    void Play()
    {
        App.playSound(AudioBox.instance.Upgrade02Sound);
        animator.gameObject.SetActive(true);
        animator.Update(0f);
        animator.Play("CardRefine_1");
    }

    /// <summary>
    /// Before values are plain, while the after values and after name are wrapped in the color
    /// markup so the changes stand out.
    /// </summary>
    void ShowEffectInit()
    {
		if(mMaterialData == null)
		{
			ResourceMgr.SetEmptyIcon(Material);
			CardDataController.SetFrame(eFrameSpKind.card,0,MaterialFrame);
			
		}
		else
		{
			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, mMaterialData.data.RoleTextureName, Material);
			CardDataController.SetFrame(eFrameSpKind.card,mMaterialData.data.Rank,MaterialFrame);
		}

        CardDataController.SetCardNameLabel(BefInfo, CardBefName, null);
        CardAfName.text = string.Format(COLOR_AFTER_REFINE, CardDataController.GetCardNameStr(AfInfo, null));

        BefInfo.CheckLearnSkill();
        CharacterValues value = BefInfo.TotalValues;
        ValueBefContent[0].text = value.iHP.ToString();
        ValueBefContent[1].text = value.iStr.ToString();
        ValueBefContent[2].text = value.iInt.ToString();
        ValueBefContent[3].text = value.iMP.ToString();
        ValueBefContent[4].text = value.iAgi.ToString();

        AfInfo.CheckLearnSkill();
        value = AfInfo.TotalValues;
        ValueAfContent[0].text = string.Format(COLOR_AFTER_REFINE, value.iHP);
        ValueAfContent[1].text = string.Format(COLOR_AFTER_REFINE, value.iStr);
        ValueAfContent[2].text = string.Format(COLOR_AFTER_REFINE, value.iInt);
        ValueAfContent[3].text = string.Format(COLOR_AFTER_REFINE, value.iMP);
        ValueAfContent[4].text = string.Format(COLOR_AFTER_REFINE, value.iAgi);
    }
	
	
	/// <summary>
	/// Jumps the animator to the closing state and runs the before-end callback directly.
	/// </summary>
	void SkipEffect(GameObject obj)
	{
		animator.Update(0f);
        animator.Play("CardRefine_End");
        if (mBefEndAct != null)
        {
            mBefEndAct();
        }
	}

    /// <summary>
    /// In the tutorial the end callback is skipped and the page switches to Home.
    /// </summary>
    void ExitAni(GameObject obj)
	{
        App.playSound(AudioBox.instance.Sure01Sound);
        if (mIsInNewbie)
        {
            MainUI.ChangePage(MainFuncKind.Home);
        }
        else
        {
            ShowEffectResult();
        }
	}

    /// <summary>
    /// Runs the end callback, then closes through DoBack, which unsubscribes and restores the main
    /// buttons.
    /// </summary>
    void ShowEffectResult()
    {
        if (mEndAniAct != null)
        {
            mEndAniAct();
        }
        DoBack();
    }
}
