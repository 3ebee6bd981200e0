/*
 * Represents one entry in an upgrade hint list. Setting Kind writes the localized title. A tap
 * opens the screen for Info's kind and then asks view to destroy the whole hint UI. The title
 * follows Kind, but dispatch reads the kind stored in Info, so both should be set. Depending on
 * the kind, parameter_1 is passed straight to the opened screen or used as an index into
 * DataStore.player.Team. RefineAct is handed to EquipRefine to run a refine through
 * PropsRepository; on success it removes the used material from EquipList.
 */
using UnityEngine;
public class UpgradeHintChild: MonoBehaviour {

    /// <summary>
    /// This must be set before any tap, because every tap ends by calling DestroyUI on it.
    /// </summary>
    public IUpgradeHintView view;

    UpgradeHintInfo m_info;

    public UpgradeHintInfo Info
    {
        get { return m_info; }
        set { m_info = value; }
    }

    //名称  
    public UILabel Title;

    eUpgradeHintKind m_kind;

    public eUpgradeHintKind Kind
    {
        get { return m_kind; }
        set
        {
            m_kind = value;
            // Title must be assigned before Kind is set, because the setter writes to it at once.
            Title.text = getUpgradeHintTitle(m_kind);
        }
    }

   

    void Start()
    {
        //点击每项任务按钮OnClick方法
        UIEventListener.Get(this.gameObject).onClick = OnHintClick;
    }

    string getUpgradeHintTitle(eUpgradeHintKind kind)
    {
        // Kinds that the switch does not list leave the title empty.
        string title = string.Empty;
        switch (kind)
        {
            case eUpgradeHintKind.FORMATION:
                title = GlobalString.Text_HintFormation;
                break;
            case eUpgradeHintKind.EQUIP:
                title = GlobalString.Text_HintEquip;
                break;
            case eUpgradeHintKind.TEAM_STRENGTHEN:
                title = GlobalString.Text_HintTeamStrengthen;
                break;
            case eUpgradeHintKind.TEAM_BREAKTHROUGH:
                title = GlobalString.Text_HintTeamBreakthrough;
                break;
            case eUpgradeHintKind.ITEM_STRENGHTEN:
                title = GlobalString.Text_HintItemStrengthen;
                break;
            case eUpgradeHintKind.ITEM_BREAKTHROUGH:
                title = GlobalString.Text_HintItemBreakthrough;
                break;
            case eUpgradeHintKind.SHIP_UPGRADE:
                title = GlobalString.Text_HintShipUpgrade;
                break;
            case eUpgradeHintKind.EXPLORE:
                title = GlobalString.Text_HintExplore;
                break;
            case eUpgradeHintKind.QUEST:
                title = GlobalString.Text_HintQuest;
                break;
            case eUpgradeHintKind.OTHER:
                title = GlobalString.Text_HintOther;
                break;
        }
        return title;
    }

    void OnHintClick(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn01Sound);

        // Dispatch uses the info's own kind, not the Kind property. OTHER and unlisted kinds open
        // nothing but still close the view.
        switch (m_info.kind)
        {
            case eUpgradeHintKind.FORMATION:
                CardDetail.CreateHomeDetail(Info.parameter_1);
                break;
            case eUpgradeHintKind.EQUIP:
                CardDetail.CreateHomeDetail(Info.parameter_1);
                break;
            case eUpgradeHintKind.TEAM_STRENGTHEN:
                // Here parameter_1 is a position in the player's team, so it must be within the
                // range of Team.
                CardLvUp.CreateShowData(DataStore.player.Team[Info.parameter_1]);
                break;
            case eUpgradeHintKind.TEAM_BREAKTHROUGH:
                CardRefineView.CreateShowData(DataStore.player.Team[Info.parameter_1]);
                break;
            case eUpgradeHintKind.ITEM_STRENGHTEN:
                EquipLvUp.CreateShowData(Info.parameter_1);
                break;
            case eUpgradeHintKind.ITEM_BREAKTHROUGH:
                EquipRefine.CreateShowData(Info.parameter_1, RefineAct, null);
                break;
            case eUpgradeHintKind.SHIP_UPGRADE:
                ShipUI.CreateShowData(true);
                break;
            case eUpgradeHintKind.EXPLORE:
                ExploreSeaView.Create();
                break;
            case eUpgradeHintKind.QUEST:
                GameObject questView = QuestView.Create();
                QuestView quest_view = questView.GetComponent<QuestView>();
                // ResetPresenter runs only when the created object has a QuestView.
                if(quest_view)
                    quest_view.ResetPresenter();
                break;
        }


        view.DestroyUI();
    }

    /// <summary>
    /// Either action may be null, so each is checked before it is called. On success the caller's
    /// action runs first, then the material with serial materialserial is removed from the
    /// equipment list.
    /// </summary>
    void RefineAct(int serial, int materialserial, System.Action successAct, System.Action failureAct)
    {
        IPropsRepository repoIns = new PropsRepository();
        repoIns.SetEquipmentRefine(serial, materialserial, () => 
        {
            if (successAct != null)
                successAct();
            
            EquipList.DelChildObj(materialserial);
        }, () => { if (failureAct != null)failureAct(); }); 
    }
}
