/*
 * Tavern screen behind ITavernView. Create gives a TavernRepository a callback that instantiates
 * the TavernPanel prefab and pairs the view found in it with a TavernPresenter. The view turns
 * clicks on character buttons, price buttons and the reset button into the OnCharacterInfo,
 * OnBuyCharacter and OnResetCharacter events. The ITavernView methods let the other side fill the
 * character slots, the NPC text, the reset item count and messages. While shown, the screen swaps
 * the shared main background for its own texture and reloads the previous one by name on back.
 * LateUpdate renders the refresh countdown from player data and raises OnTimeResetCharacter when
 * it reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TavernView : MonoBehaviour, ITavernView
{
    public List<ExploreCharacter> CharacterBtns;
    public List<GameObject> Anchors;
    public GameObject NpcTalk;
    public GameObject GetNewCharacter;
    public UILabel TimeLabel;
    public UILabel TipLabel;
    public UILabel ResetItemInfoLabel;
    public List<GameObject> CharactersAni;

    /// <summary>
    /// Set by the instance getter and again in Awake. The getter only builds a new panel while this
    /// is null.
    /// </summary>
    private static TavernView mInstance;
    string FromBgName = string.Empty;
    IView view;

    public UITexture background;

    public event Action OnTimeResetCharacter;
    public event Action<int> OnCharacterInfo;
    public event Action<int,int> OnBuyCharacter;
    public event Action OnResetCharacter;

    public Boolean CanUpdateCharacter { get; set; }

    /// <summary>
    /// Lazily builds the panel under UI Root on first access. Each failing step logs and returns
    /// null without caching anything, so the next access tries again.
    /// </summary>
    static TavernView instance
    {
        get
        {
            if (mInstance != null)
                return mInstance;

            GameObject container = GameObject.Find("UI Root");
            if (container == null)
            {
                Util.LogError("UI Root not found.");
                return null;
            }
            else
            {
                GameObject prefab = Resources.Load("UI/Tavern/TavernPanel") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load TavernPanel prefab");
                    return null;
                }
                else
                {
                    GameObject go = NGUITools.AddChild(container, prefab);
                    if (go == null)
                    {
                        Util.LogError("could not instantiate TavernPanel");
                        return null;

                    }
                    else
                    {
                        mInstance = go.GetComponentInChildren<TavernView>();
                        return mInstance;
                    }
                }
            }
        }
    }

    public static void Create()
    {
        // Declared before assignment so the lambda can capture repository and hand it to the
        // presenter. A variable cannot be read inside its own initializer.
        TavernRepository repository = null;
        repository = new TavernRepository(() =>
        {
            GameObject container = GameObject.Find("UI Root");
            if (container == null)
            {
                Util.LogError("UI Root not found.");
                return;
            }
            GameObject prefab = Resources.Load("UI/Tavern/TavernPanel") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load TavernPanel prefab");
                return;
            }
            GameObject go = NGUITools.AddChild(container, prefab);
            if (go == null)
            {
                Util.LogError("could not instantiate TavernPanel");
                return;
            }
            // Found through the interface type, so the presenter works with ITavernView rather
            // than this class.
            ITavernView _view = go.GetComponentInChildren(typeof(ITavernView)) as ITavernView;

            TavernPresenter presenter = new TavernPresenter(_view, repository);
        });
    }
    private void Awake()
    {
        // Item 10503001 is the same one SetResetItemCount reads. Its name, the number 10 and the
        // store coin text go into the tip format.
        ItemData item = DataStore.GetItemData(10503001);
        TipLabel.text = string.Format(GlobalString.UseItemResetExploreCharacter, item.Name, 10, GlobalString.StoreCoin);

        for (int i = 0; i < CharacterBtns.Count; ++i)
        {
            // Each slot has two click targets: the character button asks for info, and its Price
            // child asks to buy.
            UIEventListener.Get(CharacterBtns[i].gameObject).onClick = OnClickCharacterBtn;
            UIEventListener.Get(CharacterBtns[i].Price.gameObject).onClick = OnClickBuyCharacterBtn;
        }

        UIEventListener.Get(GetNewCharacter).onClick = OnClickResetBtn;

        // Remembers the name of the background texture showing before this screen, so SetFromBg
        // can reload it on back. The cast expects that texture to be a Texture2D.
        FromBgName = ((Texture2D)MainUI.instance.Background.GetComponent<UITexture>().mainTexture).name;
        view = new View(gameObject, GlobalString.Tavern,OnShow:OnShow);
        view.OnShow += OnShow;
        view.OnBack += OnBack;
        // Overwrites whatever the getter cached, so the most recently awakened panel is the one
        // returned.
        mInstance = this;
    }

    void Start()
    {
        if (NewbieView.CheckNewbieTown(eNewbieChapter.NBS_TOWN_SYSTEM_TAVERN))
        {
            NewbieView.RunAndCheckNewbie(NewbieUIKind.ExploreUI);
        }
    }

    /// <summary>
    /// Shows the panel and replaces the shared main background with this panel's own texture.
    /// </summary>
    void OnShow()
    {
        gameObject.SetActive(true);

        UITexture temp = MainUI.instance.Background.GetComponent<UITexture>();
        temp.mainTexture = background.mainTexture;
    }

    /// <summary>
    /// Restores the earlier background before closing the view.
    /// </summary>
    void OnBack()
    {
        SetFromBg();
        view.Close();
    }

    void SetFromBg()
    {
        // With no remembered name nothing is reloaded. When there is one, the texture is applied
        // later, in the loader's callback.
        if (FromBgName != string.Empty)
        {
            AssetLoader.loadUiBackground(FromBgName, (texture) =>
            {
                UITexture temp = MainUI.instance.Background.GetComponent<UITexture>();
                temp.mainTexture = texture;
            });
        }
    }

    Vector2 dragDelta = Vector2.zero;
    /// <summary>
    /// Starts at -1, so the first non-negative value rewrites the label. Because the zero-crossing
    /// check needs a positive previous value, opening the screen when the timer is already 0 does
    /// not raise OnTimeResetCharacter.
    /// </summary>
    int lastUpdateSeconds = -1;
    void OnPanelDrag(GameObject go, Vector2 delta)
    {
        dragDelta = delta;
    }

    /// <summary>
    /// Raises OnCharacterInfo with the clicked button's CharacterID. Nothing fires when there is no
    /// listener or no ExploreCharacter component.
    /// </summary>
    void OnClickCharacterBtn(GameObject g)
    {
        if (g && OnCharacterInfo != null)
        {
            ExploreCharacter character = g.GetComponent<ExploreCharacter>();
            if (character)
            {
                OnCharacterInfo(character.CharacterID);
            }
        }
    }

    /// <summary>
    /// The button sound plays even when nothing listens to OnResetCharacter.
    /// </summary>
    void OnClickResetBtn(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        if (OnResetCharacter != null)
        {
            OnResetCharacter();
        }
    }

    /// <summary>
    /// The PriceComponent's Index (slot) and ItemID (character ID) come from SetCharacters. A slot
    /// left unfilled there keeps Index -1 and ItemID 0.
    /// </summary>
    void OnClickBuyCharacterBtn(GameObject g)
    {
        if (g && OnBuyCharacter != null)
        {
            PriceComponent price = g.GetComponent<PriceComponent>();
            if (price)
            {
                OnBuyCharacter(price.Index, price.ItemID);
            }
        }
    }
    #region ITavernView Members

    public void SetNpcMessage(string s)
    {
        // Writes to the first UILabel found under NpcTalk.
        NpcTalk.GetComponentInChildren<UILabel>().text = s;
    }

    /// <summary>
    /// Every button is first reset to white, enabled and empty, with Index -1. Only the first
    /// exploreCharacters.Count slots are then filled. Example: 4 buttons and 3 entries leave the
    /// fourth blank but still clickable.
    /// </summary>
    public void SetCharacters(List<ExploreCharacterType> exploreCharacters)
    {
        for (int i = 0; i < CharacterBtns.Count; ++i)
        {
            UITexture icon = CharacterBtns[i].CharacterSprite.GetComponent<UITexture>();
            if (icon != null)
            {
                icon.mainTexture = null;
                icon.GetComponent<UIWidget>().color = Color.white;
                CharacterBtns[i].collider.enabled = true;
                CharacterBtns[i].ButtonBackground.color = Color.white;
            }

            PriceComponent component = CharacterBtns[i].Price.GetComponent<PriceComponent>();
            if (component != null)
            {
                component.Price = 0;
                component.Index = -1;
                component.ItemID = 0;
                component.collider.enabled = true;
                component.PriceLabel.color = Color.yellow;                 
            }

            if (i < exploreCharacters.Count)
            {
                CharacterBtns[i].CharacterID = exploreCharacters[i].ID;

                CardData card = DataStore.GetCardData(exploreCharacters[i].ID);
                if (card != null)
                {
                    ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, card.RoleTextureName, icon);
                    CardDataController.SetFrame(eFrameSpKind.card, card.Rank, CharacterBtns[i].FrameSp);
                }
                // icon is used here and component in the recruited branch without null checks, so
                // a filled slot needs both a UITexture on CharacterSprite and a PriceComponent on
                // Price.
                icon.MakePixelPerfect();

                if (component != null)
                {
                    component.Currency = exploreCharacters[i].Currency;
                    component.Index = i;
                    component.Price = exploreCharacters[i].Price;
                    component.ItemID = exploreCharacters[i].ID;
                }

                // A recruited entry greys its button and icon, shows the recruited text in place
                // of the price and disables the price button. Otherwise the price turns red when
                // DataStore.NotEnoughMoney reports the player cannot pay that currency and amount.
                if (exploreCharacters[i].Recruited)
                {
                    CharacterBtns[i].ButtonBackground.color = Color.gray;
                    icon.GetComponent<UIWidget>().color = Color.gray;
                    component.PriceLabel.text = GlobalString.Text_Recruited;
                    component.collider.enabled = false;
                }
                else
                {
                    if (DataStore.NotEnoughMoney(exploreCharacters[i].Currency, exploreCharacters[i].Price))
                    {
                        component.PriceLabel.color = Color.red;
                    }

                }
            }
        }
    }

    public void ShowMessage(string s)
    {
        CentralMsg.ShowMsg(s);
    }

    public void SetResetItemCount(int count)
    {
        // Shows the name of the same reset item used in the tip, together with the count passed
        // in.
        var item = DataStore.GetItemData(10503001);
        ResetItemInfoLabel.text = string.Format(GlobalString.ResetItemName, item.Name, count);
    }

    #endregion

    /// <summary>
    /// The label is rewritten only when the seconds value changes, not every frame. When it runs
    /// out while the screen is open, asks for the new offers (held back until they come).
    /// </summary>
    void LateUpdate()
    {
        var updateSeconds = DataStore.player.TavernUpdateSeconds;
        if (lastUpdateSeconds != updateSeconds)
        {
            // Fires only on the step from a positive count to exactly 0, and only when
            // CanUpdateCharacter is true and the event has a listener. For example, 1 then 0
            // fires, but -1 then 0 does not.
            if (updateSeconds == 0 && lastUpdateSeconds > 0 && CanUpdateCharacter && OnTimeResetCharacter != null)
                OnTimeResetCharacter();
            lastUpdateSeconds = updateSeconds;
            // Negative counts display as 0 hours, 0 minutes, 0 seconds.
            if (updateSeconds < 0)
            {
                TimeLabel.text = string.Format(GlobalString.ResetExploreCharacter, 0, 0, 0);
            }
            else 
            {
                // Example: 3725 seconds gives 3725 / 3600 = 1 hour, (3725 % 3600) / 60 = 125 / 60
                // = 2 minutes and 3725 % 60 = 5 seconds.
                var spend_seconds = (long)updateSeconds;
                TimeLabel.text = string.Format(GlobalString.ResetExploreCharacter, spend_seconds / 3600, (spend_seconds % 3600) / 60, spend_seconds % 60);
            }
        }
    }
}
