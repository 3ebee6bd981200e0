/*
 * Announcement screen. The static Create builds the prefab under "UI Root" through Instance,
 * attaches an AnnouncementPresenter and subscribes it to OnBack and OnBtn. Start then wraps the
 * object in a View whose last argument comes from presenter.Init(), so Create must run before
 * Start. The presenter drives the screen through setters for backgrounds, the list and detail
 * groups, detail data and the button label. CreateChildList rebuilds the rows in a coroutine, and
 * clicking the detail text opens any url under the pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnnouncementView : MonoBehaviour, IAnnouncementView
{
    public UITexture BgTexture;
    public UITexture BgTexture2;
    public UIGrid ListGridComp;
    public UIScrollView ListScrollViewComp;
    public UIButton BtnComp;
    public UILabel BtnLbl;

    public GameObject ListChildObj;
    public UIScrollView DetailScrollViewComp;

    public GameObject ListGroupObj;
    public GameObject DetailGroupObj;

    public UITexture DetailTexture;
    public UILabel DetailTitleLbl;
    public UILabel DetailInfoLbl;

    private IView view;
    private AnnouncementPresenter presenter;

    private static AnnouncementView mInstance;
    /// <summary>
    /// Creates the screen lazily on first access. It logs and returns null when "UI Root" or the
    /// prefab is missing, or when instantiation fails.
    /// </summary>
    private static AnnouncementView Instance
    {
        get
        {
            if (mInstance == null)
            {
                var ui_root = UnityEngine.GameObject.Find("UI Root");

                if (ui_root == null)
                {
                    Util.LogError(ui_root + " not found.");
                    return null;
                }

                var prefab = Resources.Load("UI/Announcement/AnnouncementView") as GameObject;

                if (prefab == null)
                {
                    Util.LogError("could not load AnnouncementView prefab");
                    return null;
                }

                var uiGo = NGUITools.AddChild(ui_root, prefab);

                if (uiGo == null)
                {
                    Util.LogError("could not instantiate AnnouncementView");
                    return null;
                }

                // OnDestroy clears mInstance, so the next access builds a fresh copy.
                mInstance = uiGo.GetComponent<AnnouncementView>();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// Rows currently shown, kept so that DestroyChild can remove them before a rebuild.
    /// </summary>
    private BetterList<AnnouncementChild> mChildGroup = new BetterList<AnnouncementChild>();
    
    public event Action OnBack;
    public event Action OnBtn;

    void Start()
    {
        UIEventListener.Get(DetailInfoLbl.cachedGameObject).onClick = onContentClick;

        // presenter is assigned by Create right after instantiation, before Start runs, so it is
        // already set here.
        view = new View(this.gameObject, GlobalString.Text_Announcement, null, presenter.Init());
        // Forwards the View's back action to OnBack, which Create wired to presenter.OnBack.
        view.OnBack += () =>
        {
            if (OnBack != null) OnBack();
        };
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public void Close()
    {
        view.Close();
    }

    public static void Create()
    {
        var ui = Instance;
        ui.presenter = new AnnouncementPresenter(ui);
        ui.OnBack += ui.presenter.OnBack;
        ui.OnBtn += ui.presenter.OnBtn;
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void ChangeBackgroudForward(string filename)
    {
        BgTexture2.mainTexture = AssetLoader.getCachedStageBackground(filename);
    }

    public void SetListGroupActive(bool active)
    {
        ListGroupObj.SetActive(active);
    }

    public void SetDetailGroupActive(bool active)
    {
        DetailGroupObj.SetActive(active);
    }

    public void SetDetailData(AnnouncementInfo data, AnnouncementChild child)
    {
        DetailTitleLbl.text = data.title;

        // Content ending with a closing url tag gets a trailing space appended. Other content is
        // shown unchanged.
        if (data.content.EndsWith("[/url]"))
        {
            DetailInfoLbl.text = data.content + " ";
        }
        else
        {
            DetailInfoLbl.text = data.content;
        }

        DetailScrollViewComp.ResetPosition();

        // Subscribes before reading banner, so a texture that arrives later replaces whatever
        // banner returned. Each call adds another subscription.
        child.onBannerDownloaded += onBannerDownloaded;
        DetailTexture.mainTexture = child.banner;
    }

    private void onContentClick(GameObject obj)
    {
        // Looks up a url only while the detail label is active. It uses the world point of the
        // last UI raycast hit as the click position.
        if (NGUITools.GetActive(this.DetailInfoLbl.gameObject))
        {
            var mousePos = UICamera.lastHit.point;
            string url = this.DetailInfoLbl.GetUrlAtPosition(mousePos);

            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }
    }

    void onBannerDownloaded(Texture2D banner)
    {
        DetailTexture.mainTexture = banner;
    }

    private void DestroyChild()
    {
        if (mChildGroup.size == 0)
            return;

        // Walks backward so that RemoveAt does not shift entries not yet visited. Entries whose
        // gameObject is null are skipped and stay in the list.
        for (int i = mChildGroup.size - 1; i >= 0; --i)
        {
            if (mChildGroup[i].gameObject == null)
                continue;

            Destroy(mChildGroup[i].gameObject);
            mChildGroup.RemoveAt(i);
        }

        ListScrollViewComp.ResetPosition();
    }

    private IEnumerator ResureDataCreate(List<AnnouncementInfo> list, GameObject childObj, Action<AnnouncementInfo, AnnouncementChild> action)
    {
        DestroyChild();

        // Unity destroys objects at the end of the frame, so this short wait lets the old rows
        // disappear before new ones are added and laid out.
        yield return new WaitForSeconds(0.005f);

        ListScrollViewComp.ResetPosition();

        if (ListGridComp != null && childObj != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                var obj = NGUITools.AddChild(ListGridComp.gameObject, childObj);
                // Rows are named by their index, "0", "1" and so on.
                obj.name = i.ToString();

                var child = obj.GetComponent<AnnouncementChild>();

                if (action != null)
                {
                    // The presenter's callback fills each new row with its announcement.
                    action(list[i], child);
                }

                mChildGroup.Add(child);
            }

            // Lays out all new rows in the grid before the scroll view is reset.
            ListGridComp.Reposition();
        }

        ListScrollViewComp.ResetPosition();
    }

    public void CreateChildList(List<AnnouncementInfo> list, Action<AnnouncementInfo, AnnouncementChild> act)
    {
        StartCoroutine(ResureDataCreate(list, ListChildObj, act));
    }

    public void SetBtnLbl(string str)
    {
        BtnLbl.text = str;
    }

    public void DoBtn()
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        if (OnBtn != null)
        {
            OnBtn();
        }
    }
}
