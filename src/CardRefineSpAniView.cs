/*
 * Plays the special refine animation and shows its result. CreateShowData creates the prefab under
 * "UI Root" and stores the before/after cards and callbacks, and Unity's Start runs after that, so
 * preload can read them. Start wires the buttons and the animation sound events and builds a View
 * around the preload coroutine. Preload loads the textures, locks the main function buttons, fills
 * in the material icons and the card name, sets up button locking and starts the animation on the
 * next frame. Exiting runs mEndAniAct with a continuation that leads to DoBack, which
 * unsubscribes, unlocks the buttons and closes the view.
 */
using UnityEngine;
using System;
using System.Collections;


public class CardRefineSpAniView : MonoBehaviour 
{
    public Animator animator;

    public UITexture BgTexture;
    public UITexture[] Material;
    public UITexture CardBefIcon;
    public UITexture CardAfIcon;
    public UITexture CardAfAlphaIcon;
    public GameObject Btn1Obj;
    public GameObject Btn2Obj;
    public UIButton Btn1Comp;
    public UIButton Btn2Comp;
    public UILabel CardName;
    public GameObject DetailHintObj;

    public CardRefineSpAniCtrl EffectCtrl;
    /// <summary>
    /// mEndAniAct gets the after-card and a continuation to call when it is done; mBefEndAct runs
    /// at the effect trigger or on skip.
    /// </summary>
    Action<CardInfo, Action> mEndAniAct;
    Action mBefEndAct;

    CardInfo BefInfo;
    CardInfo AfInfo;
    IView view;
    bool mIsInNewbie;
    NewbieObject _newbieObject;

    /// <summary>
    /// Unsubscribes before closing, so this handler stays attached to no closed view.
    /// </summary>
    void DoBack()
    {
        view.OnBack -= DoBack;
        MainUI.SetFuncBtnClick(true);
        view.Close();
    }

    IEnumerator preload()
    {
        CallbackGroup group = new CallbackGroup();
        group.add<string, Texture2D>(AssetLoader.loadUiBackground, "UI_bg_player", texture =>
        {
            Texture t = texture;
            BgTexture.mainTexture = t;
            return t;
        });

        // The Unity object checks skip texture slots that are unassigned or destroyed.
        group.add<string, Texture2D>(AssetLoader.loadCardTexture, BefInfo.data.RoleTextureName, texture =>
        {
            if (CardBefIcon)
            {
                CardBefIcon.mainTexture = texture;
            }
            return texture;
        });

        group.add<string, Texture2D>(AssetLoader.loadCardTexture, AfInfo.data.RoleTextureName, texture =>
        {
            if (CardAfIcon)
            {
                CardAfIcon.mainTexture = texture;
            }
            if (CardAfAlphaIcon)
            {
                CardAfAlphaIcon.mainTexture = texture;
            }
            return texture;
        });

        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
            yield return wait.Current;

        // Main function buttons stay disabled until DoBack, DoHint or ShowEffectResult enables
        // them again.
        MainUI.SetFuncBtnClick(false);
        ShowEffectInit();
        SetLockBtn();
        App.runAtNextFrame(() => 
        {
            Play();
        });
    }

    void Start()
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();
        UIEventListener.Get(DetailHintObj).onClick = DoHint;
        UIEventListener.Get(Btn1Obj).onClick = SkipEffect;
        UIEventListener.Get(Btn2Obj).onClick = ExitAni;
        animator.gameObject.SetActive(false);

        // Maps animation sound ids 0, 1 and 2 to sounds; any other id plays nothing.
        animator.GetComponent<AnimationTrigger>().ActPlaySound += (id) =>
        {
            switch (id)
            {
                case 0:
                    App.playSound(AudioBox.instance.Event04Sound);
                    break;
                case 1:
                    App.playSound(AudioBox.instance.Btn04Sound);
                    break;
                case 2:
                    App.playSound(AudioBox.instance.Success01Sound);
                    break;
            }
        };

        this.view = new View(this.gameObject, string.Empty, null, preload());
        view.OnBack += DoBack;
    }

    void Play()
    {
        App.playSound(AudioBox.instance.Upgrade03Sound);
        animator.gameObject.SetActive(true);
        // Update(0) evaluates the freshly activated animator without advancing time before the
        // clip starts.
        animator.Update(0);
        animator.Play("CardRefineSp_1");
    }

    /// <summary>
    /// info must hold at least two entries: [0] is the before-card and [1] the after-card. Any load
    /// failure logs an error and returns without storing the callbacks.
    /// </summary>
    public static void CreateShowData(CardInfo[] info, Action<CardInfo, Action> endaniact, Action befEndAniAct, bool isInNewbie)
    {
        // Retrieve from Resource
        GameObject parent = GameObject.Find("UI Root");

        GameObject page = Resources.Load("UI/Card/CardRefineSpAniView") as GameObject;
        if (page == null)
        {
            Util.LogError("could not load card detail hint prefab");
            return;
        }

        GameObject obj = NGUITools.AddChild(parent, page);
        if (obj == null)
        {
            Util.LogError("could not instantiate card detail hint");
            return;
        }

        var page_logic = obj.GetComponent<CardRefineSpAniView>();
        if (page_logic == null)
        {
            Util.LogError("could not get card detail hint from object");
            return;
        }

        page_logic.mEndAniAct = endaniact;
        page_logic.mBefEndAct = befEndAniAct;
        page_logic.BefInfo = info[0];
        page_logic.AfInfo = info[1];
        page_logic.mIsInNewbie = isInNewbie;
    }

    /// <summary>
    /// In newbie mode both buttons start disabled. The effect trigger runs the before-end action,
    /// then in newbie mode clears itself so it fires once, enables only Btn2 (exit) and runs the
    /// newbie check on the next frame.
    /// </summary>
    void SetLockBtn()
    {
        if (mIsInNewbie)
        {
            Util.enableButton(Btn2Comp.gameObject, false);
            Util.enableButton(Btn1Comp.gameObject, false);
        }
        EffectCtrl.TriggerAct1 = () =>
        {
            if (mBefEndAct != null)
                mBefEndAct();
            if (mIsInNewbie)
            {
                EffectCtrl.TriggerAct1 = null;
                Util.enableButton(Btn2Comp.gameObject, true);
                {
                    App.runAtNextFrame(() =>
                    {
                        NewbieView.RunAndCheckNewbie(NewbieUIKind.CardRefineSpAni, _newbieObject, false, false);
                    });
                }
            }
        };
    }

    void SetUnlockBtn()
    {
        Util.enableButton(Btn2Comp.gameObject, true);
    }

    /// <summary>
    /// Fills material slots from the before-card's rank-up prop list and hides any slot past its
    /// end. For example, 4 slots with 2 props shows slots 0 and 1 and hides 2 and 3. A missing item
    /// gets an empty icon, and with no prop data every slot is hidden.
    /// </summary>
    void ShowEffectInit()
    {
        CardRefinePropData Prop = DataStore.GetCardReinfeProp(BefInfo.data.RankUpItem);

        BetterList<ItemData> PropList = new BetterList<ItemData>();
        if (Prop != null)
        {
            for (int i = 0; i < Prop.Prop.Length; i++)
            {
                ItemData Data = DataStore.GetItemData(Prop.Prop[i].ID);
                PropList.Add(Data);
            }
        }

        for (int i = 0; i < Material.Length; ++i)
        {
            if (i < PropList.size)
            {
                Material[i].gameObject.SetActive(true);
                if (PropList[i] == null)
                    ResourceMgr.SetEmptyIcon(Material[i]);
                else
                    ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, PropList[i].Icon, Material[i]);
            }
            else
            {
                Material[i].gameObject.SetActive(false);
            }
        }

        CardDataController.SetCardNameLabel(AfInfo, CardName, null);
    }

    /// <summary>
    /// Jumps the animator to the end clip and runs the before-end action directly.
    /// </summary>
    void SkipEffect(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        animator.Update(0);
        animator.Play("CardRefineSp_End");

        if (mBefEndAct != null)
            mBefEndAct();
    }

    void DoHint(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        MainUI.SetFuncBtnClick(true);
        Action Act = () => { ShowEffectResult(); };
        // ShowEffectResult is passed as the hint's action, which can lead on to the end action and
        // DoBack.
        CardDetailHint.CreateShowData(AfInfo.Serial, false, 0, Act, null);
    }

    /// <summary>
    /// In newbie mode it runs the end action and then advances the newbie step on the next frame,
    /// without DoBack; otherwise it goes through ShowEffectResult.
    /// </summary>
    void ExitAni(GameObject obj)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        if (mIsInNewbie)
        {
            if (mEndAniAct != null)
            {
                mEndAniAct(AfInfo, () => 
                {
                    App.runAtNextFrame(() =>
                    {
                        NewbieView.RunCurrentStep(_newbieObject);
                    });
                });
            }
            else
            {
                NewbieView.RunCurrentStep(_newbieObject);
            }
        }
        else
        {
            ShowEffectResult();
        }
    }

    /// <summary>
    /// Runs DoBack only as the end action's continuation, so with no end action the screen stays
    /// open.
    /// </summary>
    void ShowEffectResult()
    {
        MainUI.SetFuncBtnClick(true);
        if (mEndAniAct != null)
        {
            mEndAniAct(AfInfo, () =>
            {
                DoBack();
            });
        }
    }

}
