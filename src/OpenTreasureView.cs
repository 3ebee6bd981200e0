/*
 * Shows a treasure-opening popup. ShowEffect looks up the item, puts the panel under UI Root, and
 * fills the icon texture, the frame color by rarity and the "name X amount" label. It then plays
 * the regular or rare chest Animator. A coroutine polls that Animator every frame until it reaches
 * OPEN_IDLE. Then the icon and its name background, hidden at zero scale until now, are spun and
 * scaled in. The close button destroys the whole panel.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class OpenTreasureView : MonoBehaviour {
    public int ItemID;
    public GameObject dialog;
    public GameObject CloseBtn;

    public GameObject RareAni;
    public GameObject RegularAni;

    public UITexture Icon;
    public GameObject IconNameBg;                                       
    public UILabel IconLabel;
    public UISprite IconFrame;

    /// <summary>
    /// Hash of the full state path, compared against AnimatorStateInfo.nameHash in PlayOpenAnim to
    /// detect that the opening animation has settled.
    /// </summary>
    int openIdleHash = Animator.StringToHash("Base Layer.OPEN_IDLE");

    /// <summary>
    /// Returns null, after logging, when the prefab cannot be loaded or instantiated.
    /// </summary>
    static OpenTreasureView create()
    {
        GameObject container = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/MapPlay/OpenTreasurePanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load card info prefab");
            return null;
        }
        GameObject go = NGUITools.AddChild(container, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate OpenTreasurePanel view");
            return null;
        }
        return go.GetComponent<OpenTreasureView>();
    }

    void Awake()
    {
        UIEventListener.Get(CloseBtn).onClick += Close;
    }

    void Close(GameObject g)
    {
        NGUITools.Destroy(gameObject);
    }

    public static OpenTreasureView ShowEffect(TreasureKind kind, int itemID, int amount)
    {
        ItemData itemData = DataStore.GetItemData(itemID);
        if (itemData == null)
        {
            return null;
        }

        OpenTreasureView view = create();
        // Zero scale keeps the icon and name background invisible until onCompleted tweens them
        // back to Vector3.one after the chest opens.
        view.IconNameBg.transform.localScale = Vector3.zero;
        view.Icon.transform.localScale = Vector3.zero;

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemID, view.Icon);
        view.IconFrame.color = CardDataController.GetRankColor((byte)itemData.Rare);

        ItemData item = DataStore.GetItemData(itemID);
        if (item != null)
        {
            view.IconLabel.text = string.Format("{0} X {1}", item.Name, amount);
        }

        System.Action onCompleted = () =>
        {
            view.Icon.gameObject.SetActive(true);
            view.IconNameBg.SetActive(true);

            // The target is relative: -360 * 3 * 2 = -2160 degrees, six full turns, done in 0.3
            // seconds alongside the scale tweens.
            HOTween.To(view.Icon.transform, 0.3f, new TweenParms()
                .Prop("localRotation", new Vector3(0, 0, -360 * 3 * 2), true)
                .Ease(EaseType.Linear));

            TweenScale.Begin(view.Icon.gameObject, 0.3f, Vector3.one);
            TweenScale.Begin(view.IconNameBg, 0.3f, Vector3.one);
        };

        // Any other kind activates no animation, so onCompleted never runs and the icon stays at
        // zero scale.
        if (kind == TreasureKind.Regular)
        {
            view.RegularAni.SetActive(true);
            view.StartCoroutine(view.PlayOpenAnim(view.RegularAni.GetComponentInChildren<Animator>(), onCompleted));
        }
        else if (kind == TreasureKind.Rare)
        {
            view.RareAni.SetActive(true);
            view.StartCoroutine(view.PlayOpenAnim(view.RareAni.GetComponentInChildren<Animator>(), onCompleted));
        }

        return view;
    }

    IEnumerator PlayOpenAnim(Animator animator, System.Action onComplete)
    {
        animator.Play("OPEN");
        // The state is read once before the loop and then once per frame. The Animator must move
        // from OPEN into OPEN_IDLE for the loop to end and onComplete to run.
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        while (info.nameHash != openIdleHash)
        {
            info = animator.GetCurrentAnimatorStateInfo(0);
            yield return null;
        }

        onComplete();
    }
}
