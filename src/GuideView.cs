/*
 * Tutorial overlay that shows one guide step at a time and controls which input reaches the map.
 * Show first resets every overlay element, input hook and slide tween. When hiding, it leaves a
 * full-screen collider whose click reports the step done. When showing, input moves to the guide
 * camera and the step is set up by kind: a tap anywhere, a finger over a treasure cell, or a slide
 * where only drags in the requested direction reach the map. Completion is signalled by raising
 * OnSceneEvent with a null argument.
 */
using UnityEngine;
using System;

public class GuideView : MonoBehaviour, IGuideView
{
    /// <summary>
    /// Raised only from OnClickView, always with a null callback.
    /// </summary>
    public event Action<Action> OnSceneEvent;

    public UITexture GuideIcon;
    public UITexture GuideMask;
    public GameObject GuideBg;
    public GameObject FingerPointer;
    public UILabel GuideDescription;
    public MapPlayController mapPlayController;
    public NpcEventView npcEventView;

    public GameObject AllScreenBoxCollider;
    public GameObject FocusCamera;
    public GameObject GuideCamera;
    public GameObject GameUICamera;
    public GameObject RoleCamera;
    public GameObject SlideDirector;
    public GameObject CircleAni;
    public float SlideDistance = 300.0f;
    public float SlideDuration = 1.0f;
    public float SliderPosUpOffsetY = -100.0f;
    public float SliderPosDownOffsetY = -100.0f;
    public float SliderPosLROffsetY = -55.0f;
    public float FingerPosUp = 35.0f;
    public float FingerPosDown = -138.0f;
    public float FingerPosRight = 110.0f;
    public float FingerPosLeft = -60.0f;
	
	/// <summary>
	/// MD_MAX means no slide step is active, and OnMapDrag then ignores all drags.
	/// </summary>
	private MapPlayCommonDefine.eMAP_DIR_DEFINE slideDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
        // Keeps the focus camera at the role camera's position every frame while the camera moves.
        if(FocusCamera && RoleCamera) FocusCamera.transform.localPosition = RoleCamera.transform.localPosition;
    }
    public void Show(bool b, GuideEventData data)
    {
        // Handlers are removed before any are added, so repeated Show calls never stack them;
        // removing a handler that was never added does nothing.
        UIEventListener.Get(gameObject).onClick -= OnClickView;
        UIEventListener.Get(gameObject).onPress -= OnMapPress;
        UIEventListener.Get(gameObject).onDrag -= OnMapDrag;
        AllScreenBoxCollider.SetActive(false);
        GuideMask.gameObject.SetActive(false);
        GuideIcon.gameObject.SetActive(false);
        GuideBg.gameObject.SetActive(false);
        GuideMask.gameObject.SetActive(false);
        GuideDescription.gameObject.SetActive(false);
        FocusCamera.SetActive(false);
        GuideCamera.SetActive(false);
        FingerPointer.SetActive(false);
        SlideDirector.SetActive(false);
        CircleAni.SetActive(false);
		SlideDirector.GetComponent<SlideDirector>().StopTweener();
		slideDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;
        // In the hidden state every click on the collider finishes the step, and the game camera
        // takes input again.
        if (!b)
        {
            AllScreenBoxCollider.SetActive(true);
            UIEventListener.Get(gameObject).onClick += OnClickView;
            GameUICamera.GetComponent<UICamera>().enabled = true;
            return;
        }

        GuideCamera.SetActive(true);

        GuideCamera.GetComponent<UICamera>().enabled = true;
        // While a step is shown only the guide camera handles input.
        GameUICamera.GetComponent<UICamera>().enabled = false;

        switch (data.Kind)
        {
            case GuideEventDataKind.None:
                UIEventListener.Get(gameObject).onClick += OnClickView;
                CircleAni.gameObject.SetActive(true);
                break;
            case GuideEventDataKind.ClickTarget:
                GuideMask.gameObject.SetActive(true);
                FingerPointer.GetComponent<FingerPointer>().SetData(data);
                switch (data.ClickKind)
                {
                    case GuideClickKind.Treasure:
                        // Only the last digit of each coordinate is used, and each step is 72
                        // units from -360. Point (3,4) gives x = 3*72-360+45 = -99 and y =
                        // 4*72-360+260 = 188, with z at -0.1.
                        float posX = data.Point.x % 10;
                        float posY = data.Point.y % 10;
                        FingerPointer.transform.localPosition = new Vector3(posX * 72.0f - 360.0f + 45.0f, posY * 72.0f - 360.0f + 260.0f, -100.0f * .001f);
                        FingerPointer.SetActive(true);
                        Treasure ts = npcEventView.GetTreasure((int)data.Point.x, (int)data.Point.y);
                        if (ts)
                        {
                            int oriLayer = ts.gameObject.layer;
                            // The treasure's layer is saved so the OnOpen handler can put it back
                            // after it has been moved to layer 14.
                            NGUITools.SetLayer(ts.gameObject, 14);
                            // Opening the treasure restores its layer and completes the step the
                            // same way a click would.
                            ts.OnOpen += delegate(TreasureKind kind, int x, int y)
                            {
                                NGUITools.SetLayer(ts.gameObject, oriLayer);
                                OnClickView(null);
                            };

                        }
                        FocusCamera.transform.localPosition = RoleCamera.transform.localPosition;
                        FocusCamera.SetActive(true);
                        break;
                    case GuideClickKind.NpcEvent:
                        break;
                    default:
                        break;
                }
                break;
            case GuideEventDataKind.Slide:
				// Stored for OnMapDrag, which forwards only drags in this direction.
				slideDir = data.SlideToDir;
                UIEventListener.Get(gameObject).onPress += OnMapPress;
                UIEventListener.Get(gameObject).onDrag += OnMapDrag;
                GuideMask.gameObject.SetActive(false);
                // Both helpers get the same distance and duration so the finger and the stretching
                // sprite stay in step.
                FingerPointer guidePointer = FingerPointer.GetComponent<FingerPointer>();
                guidePointer.SlideDistance = SlideDistance;
                guidePointer.SlideDuration = SlideDuration;
                SlideDirector slideDirector = SlideDirector.GetComponent<SlideDirector>();
                slideDirector.SlideDistance = SlideDistance;
                slideDirector.SlideDuration = SlideDuration;
                Vector3 pointerPos = Vector3.zero;
                Vector3 sliderPos = Vector3.zero;
                switch (data.SlideToDir)
                {
                    case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                        // With the defaults, MD_UP places the finger at y = -150+35-100 = -215 and
                        // the slider at y = -250. MD_LEFT puts them at (90,-110) and (150,-55).
                        pointerPos = new Vector3(25.0f, -SlideDistance * 0.5f + FingerPosUp + SliderPosUpOffsetY, 0.0f);
                        sliderPos = new Vector3(0.0f, -SlideDistance * 0.5f + SliderPosUpOffsetY, 0.0f);
                        break;
                    case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                        pointerPos = new Vector3(25.0f, SlideDistance * 0.5f + FingerPosDown + SliderPosDownOffsetY, 0.0f);
                        sliderPos = new Vector3(0.0f, SlideDistance * 0.5f + SliderPosDownOffsetY, 0.0f);
                        break;
                    case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                        pointerPos = new Vector3(SlideDistance * 0.5f + FingerPosLeft, SliderPosLROffsetY - 55.0f, 0.0f);
                        sliderPos = new Vector3(SlideDistance * 0.5f, SliderPosLROffsetY, 0.0f);
                        break;
                    case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                        pointerPos = new Vector3(-SlideDistance * 0.5f + FingerPosRight, SliderPosLROffsetY - 55.0f, 0.0f);
                        sliderPos = new Vector3(-SlideDistance * 0.5f, SliderPosLROffsetY, 0.0f);
                        break;
                    default:
                        break;
                }
                FingerPointer.transform.localPosition = pointerPos;
                FingerPointer.SetActive(true);
                SlideDirector.transform.localPosition = sliderPos;
                SlideDirector.SetActive(true);
                // The finger is positioned before the helpers run, and pointerPos becomes the base
                // the slide tween offsets from.
                guidePointer.SetData(data);
                slideDirector.SetData(data.SlideToDir, pointerPos);
                break;
            default:
                break;
        }
        // Icon, talk box and text are shown for every visible step kind, after the kind-specific
        // setup.
        GuideBg.gameObject.SetActive(b);
        GuideDescription.gameObject.SetActive(b);
        GuideIcon.gameObject.SetActive(b);
        SetGuideIcon(data.Icon);
        SetGuideTalk(data.TalkID);
    }

    private void OnMapDrag(GameObject obj, Vector2 movePos)
    {
		if(slideDir == MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX) return;
		
		MapPlayCommonDefine.eMAP_DIR_DEFINE dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;
		// The larger axis decides the direction, and ties count as vertical; a drag of (5,-8)
		// reads as MD_DOWN.
		if(Mathf.Abs(movePos.x) > Mathf.Abs(movePos.y))
		{//! 上下より左右の方が移動量が多い
			if(movePos.x > 0 ) dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT;
			else dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT;
		}
		else if(movePos.y > 0) dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP;
		else dir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN;
			
		// Drags in any other direction are swallowed, while presses always reach the map
		// controller.
		if(dir == slideDir){
			mapPlayController.OnMapDrag(obj, movePos);
		}
    }
	
    private void OnMapPress(GameObject obj, bool state)
    {
        mapPlayController.OnMapPress(obj, state);
    }

    private void OnClickView(GameObject g)
    {
        if (OnSceneEvent != null) OnSceneEvent(null);
    }

    private void SetGuideIcon(int ID)
    {
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, ID, GuideIcon);
    }

    private void SetGuideTalk(int ID)
    {
        NpcTalkData talkData = null;
        // An unknown talk ID leaves the previous text in place.
        if (DataStore.npcTalkDatas.TryGetValue(ID, out talkData))
        {
            GuideDescription.text = talkData.TalkData;
        }
    }

    /// <summary>
    /// Turning off both UI cameras stops all input until Show enables one again.
    /// </summary>
    public void LockView()
    {
        GuideCamera.GetComponent<UICamera>().enabled = false;
        GameUICamera.GetComponent<UICamera>().enabled = false;
    }
}
