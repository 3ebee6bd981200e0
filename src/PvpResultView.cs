/*
 * Shows the PvP battle result panel: a victory or defeat banner, then four reward figures revealed
 * one at a time with a sound, then an OK button that goes back to the PvP tab of the main scene's
 * contest page. Awake wires the button and hides the invalid-battle marker, Start hides the panel,
 * and SetData fills the panel and shows it. The reveal is a single tween sequence that only starts
 * playing once the reward effect has loaded.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PvpResultView : MonoBehaviour {

    public UISprite TopObj;
    public UISprite Background;

    public UILabel PrestigeLabel;
    public UILabel RankLabel;
    public UILabel ScoreLabel;
    public UILabel PirateCoinLabel;

    public GameObject OkBtn;
    public GameObject InvalidBattleObj;

    /// <summary>
    /// Optional component on this object; when absent, the newbie guide step after the reveal is
    /// skipped.
    /// </summary>
    private NewbieObject _newbieObject = null;

    void Awake()
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();

        UIEventListener.Get(OkBtn).onClick += OnClickOk;
        InvalidBattleObj.SetActive(false);
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    public AudioClip OkSoundClip;
    public AudioClip WordShowClip;
    public AudioClip VictoryClip;

    void OnClickOk(GameObject g)
    {
        App.playSound(OkSoundClip);
        // The callback passed to the scene change clears the PvP flag and opens the PVP tab of the
        // contest page.
        Destroy(gameObject);
        App.changeSceneUI("Main", new System.Action(() =>
        {
            PvpBattleDataProvider.IsInPvP = false;
            MainUI.ChangePage(MainFuncKind.Contest);
            ContestView.SetFunc(ContestKind.PVP);
        }));
    }

    public void SetData(bool win, PvpResultData data)
    {
        // The marker is shown when the battle was played during the PvP reset time.
        if (data.playInPvpResetTime)
        {
            NGUITools.SetActive(InvalidBattleObj, true);
        }
        else
        {
            NGUITools.SetActive(InvalidBattleObj, false);
        }

        if(win)
        {
            TopObj.spriteName = "UI_BASE_VICTORY";
            // The banner's child objects are shown only on a win.
            NGUITools.SetActiveChildren(TopObj.cachedGameObject, true);
            App.playSound(VictoryClip);
        }
        else
        {
            TopObj.spriteName = "UI_BASE_lose";
            NGUITools.SetActiveChildren(TopObj.cachedGameObject, false);
        }

        // Labels are cleared and OK is hidden so that nothing appears before the sequence reveals
        // it.
        PrestigeLabel.text = string.Empty;
        RankLabel.text = string.Empty;
        ScoreLabel.text = string.Empty;
        PirateCoinLabel.text = string.Empty;
        NGUITools.SetActive(OkBtn, false);

        gameObject.SetActive(true);

        // Timeline: the panel drops in over 0.5 s, then four reveals come 0.25 s apart, so the OK
        // button starts scaling at about 1.5 s and is full size at 2.0 s.
        Sequence showSequence = new Sequence();
        // From tweens from the given value to the current one, so the panel slides down from local
        // y 1000 to where it was placed.
        showSequence.Append(HOTween.From(transform, 0.5f, new TweenParms()
            .Prop("localPosition", new Vector3(0, 1000, 0))
            .Ease(EaseType.EaseOutBack)));
        float duration = 0.25f;
        showSequence.AppendCallback(() =>
        {
            App.playSound(WordShowClip);
            PrestigeLabel.text = data.prestige.ToString();
        });
        showSequence.AppendInterval(duration);
        showSequence.AppendCallback(() =>
        {
            App.playSound(WordShowClip);
            RankLabel.text = data.newRank.ToString();
        });
        showSequence.AppendInterval(duration);
        showSequence.AppendCallback(() =>
        {
            App.playSound(WordShowClip);
            ScoreLabel.text = data.score.ToString();
        });
        showSequence.AppendInterval(duration);
        showSequence.AppendCallback(() =>
        {
            App.playSound(WordShowClip);
            PirateCoinLabel.text = data.pirateCoin.ToString();
        });
        showSequence.AppendInterval(duration);
        showSequence.Append(HOTween.From(OkBtn.transform, 0.5f, new TweenParms()
            .OnStart(() =>
            {
                // The guide step runs only if a NewbieObject exists and ignoreNewbieSteps contains
                // the PVP chapter.
                NGUITools.SetActive(OkBtn, true);
                if (_newbieObject &&
                    DataStore.player.ignoreNewbieSteps != null &&
                    DataStore.player.ignoreNewbieSteps.Contains((int)NewbieChapterKind.PVP))
                {
                    NewbieView.SetNewbieChapter((int)NewbieChapterKind.PVP);
                    NewbieView.RunAndCheckNewbie(NewbieUIKind.PVPResultView, _newbieObject, false, false);
                }
            })
            .Prop("localScale", Vector3.zero)
            .Ease(EaseType.EaseOutCubic)));

        // The sequence is built now but played only after the effect asset loads and the effect is
        // created on this panel.
        AssetLoader.loadEffect(EffectManager.fxReward01EffectName, (g) =>
        {
            EffectManager.CreateEffect(EffectManager.fxReward01EffectName, gameObject);
            showSequence.Play();
        });
    }
}
