/*
 * Drives the finger hint sprite for one guide step. SetData puts the finger sprite back at its
 * local origin with unit scale and picks a press or slide image. For click steps it also runs an
 * endless bounce tween that drops the finger onto that spot. The tweener is created once and
 * reused by later click steps, and slide steps kill it so the click tween no longer moves the
 * finger.
 */
using UnityEngine;
using Holoville.HOTween;

public class FingerPointer : MonoBehaviour
{
    public float SlideDistance = 300.0f;
    public float SlideDuration = 1.0f;
    public float ClickDistance = 100.0f;
    public float ClickDuration = 1.5f;

    public GameObject FingerSprite;
    public GameObject HintSprite;
    /// <summary>
    /// Built with AutoKill(false), so it survives each loop and can be retargeted through
    /// ResetAndChangeParms; it is null before the first click step and after any slide step.
    /// </summary>
    private Tweener fingerTweener;
    private TweenParms tweenParms = new TweenParms();

    void Start()
    {
    }

    public void SetData(GuideEventData data)
    {
        FingerSprite.transform.localScale = Vector3.one;
        FingerSprite.transform.localPosition = Vector3.zero;
        // The hint sprite is shown only for click steps and hidden for every other kind.
        HintSprite.SetActive(data.Kind == GuideEventDataKind.ClickTarget);

        switch (data.Kind)
        {
            case GuideEventDataKind.ClickTarget:
                FingerSprite.GetComponent<UISprite>().spriteName = "finger_press";
                // A From tween starts at the given position and ends at the current one, so with
                // the default ClickDistance the finger falls from y = 100 to y = 0 over
                // ClickDuration and bounces, repeating without end.
                tweenParms = new TweenParms()
                .Ease(EaseType.EaseOutBounce)
                .Loops(-1)
                .AutoKill(false)
                .Prop("localPosition", new Vector3(FingerSprite.transform.localPosition.x, FingerSprite.transform.localPosition.y + ClickDistance, FingerSprite.transform.localPosition.z));
                if (fingerTweener == null)
                {
                    fingerTweener = HOTween.From(FingerSprite.transform, ClickDuration, tweenParms);
                }
                else
                {
                    fingerTweener.ResetAndChangeParms(TweenType.From, ClickDuration, tweenParms);
                }
                break;
            case GuideEventDataKind.Slide:
                FingerSprite.GetComponent<UISprite>().spriteName = "finger_slide";
                // Killing and clearing the tweener stops the bounce, and the next click step
                // creates a fresh one.
                if (fingerTweener != null)
                {
                    fingerTweener.Kill();
                    fingerTweener = null;
                }
                break;
            default:
                break;
        }
    }

    void Update()
    {

    }
}
