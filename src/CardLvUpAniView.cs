/*
 * Plays a card level-up result screen. A static factory instantiates the prefab under the UI root
 * and hands it the card before and after the upgrade, the consumed materials, the total exp and
 * two callbacks. Start opens a View whose preload coroutine loads textures, then fills the
 * material slots, builds a per-level list of exp-bar steps and starts the intro animation. An
 * animation controller callback starts the step-by-step stat and exp-bar coroutine, which ends in
 * the closing animation. Skip jumps straight to the final numbers, and exit runs the end callback
 * and closes the view.
 */
using System.Collections;
using UnityEngine;

public class CardLvUpAniView : MonoBehaviour
{
    public Animator animator;
    public UITexture  BgTexture;

    public UISprite[]  MatAniSp;
    public UITexture[] EffectMaterial;
    public UISprite[]  MaterialFrame;
    public UITexture  CardIcon;
    public UITexture  CardIconAlpha;
    public CardRefineSpAniCtrl cardCtrl;

    public GameObject Btn1Obj;
    public GameObject Btn2Obj;
    public UIButton Btn1Comp;
    public UIButton Btn2Comp;

    public UILabel[] ValueBef;
    public UILabel[] ValueAf;

    public GameObject[] ArrowValueAfObj;

    public UILabel LvBef;
    public UILabel LvAf;

    public TweenWidth WidthTween;
    public UISprite ExpBg;
    public UISprite ExpAf;
    public UISprite ExpCur;

    /// <summary>
    /// Fill colors for the after, current and background exp bars, applied in Start.
    /// </summary>
    private Color32 ExpBar_Af = new Color32(0x4f, 0xdc, 0x44, 0xff);  
    private Color32 ExpBar_Cur = new Color32(0x00, 0xb5, 0xff, 0xff);
    private Color32 ExpBar_Bg = new Color32(0x00, 0x17, 0xff, 0xff);
	
	/// <summary>
	/// Pause after each stat label is written in the step coroutine.
	/// </summary>
	public float Val_Delay=0.01f;
	public float ExpBar_Delay=0.1f;			//Timing between WidthTween
	public float ExpBar_Interval=0.001f;    //Time that takes the cursor moves 1px.
	public float WidthTween_Delay=1f; 		//Timing between Lv-Up
	/// <summary>
	/// Full exp bar width in pixels; every exp fraction is scaled by this length, and a width of 2
	/// stands for an empty bar.
	/// </summary>
	public int mExpBarLength=320;

    private int mTotalExp;
    private CardInfo BefInfo;
    private CardInfo AfInfo;

    private System.Action mEndAniAct;
    private System.Action mBefEndAniAct;

    /// <summary>
    /// One exp-bar step: Start and End are bar widths in pixels for one level, Lv is the level
    /// shown during the step, Arrow toggles the stat arrows, and Value holds five stat strings in
    /// the order HP, Str, Int, MP, Agi.
    /// </summary>
    private struct ExpShowData
    {
        public int Start;
        public int End;
        public int Lv;
        public bool Arrow;
        public string[] Value;

        public ExpShowData(int start, int end, int lv,bool arrow, string[] valuedata)
        {
            Start = start;
            End = end;
            Lv = lv;
            Arrow = arrow;
            Value = valuedata;
        }

    }

    /// <summary>
    /// Steps built by SetExpData and replayed in order by SetExpAni.
    /// </summary>
    private BetterList<ExpShowData> ExpShowInfo = new BetterList<ExpShowData>();

    private IView view;
    private BetterList<CardInfo> MaterialList = new BetterList<CardInfo>();

    /// <summary>
    /// True unless the player's newbie progress equals 99; it decides both the button locking and
    /// where the exit button leads.
    /// </summary>
    private bool mIsInNewbie;

    /// <summary>
    /// Last instance created by CreateShowData, cleared in OnDestroy, so the static SetUnlockBtn
    /// either reaches the live view or does nothing.
    /// </summary>
    static private CardLvUpAniView cardLvUpAniUI = null;

    /// <summary>
    /// Unsubscribes itself before closing so later back events no longer reach this view, and gives
    /// back the main function button clicks that preload switched off.
    /// </summary>
    void DoBack()
    {
        view.OnBack -= DoBack;

        MainUI.SetFuncBtnClick(true);
        view.Close();
    }

    void OnDestroy()
    {
        cardLvUpAniUI = null;
    }

    /// <summary>
    /// Passed to the View in Start; it waits until both the background and the pre-upgrade card
    /// texture are loaded, then locks the main buttons and starts the sequence. SetEffectInit runs
    /// before Play so the controller callbacks are set before the animation can fire them.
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
				// Either icon widget may be absent in the prefab, so each is checked before
				// assigning.
				if(CardIcon)
				{
					CardIcon.mainTexture = texture;
				}
				if(CardIconAlpha)
				{
					CardIconAlpha.mainTexture = texture;
				}
                return texture;
            });

        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext()) yield return wait.Current;

        MainUI.SetFuncBtnClick(false);
        SetEffectInit();
        Play();
        SetLockBtn();
    }

    void Start()
    {
        ExpAf.color = ExpBar_Af;
        ExpCur.color = ExpBar_Cur;
        ExpBg.color = ExpBar_Bg;
        UIEventListener.Get(Btn1Obj).onClick = SkipEffect;
        UIEventListener.Get(Btn2Obj).onClick = ExitAni;

        // Arrows stay hidden until a step or skip turns them on.
        for (int i = 0; i < ArrowValueAfObj.Length;i++)
        {
            ArrowValueAfObj[i].SetActive(false);
        }
        // The animator stays inactive until Play, so nothing animates while textures load.
        animator.gameObject.SetActive(false);
        view = new View(gameObject, string.Empty, null, preload());
        view.OnBack += DoBack;
    }

    void Play()
    {
        App.playSound(AudioBox.instance.Upgrade01Sound);
        animator.gameObject.SetActive(true);
        animator.Update(0f);
        animator.Play("CardLvUpAni_1");
      
    }

    /// <summary>
    /// Must be called before the new object's Start runs, since Start and preload read the fields
    /// set here. info needs at least two entries: index 0 is the card before the upgrade, index 1
    /// after. Null entries are only logged, and any load failure logs and returns with no view
    /// created.
    /// </summary>
    public static void CreateShowData(CardInfo[] info, int totalexp, BetterList<CardInfo> materialList, System.Action endaniact, System.Action befEndAniAct)
    {
        GameObject ui_root = GameObject.Find("UI Root");

        GameObject prefab = Resources.Load("UI/Card/CardLvUpAniView") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load card detail hint prefab");
            return;
        }

        GameObject obj = NGUITools.AddChild(ui_root, prefab);
        if (obj == null)
        {
            Util.LogError("could not instantiate card detail hint");
            return;
        }

        cardLvUpAniUI = obj.GetComponent<CardLvUpAniView>();
        if (cardLvUpAniUI == null)
        {
            Util.LogError("could not get card detail hint from object");
            return;
        }

        cardLvUpAniUI.mEndAniAct = endaniact;
        cardLvUpAniUI.mBefEndAniAct = befEndAniAct;
        cardLvUpAniUI.mTotalExp = totalexp;

        if (info[0] == null)
        {
            Debug.Log("info[0] == null");
        }
        if (info[1] == null)
        {
            Debug.Log("info[1] == null");
        }
        cardLvUpAniUI.BefInfo = info[0];
        cardLvUpAniUI.AfInfo = info[1];
        cardLvUpAniUI.MaterialList = materialList;
    }

    void SetLockBtn()
    {
        // Any newbie value other than 99 counts as still in the tutorial; both buttons are then
        // disabled until SetUnlockBtn re-enables the exit button.
        mIsInNewbie = !(DataStore.player.newbie == 99);
        if (mIsInNewbie)
        {
            Util.enableButton(cardLvUpAniUI.Btn1Comp.gameObject, false);
            Util.enableButton(cardLvUpAniUI.Btn2Comp.gameObject, false);
        }
    }

    /// <summary>
    /// Unlocks only the exit button, and does nothing when no view is alive.
    /// </summary>
    public static void SetUnlockBtn()
    {
        if (cardLvUpAniUI)
        {
            Util.enableButton(cardLvUpAniUI.Btn2Comp.gameObject, true);
        }
    }

    /// <summary>
    /// Assigned to the controller's EndTrigger in SetEffectInit; hides every material icon.
    /// </summary>
    void SetIconInvisible()
    {
        for (int i = 0; i < EffectMaterial.Length; i++)
        {
            EffectMaterial[i].gameObject.SetActive(false);
        }
    }

    void ShowExpAni()
    {
        // Started by name so SkipEffect can stop it with StopCoroutine using the same name.
        StartCoroutine("SetExpAni");
    }

    /// <summary>
    /// For each step, writes the five after-stat labels one by one, each with a sound and a
    /// Val_Delay pause. It then shows the bar from Start and tweens the after bar out to End.
    /// Example: Start 160, End 320 and ExpBar_Interval 0.001 give a 0.16 second tween. When every
    /// step has played it runs the closing animation.
    /// </summary>
    IEnumerator SetExpAni()
    {
        for (int i = 0; i < ExpShowInfo.size; i++)
        {
            for (int j = 0; j < ExpShowInfo[i].Value.Length; j++)
            {
                // The after-level label stays empty for steps still at the starting level.
                if (BefInfo.Lv == ExpShowInfo[i].Lv)
                {
                    LvAf.text = string.Empty;
                }
                else
                {
                    LvAf.text = ExpShowInfo[i].Lv.ToString();
                }
                ValueAf[j].text = ExpShowInfo[i].Value[j];
                ArrowValueAfObj[j].SetActive(ExpShowInfo[i].Arrow);
                App.playSound(AudioBox.instance.Award03Sound);
                yield return new WaitForSeconds(Val_Delay);
            }
            ExpCur.width = ExpShowInfo[i].Start;
            ExpAf.width = ExpShowInfo[i].End;
            // Hidden while the widths are reset so the jump back is not seen, and shown again once
            // the tween is set up.
            ExpAf.gameObject.SetActive(false);
            yield return new WaitForSeconds(ExpBar_Delay);
           	WidthTween.from = ExpShowInfo[i].Start;
            WidthTween.to = ExpShowInfo[i].End;
            WidthTween.duration = (ExpAf.width - ExpCur.width) * ExpBar_Interval;
            ExpAf.gameObject.SetActive(true);
			
            // Reset before playing so each step grows from its own Start instead of continuing the
            // previous tween.
            WidthTween.ResetToBeginning();
            WidthTween.PlayForward();
            yield return new WaitForSeconds(WidthTween_Delay);
        }
        ShowEndAni();
    }

    /// <summary>
    /// Stops the step coroutine and tween and writes the final state directly: before stats, after
    /// stats with every arrow on, and bars measured against the after level's exp need. Example:
    /// same level 5, before exp 50, after exp 80 and a need of 100 give current 160 and after 256
    /// pixels. On a level change the current bar drops to 2.
    /// </summary>
    void SkipEffect(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        StopCoroutine("SetExpAni");
        WidthTween.enabled=false;
        ShowEndAni();
        LvBef.text = BefInfo.Lv.ToString();
        BefInfo.CheckLearnSkill();
        CharacterValues value = BefInfo.TotalValues;
        ValueBef[0].text = value.iHP.ToString();
        ValueBef[1].text = value.iStr.ToString();
        ValueBef[2].text = value.iInt.ToString();
        ValueBef[3].text = value.iMP.ToString();
        ValueBef[4].text = value.iAgi.ToString();
        if (BefInfo.Lv == AfInfo.Lv)
        {
            LvAf.text = string.Empty;
        }
        else
        {
            LvAf.text = AfInfo.Lv.ToString();
        }
        AfInfo.CheckLearnSkill();
        CharacterValues value_A = AfInfo.TotalValues;
        for (int i = 0; i < ArrowValueAfObj.Length; i++)
        {
            ArrowValueAfObj[i].SetActive(true);
        }
        ValueAf[0].text = value_A.iHP.ToString();
        ValueAf[1].text = value_A.iStr.ToString();
        ValueAf[2].text = value_A.iInt.ToString();
        ValueAf[3].text = value_A.iMP.ToString();
        ValueAf[4].text = value_A.iAgi.ToString();

        ExpAf.gameObject.SetActive(true);

		int t_ExpNeed = DataStore.GetCardExpNeed(BefInfo.data.ExpModel,AfInfo.Lv);
        if (BefInfo.Lv == AfInfo.Lv)
        {
			// Scaled fraction of the before exp, clamped so overflowing exp cannot draw past the
			// bar.
			int t_BefCur=Mathf.FloorToInt((float)BefInfo.ExpValue/(float)t_ExpNeed*mExpBarLength);
			if(t_BefCur>mExpBarLength)
			{
				t_BefCur=mExpBarLength;
			}
			ExpCur.width=t_BefCur;
        }
        else
        {
            ExpCur.width = 2;
        }
		int t_AfCur=Mathf.FloorToInt((float)AfInfo.ExpValue/(float)t_ExpNeed*mExpBarLength);
		if(t_AfCur>mExpBarLength)
		{
			t_AfCur=mExpBarLength;
		}
		ExpAf.width=t_AfCur;
    }

    /// <summary>
    /// Shared by the natural end of the step coroutine and by skip. It runs the before-end
    /// callback, jumps to the closing animation and, in the tutorial, advances the newbie guide.
    /// </summary>
    void ShowEndAni()
    {
        if (mBefEndAniAct != null)
        {
            mBefEndAniAct();
        }
        animator.Update(0f);
        animator.Play("CardLvUpAni_End");
        
        if (mIsInNewbie)
        {
            NewbieView.RunAndCheckNewbie(NewbieUIKind.CardLvUpAniView, null, false, false);
        }
    }

    /// <summary>
    /// In the tutorial the end callback is not run; the main buttons are re-enabled and the page
    /// switches to Home instead of closing through DoBack.
    /// </summary>
    void ExitAni(GameObject obj)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        if (mIsInNewbie)
        {
            MainUI.SetFuncBtnClick(true);
            MainUI.ChangePage(MainFuncKind.Home);
        }
        else
        {
            ShowEffectResult();
        }
    }

    /// <summary>
    /// Shows one material slot per MaterialList entry, up to the number of effect widgets. Extra
    /// slots are hidden, and null entries get an empty icon with a rank 0 frame. It then wires the
    /// animation controller, builds the exp steps from clones of both cards and fills the before
    /// labels.
    /// </summary>
    void SetEffectInit()
    {
        for (int i = 0; i < EffectMaterial.Length; i++)
        {
            if (i < this.MaterialList.size)
            {
                EffectMaterial[i].gameObject.SetActive(true);
                MatAniSp[i].enabled = true;
                if (this.MaterialList[i] == null)
                {
                    ResourceMgr.SetEmptyIcon(EffectMaterial[i]);
                    CardDataController.SetFrame(eFrameSpKind.card, 0, MaterialFrame[i]);
                }
                else
                {
                    ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, this.MaterialList[i].data.RoleTextureName, EffectMaterial[i]);
                    CardDataController.SetFrame(eFrameSpKind.card, this.MaterialList[i].data.Rank, MaterialFrame[i]);
                }
            }
            else
            {
                EffectMaterial[i].gameObject.SetActive(false);
                MatAniSp[i].enabled = false;
            }
        }
        cardCtrl.IconActiveNum = 0;
        cardCtrl.EndTrigger = SetIconInvisible;
        // ShowExpAni runs when the animation reaches the controller's first trigger, which starts
        // the exp steps.
        cardCtrl.TriggerAct1 = ShowExpAni;

        SetExpData(BefInfo.clone(), AfInfo.clone(), mTotalExp);
        LvBef.text = BefInfo.Lv.ToString();
        CharacterValues value = BefInfo.TotalValues;
        ValueBef[0].text = value.iHP.ToString();
        ValueBef[1].text = value.iStr.ToString();
        ValueBef[2].text = value.iInt.ToString();
        ValueBef[3].text = value.iMP.ToString();
        ValueBef[4].text = value.iAgi.ToString();

        // Both bars start at the empty width of 2 until the steps play.
        ExpCur.width = 2;
        ExpAf.width = 2;
    }

    /// <summary>
    /// Turns the level change into steps. A gain of n levels adds n + 1 steps: the first runs from
    /// the before exp fraction to a full bar with empty values and no arrows, each middle level
    /// runs from 2 to full with its own stats, and the last runs from 2 to the after exp fraction.
    /// Example: level 5 with 50 of 100 exp rising to 7 gives 160 to 320, 2 to 320, then 2 to the
    /// after fraction. With no gain there is one step between two clamped fractions of the before
    /// level's need.
    /// </summary>
    void SetExpData(CardInfo befinfo, CardInfo afinfo, int totalexp)
    {
        int i_UpLevEffectNum = afinfo.Lv - befinfo.Lv;
        if (i_UpLevEffectNum > 0)
        {
            for (int i = 0; i <= i_UpLevEffectNum; i++)
            {
                CardInfo temp_info = befinfo.clone();
                temp_info.Lv = befinfo.Lv + i;
                // Recomputes stats for the level just set on the clone, so each step shows the
                // values of its own level.
                temp_info.ResetTotalValues();
                string[] value = new string[5];
                CharacterValues svalue = temp_info.TotalValues;
                value[0] = svalue.iHP.ToString();
                value[1] = svalue.iStr.ToString();
                value[2] = svalue.iInt.ToString();
                value[3] = svalue.iMP.ToString();
                value[4] = svalue.iAgi.ToString();
                int ExpNeed = DataStore.GetCardExpNeed(befinfo.data.ExpModel, befinfo.Lv + i);
                int Start = 2;
                int End = mExpBarLength;
                // Checked before i == 0 so the final level always takes the after exp, even when
                // the gain is one level.
                if (i==i_UpLevEffectNum)
                {
					End=Mathf.FloorToInt((float)afinfo.ExpValue/(float)ExpNeed*mExpBarLength);
                    ExpShowData Up = new ExpShowData(Start, End, befinfo.Lv + i, true, value);                    
                    ExpShowInfo.Add(Up);
                }
                else if (i == 0)
                {
					Start=Mathf.FloorToInt((float)befinfo.ExpValue/(float)ExpNeed*mExpBarLength);
                    ExpShowData First = new ExpShowData(Start, End, befinfo.Lv + i, false, new string[5]);
                    ExpShowInfo.Add(First);
                }
                else
                {
                    ExpShowData Nom = new ExpShowData(Start, End, befinfo.Lv + i, true, value);
                    ExpShowInfo.Add(Nom);
                }
            }
        }
        else
        {
            int i_BefExpNeed = DataStore.GetCardExpNeed(befinfo.data.ExpModel, befinfo.Lv);
            int i_BefExpLength = Mathf.FloorToInt((float)befinfo.ExpValue / (float)i_BefExpNeed * mExpBarLength);
			if(i_BefExpLength>mExpBarLength)
			{
				i_BefExpLength=mExpBarLength;
			}
            int i_AfExpLength = Mathf.FloorToInt((float)afinfo.ExpValue / (float)i_BefExpNeed * mExpBarLength);
			if(i_AfExpLength>mExpBarLength)
			{
				i_AfExpLength=mExpBarLength;
			}
			
            ExpShowData Nom = new ExpShowData(i_BefExpLength, i_AfExpLength, befinfo.Lv, false, new string[5]);
            ExpShowInfo.Add(Nom);
        }

    }

    /// <summary>
    /// Rebuilds the step list from scratch for a given pair of cards and resets the before labels
    /// and bars; clearing first keeps old steps from being replayed.
    /// </summary>
    void SetBefValue(CardInfo befinfo,CardInfo afinfo)
    {
        ExpShowInfo.Clear();        
        SetExpData(befinfo.clone(), afinfo.clone(), mTotalExp);
        LvBef.text = befinfo.Lv.ToString();
        CharacterValues value = befinfo.TotalValues;
        ValueBef[0].text = value.iStr.ToString();
        ValueBef[1].text = value.iHP.ToString();
        ValueBef[2].text = value.iInt.ToString();
        ValueBef[3].text = value.iMP.ToString();
        ValueBef[4].text = value.iAgi.ToString();

        ExpCur.width = 2;
        ExpAf.width = 2;
    }

    /// <summary>
    /// Runs the caller's end callback first, then closes through DoBack.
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
