/*
 * Shows the results of a card draw as an animated panel. A static factory places the prefab under
 * the UI root and hands it the drawn card ids, per-card hint flags and a completion callback;
 * these must be set before Start runs, because Start reads the card count. Start wires animation
 * events to backgrounds and sounds, picks the talk lines, and builds a view whose preload
 * coroutine fetches every asset before the opening plays. Dragging a cup far enough right reveals
 * the first card. Each later touch during an ending loop advances, showing a hint panel first
 * where flagged, and the callback fires after the last card.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;
using UnityEngine;

public class GachaResultView : MonoBehaviour
{
    /// <summary>
    /// Distance in local x the cup must travel right of its starting x before a release counts as a
    /// reveal; with the default 80 the cup must reach x &gt;= -151.
    /// </summary>
    public float DragRange = 80f;
    public Animator animator;
    public UISprite gemSprites;
    public UITexture[] cardTextures;
    public UILabel conversationLabel;
    public GameObject touchTrigger;
    public BoxCollider touchTriggerBox;
    public UITexture BgTexture;
    public CardRefineSpAniCtrl AniCtrl;

    public GameObject Bg1Obj;
    public GameObject Bg2Obj;

    public GameObject CupObj;
    /// <summary>
    /// The cup slides between these two local positions; y stays at -272 throughout, so only x
    /// changes while dragging and tweening.
    /// </summary>
    private readonly Vector3 CupTargetPos = new Vector3( 465f, -272f, 0 );
    private readonly Vector3 CupOriginalPos = new Vector3( -231f, -272f, 0 );
    public UILabel BelowTalkLbl;
    public UILabel AboveTalkLbl;

    /// <summary>
    /// Sound asset names for the shopkeeper line (above) and the player line (below); SetTalkSound
    /// sets them and preload loads them.
    /// </summary>
    string AboveSoundPath;
    string BelowSoundPath;
    public GameObject MaleObj;
    public GameObject FemaleObj;

    /// <summary>
    /// Voice asset name of the card on screen, played by PlayTalkSound when the animation raises
    /// its talk event.
    /// </summary>
    private string SoundPath = string.Empty;

    private const string Lv1Ani = "Lottery_A_ED1";
    private const string Lv2Ani = "Lottery_A_ED2";
    private const string Lv3Ani = "Lottery_A_ED3";

    /// <summary>
    /// Index into both cards and hintFlag, so the two arrays must be the same length.
    /// </summary>
    private int currentCardIndex;
    private int[] cards;
    private bool[] hintFlag;
    private Action callback;

    /// <summary>
    /// True while the current card still needs its hint panel shown before a touch may advance.
    /// </summary>
    private bool mIsHint;
    /// <summary>
    /// Set once a release starts the reveal tween, so later drags are ignored; cleared only when
    /// the cup snaps back.
    /// </summary>
    bool isDragging;
    public float MoveSpeed = 1000f;
    Tweener CupTweener;
    enum eDir
    {
        None,
        Left,
        Right,
    }
    /// <summary>
    /// Direction of the latest drag delta; on release, together with isOutOfDragRange, it decides
    /// whether the cup reveals or returns.
    /// </summary>
    eDir tempDir;
    bool isOutOfDragRange;
    /// <summary>
    /// Limits the slide sound to one play per drag gesture; reset when the cup snaps back.
    /// </summary>
    bool bSlideSoundPlay;
    IView view;

    /// <summary>
    /// Fields are assigned after AddChild returns and before the new component's Start runs, so
    /// Start and preload see the cards. Each failure logs and returns without calling callback.
    /// </summary>
    public static void createGachaResultView ( CardGachaKind kind, int[] cards, bool[] hintFlag, Action callback )
    {
        var root = GameObject.Find( "UI Root" );
        var prefab = Resources.Load( "UI/Gacha/GachaResultPanel" ) as GameObject;
        if ( prefab == null )
        {
            Util.LogError( "could not load gacha result prefab" );
            return;
        }

        var uiPrefab = NGUITools.AddChild( root, prefab );
        if ( uiPrefab == null )
        {
            Util.LogError( "could not instantiate gacha result view" );
            return;
        }

        var view = uiPrefab.GetComponent<GachaResultView>();
        if ( view == null )
        {
            Util.LogError( "could not get gacha result view from object" );
            return;
        }

        view.cards = cards;
        view.callback = callback;
        view.hintFlag = hintFlag;
    }

    /// <summary>
    /// Activates the animator object and starts the opening state; it runs one frame after preload
    /// finishes.
    /// </summary>
    private void play ()
    {
        animator.gameObject.SetActive( true );
        animator.Update( 0f );
        animator.Play( "Lottery_A_OP" );
    }

    void Start ()
    {
        // Event id 0 shows the first background and any other id shows the second, so exactly one
        // background is active.
        AniCtrl.TriggerTargetAct += ( id ) =>
        {
            Bg1Obj.SetActive( id == 0 );
            Bg2Obj.SetActive( id != 0 );
        };

        AniCtrl.TriggerTalkAct += DoBeginTalkTrigger;
        AniCtrl.TriggerAct1 += () =>
        {
            PlayTalkSound();
        };
        AniCtrl.TriggerPlayCatch += () => {
            App.playSound( AudioBox.instance.Catch01Sound );
        };
        // Levels 1 to 3 pick the matching cheer sound; any other level plays nothing, and the same
        // holds for the get sounds below.
        AniCtrl.TriggerPlayCheer += ( lv ) =>
        {
            switch ( lv )
            {
            case 1:
                App.playSound( AudioBox.instance.Cheer01Sound );
                break;
            case 2:
                App.playSound( AudioBox.instance.Cheer02Sound );
                break;
            case 3:
                App.playSound( AudioBox.instance.Cheer03Sound );
                break;
            }
        };
        AniCtrl.TriggerPlayGet += ( lv ) =>
        {
            switch ( lv )
            {
            case 1:
                App.playSound( AudioBox.instance.Get01Sound );
                break;
            case 2:
                App.playSound( AudioBox.instance.Get02Sound );
                break;
            case 3:
                App.playSound( AudioBox.instance.Get03Sound );
                break;
            }
        };

        // Screen touches advance the cards or open hints, while cup drag and press events drive
        // the reveal gesture.
        UIEventListener.Get( touchTrigger ).onClick = onScreenTouch;
        UIEventListener.Get( CupObj ).onDrag += OnCupDrag;
        UIEventListener.Get( CupObj ).onPress += OnCupPress;

        // The animator stays hidden until preload finishes and play activates it.
        animator.gameObject.SetActive( false );
        
        // This must run before the view is built, because preload queues loads using
        // AboveSoundPath and BelowSoundPath.
        SetTalkSound();

        // The view runs preload, and showing the view also starts the opening animation.
        view = new View( gameObject, string.Empty, null, preload() );
        view.OnShow += () => {
            animator.gameObject.SetActive( true );
            animator.Update( 0f );
            animator.Play( "Lottery_A_OP" );
        };
    }

    /// <summary>
    /// Id 1 plays the player's line (below) and every other id plays the shopkeeper's line (above).
    /// The clip comes from the cache that preload filled; a miss only logs.
    /// </summary>
    void DoBeginTalkTrigger ( int id )
    {
        string fpath = string.Empty;
        if( id == 1 )
        {
            fpath = BelowSoundPath;
        }
        else
        {
            fpath = AboveSoundPath;
        }
        var clip = AssetLoader.getGachaCachedSound( fpath );
        if( clip != null )
        {
            App.playSound( clip );
        }
        else
        {
            Util.Log( "audioClip null : " + fpath );
        }
    }

    /// <summary>
    /// The male or female figure follows the player's gender. A single-card draw uses the _01
    /// sounds and texts, any other count the _02 ones; the below line is the boy's or girl's by
    /// gender.
    /// </summary>
    void SetTalkSound ()
    {
        MaleObj.SetActive( DataStore.player.Gender == (int)GenderType.MALE );
        FemaleObj.SetActive( DataStore.player.Gender != (int)GenderType.MALE );

        if( cards.Length == 1 )
        {
            AboveSoundPath = "Gacha_Owner_01";
            AboveTalkLbl.text = GlobalString.GachaTalk1;
            if( DataStore.player.Gender == (int)GenderType.MALE )
            {
                BelowSoundPath = "Gacha_Boy_01";
                BelowTalkLbl.text = GlobalString.GachaTalk2;
            }
            else
            {
                BelowSoundPath = "Gacha_Girl_01";
                BelowTalkLbl.text = GlobalString.GachaTalk3;
            }
        }
        else
        {
            AboveSoundPath = "Gacha_Owner_02";
            AboveTalkLbl.text = GlobalString.GachaTalk4;
            if( DataStore.player.Gender == (int)GenderType.MALE )
            {
                BelowSoundPath = "Gacha_Boy_02";
                BelowTalkLbl.text = GlobalString.GachaTalk5;
            }
            else
            {
                BelowSoundPath = "Gacha_Girl_02";
                BelowTalkLbl.text = GlobalString.GachaTalk6;
            }
        }
    }

    /// <summary>
    /// A positive x delta sets Right, and zero or negative sets Left, so the last delta of the
    /// gesture decides the direction. The cup moves by the delta in x only, with y reset to the
    /// original each time.
    /// </summary>
    void FindCurrentDir ( Vector2 movePos )
    {
        if( movePos.x > 0 )
        {
            if( tempDir != eDir.Right )
            {
                tempDir = eDir.Right;
            }
        }
        else
        {
            if( tempDir != eDir.Left )
            {
                tempDir = eDir.Left;
            }
        }
        CupObj.transform.localPosition = new Vector3( CupObj.transform.localPosition.x + movePos.x, CupOriginalPos.y, 0 );
    }
    
    /// <summary>
    /// Only the release (state false) matters. With the defaults, a drag ending rightward at x = 0
    /// is past -151, so the cup tweens to 465. Ending leftward, or short of -151, kills any running
    /// tween, slides the cup back to -231 and re-enables dragging.
    /// </summary>
    void OnCupPress(GameObject obj, bool state)
    {
        if( !state )
        {
            // end
            if( tempDir == eDir.Right && isOutOfDragRange )
            {
                isDragging = true;
                isOutOfDragRange = false;
                // The card is set up only when the cup reaches the target, and isDragging stays
                // true so the cup cannot be dragged again.
                TweenParms parms = new TweenParms().Prop("localPosition", CupTargetPos ).OnComplete( ()=>{
                    setupCurrentCard( cards[currentCardIndex], hintFlag[currentCardIndex] );
                } );
                CupTweener = HOTween.To( CupObj.transform, GetDurationTime( CupTargetPos ), parms );
            }
            else
            {
                TweenParms parms = new TweenParms().Prop("localPosition", CupOriginalPos );
                if( CupTweener != null )
                    CupTweener.Kill();
                CupTweener = HOTween.To( CupObj.transform, GetDurationTime( CupOriginalPos ), parms );
                isDragging = false;
                bSlideSoundPlay = false;
            }
        }
    }


    /// <summary>
    /// Duration is distance divided by MoveSpeed, which keeps the speed constant: from x = -151 to
    /// 465 is 616 units, or 0.616 s at 1000.
    /// </summary>
    float GetDurationTime( Vector3 target )
    {
        var range = Mathf.Abs(target.x - CupObj.transform.localPosition.x);
        return range/MoveSpeed;
    }

    /// <summary>
    /// Drags are ignored once a reveal tween has started.
    /// </summary>
    void OnCupDrag(GameObject obj, Vector2 movePos)
    {
        if( isDragging )
            return;

        if( !bSlideSoundPlay )
        {
            bSlideSoundPlay = true;
            App.playSound( AudioBox.instance.Slide04Sound );
        }

        FindCurrentDir( movePos );
        // The range test uses the position after this delta was applied.
        isOutOfDragRange = CupObj.transform.localPosition.x >= CupOriginalPos.x + DragRange;
    }

    /// <summary>
    /// Each load callback reports success as whether the loaded object exists, and the background
    /// texture is assigned as it arrives. The coroutine yields until every queued load completes,
    /// then schedules the opening for the next frame.
    /// </summary>
    IEnumerator preload ()
    {
        var group = new CallbackGroup().add<string, Texture2D>( AssetLoader.loadUiBackground, "UI_bg_player", texture => {
            var tex = texture as Texture;
            BgTexture.mainTexture = tex;
            return (bool)tex;
        } );
        
        group.add<string, AudioClip>( AssetLoader.loadGachaSound, AboveSoundPath, clip => {
            return (bool)clip;
        } );
        group.add<string, AudioClip>( AssetLoader.loadGachaSound, BelowSoundPath, clip => {
            return (bool)clip;
        } );

        // Each card's texture and voice are cached now, so reveals can start without waiting.
        for ( var i = 0; i < cards.Length; i++ )
        {
            var cardData = DataStore.GetCardData( cards[ i ] );
            group.add<string, Texture2D>( AssetLoader.loadCardTexture, cardData.RoleTextureName, texture =>
                (bool)texture );
            group.add<string, AudioClip>( AssetLoader.loadGachaSound, cardData.RoleInstanceName, clip =>
                (bool)clip );
        }

        var wait = AssetLoader.waitGroupComplete( group );
        while ( wait.MoveNext() )
        {
            yield return wait.Current;
        }

        App.runAtNextFrame( () => {
            play();
        } );
    }

    /// <summary>
    /// Clears the old card art, stops sounds, then picks the gem sprite and ending animation by
    /// rank. No data gives GET02 and ED1, rank up to 3 gives GET03 and ED2, and rank 4 or more
    /// gives GET04 and ED3. The card texture loads asynchronously into every card texture slot.
    /// </summary>
    void setupCurrentCard ( int cardid, bool hintFlag )
    {
        setTexture( null );

        App.stopSound();

        string spriteName;
        string aniType;

        var cardData = DataStore.GetCardData( cardid );
        if ( cardData == CardData.Null )
        {
            spriteName = "Loty_GET02";
            aniType = Lv1Ani;
        }
        else
        {
            if ( cardData.Rank <= 3 )
            {
                spriteName = "Loty_GET03";
                aniType = Lv2Ani;
            }
            else
            {
                spriteName = "Loty_GET04";
                aniType = Lv3Ani;
            }

            AssetLoader.loadCardTexture( cardData.RoleTextureName, setTexture );

            // A hint is pending only for a card of rank 4 or higher that the caller flagged; for a
            // card without data, mIsHint keeps its previous value.
            mIsHint = cardData.Rank >= 4 && hintFlag;
        }

        gemSprites.spriteName = spriteName;
        gemSprites.MakePixelPerfect();

        var talkid = cardData.GetTalk;
        var talkData = DataStore.GetNPCTalkData( talkid );
        if ( talkData != null )
        {
            conversationLabel.text = talkData.TalkData;
        }
        else
        {
            conversationLabel.text = string.Empty;
        }

        // The talk event raised during the animation plays this voice.
        SoundPath = cardData.RoleInstanceName;

        Action act = () => { 
            animator.Update( 0f );
            animator.Play( aniType );
        };
        // The animation starts at once when the voice is cached; otherwise it waits for the load
        // callback, which runs act whether or not a clip was found.
        var talkClip = AssetLoader.getGachaCachedSound( SoundPath );
        if( talkClip == null )
        {
            AssetLoader.loadGachaSound( SoundPath, ( clip ) => {
                act();
            } );
        }
        else
        {
            act();
        }
    }

    /// <summary>
    /// Null clears the images; destroyed or unset entries are skipped.
    /// </summary>
    void setTexture ( Texture texture )
    {
        if ( cardTextures == null ) return;
        foreach ( var tex in cardTextures )
        {
            if ( tex ) tex.mainTexture = texture;
        }
    }

    /// <summary>
    /// With a hint pending, a touch opens the hint first, and closing it advances as a normal touch
    /// would.
    /// </summary>
    void onScreenTouch ( GameObject obj )
    {
        if ( mIsHint )
        {
            ShowHint();
        }
        else
        {
            TouchTrigger();
        }
    }

    void PlayTalkSound ()
    {
        var talkClip = AssetLoader.getGachaCachedSound( SoundPath );
        if ( talkClip != null )
        {
            App.playSound( talkClip );
        }
        else
        {
            Util.Log( "Gacha PlayTalkSound Not Found Audio" );
        }
    }

    /// <summary>
    /// Touches count only while layer 0 is in one of the three ending loops, so taps during the
    /// reveal animation are ignored. Past the last card the callback runs, and the panel itself is
    /// left in place.
    /// </summary>
    void TouchTrigger ()
    {
        var currentState = animator.GetCurrentAnimatorStateInfo( 0 );
        if ( currentState.IsName( "ED_Loop1" )
            || currentState.IsName( "ED_Loop2" )
            || currentState.IsName( "ED_Loop3" ) )
        {
            if ( ++currentCardIndex >= cards.Length )
            {
                callback();
            }
            else
            {
                setupCurrentCard( cards[currentCardIndex], hintFlag[currentCardIndex] );
            }
        }
    }

    /// <summary>
    /// The flag is cleared before TouchTrigger, so closing the hint advances instead of reopening
    /// it.
    /// </summary>
    void ShowHint ()
    {
        CardDetailHint.CreateShowDataByID( cards[currentCardIndex], 0, 1, () =>
        {
            mIsHint = false;
            TouchTrigger();
        });
    }
}
