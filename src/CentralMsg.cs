/*
 * Shows one message at a time in a shared popup that fades out and then runs an optional callback.
 * ShowMsg loads the prefab from Resources on first use, adds it under the object named "UI Root",
 * and keeps the component in a static field, so later calls reuse that instance. SetLbl replaces
 * any message still showing: it kills the running tween and runs the old callback at once. It then
 * starts an alpha tween that waits EndTime seconds, fades the sprite over AlphaTime seconds, runs
 * the callback and hides the popup.
 */
using UnityEngine;
using System;

public class CentralMsg : MonoBehaviour
{
    public class MsgData
    {
        public string MsgStr = string.Empty;
        public Action Act;
    }

    public UILabel mMsgLbl;
    public GameObject mMsgObj;
    public UISprite mMsgSp;
    public float AlphaTime = 0.35f;
    public float EndTime = 3f;
    public float KillTime = 4f;
    private Holoville.HOTween.Tweener mTweener;
    private MsgData mMsgData;
    private static CentralMsg m_Instance = null;

    public static void ShowMsg(string msg, Action act = null)
    {
        if (m_Instance == null)
        {
            GameObject gb = Resources.Load<GameObject>("UI/Common/CentralMsg");
            GameObject gbRoot = GameObject.Find("UI Root");
            GameObject gbChild = NGUITools.AddChild(gbRoot, gb);
            m_Instance = gbChild.GetComponent<CentralMsg>();
        }
        m_Instance.SetLbl(msg, act);
    }

    void SetLbl(string msg, Action act)
    {
        MsgData data = new MsgData();
        data.MsgStr = msg;
        data.Act = act;
        if (mMsgData != null)
        {
            mTweener.Kill();
            if (mMsgData.Act != null)
                mMsgData.Act();
            mMsgData = null;
        }
        mMsgData = data;
        mMsgSp.alpha = 1f;
        Holoville.HOTween.TweenParms param = new Holoville.HOTween.TweenParms();
        param.Delay(EndTime).Prop("alpha", 0f).OnComplete(
            () =>
            {
                // Clears the shared field only if no newer message has replaced this one since the
                // tween started.
                if (mMsgData == data)
                    mMsgData = null;
                if (data.Act != null)
                    data.Act();
                mMsgObj.SetActive(false);
            }
        );
        mTweener = Holoville.HOTween.HOTween.To(mMsgSp, AlphaTime, param);
        mMsgLbl.text = data.MsgStr;
        mMsgObj.SetActive(true);
    }
}
