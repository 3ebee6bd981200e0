/*
 * Shows one shared player-info panel. CreatePlayerInfoView builds it from a prefab on the first
 * call and otherwise returns the existing Instance. Init copies name, level, experience and coin
 * values from DataStore.player, and LateUpdate refreshes the SP and explore lines every frame.
 * Exit runs the stored callback and destroys the panel; Unity's destroyed-object comparison then
 * makes Instance equal null, so the next call creates a fresh panel. The change-name view reports
 * back through ChangeNameAct so the name label can be refreshed.
 */
using UnityEngine;
using System;

public class PlayerInfoView : MonoBehaviour {
    public UILabel PlayerNameLbl;
    public UILabel LvLbl;
    public UILabel ExpLbl;
    public UILabel PerstigeCoinLbl;
    public UILabel GameCoinLbl;
    public UILabel StoreCoinLbl;
    public UILabel SpLbl;
    public UILabel ExploreApLbl;

    public GameObject ExitBtn;

    public GameObject ChangeNameBtn;
    public ChangeNameView ChangeNameViewLink;

    event Action ExitAct;

    static PlayerInfoView Instance = null;

    /// <summary>
    /// setExitAct is applied only when a new panel is built; while one exists, later calls ignore
    /// it.
    /// </summary>
    public static PlayerInfoView CreatePlayerInfoView(Action setExitAct = null) {
        if (Instance == null) {
            GameObject UIRoot = GameObject.Find("UI Root");

            GameObject PlayerInfoViewPrefab = Resources.Load("UI/Main/PlayerInfoView") as GameObject;
            if (PlayerInfoViewPrefab == null) {
                Util.LogError("could not load PlayerInfoView prefab");
                return null;
            }

            GameObject PlayerInfoViewInst = NGUITools.AddChild(UIRoot, PlayerInfoViewPrefab);
            if (PlayerInfoViewInst == null) {
                Util.LogError("could not instantiate PlayerInfoView");
                return null;
            }

            Instance = PlayerInfoViewInst.GetComponent<PlayerInfoView>();
            if (Instance == null) {
                Util.LogError("could not get PlayerInfoView from object");
                return null;
            }
            Instance.Init(setExitAct);
        }
        return Instance;
    }

    void Init(Action setExitAct) {
        PlayerNameLbl.text = DataStore.player.Name;
        LvLbl.text = DataStore.player.Level.ToString();
        ExpLbl.text = string.Format("{0}/{1}", DataStore.player.GetCurTotalExp(), DataStore.player.GetCurNextTotalExp());
        PerstigeCoinLbl.text = DataStore.player.PirateCoin.ToString();
        GameCoinLbl.text = DataStore.player.GameCoin.ToString();
        StoreCoinLbl.text = DataStore.player.StoreCoin.ToString();

        ResetTime();

        ExitAct = setExitAct;
    }

    void ResetTime() {
        string rs = string.Empty;

        //剩餘時間
        if (DataStore.player.apRefillSeconds > 0) {
            // The remainder is the countdown within one recovery step: with apRefillSeconds 400
            // and ApRecoverTime 300, 100 remains and prints as 1:40. Seconds are not zero-padded,
            // so 65 prints as 1:5.
            long remainTime = DataStore.player.apRefillSeconds % DataStore.serverConfig.ApRecoverTime;
            rs = string.Format("{0} {1}:{2}", GlobalString.Text_RestoreTime, (remainTime / 60), (remainTime % 60));
        }
        SpLbl.text = string.Format("{0} {1}/{2} {3}", "SP", DataStore.player.SP, DataStore.player.MaxSP, rs);

        string rs2 = string.Empty;

        //剩餘時間
        if (DataStore.player.epRefillSeconds > 0) {
            // Same countdown for explore AP, using its own recovery step.
            long remainTime = DataStore.player.epRefillSeconds % DataStore.serverConfig.ExploreApRecoverTime;
            rs2 = string.Format("{0} {1}:{2}", GlobalString.Text_RestoreTime, (remainTime / 60), (remainTime % 60));
        }
        ExploreApLbl.text = string.Format("{0} {1}/{2} {3}", GlobalString.Explore, DataStore.player.ExploreAP, DataStore.player.MaxEP, rs2);
    }

    void Awake () {
	
	}

    // Use this for initialization
    void Start() {
        UIEventListener.Get(ExitBtn).onClick = DoExit;
        UIEventListener.Get(ChangeNameBtn).onClick = OnChangeNameClick;
        // Subscribes to the change-name view so that a rename updates the name label through
        // DoChangeName.
        ChangeNameViewLink.ChangeNameAct += DoChangeName;			
	}
	
	// Update is called once per frame
	void LateUpdate() {
        // Runs every frame so the counts and countdowns stay current.
        ResetTime();	
	}

    void DoExit(GameObject obj) {
        App.playSound(AudioBox.instance.Sure01Sound);

        if (ExitAct != null) {
            ExitAct();
        }
        // Destroying the panel after the callback lets the next CreatePlayerInfoView build a new
        // one.
        Destroy(gameObject);
    }

    void OnChangeNameClick(GameObject obj) {
        App.playSound(AudioBox.instance.Btn04Sound);
        NGUITools.SetActive(ChangeNameViewLink.gameObject, true);        
    }

    void DoChangeName() {
        PlayerNameLbl.text = DataStore.player.Name;
    }
}
