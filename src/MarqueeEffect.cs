/*
 * Scrolls a label leftward inside a panel, marquee style. SetData sets the text, decides whether
 * scrolling is needed and arms Update. Update waits mWaitTime seconds, then moves the label mSpeed
 * units per frame until it has travelled its own width. It then either restarts or stops.
 */
using UnityEngine;

public class MarqueeEffect : MonoBehaviour
{
    private UILabel lbl;

    private UIPanel panel;

    private bool isStart;

    private float Ori_Pos;
    private float Cur_Pos;
    private float End_Pos;
    private float cur_Time;
    private bool mHasOri;

    private float mWaitTime;
    private float mSpeed;
    private bool mIsLoop;

    private void Init()
    {
        // This uses Unity's object-to-bool conversion, which is false when the reference is
        // missing or destroyed.
        if (panel == false)
        {
            panel = this.gameObject.GetComponent<UIPanel>();
        }

        if (lbl == false)
        {
            lbl = this.gameObject.GetComponentInChildren<UILabel>();
        }

        if (lbl != null && !mHasOri)
        {
            // The label's starting x is taken as the reset position the first time Init finds it.
            Ori_Pos = lbl.transform.localPosition.x;
            mHasOri = true;
        }
    }

    public void Stop()
    {
        isStart = false;
    }

    public void ReSet()
    {
        cur_Time = 0;
        Cur_Pos = Ori_Pos;
        if (lbl != null)
        {
            lbl.transform.localPosition = new Vector3(Ori_Pos, lbl.transform.localPosition.y, lbl.transform.localPosition.z);
        }
    }

    public void SetData(string str, float waittime, float speed, bool isLoop, bool isFitMove)
    {
        Init();
        if (lbl == null || panel == null)
            return;

        lbl.text = str;

        if (isFitMove == false)
        {
            // Unless isFitMove is set, a label narrower than the panel's clip width does not
            // scroll at all.
            if (lbl.width < panel.baseClipRegion.z)
            {
                isStart = false;
                return;
            }
        }
        // Example: a start x of 0 and a width of 300 give an end of -300. At speed 2 that takes
        // 150 frames after the wait.
        End_Pos = Ori_Pos - lbl.width;
        mSpeed = speed;
        mWaitTime = waittime;
        mIsLoop = isLoop;
        ReSet();
        isStart = true;
    }

    void Update()
    {
        if (!isStart)
            return;

        if (cur_Time < mWaitTime)
        {
            cur_Time += Time.deltaTime;
            return;
        }


        if (Cur_Pos > End_Pos)
        {
            // The step is applied per frame and not scaled by Time.deltaTime, so scroll speed
            // follows the frame rate.
            Cur_Pos -= mSpeed;
            lbl.transform.localPosition = new Vector3(Cur_Pos, lbl.transform.localPosition.y, lbl.transform.localPosition.z);
        }
        else
        {
            // ReSet zeroes cur_Time, so each loop waits again before moving.
            if (mIsLoop)
                ReSet();
            else
                isStart = false;
        }

    }

}
