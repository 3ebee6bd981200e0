/*
 * Loads up to five banner images from numbered file names (1 to 5), adds one textured child per
 * loaded image under the wrap content, and then steps the scroll view sideways on a timer.
 * InitTexture is an iterator meant to run as a coroutine. Update does nothing until
 * CreateBannerChild has built at least one child. Scroll view drag events pause and restart the
 * timed scrolling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaBanner : MonoBehaviour
{
    private const int MAX_BANNER_NUM = 5;
    private const string BANNER_NAME = "banner/gacha_banner{0}.png";

    public UIScrollView scrollViewComp;
    public UICenterOnChild centerOnChildComp;
    public UIWrapContent wrapContentComp;
    public GameObject bannerChildObj;

    private bool isInitFinish = false;
    private float CurTimer = 0;
    private float movingPos = 0;
    private BetterList<Texture> textureData = new BetterList<Texture>();
    private bool isAutoDrag = true;          //這個簡單的輪撥圖只有一張的時候不用動

    //===============================================
    public float EndTimer = 10;
    public float pos = 550;     //最左和最右的位置
    public float movingInterval = 110;   //一個Texture的大小
    //===============================================

    void Update()
    {
        if (!isInitFinish)
            return;

        if (!isAutoDrag)
            return;

        // Time builds up only until EndTimer is reached; after that each frame moves one step.
        // With the defaults 10, 550 and 110, five frames in a row move 110 each (movingPos 110 to
        // 550), and the next frame resets both counters so a new 10-second wait begins.
        if (CurTimer >= EndTimer)
        {
            if (movingPos >= pos)
            {
                CurTimer = 0;
                movingPos = 0;
                return;
            }

            movingPos += movingInterval;
            scrollViewComp.MoveRelative(new Vector3(movingInterval,0,0));
        }
        else
        {
            CurTimer += Time.deltaTime;
        }
    }

    void Start()
    {
        // A drag stops auto-scrolling; when it ends, the counters restart from zero and scrolling
        // resumes only if more than one texture loaded.
        scrollViewComp.onDragStarted += () => { isAutoDrag = false; };
        scrollViewComp.onDragFinished += () => {
            CurTimer = 0;
            movingPos = 0;

            if (textureData.size>1)
                isAutoDrag = true; 
        };
    }

    public IEnumerator InitTexture()
    {
        CallbackGroup group = new CallbackGroup();

        for (int i = 0; i < MAX_BANNER_NUM; ++i)
        {
            group.add<string, Texture2D>(
                AssetLoader.loadBanner, string.Format(BANNER_NAME, i + 1),
                (pic) =>
                {
                    // A failed load is skipped rather than failing the group, so textureData can
                    // hold fewer than five entries, in the order the callbacks run.
                    if (pic != null)
                    {
                        textureData.Add(pic);
                    }
                    return true;
                }
            );
        }

        //确保所有资源都加载完成后以全是成功结果回调
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext()) yield return wait.Current;

        yield return null;

        // With zero or one texture there is nothing to rotate, so auto-scroll and wrapping are
        // switched off.
        if (textureData.size <= 1)
        {
            isAutoDrag = false;
            if (wrapContentComp)
                wrapContentComp.enabled = false;
        }

        CreateBannerChild();
    }

    void CreateBannerChild()
    {
        if (textureData.size == 0)
            return;

        if (wrapContentComp == null || bannerChildObj == null)
            return;

        for (int i = 0; i < textureData.size; i++)
        {
            GameObject obj = NGUITools.AddChild(wrapContentComp.gameObject, bannerChildObj);
            obj.name = i.ToString();
            UITexture texture = obj.GetComponent<UITexture>();
            texture.mainTexture = textureData[i];
        }

        scrollViewComp.ResetPosition();
        wrapContentComp.SortBasedOnScrollMovement();
        wrapContentComp.WrapContent();
        isInitFinish = true;
    }
}
