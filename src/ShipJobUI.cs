using UnityEngine;
using System;

/// <summary>
/// The ship posts screen (UI/ShipUI/ShipJobUI): six posts, each with its title and the crew member
/// on it. Dragging a crew member onto another post swaps the two members; dragging a post title
/// onto another swaps the posts. Leaving the screen sends the arrangement to the server.
/// </summary>
public class ShipJobUI : MonoBehaviour, IShipJobUI
{
    private const int DRAG_DEPTH = 100;

    public event Action<int, int> OnSetPosAct;
    public event Action<int, int> OnSetJobAct;
    public event Action OnShow;

    public UITexture BgTexture;
    public DragRoot CrewDragRoot;
    public DragRoot JobDragRoot;
    public UITexture[] CrewIcon;
    public UISprite[] CrewFrameSp;
    public UILabel[] CrewLvLbl;
    public UILabel[] EffectLbl;
    public UILabel[] JobTitleLbl;
    public UIWidget[] CrewWidget;

    private IView view;
    private ShipJobPresenter presenter;
    private int[] mOriginDepth;
    private bool mIsShown;

    public static void CreateShowData()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/ShipUI/ShipJobUI") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load ShipJobUI prefab");
            return;
        }
        GameObject obj = NGUITools.AddChild(uiRoot, prefab);
        if (obj == null)
        {
            Util.LogError("could not instantiate ShipJobUI");
            return;
        }
        ShipJobUI ui = obj.GetComponent<ShipJobUI>();
        ui.presenter = new ShipJobPresenter(ui);
        ui.OnShow += ui.presenter.OnShow;
        ui.OnSetPosAct += ui.presenter.DoSetPos;
        ui.OnSetJobAct += ui.presenter.DoSetJob;
    }

    void Start()
    {
        mOriginDepth = new int[CrewWidget.Length];
        for (int i = 0; i < CrewWidget.Length; i++)
        {
            mOriginDepth[i] = CrewWidget[i].depth;
        }

        // A drop reports the post it landed on first and the dragged one second.
        CrewDragRoot.ExchangeAct = (target, current) => Util.trigger(OnSetJobAct, target, current);
        CrewDragRoot.DragStartAct = DoDragStart;
        JobDragRoot.ExchangeAct = (target, current) => Util.trigger(OnSetPosAct, target, current);

        view = new View(gameObject, GlobalString.Title_ShipJob);
        view.OnShow += DoShow;
        view.OnBack += DoBack;
    }

    /// <summary>
    /// The presenter fills the posts itself once its background has loaded, so only a return to
    /// this screen refreshes them.
    /// </summary>
    void DoShow()
    {
        gameObject.SetActive(true);
        if (mIsShown)
            Util.trigger(OnShow);
        mIsShown = true;
    }

    void DoBack()
    {
        presenter.SendJob();
        view.Close();
    }

    /// <summary>
    /// The dragged crew member draws over the other posts until SetOriginDepth puts it back.
    /// </summary>
    void DoDragStart(int idx)
    {
        if (idx >= 0 && idx < CrewWidget.Length)
            CrewWidget[idx].depth = mOriginDepth[idx] + DRAG_DEPTH;
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void SetFormatData(int i, string icon, byte category, string iconLv, string effect, bool iconActive)
    {
        if (i < 0 || i >= CrewIcon.Length)
            return;
        if (iconActive)
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, icon, CrewIcon[i]);
        else
            ResourceMgr.SetEmptyIcon(CrewIcon[i]);
        CardDataController.SetFrame(eFrameSpKind.card, category, CrewFrameSp[i]);
        CrewLvLbl[i].text = iconLv;
        EffectLbl[i].text = effect;
    }

    /// <summary>
    /// Post jobIdx is titled by the text Text_ShipJob1 to Text_ShipJob6.
    /// </summary>
    public void SetJobTitleLbl(int pos, int jobIdx)
    {
        if (pos < 0 || pos >= JobTitleLbl.Length)
            return;
        JobTitleLbl[pos].text = GlobalString.getString("Text_ShipJob" + (jobIdx + 1));
    }

    public void SetOriginDepth(int idx)
    {
        if (mOriginDepth != null && idx >= 0 && idx < CrewWidget.Length)
            CrewWidget[idx].depth = mOriginDepth[idx];
    }
}
