/*
 * A list row for one announcement. Clicking its ClickObj plays a button sound and passes the row's
 * info to ClickAct. Reading banner asks AssetLoader to load the banner image named in info, and
 * the loaded texture is reported through onBannerDownloaded. A caller that wants the image should
 * subscribe to that event before reading banner.
 */
using UnityEngine;

public class AnnouncementChild : MonoBehaviour
{
    public AnnouncementInfo info;

    public GameObject ClickObj;
    public UISprite KindSp;
    public UILabel KindLbl;
    public UILabel InfoLbl;

    public event System.Action<Texture2D> onBannerDownloaded;
    public System.Action<AnnouncementInfo> ClickAct;

    private HttpClient downloader;

    private void Start()
    {
        UIEventListener.Get(ClickObj).onClick += DoClick;
    }

    private Texture2D cachedBanner;
    public Texture2D banner
    {
        get 
        {
            // A load is requested only when no texture is cached, info is set and it names a
            // banner. Each such read starts another load request.
            if(!cachedBanner && info != null && !string.IsNullOrEmpty(info.banner))
            {
                AssetLoader.loadBanner(info.banner, (texture2d) => 
                {
                    // A Unity object tests false when it is null or destroyed, so only a usable
                    // texture is forwarded, and only if something has subscribed.
                    if(texture2d && onBannerDownloaded != null)
                        onBannerDownloaded(texture2d);
                });
            }

            return cachedBanner;
        }

    }

    private void DoClick(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        if (this.ClickAct != null)
        {
            ClickAct(info);
        }
    }

    void OnDestroy()
    {
        // Cancels and disposes a pending HttpClient only if one was set, so destroying the row
        // stops any transfer still in progress.
        if (downloader != null)
        {
            downloader.cancel();
            downloader.Dispose();
            downloader = null;
        }
    }
}
