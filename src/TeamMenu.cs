/*
 * Team hub menu. Each Do handler slides the menu items off screen, hides the menu and then opens
 * its sub-screen: cards, partner bag, ship, props, equipment, skills, illustrations or friends. On
 * show it refreshes the reminder markers from RemindManager and the player's invite list, slides
 * the items in from the right, and runs the newbie guide for this menu once the last item arrives.
 * isMovingFinish is false while a slide runs. Every Do handler except DoAutoPartner and DoAutoBag
 * ignores clicks until it is true, so one tap cannot start two transitions. The static instance
 * follows the most recently enabled menu and is cleared on destroy.
 */
using UnityEngine;
using Holoville.HOTween;
public class TeamMenu : MonoBehaviour {

    public UIButton TeamObj;
    public UIButton PartnerObj;
    public UIButton BoatObj;
    public UIButton BagObj;
    public UIButton EquipmentObj;
    public UIButton SkillObj;
    public UIButton IllustrationsObj;
    public UIButton MercenaryFriendObj;

    public GameObject RemindPartnerObj;
    public GameObject RemindBoatObj;
    public GameObject RemindBagObj;
    public GameObject RemindEquipmentObj;
    public GameObject RemindIllustrationsObj;
    public GameObject RemindMercenaryFriendObj;

    IView view;

    public System.Collections.Generic.List<GameObject> MenuItems;

    bool isMovingFinish = false;
    public static TeamMenu instance;

    NewbieObject _newbieObject;

    void Awake()
    {
        // The skill button starts disabled.
        Util.enableButton(SkillObj.gameObject, false);
        view = new View(gameObject, GlobalString.Button_Group, OnShow:OnShow);
        view.OnShow += OnShow;

        _newbieObject = gameObject.GetComponent<NewbieObject>();
    }

    /// <summary>
    /// Each marker is switched off first and turned back on only when its check passes, so a marker
    /// from an earlier show clears once its condition no longer holds.
    /// </summary>
    void CheckRemind()
    {
        NGUITools.SetActive(RemindPartnerObj, false);
        if (RemindManager.instance.CheckAllPartnerRefineRemind(true) ||
            RemindManager.instance.CheckAllPartnerMaterialRemind())
        {
            NGUITools.SetActive(RemindPartnerObj, true);
        }

        NGUITools.SetActive(RemindBoatObj, false);
        if (RemindManager.instance.CheckTeamPageBoatRemind())
        {
            NGUITools.SetActive(RemindBoatObj, true);
        }

        NGUITools.SetActive(RemindBagObj, false);
        if (RemindManager.instance.CheckAllPropsMaterialRemind())
        {
            NGUITools.SetActive(RemindBagObj, true);
        }

        NGUITools.SetActive(RemindEquipmentObj, false);
        if (RemindManager.instance.CheckAllEquipmentRefineRemind() ||
            RemindManager.instance.CheckAllEquipmentMaterialRemind())
        {
            NGUITools.SetActive(RemindEquipmentObj, true);
        }

        NGUITools.SetActive(RemindIllustrationsObj, false);
        if (RemindManager.instance.CheckIllustrationsRemind())
        {
            NGUITools.SetActive(RemindIllustrationsObj, true);
        }

        NGUITools.SetActive(RemindMercenaryFriendObj, false);
        // The friend marker shows whenever at least one invitation is pending.
        if (DataStore.player.BeInvitedList.Count > 0)
        {
            NGUITools.SetActive(RemindMercenaryFriendObj, true);
        }
    }

    void OnShow()
    {
        gameObject.SetActive(true);
        CheckRemind();
        ShowMenuItem(true, () =>
        {
            NewbieView.RunAndCheckNewbie(NewbieUIKind.TeamMenuUI,_newbieObject);
        });
    }

    /// <summary>
    /// When b is true, the menu is activated, every item jumps to x 1280 and slides to x -7. When
    /// false, the back title is hidden and items slide out to x 1280. The callback runs, and
    /// isMovingFinish is set, only when the last item's tween completes.
    /// </summary>
    void ShowMenuItem(bool b,System.Action callback = null)
    {
        float endValue = 0;
        isMovingFinish = false;

        if (b)
        {
            endValue = -7;
            SetUIActive(b);

            foreach (var item in MenuItems)
            {
                if (item)
                    item.transform.localPosition = new Vector3(1280,item.transform.localPosition.y,item.transform.localPosition.z);
            }
        }
        else
        {
            endValue = 1280;
            view.HideBackTitle();
        }
        float delay = 0;
        for (int i = 0; i < MenuItems.Count; i++)
        {
            GameObject btn = MenuItems[i];

            // Delays grow by 0.05 s per item, starting at 0.05. With 8 items the last starts at
            // 0.40 s and, lasting 0.3 s, finishes at 0.70 s.
            TweenParms parms = new TweenParms()
                .Delay(delay+=0.05f)
                .Ease(EaseType.Linear)
                .Prop("localPosition", new Vector3(endValue, btn.transform.localPosition.y, btn.transform.localPosition.z));

            // An empty MenuItems list creates no tween, so isMovingFinish stays false and the
            // callback never runs.
            if (i + 1 == MenuItems.Count)
                parms.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(delegate
                {
                    isMovingFinish = true;
                    if (callback != null)
                    {
                        callback();
                    }
                }));


            HOTween.To(btn.transform, 0.3f, parms);
        }
    }


    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Returns null, after logging, when UI Root is missing or the prefab cannot be loaded or
    /// instantiated. Otherwise it also sets the static instance.
    /// </summary>
    public static GameObject Create(){
     
        GameObject container = GameObject.Find("UI Root");
        if(container == null){
            Util.LogError("UI Root not found.");
            return null;
        }
        GameObject prefab = Resources.Load("UI/Equip/TeamMenu") as GameObject;
        if(prefab == null){
            Util.LogError("could not load TeamMenu prefab");
            return null;
        }
        GameObject go = NGUITools.AddChild(container,prefab);
        if(go == null){
            Util.LogError("could not instantiate TeamMenu view");
            return null;
        }
        instance = go.GetComponent<TeamMenu>();
        return instance.gameObject;
    }

	void OnEnable()
	{
		instance = this;
	}
	
	public void SetUIActive(bool isShow){
        gameObject.SetActive(isShow);
	}

    public void DoTeam()
    {
        // Ignores the tap while a slide is still running.
        if (!isMovingFinish) return;

        App.playSound(AudioBox.instance.Btn01Sound);
        // The card screen is created in the slide-out callback, after this menu has been hidden.
        ShowMenuItem(false, () =>
        {
            SetUIActive(false);
            CardDetail.Create();
        });
    }

    public void DoPartner()
    {
        if (!isMovingFinish) return;
        // The Auto variants skip the isMovingFinish check, so they go ahead even in the middle of
        // a slide.
        DoAutoPartner();
    }

    public void DoAutoPartner()
    {
        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, () =>
        {
            SetUIActive(false);
            BagView.CreateCardBagView(BagTabKind.None);
        });
    }

    public void DoBoat()
    {
        if (!isMovingFinish) return;

        App.playSound(AudioBox.instance.Btn01Sound);
        PlayerInfo playerInfo = DataStore.player;
        // The ship screen opens only when LastClearTagIdx is above 1001, or equals 1001 with
        // LastClearTagNum at least 5. For example, 1001 with 4 shows the unlock message instead.
        if (playerInfo.LastClearTagIdx > 1001 || (playerInfo.LastClearTagIdx == 1001 && playerInfo.LastClearTagNum >= 5))
        {
            ShowMenuItem(false, () =>
            {
                SetUIActive(false);
                ShipUI.CreateShowData(false);
            });
            
        }
        else
        {
            CentralMsg.ShowMsg(GlobalString.Msg_OpenShipSystem);
        }
    }

    public void DoBag()
    {
        if (!isMovingFinish) return;
        DoAutoBag();
    }

    public void DoAutoBag()
    {
        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, () =>
        {
            SetUIActive(false);
            BagView.CreatePropsBagView(BagTabKind.None);
        });
    }

    public void DoEquipment()
    {
        if (!isMovingFinish) return;

        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, () =>
        {
            SetUIActive(false);
            BagView.CreateEquipmentBagView(BagTabKind.None);
        });
    }

    public void DoSkill()
    {
        if (!isMovingFinish) return;

        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, () =>
        {
            SetUIActive(false);
            SkillLvUpView.Create();
        });
    }

    public void DoIllustrations()
    {
        if (!isMovingFinish) return;

        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, () =>
        {
            SetUIActive(false);
            IllustrationsView.CreateIllustrationView();
        });
    }

    public void DoMercenaryFriend()
    {
        if (!isMovingFinish) return;

        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, () =>
        {
            SetUIActive(false);
            FriendPage.CreateShowData();
        });
    }
}
