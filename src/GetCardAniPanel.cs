/*
 * Plays a card-acquisition animation for cards earned from item rewards or passed in directly, one
 * card per touch. Create and CreateByCardID filter the cards and, only if any remain, fill a
 * lazily created single panel with the list and callback; otherwise the callback runs at once.
 * Start preloads every card's texture and voice behind a loading icon, then sets up the first card
 * and plays the ending animation. After the last card, the callback runs and the panel destroys
 * itself, which clears the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a card id with whether its hint panel may be shown; the panel also requires rank 4 or
/// higher before showing it.
/// </summary>
public struct sGetCardData
{
    public int ID;
    public bool HintFlag;

    public sGetCardData( int id, bool flag )
    {
        ID = id;
        HintFlag = flag;
    }
}

public class GetCardAniPanel : MonoBehaviour
{
    public Animator animator;
    public UISprite gemSprites;
    public UITexture[] cardTextures;
    public UILabel conversationLabel;
    public GameObject touchTrigger;
    public CardRefineSpAniCtrl AniCtrl;

    private string SoundPath = string.Empty;

    private const string Lv1Ani = "Lottery_A_ED1";
    private const string Lv2Ani = "Lottery_A_ED2";
    private const string Lv3Ani = "Lottery_A_ED3";

    private int currentCardIndex;
    private sGetCardData[] cards;
    private Action callback;

    private bool mIsHint;
    private static GetCardAniPanel mInstance;
    /// <summary>
    /// Clearing the static reference lets the next Instance access build a fresh panel after this
    /// one is destroyed.
    /// </summary>
    void OnDestroy ()
    {
        mInstance = null;
    }

    /// <summary>
    /// The first access instantiates the prefab under the UI root, and later accesses return the
    /// same panel until it is destroyed. Load and instantiate failures are logged.
    /// </summary>
    static GetCardAniPanel Instance
    {
        get
        {
            if ( mInstance == null )
            {
                var root = GameObject.Find( "UI Root" );
                var prefab = Resources.Load( "UI/GetCardAniView/GetCardAniView" ) as GameObject;
                if ( prefab == null ) Util.LogError( "could not load GetCardAniView prefab" );

                var uiPrefab = NGUITools.AddChild( root, prefab );
                if ( uiPrefab == null ) Util.LogError( "could not instantiate GetCardAniView" );

                mInstance = uiPrefab.GetComponent<GetCardAniPanel>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// data holds item rewards. Only items with function 13 carry a card id in Values[0].
    /// tmpCardBook, keyed by card id as the player's card book is, is updated in place, with each
    /// kept card marked 1. A null or empty result calls callback at once without opening the panel.
    /// </summary>
    public static void Create ( List<ItemGroup> data, Dictionary<int, byte> tmpCardBook, Action callback = null )
    {
        if ( data == null)
        {
            if ( callback != null ) callback();
            return;
        }

        var array = new BetterList<sGetCardData>();
        for ( var i = 0; i < data.Count; i++ )
        {
            var r = DataStore.GetItemInfoTabData( data[i].ID );
            if ( r != null && r.Function == 13 && r.Values.Length > 0 )
            {
                // The card must pass the filter below before it is listed or recorded in the book.
                var card = DataStore.GetCardData( (int)r.Values[0] );
                // 属性で★4以上の「メインクエスト仲間」以外七聖はヒントを表示しないから
                if( card.Job != (int)eJOB.ELEM_MAGIC &&
                        card.RankLimit >= 5 &&
                        CardDataController.CheckIsMainRole( card.RankDownIdx ) == false )
                {
                    // A card id absent from the book, or stored with a value other than 1, gets
                    // HintFlag true. If the same id appears twice in data, the first entry marks
                    // the book with 1, so the second gets false.
                    array.Add( new sGetCardData(
                        (int)r.Values[0],
                        !tmpCardBook.ContainsKey( (int)r.Values[0] ) || tmpCardBook[(int)r.Values[0]] != 1 ) ); // 取得したのが初回ならtrue

                    if ( tmpCardBook.ContainsKey( (int)r.Values[0] ) )
                    {
                        tmpCardBook[(int)r.Values[0]] = 1;
                    }
                    else
                    {
                        tmpCardBook.Add( (int)r.Values[0], 1 );    // リストに追加
                    }
                }
            }
        }

        // The panel is created only when a card passed the filter. Its Start runs later and reads
        // cards, so the cards are set here first.
        if ( array.size > 0 )
        {
            var instance = Instance;
            instance.cards = array.ToArray();
            instance.callback = callback;
        }
        else
        {
            if ( callback != null ) callback();
        }
    }

    /// <summary>
    /// Applies the same filter as Create, but the hint flags come from the caller and no card book
    /// is touched.
    /// </summary>
    public static void CreateByCardID ( Action callback, params sGetCardData[] getCardData )
    {
        var array = new BetterList<sGetCardData>();
        for( int i = 0; i < getCardData.Length; ++ i ){
            var cardData = DataStore.GetCardData( getCardData[i].ID );
            // 属性で★4以上の「メインクエスト仲間」以外七聖はヒントを表示しないから
            if( cardData.Job != (int)eJOB.ELEM_MAGIC &&
                cardData.RankLimit >= 5 &&
                CardDataController.CheckIsMainRole( cardData.RankDownIdx ) == false ){
                array.Add( getCardData[i] );
            }
        }

        if ( array.size > 0 )
        {
            var instance = Instance;
            instance.cards = array.ToArray();
            instance.callback = callback;
        }
        else
        {
            if ( callback != null ) callback();
        }
    }

    /// <summary>
    /// Activates the animator and replays the third ending; it runs one frame after the first card
    /// was set up.
    /// </summary>
    private void play ()
    {
        animator.gameObject.SetActive( true );
        animator.Update( 0f );
        animator.Play( Lv3Ani );
    }

    void Start ()
    {
        AniCtrl.TriggerAct1 += () =>
        {
            PlayTalkSound();
        };
        // Levels 1 to 3 pick the matching cheer or get sound; other levels play nothing.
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

        UIEventListener.Get( touchTrigger ).onClick = onScreenTouch;

        // The animator stays hidden until play runs at the end of preload.
        animator.gameObject.SetActive( false );
        App.startCoroutine( preload() );
    }

    /// <summary>
    /// The loading icon stays up while every card's texture and voice load, so each later card is
    /// already cached. After loading, the first card is set up, one frame passes, and play runs on
    /// the frame after that.
    /// </summary>
    IEnumerator preload ()
    {
        LoadingTransition.ShowLoadingIcon( true );

        var group = new CallbackGroup();
        for ( var i = 0; i < cards.Length; i++ )
        {
            var cardData = DataStore.GetCardData( cards[ i ].ID );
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

        LoadingTransition.ShowLoadingIcon( false );

        setupCurrentCard( cards[currentCardIndex] );

        yield return null;

        App.runAtNextFrame( () => {
            play();
        } );
    }

    /// <summary>
    /// The sprite follows rank: no data gives GET02, rank up to 3 gives GET03, and anything higher
    /// gives GET04. The animation is always the third ending, whatever the rank.
    /// </summary>
    void setupCurrentCard ( sGetCardData getCardData )
    {
        setTexture( null );

        App.stopSound();

        string spriteName;

        var cardData = DataStore.GetCardData( getCardData.ID );
        if ( cardData == CardData.Null )
        {
            spriteName = "Loty_GET02";
        }
        else
        {
            if ( cardData.Rank <= 3 )
            {
                spriteName = "Loty_GET03";
            }
            else
            {
                spriteName = "Loty_GET04";
            }

            AssetLoader.loadCardTexture( cardData.RoleTextureName, setTexture );
            // A hint is pending only for rank 4 or higher with HintFlag set; the flag keeps its
            // previous value for a card without data.
            mIsHint = cardData.Rank >= 4 && getCardData.HintFlag;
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

        // PlayTalkSound plays this voice when the animation raises its talk event.
        SoundPath = cardData.RoleInstanceName;

        animator.Update( 0f );
        animator.Play( Lv3Ani );
    }

    void setTexture ( Texture texture )
    {
        if ( cardTextures == null ) return;
        foreach ( var tex in cardTextures )
        {
            if ( tex ) tex.mainTexture = texture;
        }
    }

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
    /// Acts only during one of the three ending loops. After the last card, the optional callback
    /// runs before the panel is destroyed, and OnDestroy then clears the instance.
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
                if ( callback != null ) callback();
                Destroy( gameObject );
            }
            else
            {
                setupCurrentCard( cards[currentCardIndex] );
            }
        }
    }

    void ShowHint ()
    {
        // Clearing the flag before TouchTrigger means closing the hint advances rather than
        // reopening it.
        CardDetailHint.CreateShowDataByID( cards[currentCardIndex].ID, 0, 1, () =>
        {
            mIsHint = false;
            TouchTrigger();
        } );
    }
}
