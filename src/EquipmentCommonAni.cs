/*
 * Plays a one-off equipment effect over the UI and routes its buttons to the caller's actions.
 * CreateShowData lazily creates a single prefab copy under "UI Root", stores the callbacks on it
 * and starts ShowEquipmentEffect. That coroutine runs the scale tween, starts the fade after 1.5
 * seconds and hides the effect 0.8 seconds later. With an end action, the object calls it and
 * destroys itself. Without one, it stays open until the OK button closes it, or the info button
 * does when a hint action was given. OnDestroy clears the static instance so the next call builds
 * a fresh one.
 */
using UnityEngine;
using System.Collections;
using System;

public class EquipmentCommonAni : MonoBehaviour
{
    public UIAtlas RefineAtlas;
    public UIAtlas RefineSpAtlas;

    public UITexture IconSprite;
    public UISprite IconFrameSp;
    public UILabel EffectInfo;
    public TweenAlpha EffectAlpha;
    public TweenScale EffectScale;

    public UnityEngine.GameObject BtnObj;
    public UILabel BtnLbl;

    public UnityEngine.GameObject InfoBtnObj;
    public UILabel InfoLbl;


    public UnityEngine.GameObject EffectObj;

    public ParticleSystem RefineParticle;
    public ParticleSystem RefineSpParticle;


    /// <summary>
    /// Set by CreateShowData before each effect. Any of them may be null, and each is checked
    /// before use.
    /// </summary>
    private Action mRefineSpExitAct;
    private Action mRefineSpBefExitAct;
    private Action mHintAct;
    private Action mEndAct;

    private void Start()
    {
        InfoLbl.text = GlobalString.Button_ClickShowEqDetail;
        BtnLbl.text = GlobalString.Ok;
        // The OK button is wired once here, and it is only shown for RefineSp.
        UIEventListener.Get(BtnObj).onClick = DoExit;
    }

    private void OnDestroy()
    {
        // Clearing the static reference lets Instance create a new copy after this one is
        // destroyed.
        mInstance = null;
    }

    private static EquipmentCommonAni mInstance;

    private static EquipmentCommonAni Instance
    {
        get
        {
            // Returns null if the prefab cannot be loaded or instantiated.
            if (mInstance == null)
            {
                GameObject obj = GameObject.Find("UI Root");
                GameObject viewPrefab = Resources.Load("UI/Equip/EquipmentCommonAni") as GameObject;
                if (viewPrefab == null)
                {
                    Util.LogError("could not load CardTween prefab");
                    return null;
                }
                GameObject temp = NGUITools.AddChild(obj, viewPrefab);
                if (temp == null)
                {
                    Util.LogError("could not instantiate CardTween view");
                    return null;
                }
                mInstance = temp.GetComponent<EquipmentCommonAni>();
            }
            return mInstance;
        }
    }

    public static void CreateShowData(byte category, ResourceMgr.IconKind iconKind, string icon, string msgformat, Action endact, EffectKind kind, Action hintact = null, Action refineSpExitAct = null, Action refineSpBefExitAct = null)
    {
        // The callbacks are stored before SetData starts the coroutine, which reads them when the
        // effect ends.
        Instance.mEndAct = endact;
        Instance.mHintAct = hintact;
        Instance.mRefineSpExitAct = refineSpExitAct;
        Instance.mRefineSpBefExitAct = refineSpBefExitAct;
        Instance.SetData(category, iconKind, icon, msgformat, kind);
    }

    private void SetData(byte category, ResourceMgr.IconKind iconKind, string iconspname, string msg, EffectKind kind)
    {
        ResourceMgr.SetIconTexture(iconKind, iconspname, IconSprite);
        CardDataController.SetFrame(eFrameSpKind.item, category, IconFrameSp);
        EffectInfo.text = msg;

        StartCoroutine(ShowEquipmentEffect(kind));
    }

    private void SetEquipKind(EffectKind kind)
    {
        EffectObj.SetActive(true);
        // Refine and Combine look the same. Only RefineSp shows the info label and OK button and
        // uses its own particles.
        switch (kind)
        {
            case EffectKind.Refine:
                InfoLbl.gameObject.SetActive(false);
                BtnObj.gameObject.SetActive(false);
                RefineParticle.gameObject.SetActive(true);
                RefineParticle.Clear();
                RefineParticle.Play();
                break;
            case EffectKind.RefineSp:
                InfoLbl.gameObject.SetActive(true);
                BtnObj.gameObject.SetActive(true);
                RefineSpParticle.gameObject.SetActive(true);
                RefineSpParticle.Clear();
                RefineSpParticle.Play();
                break;
            case EffectKind.Combine:
                InfoLbl.gameObject.SetActive(false);
                BtnObj.gameObject.SetActive(false);
                RefineParticle.gameObject.SetActive(true);
                RefineParticle.Clear();
                RefineParticle.Play();
                break;
        }
    }

    public IEnumerator ShowEquipmentEffect(EffectKind kind)
    {
        EffectAlpha.ResetToBeginning();
        EffectScale.ResetToBeginning();
        // Everything is hidden first, then SetEquipKind turns on only what this kind needs.
        SetEffectInvisible();

        SetEquipKind(kind);

        EffectScale.PlayForward();

        yield return new WaitForSeconds(1.5f);
        EffectAlpha.PlayForward();
        yield return new WaitForSeconds(0.8f);
        SetEffectInvisible();

        // The before-exit action runs about 2.3 seconds after the start, and before the end
        // action.
        if (mRefineSpBefExitAct != null)
            mRefineSpBefExitAct();

        if (mEndAct != null)
        {
            mEndAct();
            Destroy(this.gameObject);
        }

        if (mHintAct != null)
        {
            // The info button only becomes clickable after the effect ends, and only when a hint
            // action was given.
            UIEventListener.Get(InfoBtnObj).onClick = DoHint;
        }
    }

    private void SetEffectInvisible()
    {
        RefineParticle.gameObject.SetActive(false);
        RefineSpParticle.gameObject.SetActive(false);
        EffectObj.SetActive(false);
    }

    private void DoHint(GameObject obj)
    {
        if (mHintAct != null)
            mHintAct();
        Destroy(this.gameObject);
    }

    private void DoExit(GameObject obj)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        if (mRefineSpExitAct != null)
            mRefineSpExitAct();
        Destroy(this.gameObject);
    }

    public enum EffectKind
    {
        Refine = 1,
        RefineSp,
        Combine
    }

}
