/*
 * Animates the slide hint. A sprite, rotated to face the slide direction, grows in width from 123
 * to SlideDistance in an endless linear tween. On each tween update the finger object moves from
 * its starting position along that direction by the same amount the width has grown. SetData
 * stores the direction and start position that the update reads, and creates or retargets the
 * tween. StopTweener kills the tween, so the next SetData builds a new one.
 */
using UnityEngine;
using Holoville.HOTween;

public class SlideDirector : MonoBehaviour
{
    public UISprite Sprite;
    public MapPlayCommonDefine.eMAP_DIR_DEFINE Direction;
    public GameObject finger;

    private Vector3 fingerPosition;
    private Tweener spriteTweener;
	private MapPlayCommonDefine.eMAP_DIR_DEFINE slideDir;

    public float SlideDistance = 300.0f;
    public float SlideDuration = 1.0f;
    /// <summary>
    /// Base width the sprite restarts from; the finger's offset is the width grown beyond it.
    /// </summary>
    private int spriteWidth = 123;

    void Start()
    {
    }

    public void SetData(MapPlayCommonDefine.eMAP_DIR_DEFINE slideDir, Vector3 fingerPos)
    {
		this.slideDir = slideDir;
        fingerPosition = fingerPos;
        // The widget on this object is set to the base width on every SetData.
        gameObject.GetComponent<UIWidget>().width = spriteWidth;
        switch (slideDir)
        {
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                Sprite.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                Sprite.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                Sprite.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
                break;
            default:
                // Any direction not listed, MD_RIGHT included, leaves the sprite unrotated; up,
                // down and left turn it 90, -90 and 180 degrees.
                Sprite.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                break;
        }
        TweenParms tweenParms = new TweenParms()
			.Ease(EaseType.Linear)
			.Loops(-1)
			.AutoKill(false)
			.Prop("width", (int)SlideDistance)
			.OnUpdate(UpdateFingerPosition);
        if (spriteTweener == null)
        {
            spriteTweener = HOTween.To(Sprite, SlideDuration, tweenParms);
        }
        else
        {
            spriteTweener.ResetAndChangeParms(TweenType.To, SlideDuration, tweenParms);
        }
    }

    private void UpdateFingerPosition()
    {
        // Halfway through with SlideDistance 300 the width is about 211, so deltaWidth is 88 and
        // an upward slide puts the finger 88 units above its start.
        int deltaWidth = Sprite.width - spriteWidth;
        switch (slideDir)
        {
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                finger.transform.localPosition = new Vector3(fingerPosition.x, fingerPosition.y + deltaWidth, finger.transform.localPosition.z);
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                finger.transform.localPosition = new Vector3(fingerPosition.x, fingerPosition.y - deltaWidth, finger.transform.localPosition.z);
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                finger.transform.localPosition = new Vector3(fingerPosition.x - deltaWidth, fingerPosition.y, finger.transform.localPosition.z);
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                finger.transform.localPosition = new Vector3(fingerPosition.x + deltaWidth, fingerPosition.y, finger.transform.localPosition.z);
                break;
            default:
                break;
        }
    }
	
	public void StopTweener()
	{
		// Clearing the field makes the next SetData create a new tween instead of retargeting this
		// one.
		HOTween.Kill(spriteTweener);
		spriteTweener = null;
	}
}
