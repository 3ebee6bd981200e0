using System;
using UnityEngine;

/// <summary>
/// The tutorial overlay: a mask, a dialogue with a portrait, a finger pointing at a target and the
/// name entry. Each scene that runs tutorial steps makes one under its UI root; it owns the
/// NewbiePresenter that keeps the chapter and step. A tap on the dialogue (when the step allows
/// it) or on the focused target moves the step on, then runs the step's onUnfocused and
/// clickAction callbacks.
/// </summary>
public class NewbieView : MonoBehaviour, INewbieView
{
    public GameObject Mask;
    public GameObject DialogueRoot;
    public UILabel DialogueLbl;
    public UISprite HeadSprite;
    public GameObject Finger;
    public GameObject TakeNameRoot;
    public UIInput NameInput;
    public GameObject RandomNameBtn;
    public GameObject TakeNameOkBtn;
    public GameObject QuestStageWheelObj;
    public GameObject BattleSceneObj;

    public static NewbieView Instance { get; private set; }

    public NewbiePresenter Presenter { get; private set; }

    private bool clickNext;
    private Action clickAction;
    private Action onUnfocused;
    private FocusHook focus;

    public static NewbieView Create(GameObject parent)
    {
        GameObject prefab = Resources.Load("UI/Newbie/NewbieView") as GameObject;
        if (prefab == null) {
            Util.LogError("could not load NewbieView prefab");
            return null;
        }
        GameObject go = NGUITools.AddChild(parent, prefab);
        Instance = go.GetComponent<NewbieView>();
        return Instance;
    }

    void Awake()
    {
        Presenter = new NewbiePresenter(this);
        UIEventListener.Get(Mask).onClick = OnDialogueClick;
        UIEventListener.Get(DialogueRoot).onClick = OnDialogueClick;
        UIEventListener.Get(RandomNameBtn).onClick = OnRandomNameClick;
        UIEventListener.Get(TakeNameOkBtn).onClick = OnTakeNameOkClick;
        Clear();
    }

    void OnDestroy()
    {
        Unfocus();
        if (Instance == this) {
            Instance = null;
        }
    }

    #region static calls of the screens

    /// <summary>
    /// Shows or hides the overlay; clear also takes down what the last step showed.
    /// </summary>
    public static void SetShow(bool isShow, bool clear)
    {
        if (Instance == null) {
            return;
        }
        if (clear) {
            Instance.Clear();
        }
        Instance.gameObject.SetActive(isShow);
    }

    public static void RunCurrentStep(NewbieObject obj = null)
    {
        if (Instance != null) {
            Instance.Presenter.RunCurrentStep(obj);
        }
    }

    /// <summary>
    /// Runs the current step when the screen uiKind takes part in it. A battle entering the
    /// tutorial at step 0 first picks its start step; ignoreCheck runs the step whatever the
    /// screen.
    /// </summary>
    public static void RunAndCheckNewbie(NewbieUIKind uiKind, NewbieObject obj = null, bool battleStart = false, bool ignoreCheck = false)
    {
        if (Instance == null) {
            return;
        }
        NewbiePresenter presenter = Instance.Presenter;
        if (!ignoreCheck && !presenter.CheckUIRunNewbie(uiKind)) {
            return;
        }
        if (battleStart && presenter.Step == 0) {
            presenter.SetBattleInitStep();
        }
        presenter.RunCurrentStep(obj);
    }

    /// <summary>
    /// Moves to the next step and runs it, when the screen takes part in the current step.
    /// </summary>
    public static void RunNextNewbie(NewbieUIKind uiKind, NewbieObject obj)
    {
        if (JumpNextStep(uiKind)) {
            Instance.Presenter.RunCurrentStep(obj);
        }
    }

    /// <summary>
    /// Moves to the next step without running it, when the screen takes part in the current step.
    /// </summary>
    public static bool JumpNextStep(NewbieUIKind uiKind)
    {
        if (Instance == null || !Instance.Presenter.CheckUIRunNewbie(uiKind)) {
            return false;
        }
        Instance.Presenter.NextStep();
        return true;
    }

    public static void RenewChapterStep()
    {
        if (Instance != null) {
            Instance.Presenter.RenewChapterStep();
        }
    }

    /// <summary>
    /// Starts a chapter run apart from the main sequence (PvP, trial) at its step 0; the chapter
    /// already running keeps its step.
    /// </summary>
    public static void SetNewbieChapter(int chapter)
    {
        if (Instance != null && Instance.Presenter.Chapter != chapter) {
            Instance.Presenter.Chapter = chapter;
            Instance.Presenter.JumpStepTo(0);
        }
    }

    public static bool CheckNewbieTown(eNewbieChapter chapter)
    {
        return Instance != null && Instance.Presenter.Chapter == (int)chapter;
    }

    /// <summary>
    /// The trial chapter is done once the player's ignoreNewbieSteps no longer lists it.
    /// </summary>
    public static bool IsFinishNewbieTrial()
    {
        return DataStore.player.ignoreNewbieSteps == null
            || !DataStore.player.ignoreNewbieSteps.Contains((int)eNewbieChapter.NBS_PLAY_INFINITE_BATTLE);
    }

    public int CurrentStep()
    {
        return Presenter.Step;
    }

    #endregion

    #region INewbieView

    public void SetQuestStageWheelObj(bool isActive)
    {
        NGUITools.SetActive(QuestStageWheelObj, isActive);
    }

    public void SetBattleSceneObj(bool isActive)
    {
        NGUITools.SetActive(BattleSceneObj, isActive);
    }

    public void Run(string msg, BattleStepStyle battleStyle, NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top, NewbieTeachingHead head = NewbieTeachingHead.Head01)
    {
        Show(msg, head, posDialog);
        SetBattleSceneObj(true);
    }

    public void Run(string msg,
                    Transform t,
                    NewbieTeachingStyle style,
                    bool clickNext = false,
                    Action clickAction = null,
                    Action onUnfocused = null,
                    NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top,
                    NewbieTeachingHead head = NewbieTeachingHead.Head01,
                    NewbieFingerStyle finger = NewbieFingerStyle.Top)
    {
        if (style == NewbieTeachingStyle.AllClose) {
            Clear();
            return;
        }
        Show(msg, head, posDialog);
        this.clickNext = clickNext;
        this.clickAction = clickAction;
        this.onUnfocused = onUnfocused;
        NGUITools.SetActive(Mask, style != NewbieTeachingStyle.DialogueWithoutMask);
        NGUITools.SetActive(TakeNameRoot, style == NewbieTeachingStyle.TakeName);
        if (style == NewbieTeachingStyle.TakeName) {
            NameInput.value = string.Empty;
        }
        if (t != null) {
            focus = t.gameObject.AddComponent<FocusHook>();
            focus.view = this;
            if (style != NewbieTeachingStyle.DialogueWithoutFinger) {
                NGUITools.SetActive(Finger, true);
                Finger.transform.position = t.position;
                Finger.transform.localEulerAngles = new Vector3(0, 0, finger == NewbieFingerStyle.TopLeft ? 45 : 0);
            }
        }
    }

    public void Run(string msg,
                    bool clickNext = false,
                    Action clickAction = null,
                    NewbieTeachingHead head = NewbieTeachingHead.Head01,
                    NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top)
    {
        Run(msg, null, NewbieTeachingStyle.Dialogue, clickNext, clickAction, null, posDialog, head);
    }

    #endregion

    private void Show(string msg, NewbieTeachingHead head, NewbieTeachingDialogue posDialog)
    {
        Clear();
        gameObject.SetActive(true);
        NGUITools.SetActive(DialogueRoot, !string.IsNullOrEmpty(msg));
        DialogueLbl.text = msg;
        HeadSprite.spriteName = head.ToString();
        float[] posY = { 200, 0, -200, 300 };
        DialogueRoot.transform.localPosition = new Vector3(0, posY[(int)posDialog], 0);
    }

    /// <summary>
    /// Takes down what the last step showed and forgets its callbacks.
    /// </summary>
    private void Clear()
    {
        Unfocus();
        clickNext = false;
        clickAction = null;
        onUnfocused = null;
        NGUITools.SetActive(Mask, false);
        NGUITools.SetActive(DialogueRoot, false);
        NGUITools.SetActive(Finger, false);
        NGUITools.SetActive(TakeNameRoot, false);
        NGUITools.SetActive(BattleSceneObj, false);
    }

    private void Unfocus()
    {
        if (focus != null) {
            Destroy(focus);
            focus = null;
        }
    }

    /// <summary>
    /// The step is done: the overlay comes down, the step moves on and the step's callbacks run.
    /// </summary>
    private void Finish()
    {
        Action unfocused = onUnfocused;
        Action action = clickAction;
        Clear();
        Presenter.NextStep();
        unfocused.trigger();
        action.trigger();
    }

    private void OnDialogueClick(GameObject go)
    {
        if (clickNext && focus == null) {
            Finish();
        }
    }

    private void OnTargetClick(FocusHook hook)
    {
        if (hook == focus) {
            Finish();
        }
    }

    private void OnRandomNameClick(GameObject go)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        NameInput.value = DataStore.GetRandomCommonName();
    }

    private void OnTakeNameOkClick(GameObject go)
    {
        string name = NameInput.value.Trim();
        if (name.Length == 0) {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_TakeNameEmpty);
            return;
        }
        if (DataStore.IsForbiddenText(name)) {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_ForbiddenText);
            return;
        }
        App.playSound(AudioBox.instance.Sure01Sound);
        Presenter.SendNameToServer(DataStore.GetAutoCurrectNameNewStr(name, 14));
    }

    /// <summary>
    /// Put on the focused target for one step; its click reaches the overlay after the target's own
    /// handlers.
    /// </summary>
    public class FocusHook : MonoBehaviour
    {
        public NewbieView view;
        private bool locked;

        // Whether the target was locked before a tap: its own handlers run before this hook's and may lock it.
        void Awake() { Update(); }
        void Update() { locked = collider != null && !collider.enabled; }

        void OnClick()
        {
            // The overlay passes its tap on to a target the tutorial locked (the main buttons stay locked from
            // chapter 12's Team tap to chapter 13's end, while 18 and 19 point at Team again).
            if (view != null && locked) {
                locked = false;
                Util.enableButton(gameObject, true);
                gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                Util.enableButton(gameObject, false);
            } else if (view != null) {
                view.OnTargetClick(this);
            }
        }
    }
}
