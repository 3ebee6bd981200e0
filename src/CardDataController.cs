/*
 * Static helpers that turn card, item, equipment and ship data from DataStore into what NGUI
 * widgets show: hint popups, colored names, frames, icons, rank pips and labels. Names are colored
 * by wrapping text in an NGUI [rrggbb]...[-] tag whose hex digits come from GetRankColor, so the
 * name, frame and star helpers share one rank-to-color table. Item and card hints route through
 * each other: a soldier-job card opens as the item that grants it, and an item that grants a
 * non-soldier card opens as that card. The remaining methods are comparisons for List.Sort,
 * friendship checks and fighting-point simulations that rewrite a card's ship values in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 卡片数据控制器.
/// </summary>
public static class CardDataController
{
    #region Color and Sprites

    // friendship color
    private const string COLOR_FRIENDSHIP_ON = "[ffff00]{0}[-]";
    private const string COLOR_FRIENDSHIP_OFF = "[ffffff]{0}[-]";

    // star sprite
    private const string STAR_OFF = "icon_stars_off";
    private const string STAR_ON = "icon_stars_on";

    // rank value sprite
    private const string RANK_VALUE_BLUE = "refine_blank_blue";
    private const string RANK_VALUE_GREEN = "refine_blank_green";
    private const string RANK_VALUE_EMPTY = "refine_blank_empty";

    // frame
    private const string CARD_FRAME_NAME = "head_frame_role";
    private const string ITEM_FRAME_NAME = "head_frame_item";
    private const string FRAGMENT_FRAME_NAME = "pieces_frame_common_FIX";

    // job of cards that are shown as items
    private const int JOB_SOLDIER_VALUE = 9;

    /// <summary>
    /// Label colors for SetTabLbl: TabBlue marks the selected tab and TabBlack the unselected one.
    /// </summary>
    private static Color32 TabBlue = new Color32(0, 219, 255, 255);
    private static Color TabBlack = new Color(255, 255, 255, 255);
    #endregion

    #region Item Hint
    /// <summary>
    /// Opens a hint for an owned card looked up by serial, and returns without showing anything
    /// when the serial or its card data is missing. Soldier-job cards are shown as the item that
    /// grants them instead of as a card detail.
    /// </summary>
    public static void ShowCardHint(int serial, Action AdditionAct = null)
    {
        CardInfo c = DataStore.player.GetCardInfo(serial);
        if (c == null || c.data == null) { return; }

        if (c.data.Job == JOB_SOLDIER_VALUE)
        {
            // Scans the whole item info table for an add-role item whose first value is this
            // card's template ID, not its serial. The first match wins, and its item hint opens at
            // level 1 with rank value 0, outside battle.
            foreach (KeyValuePair<int, ItemInfoTabData> d in DataStore.itemInfoTab)
            {
                if (d.Value.Function == (int)ItemEffectType.IET_ADD_ROLE && d.Value.Values.Length > 0 && d.Value.Values[0] == c.ID)
                {
                    Action cAction = AdditionAct;
                    ItemHintView.CreateShowDataByID(d.Key, 1, 0, cAction, false);
                    return;
                }
            }
        }

        // Reached by non-soldier cards and by soldier cards that no item grants; both fall back to
        // the ordinary card detail hint.
        Action action = AdditionAct;
        CardDetailHint.CreateShowData(serial, false, 0, action);
    }

    /// <summary>
    /// Uses the same routing as ShowCardHint, but starts from a card template ID and so needs no
    /// owned card. rankValue and lv reach only the card detail hint, while isInBattle reaches only
    /// the item hint.
    /// </summary>
    public static void ShowCardHintByID(int ID, byte rankValue = 0, int lv = 1, Action AdditionAct = null, bool isInBattle = false)
    {
        CardData c = DataStore.GetCardData(ID);
        // Both a null result and the CardData.Null sentinel count as an unknown ID.
        if (c == null || c == CardData.Null) { return; }

        if (c.Job == JOB_SOLDIER_VALUE)
        {
            foreach (KeyValuePair<int, ItemInfoTabData> d in DataStore.itemInfoTab)
            {
                if (d.Value.Function == (int)ItemEffectType.IET_ADD_ROLE && d.Value.Values.Length > 0 && d.Value.Values[0] == ID)
                {
                    Action cAction = AdditionAct;
                    bool cIsInBattle = isInBattle;
                    ItemHintView.CreateShowDataByID(d.Key, 1, 0, cAction, cIsInBattle);
                    return;
                }
            }
        }

        Action action = AdditionAct;
        CardDetailHint.CreateShowDataByID(ID, rankValue, lv, action);
    }

    /// <summary>
    /// Works as the inverse of the card routing. An add-role item whose granted card exists and is
    /// not a soldier opens that card's detail hint at rank value 0 and level 1, ignoring lv,
    /// rankvalue and isInBattle. Any other item, including one that grants a soldier, opens the
    /// item hint.
    /// </summary>
    public static void ShowItemHint(int ID, ushort lv = 1, byte rankvalue = 0, Action ExitAct = null, bool isInBattle = false)
    {
        ItemInfoTabData d = DataStore.GetItemInfoTabData(ID);
        if (d != null && d.Function == (int)ItemEffectType.IET_ADD_ROLE && d.Values.Length > 0)
        {
            // Values[0] holds the granted card ID, the same field the card hints match against.
            CardData ck = DataStore.GetCardData((int)d.Values[0]);
            if (ck != null && ck.Job != JOB_SOLDIER_VALUE)
            {
                Action activity_cellAction = ExitAct;
                CardDetailHint.CreateShowDataByID(ck.ID, 0, 1, activity_cellAction);
                return;
            }
        }

        ItemHintView.CreateShowDataByID(ID, lv, rankvalue, ExitAct, isInBattle);
    }
    #endregion

    #region SetInfo

    /// <summary>
    /// 設置裝備顯示等級，若為強化則顯示強化值
    /// </summary>
    /// <param name="info"></param>
    /// <param name="label"></param>
    public static void SetEquipLimitLvInfo(ItemInfo info, UILabel label)
    {
        // Shows the smaller of the equipment's level and its LimitLv: level 45 with LimitLv 40
        // shows 40, while level 12 shows 12. The label is left unchanged when any of the data is
        // missing.
        if (info == null || info.SubData == null || info.equipmentData == null) { return; }

        if (info.SubData.Level >= info.equipmentData.LimitLv)
        {
            label.text = info.equipmentData.LimitLv.ToString();
        }
        else
        {
            label.text = info.SubData.Level.ToString();
        }
    }

    /// <summary>
    /// 取得道具名稱，若為裝備則顯示強化值
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static string GetItemNameStr(ItemInfo info)
    {
        // Null info gives an empty string. Equipment with rank value 0 goes to
        // GetEquipNameShortStr, while rank value 3 appends "+3" to the name, colored by the
        // equipment's BaseRank. Anything else, including equipment without SubData, returns the
        // plain uncolored name.
        if (info == null) { return string.Empty; }

        if (info.itemData != null && info.itemData.Category == (byte)ItemType.Equipment && info.SubData != null)
        {
            if (info.SubData.RankValue == 0)
            {
                return GetEquipNameShortStr(info);
            }

            return GetNameColor(info.equipmentData.BaseRank, string.Format("{0}+{1}", info.itemData.Name, info.SubData.RankValue));
        }

        return info.itemData != null ? info.itemData.Name : string.Empty;
    }

    /// <summary>
    /// 取得裝備色名稱. 與GetItemNameStr不同點: 不顯示強化值
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static string GetEquipNameShortStr(ItemInfo info)
    {
        // Non-equipment items return the plain name; equipment is colored by BaseRank with no rank
        // value suffix.
        if (info == null || info.itemData == null) { return string.Empty; }

        if (info.itemData.Category != (byte)ItemType.Equipment)
        { return info.itemData.Name; }

        return GetNameColor(info.equipmentData.BaseRank, info.itemData.Name);
    }

    public static void SetItemNameLabel(ItemInfo info, UILabel label)
    {
        if (info == null) return;

        // GetItemNameStr would return an empty string for null, but the early return leaves the
        // label's existing text in place instead.
        label.text = GetItemNameStr(info);
    }

    public static void SetCardLimitLvInfo(CardInfo info, UILabel label)
    {
        if (info == null || info.data == null) { return; }

        // Caps the shown level at the card's LevelLimit, the same way SetEquipLimitLvInfo caps
        // equipment levels.
        if (info.Lv >= info.data.LevelLimit)
        {
            label.text = info.data.LevelLimit.ToString();
        }
        else
        {
            label.text = info.Lv.ToString();
        }
    }

    public static string GetCardNameReplace(int id, string name, string playerName = null)
    {
        // Looks up the template by ID and defers to the CardData overload, which tests its
        // RankDownIdx.
        CardData cardData = DataStore.GetCardData(id);
        return GetCardNameReplace(cardData, name, playerName);
    }

    public static string GetCardNameReplace(CardData cardData, string name, string playerName = null)
    {
        // Only the first male and the first female main-role indices trigger the swap, and they
        // are matched against RankDownIdx, not the card's own ID. A given playerName overrides the
        // logged-in player's name, and a null cardData keeps the name as passed.
        if (cardData != null && (cardData.RankDownIdx == GlobalConst.MainRole_Male_1 || cardData.RankDownIdx == GlobalConst.MainRole_Female_1))
        {
            return playerName == null ? DataStore.player.Name : playerName;
        }

        return name;
    }

    /// <summary>
    /// 格式為 卡名+星值
    /// </summary>
    /// <param name="info"></param>
    /// <param name="label"></param>
    public static string GetCardNameStr(CardInfo info, string playerName = null)
    {
        // Missing card data still shows the rank value, e.g. "+2" with no name. With data, rank
        // value 0 shows just the colored name and rank value 2 appends "+2". Both are colored by
        // the card's Rank, and main-role names are replaced by the player's name.
        if (info == null) return string.Empty;

        if (info.data == null) return string.Format("{0}+{1}", string.Empty, info.RankValue);

        if (info.RankValue == 0)
        {
            return GetNameColor(info.data.Rank, GetCardNameReplace(info.ID, info.data.Name, playerName));
        }

        return GetNameColor(info.data.Rank, string.Format("{0}+{1}", GetCardNameReplace(info.ID, info.data.Name, playerName), info.RankValue));
    }

    public static void SetCardNameLabel(CardInfo info, UILabel label, string playerName = null)
    {
        // Null info is logged and the label is left untouched.
        if (info == null) { Util.Log("SetCardNameLabel info is null!"); return; }

        label.text = GetCardNameStr(info, playerName);
    }

    public static string GetNameColor(byte rank, string name)
    {
        // Builds an NGUI color tag from the rank color's RGB bytes, two uppercase hex digits each.
        // GR_STAR3 gives (35, 140, 235), which becomes "238CEB" and then "[238CEB]name[-]". Alpha
        // is not used.
        Color32 c = GetRankColor(rank);
        string hexaString = c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        string colorString = string.Format("[{0}]{1}[-]", hexaString, name);
        return colorString;
    }

    public static string GetStarNameColor(byte rank)
    {
        // Unknown ranks keep the first star text, and GetNameColor colors them with the default
        // case of GetRankColor.
        string displayname = GlobalString.Text_Star1;
        switch (rank)
        {
            case (byte)eC_RANK.GR_STAR1: { displayname = GlobalString.Text_Star1; break; }
            case (byte)eC_RANK.GR_STAR2: { displayname = GlobalString.Text_Star2; break; }
            case (byte)eC_RANK.GR_STAR3: { displayname = GlobalString.Text_Star3; break; }
            case (byte)eC_RANK.GR_STAR4: { displayname = GlobalString.Text_Star4; break; }
            case (byte)eC_RANK.GR_STAR5: { displayname = GlobalString.Text_Star5; break; }
            case (byte)eC_RANK.GR_STAR6: { displayname = GlobalString.Text_Star6; break; }
        }

        return GetNameColor(rank, displayname);
    }

    public static void SetFrame(eFrameSpKind kind, byte rank, UISprite frameSp)
    {
        // UnityEngine.Object's bool conversion skips null and destroyed sprites. The sprite comes
        // from the kind and the tint from the rank, so card, item and fragment frames share the
        // rank palette.
        if (frameSp)
        {
            frameSp.color = GetRankColor(rank);
            frameSp.spriteName = GetFrameSpName(kind);
        }
    }

    private static string GetFrameSpName(eFrameSpKind kind)
    {
        switch (kind)
        {
            case eFrameSpKind.card:
                return CARD_FRAME_NAME;
            case eFrameSpKind.item:
                return ITEM_FRAME_NAME;
            case eFrameSpKind.fragment:
                return FRAGMENT_FRAME_NAME;
        }

        // Any kind not listed above falls back to the item frame.
        return ITEM_FRAME_NAME;
    }

    public static Color32 GetRankColor(byte rank)
    {
        // Each star rank from one to six has its own color. Every other value, including the 0
        // used elsewhere for unknown or unranked items, gets the same color as star one.
        switch (rank)
        {
            case (byte)eC_RANK.GR_STAR1:
                return new Color32(255, 255, 255, 255);
            case (byte)eC_RANK.GR_STAR2:
                return new Color32(0, 255, 0, 255);
            case (byte)eC_RANK.GR_STAR3:
                return new Color32(35, 140, 235, 255);
            case (byte)eC_RANK.GR_STAR4:
                return new Color32(200, 85, 250, 255);
            case (byte)eC_RANK.GR_STAR5:
                return new Color32(255, 160, 0, 255);
            case (byte)eC_RANK.GR_STAR6:
                return new Color32(255, 0, 0, 255);
            default:
                return new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// 取得貼圖、框框等資訊，若是角色名稱是玩家名稱會同時change。ex fragment data
    /// </summary>
    /// <param name="data"></param>
    /// <param name="iconKind"></param>
    /// <param name="textureName"></param>
    /// <param name="kind"></param>
    /// <param name="category"></param>
    /// <param name="name"></param>
    public static void SetItemTextureWithFrame(ItemData data, out ResourceMgr.IconKind iconKind, out string textureName, out eFrameSpKind kind, out byte category, out string name)
    {
        // name and kind are preset, so each branch only has to set the icon kind, the texture and
        // the rank-like category used for the frame color.
        name = data.Name;
        kind = eFrameSpKind.item;

        // Equipment is ranked by the BaseRank of its equipment data, or 0 when that data is
        // missing, and shows its own icon.
        if (data.Category == (byte)ItemType.Equipment)
        {
            EquipmentData ed = DataStore.GetEquipmentData(data.ID);
            if (ed == null) { category = 0; }
            else { category = ed.BaseRank; }
            iconKind = ResourceMgr.IconKind.IK_PROP;
            textureName = data.Icon;
            return;
        }
        else if (data.Category == (byte)ItemType.Fragment)
        {
            kind = eFrameSpKind.fragment;
            // Fragments use the fragment frame and take their rank and icon from the item they
            // combine into, found through CombinationID.
            FragmentData fd = DataStore.GetFragmentData(data.ID);
            if (fd.FragmentKind == (byte)FragmentType.Equipment)
            {
                EquipmentData ed = DataStore.GetEquipmentData(fd.CombinationID);
                if (ed == null) { category = 0; }
                else { category = ed.BaseRank; }
                iconKind = ResourceMgr.IconKind.IK_PROP;
                ItemData ee = DataStore.GetItemData(fd.CombinationID);
                textureName = ee.Icon;
                return;
            }
            else if (fd.FragmentKind == (byte)FragmentType.Character)
            {
                // name is passed by value as ori_name before the out parameter is written, so the
                // helper still sees the fragment's original name.
                SetItemTextureWithFrame_Card(true, name, fd.CombinationID, out iconKind, out textureName, out category, out name);
                return;
            }
            else if (fd.FragmentKind == (byte)FragmentType.Prop)
            {
                // Prop fragments have no rank, so they use category 0 with the icon of the
                // combined item.
                category = 0;
                iconKind = ResourceMgr.IconKind.IK_PROP;
                ItemData ee = DataStore.GetItemData(fd.CombinationID);
                textureName = ee.Icon;
                return;
            }
        }

        // Also reached by fragments of any other kind, which keep the fragment frame set above.
        // Items outside the add-role function are ranked by Rare, while add-role items are drawn
        // as the card named in their first value.
        ItemInfoTabData ii = DataStore.GetItemInfoTabData(data.ID);
        if (ii == null || ii.Function != (int)ItemEffectType.IET_ADD_ROLE)
        {
            category = (byte)data.Rare;
            iconKind = ResourceMgr.IconKind.IK_PROP;
            textureName = data.Icon;
        }
        else
        {
            int cardId = (int)ii.Values[0];
            SetItemTextureWithFrame_Card(false, name, cardId, out iconKind, out textureName, out category, out name);
        }
    }

    static void SetItemTextureWithFrame_Card(bool isFragment, string ori_name, int cardID, out ResourceMgr.IconKind iconKind, out string textureName, out byte category, out string name)
    {
        // Category is the card rank, or 0 for the CardData.Null sentinel. The icon is the card's
        // role texture from the character icon set.
        name = string.Empty;
        CardData cd = DataStore.GetCardData(cardID);
        if (cd == CardData.Null) { category = 0; }
        else { category = cd.Rank; }
        iconKind = ResourceMgr.IconKind.IK_CHARACTER;
        textureName = cd.RoleTextureName;
        // For all four main-role indices, a character fragment gets Text_FragmentName formatted
        // with the player's name, while a card item goes through GetCardNameReplace, which swaps
        // only the first male and female indices. Other cards keep ori_name.
        if (CheckIsMainRole(cd.RankDownIdx))
        {
            if (isFragment)
            {
                name = string.Format(GlobalString.Text_FragmentName, DataStore.player.Name);
            }
            else
            {
                name = GetCardNameReplace(cd, ori_name);
            }
        }
        else
        {
            name = ori_name;
        }
    }

    public static void SetItemTextureWithFrame(ItemData data, UITexture texture, UISprite frameSp, UILabel nameLbl = null)
    {
        ResourceMgr.IconKind iconKind;
        string textureName;
        eFrameSpKind kind;
        byte category;
        string name;
        SetItemTextureWithFrame(data, out iconKind, out textureName, out kind, out category, out name);
        // Resolves everything through the out overload, then loads the icon and tints and picks
        // the frame. When a label is given, it writes the name colored by the same category as the
        // frame.
        ResourceMgr.SetIconTexture(iconKind, textureName, texture);
        SetFrame(kind, category, frameSp);
        if (nameLbl) { nameLbl.text = GetNameColor(category, name); }
    }

    public static void SetItemTextureWithFrame(int id, UITexture texture, UISprite frameSp, UILabel nameLbl = null)
    {
        ItemData data = DataStore.GetItemData(id);
        SetItemTextureWithFrame(data, texture, frameSp, nameLbl);
    }

    public static byte GetFragmentCategoryKind(ItemData data, out eFrameSpKind kind)
    {
        // Returns the same rank that the out overload of SetItemTextureWithFrame picks for
        // equipment and for equipment or character fragments, plus the frame kind. Prop fragments,
        // other fragments and every other item return 0, never Rare or a granted card's rank.
        kind = eFrameSpKind.item;
        if (data.Category == (byte)ItemType.Equipment)
        {
            EquipmentData ed = DataStore.GetEquipmentData(data.ID);
            if (ed == null) { return 0; }
            return ed.BaseRank;
        }
        else if (data.Category == (byte)ItemType.Fragment)
        {
            kind = eFrameSpKind.fragment;
            FragmentData fd = DataStore.GetFragmentData(data.ID);
            if (fd.FragmentKind == (byte)FragmentType.Equipment)
            {
                EquipmentData ed = DataStore.GetEquipmentData(fd.CombinationID);
                if (ed == null) { return 0; }
                return ed.BaseRank;
            }
            else if (fd.FragmentKind == (byte)FragmentType.Character)
            {
                CardData cd = DataStore.GetCardData(fd.CombinationID);
                if (cd == CardData.Null) { return 0; }
                return cd.Rank;
            }
        }

        return 0;
    }

    public static byte GetFragmentCategoryKind(int id, out eFrameSpKind kind)
    {
        ItemData data = DataStore.GetItemData(id);
        return GetFragmentCategoryKind(data, out kind);
    }

    /// <summary>
    /// 要用max value來決定是否要亮
    /// </summary>
    /// <param name="maxValue"></param>
    /// <param name="rankValue"></param>
    /// <param name="rankValueSp"></param>
    public static void SetRankValueSp(byte maxValue, byte rankValue, UISprite[] rankValueSp, bool isShowNextRank = false)
    {
        // Shows one pip for each index below maxValue and hides the rest. Among the shown pips,
        // indices below rankValue are filled, index rankValue is marked as next when
        // isShowNextRank is set, and the others are empty. With six sprites, maxValue 5, rankValue
        // 2 and isShowNextRank set: 0 and 1 are blue, 2 is green, 3 and 4 are empty, and 5 is
        // hidden. Only the array itself is null-checked.
        if (rankValueSp == null) { return; }

        for (int i = 0; i < rankValueSp.Length; i++)
        {
            if (i < maxValue)
            {
               rankValueSp[i].gameObject.SetActive(true);

               if (i < rankValue) { rankValueSp[i].spriteName = RANK_VALUE_BLUE; }
               else if (i == rankValue && isShowNextRank) { rankValueSp[i].spriteName = RANK_VALUE_GREEN; }
               else { rankValueSp[i].spriteName = RANK_VALUE_EMPTY; }
            }
            else
            {
                rankValueSp[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 卡片強化值最大值
    /// </summary>
    /// <returns></returns>
    public static byte RankValueLimit(CardData data)
    {
        // A null card reports 255, the byte maximum. Other non-main-role cards read the constant
        // table entry offset from CRV1Limit by Rank, so rank 3 reads CRV1Limit + 3, and the result
        // is truncated to a byte.
        if (data == null) { return 255; }

        //隊長
        if (data.ID == GlobalConst.MainRole_Male_1 || data.ID == GlobalConst.MainRole_Female_1)
        {
            // Only the first male and female main-role IDs are capped at 1, compared against the
            // card's own ID rather than RankDownIdx.
            return 1;
        }
        else
            return (byte)DataStore.GetConstantTabData((byte)((int)eConstantTab.CRV1Limit + data.Rank));
    }

    public static byte RankValueLimit(EquipmentData data)
    {
        if (data == null) { return 255; }
        // Equipment follows the same scheme, starting from ERV1Limit and offset by BaseRank; null
        // data gives 255.
        return (byte)DataStore.GetConstantTabData((byte)((int)eConstantTab.ERV1Limit + data.BaseRank));
    }

    public static string GetEffectStr(byte effect)
    {
        // Maps an equipment effect code to its text. Codes 15, 16, 17 and 20 give stat texts, 18
        // and 19 give the SP15 and SP16 texts, and the rest give the SP text of the same number.
        // Unknown codes are logged and give an empty string.
        switch (effect)
        {
            case 1: return GlobalString.Text_EffectSP1;
            case 2: return GlobalString.Text_EffectSP2;
            case 3: return GlobalString.Text_EffectSP3;
            case 4: return GlobalString.Text_EffectSP4;
            case 5: return GlobalString.Text_EffectSP5;
            case 6: return GlobalString.Text_EffectSP6;
            case 7: return GlobalString.Text_EffectSP7;
            case 8: return GlobalString.Text_EffectSP8;
            case 9: return GlobalString.Text_EffectSP9;
            case 10: return GlobalString.Text_EffectSP10;
            case 11: return GlobalString.Text_EffectSP11;
            case 12: return GlobalString.Text_EffectSP12;
            case 13: return GlobalString.Text_EffectSP13;
            case 14: return GlobalString.Text_EffectSP14;
            case 15: return GlobalString.Text_EffectStr;
            case 16: return GlobalString.Text_EffectHP;
            case 17: return GlobalString.Text_EffectInt;
            case 18: return GlobalString.Text_EffectSP15;
            case 19: return GlobalString.Text_EffectSP16;
            case 20: return GlobalString.Text_EffectMP;
            case 21: return GlobalString.Text_EffectSP21;
            case 22: return GlobalString.Text_EffectSP22;
            case 23: return GlobalString.Text_EffectSP23;
            case 24: return GlobalString.Text_EffectSP24;  // 技能書
            default: Util.Log("effect kind error"); return string.Empty;
        }
    }

    public static string GetEffectValueStr(EquipmentData data, int level, int rankvalue)
    {
        // The text is the effect name, "+", then the rounded value from GetEquipEffectValue. data
        // must be non-null here, because EffectKind is read before the value helper's null check
        // runs.
        return string.Format("{0}+{1}", GetEffectStr(data.EffectKind), GetEquipEffectValue(data, level, rankvalue));
    }

    public static int GetEquipEffectValue(EquipmentData data, int level, int rankvalue)
    {
        if (data == null) { return 0; }

        // Level grows the base value linearly, then rank value scales it by a percentage.
        // EffectValue 100, AddGrow 5 and level 3 give 110; with a per-rank percent of 0.1 and rank
        // value 2 that becomes 110 × 1.2 = 132. Halves round away from zero, so 12.5 gives 13.
        float value = data.EffectValue + (level - 1) * data.AddGrow;
        value *= 1 + DataCenter.ItemRankValueAddPercent * rankvalue;

        return (int)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// 取得裝備holder的戰力. 若沒裝備holder則為0
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static int GetEquipmentHoderBattlePower(ItemInfo info)
    {
        // Holder is the serial of the card wearing the item, and 0 when unworn. The card's
        // FightingPoint is returned, or 0 when the serial no longer resolves; SubData must be
        // non-null whenever info is.
        if (info != null && info.SubData.Holder > 0)
        {
            CardInfo c = DataStore.player.GetCardInfo(info.SubData.Holder);
            if (c != null)
            {
                return c.FightingPoint;
            }
        }

        return 0;
    }

    public static string GetEffectSpriteName(byte effect)
    {
        // Uses the same effect codes as GetEffectStr, and some codes share a sprite: 1 and 24, 2
        // and 23, 5 and 21, 6 and 22. Unknown codes give an empty string without logging.
        switch (effect)
        {
            case 1: return "magic_attack";
            case 2: return "attack_shield";         //提升對應屬性防禦力
            case 3: return "boost";
            case 4: return "missed";
            case 5: return "anti_boost";
            case 6: return "bullshot";             //某屬性傷害量數
            case 7: return "anti_poisoned";        //解除中毒狀態
            case 8: return "anti_lulled";
            case 9: return "anti_sleepy";
            case 10: return "anti_dizzy";
            case 11: return "anti_magic";          //解除某屬性異常狀態
            case 12: return "anti_freezed_speed";
            case 13: return "anti_disabled";
            case 14: return "icon_speed";
            case 15: return "icon_force";
            case 16: return "icon_power";
            case 17: return "icon_IQ";
            case 18: return "shield";              //給予職業guard stack
            case 19: return "anti_magic_attack";   //給予職業的護盾值
            case 20: return "icon_magic";
            case 21: return "anti_boost";         // enemyguardboostlock
            case 22: return "bullshot";           //對個屬性傷害量數
            case 23: return "attack_shield";      //提升對應屬性防禦力
            case 24: return "magic_attack";       // 技能書
            default: return string.Empty;
        }
    }

    public static string GetTeamFriendshipName(CardInfo info, int friendshipPos, FriendshipData friendshipData)
    {
        // friendshipPos indexes both the card's friendship flags and friendshipData.Data. The name
        // is wrapped in the on or off color format depending on whether the card has that
        // friendship.
        if (info.HasGotFriendship(friendshipPos))
        {
            return string.Format(COLOR_FRIENDSHIP_ON, friendshipData.Data[friendshipPos].Name);
        }
        else
        {
            return string.Format(COLOR_FRIENDSHIP_OFF, friendshipData.Data[friendshipPos].Name);
        }
    }

    /// <summary>
    /// 羈絆名稱色碼
    /// </summary>
    /// <param name="friendshipName"></param>
    /// <param name="getFriendship"></param>
    /// <returns></returns>
    public static string GetFriendshipNameWithColor(string friendshipName, bool getFriendship)
    {
        // Applies the same on/off coloring to a name the caller already has.
        if (getFriendship)
        {
            return string.Format(COLOR_FRIENDSHIP_ON, friendshipName);
        }
        else
        {
            return string.Format(COLOR_FRIENDSHIP_OFF, friendshipName);
        }
    }

    /// <summary>
    /// Get equipment kind name
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    public static string GetEquipKindName(byte kind)
    {
        // The four equipment kinds map to their texts, and any other kind gives an empty string.
        switch (kind)
        {
            case (byte)EquipmentType.Weapon: return GlobalString.Text_EquipmentKindWeapen;
            case (byte)EquipmentType.Armor: return GlobalString.Text_EquipmentKindArmor;
            case (byte)EquipmentType.Ring: return GlobalString.Text_EquipmentKindRing;
            case (byte)EquipmentType.Treasure: return GlobalString.Text_EquipmentKindTreasure;
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Get star level name for card and equipment
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public static string GetRankStr(byte rank)
    {
        // Covers star ranks one to five. Star six and any other value give an empty string,
        // whereas GetStarNameColor also has a text for star six.
        switch (rank)
        {
            case (byte)eC_RANK.GR_STAR1: return GlobalString.Text_Star1;
            case (byte)eC_RANK.GR_STAR2: return GlobalString.Text_Star2;
            case (byte)eC_RANK.GR_STAR3: return GlobalString.Text_Star3;
            case (byte)eC_RANK.GR_STAR4: return GlobalString.Text_Star4;
            case (byte)eC_RANK.GR_STAR5: return GlobalString.Text_Star5;
            default: return string.Empty;
        }
    }

    public static string GetCardJobName(byte job)
    {
        // Only the four combat jobs have names; any other job value, ExpMaterial included, gives
        // an empty string.
        switch (job)
        {
            case (byte)eCardJob.Fighter: return GlobalString.Text_Job1;
            case (byte)eCardJob.Warrior: return GlobalString.Text_Job2;
            case (byte)eCardJob.Wizard: return GlobalString.Text_Job3;
            case (byte)eCardJob.Thief: return GlobalString.Text_Job4;
        }

        return string.Empty;
    }

    public static string GetCardJobSp(byte job)
    {
        // Matches GetCardJobName, except that ExpMaterial also has an icon here.
        switch (job)
        {
            case (byte)eCardJob.Fighter: return "icon_fighter";
            case (byte)eCardJob.Warrior: return "icon_warrior";
            case (byte)eCardJob.Wizard: return "icon_wizard";
            case (byte)eCardJob.Thief: return "icon_thief";
            case (byte)eCardJob.ExpMaterial: return "icon_all_career";
        }

        return string.Empty;
    }

    public static string GetGiftKindStr(int kind)
    {
        // The five gift kinds map to their texts, and unlisted kinds give an empty string.
        switch (kind)
        {
            case (int)eGiftKind.GK_CHARACTER: return GlobalString.Text_GiftKind1;
            case (int)eGiftKind.GK_RUNE: return GlobalString.Text_GiftKind2;
            case (int)eGiftKind.GK_MATERIAL: return GlobalString.Text_GiftKind3;
            case (int)eGiftKind.GK_ITEM: return GlobalString.Text_GiftKind4;
            case (int)eGiftKind.GK_RESOURCE: return GlobalString.Text_GiftKind5;
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 是否能升级
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static bool CheckCardLvUp(CardInfo info, bool isShowMsg = false)
    {
        // The player-level cap is checked before the card's own LevelLimit. So a level 30 card
        // with player level 30 and LevelLimit 30 reports the player-level message. Messages appear
        // only when isShowMsg is set, and info and its data must be non-null.
        if (info.Lv >= DataStore.player.Level)
        {
            if (isShowMsg)
            {
                CentralMsg.ShowMsg(GlobalString.PlayerLvLimit);
            }

            return false;
        }

        if (info.Lv >= (int)info.data.LevelLimit)
        {
            if (isShowMsg)
            {
                CentralMsg.ShowMsg(GlobalString.CardLvLimit);
            }

            return false;
        }

        return true;
    }

    public static bool CheckIsMainRole(int id)
    {
        // Accepts both the first and second male and female main-role IDs, whereas
        // GetCardNameReplace and RankValueLimit test only the first pair.
        return id == GlobalConst.MainRole_Male_1 || id == GlobalConst.MainRole_Male_2
            || id == GlobalConst.MainRole_Female_1 || id == GlobalConst.MainRole_Female_2;
    }
    #endregion

    #region Skill

    /// <summary>
    /// 取得技能屬性背景 icon
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    public static string GetSkillPropertySp(byte kind)
    {
        // Element kinds 1 to 4 each have an icon; every other kind falls back to the round button
        // sprite.
        switch (kind)
        {
            //fire
            case 1: return "icon_fire";
            //ice
            case 2: return "icon_ice";
            //闪电
            case 3: return "icon_flash";
            //草
            case 4: return "icon_grass";
        }

        return "BUTTON_round_01";
    }

    public static void SetSkillPropertySp(byte effect, UISprite targetSprite)
    {
        // Resolves the sprite name here and leaves applying it to ResourceMgr.
        string resultName = GetSkillPropertySp(effect);
        ResourceMgr.SetSkillPropertySp(resultName, targetSprite);
    }

    /// <summary>
    /// 取得技能屬性顏色
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    public static Color GetSkillPropertyColor(byte kind)
    {
        // Kinds 1 to 4 get their own component sets, and every other kind gets the fallback set at
        // the end.
        switch (kind)
        {
            //fire
            case 1: return new Color(255, 0, 0, 255);
            //ice
            case 2: return new Color(0, 0, 255, 255);
            //闪电
            case 3: return new Color(255, 255, 0, 255);
            //草
            case 4: return new Color(0, 255, 0, 255);
        }

        return new Color(255, 255, 255, 255);
    }
    #endregion

    #region Item

    public static string GetPropsCategoryStr(byte category)
    {
        // Maps a category byte to its display text; unlisted categories give an empty string.
        switch (category)
        {
            case (byte)ItemType.Prop: return GlobalString.Props;
            case (byte)ItemType.Equipment: return GlobalString.Equipment;
            case (byte)ItemType.LuckyBag: return GlobalString.Category_LuckyBag;
            case (byte)ItemType.Gift: return GlobalString.Category_Gifts;
            case (byte)ItemType.Fragment: return GlobalString.Category_Fragment;
            case (byte)ItemType.Other: return GlobalString.Category_Other;
            case (byte)ItemType.SkillBook: return GlobalString.Category_SkillBook;
            case (byte)ItemType.Key: return GlobalString.Category_Key;
        }

        return string.Empty;
    }

    #endregion

    #region 羈絆
    /// <summary>
    /// 判斷羈絆是否有湊齊
    /// </summary>
    /// <param name="friendshipData"></param>
    /// <param name="teamCards">隊伍上卡片刪除代表只看card serial</param>
    /// <param name="equipments">隊伍上卡片裝備刪除代表只看card serial</param>
    /// <param name="cardSerial">teamCards或equipments是null時用觀看卡片Serial來看羈絆</param>
    /// <returns></returns>
    public static bool[] CheckGotFriendships(FriendshipData friendshipData, List<CardInfo> teamCards,
        List<ItemInfo> equipments, int cardSerial)
    {
        // Returns null when there is no data, otherwise one flag per friendship entry, in the same
        // order as friendshipData.Data.
        if (friendshipData == null) { return null; }

        bool[] gotFrendships = new bool[friendshipData.Data.Length];
        for (int i = 0; i < friendshipData.Data.Length; i++)
        {
            // Flags start false, and condition types other than Character and Equipment never set
            // them.
            gotFrendships[i] = false;

            switch (friendshipData.Data[i].Condition)
            {
                case (int)FriendshipConditionType.Character:
                    // A character condition counts only when the viewed card, cardSerial, is on
                    // the team. Then any team card whose FriendshipIdx equals ConditionVal
                    // satisfies it, including the viewed card itself.
                    if (teamCards == null) { break; }

                    // The predicate runs inside FindIndex before FindIndex returns; -1 means the
                    // viewed card is not in teamCards.
                    int cardPos = teamCards.FindIndex(delegate(CardInfo card)
                    {
                        if (card.Serial == cardSerial)
                        {
                            return true;
                        }
                        return false;
                    });

                    if (cardPos == -1) { break; }

                    // Null cards and cards without data are skipped. The first match sets the flag
                    // and stops the scan.
                    for (int j = 0; j < teamCards.Count; j++)
                    {
                        CardInfo card = teamCards[j];
                        if (card == null || card.data == null) { continue; }

                        if (card.data.FriendshipIdx == friendshipData.Data[i].ConditionVal)
                        {
                            gotFrendships[i] = true;
                            break;
                        }
                    }

                    break;

                case (int)FriendshipConditionType.Equipment:
                    // An equipment condition checks every item in the list, regardless of
                    // cardSerial. Any item whose RankUpBaseID equals ConditionVal sets the flag,
                    // and later matches leave it set.
                    if (equipments == null) { break; }
                    for (int j = 0; j < equipments.Count; j++)
                    {
                        ItemInfo equipment = equipments[j];
                        if (equipment == null || equipment.equipmentData == null) { continue; }
                        if (equipment.equipmentData.RankUpBaseID == friendshipData.Data[i].ConditionVal)
                        {
                            gotFrendships[i] = true;
                        }
                    }
                    break;
            }
        }

        return gotFrendships;
    }

    #endregion

    #region 戰力(基本)
    /// <summary>
    /// 取得卡片裝備
    /// </summary>
    /// <param name="card"></param>
    /// <param name="equipments"></param>
    /// <returns></returns>
    public static List<ItemInfo> GetCardEquipments(CardInfo card, List<ItemInfo> equipments)
    {
        // The result follows the order of the card's equipment slots. Slots whose serial matches
        // no item are skipped, so the result can be shorter than card.Equipment.
        List<ItemInfo> cardEquipments = new List<ItemInfo>();

        for (int i = 0; i < card.Equipment.Length; i++)
        {
            // The predicate reads the loop variable i, which works because Find runs it
            // synchronously before the loop advances. The first item with the slot's serial wins.
            ItemInfo itemInfo = equipments.Find(delegate(ItemInfo info)
            {
                if (info.Serial == card.Equipment[i])
                {
                    return true;
                }
                return false;
            });

            if (itemInfo != null)
            {
                cardEquipments.Add(itemInfo);
            }
        }

        return cardEquipments;
    }
    #endregion

    #region 戰力模擬

    /// <summary>
    /// 模擬增加戰鬥船隻數值後卡片戰鬥
    /// </summary>
    /// <param name="card"></param>
    /// <param name="ship"></param>
    /// <param name="job"></param>
    /// <returns></returns>
    public static int SimulateFightingPointForShipValues(CardInfo card, ShipInfo ship, int job)
    {
        // A null ship, or a ship without data, returns 0 and leaves the card untouched.
        if (ship == null) { return 0; }

        ShipData shipData = ship.shipData;
        if (shipData == null) { return 0; }

        CharacterValues values = new CharacterValues();

        // job indexes the ship's per-position bonuses, and only the one stat named by that entry's
        // addType gets a value: base stat × (addValueBase + AdditionValue × (Level − 1)) × 0.01.
        // Base HP 1000, addValueBase 10, AdditionValue 2 and ship level 4 give 1000 × 16 × 0.01 =
        // 160 HP.
        switch(shipData.posAddAttributes[job].addType)
        {
            case eShipAddAttributeType.AABT_HP:
                values.HP = card.BaseValues.HP * (shipData.posAddAttributes[job].addValueBase + shipData.AdditionValue * (ship.Level - 1)) * 0.01f;
            break;
            case eShipAddAttributeType.AABT_STR:
                values.Str = card.BaseValues.Str * (shipData.posAddAttributes[job].addValueBase + shipData.AdditionValue * (ship.Level - 1)) * 0.01f;
            break;
            case eShipAddAttributeType.AABT_INT:
                values.Int = card.BaseValues.Int * (shipData.posAddAttributes[job].addValueBase + shipData.AdditionValue * (ship.Level - 1)) * 0.01f;
            break;
            case eShipAddAttributeType.AABT_AGI:
                values.Agi = card.BaseValues.Agi * (shipData.posAddAttributes[job].addValueBase + shipData.AdditionValue * (ship.Level - 1)) * 0.01f;
            break;
        }

        // The card keeps these ship values after the call. ShipValues is replaced and the totals
        // are recomputed before FightingPoint is read, so the reading includes this ship's bonus
        // and no earlier ship's.
        card.ShipValues = values;
        card.ResetTotalValues();

        return card.FightingPoint;
    }

    /// <summary>
    /// 模擬增加戰鬥船隻數值後隊伍戰力. (不會計算友誼加成因為是同一支艦隊)
    /// </summary>
    /// <param name="ship"></param>
    /// <returns></returns>
    public static int SimulateTotalFightingPointForShipValues(ShipInfo ship)
    {
        PlayerInfo player = DataStore.player;

        int totalPower = 0;

        // Loop index i serves both as the team slot and as the job index for the ship bonus. It
        // covers every team slot.
        for (int i = 0; i < player.Team.Length; i++)
        {
            // Team holds card serials, and slots that resolve to no card add nothing to the total.
            CardInfo card = player.GetCardInfo(player.Team[i]);
            if (card != null)
            {
                totalPower += SimulateFightingPointForShipValues(card, ship, i);
            }
        }

        return totalPower;
    }

    /// <summary>
    /// 模擬戰鬥船隻數值隊伍戰力差異
    /// </summary>
    /// <param name="oldShip"></param>
    /// <param name="newShip"></param>
    /// <returns></returns>
    public static int SimulateTotalFightingPointChangeForShipValues(ShipInfo oldShip, ShipInfo newShip)
    {
        // Each call rewrites the team cards' ship values, so running old before new leaves every
        // team card holding the new ship's values. A positive result means the new ship raises
        // team power.
        int powerOld = SimulateTotalFightingPointForShipValues(oldShip);
        int powerNew = SimulateTotalFightingPointForShipValues(newShip);

        return powerNew - powerOld;
    }
    #endregion

    #region Sort

    /// <summary>
    /// 依戰力最低先排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int SortEquipmentWorst(ItemInfo a, ItemInfo b)
    {
        // Ascending BaseRank puts the lowest-ranked equipment first. When either side lacks
        // equipment data, the method returns 1.
        if (a.equipmentData == null || b.equipmentData == null) { return 1; }

        if (a.equipmentData.BaseRank > b.equipmentData.BaseRank)
        {
            return 1;
        }
        else if (a.equipmentData.BaseRank < b.equipmentData.BaseRank)
        {
            return -1;
        }

        // not treasure first
        if (a.equipmentData.Kind != (int)EquipmentType.Treasure && b.equipmentData.Kind == (int)EquipmentType.Treasure)
            return 1;
        else if (a.equipmentData.Kind == (int)EquipmentType.Treasure && b.equipmentData.Kind != (int)EquipmentType.Treasure)
            return -1;

        // At equal BaseRank, the checks just above place a treasure before a non-treasure; any
        // remaining ties go to SortEquipmentWorst_Sub.
        return SortEquipmentWorst_Sub(a, b);
    }

    static int SortEquipmentWorst_Sub(ItemInfo a, ItemInfo b)
    {
        // Every key ascends in turn: Kind, LimitRank, rank value, level, then ID. The result is 0
        // only when all five are equal, and equipmentData and SubData must be present on both
        // sides.
        if (a.equipmentData.Kind > b.equipmentData.Kind)
            return 1;
        else if (a.equipmentData.Kind < b.equipmentData.Kind)
            return -1;

        if (a.equipmentData.LimitRank > b.equipmentData.LimitRank)
            return 1;
        else if (a.equipmentData.LimitRank < b.equipmentData.LimitRank)
            return -1;

        if (a.SubData.RankValue > b.SubData.RankValue)
            return 1;
        else if (a.SubData.RankValue < b.SubData.RankValue)
            return -1;

        if (a.SubData.Level > b.SubData.Level)
            return 1;
        else if (a.SubData.Level < b.SubData.Level)
            return -1;

        if (a.ID > b.ID)
            return 1;
        else if (a.ID < b.ID)
            return -1;

        return 0;
    }

    /// <summary>
    /// 依背包裝備的強化方向排序 戰力最強 / base id / 強化階層 / 等級
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int SortBagEquipList(ItemInfo a, ItemInfo b)
    {
        // Equipment worn by a card comes first. After that, BaseRank, LimitRank, rank value and
        // level descend, Kind ascends between BaseRank and LimitRank, and ID ascends last. Missing
        // equipment data on either side returns 0 once the worn check has passed.
        if (a.SubData.Holder > 0 && b.SubData.Holder == 0)
            return -1;
        else if (a.SubData.Holder == 0 && b.SubData.Holder > 0)
            return 1;

        if (a.equipmentData == null || b.equipmentData == null) { return 0; }

        if (a.equipmentData.BaseRank > b.equipmentData.BaseRank)
            return -1;
        else if (a.equipmentData.BaseRank < b.equipmentData.BaseRank)
            return 1;

        if (a.equipmentData.Kind > b.equipmentData.Kind)
            return 1;
        else if (a.equipmentData.Kind < b.equipmentData.Kind)
            return -1;

        if (a.equipmentData.LimitRank > b.equipmentData.LimitRank)
            return -1;
        else if (a.equipmentData.LimitRank < b.equipmentData.LimitRank)
            return 1;

        if (a.SubData.RankValue > b.SubData.RankValue)
            return -1;
        else if (a.SubData.RankValue < b.SubData.RankValue)
            return 1;

        if (a.SubData.Level > b.SubData.Level)
            return -1;
        else if (a.SubData.Level < b.SubData.Level)
            return 1;

        if (a.ID < b.ID)
            return -1;
        else if (a.ID > b.ID)
            return 1;

        return 0;
    }

    /// <summary>
    /// 卡片穿裝備的強化方向排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int SortCardEquipList(ItemInfo a, ItemInfo b)
    {
        // Orders the same way as SortBagEquipList but without the Kind key: worn items first, then
        // BaseRank, LimitRank, rank value and level descending, and ID ascending.
        if (a.SubData.Holder > 0 && b.SubData.Holder == 0)
            return -1;
        else if (a.SubData.Holder == 0 && b.SubData.Holder > 0)
            return 1;

        if (a.equipmentData == null || b.equipmentData == null) { return 0; }

        if (a.equipmentData.BaseRank > b.equipmentData.BaseRank)
            return -1;
        else if (a.equipmentData.BaseRank < b.equipmentData.BaseRank)
            return 1;

        if (a.equipmentData.LimitRank > b.equipmentData.LimitRank)
            return -1;
        else if (a.equipmentData.LimitRank < b.equipmentData.LimitRank)
            return 1;

        if (a.SubData.RankValue > b.SubData.RankValue)
            return -1;
        else if (a.SubData.RankValue < b.SubData.RankValue)
            return 1;

        if (a.SubData.Level > b.SubData.Level)
            return -1;
        else if (a.SubData.Level < b.SubData.Level)
            return 1;

        if (a.ID > b.ID)
            return 1;
        else if (a.ID < b.ID)
            return -1;

        return 0;
    }

    /// <summary>
    /// 依卡牌強化方向 戰力最強 / base id / 強化階層 / 等級 / 編號
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int SortCardBest(CardInfo a, CardInfo b)
    {
        // Team members come before all other cards. Then Rank, RankLimit, rank value and level
        // descend, and ID ascends; both cards need data.
        bool isTeamA = DataStore.player.IsTeamMember(a.Serial);
        bool isTeamB = DataStore.player.IsTeamMember(b.Serial);
        if (isTeamA && !isTeamB)
            return -1;
        else if (!isTeamA && isTeamB)
            return 1;

        if (a.data.Rank > b.data.Rank)
            return -1;
        else if (a.data.Rank < b.data.Rank)
            return 1;

        if (a.data.RankLimit > b.data.RankLimit)
            return -1;
        else if (a.data.RankLimit < b.data.RankLimit)
            return 1;

        if (a.RankValue > b.RankValue)
            return -1;
        else if (a.RankValue < b.RankValue)
            return 1;

        if (a.Lv > b.Lv)
            return -1;
        else if (a.Lv < b.Lv)
            return 1;

        if (a.ID < b.ID)
            return -1;
        else if (a.ID > b.ID)
            return 1;

        return 0;
    }

    /// <summary>
    /// 依卡牌強化方向 戰力最低 / base id / 強化階層 / 等級 / 編號
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int SortCardWorst(CardInfo a, CardInfo b)
    {
        // Team members still come first, but here Rank, RankLimit, rank value and level ascend, so
        // weaker cards lead among the rest. ID ascends last.
        bool isTeamA = DataStore.player.IsTeamMember(a.Serial);
        bool isTeamB = DataStore.player.IsTeamMember(b.Serial);
        if (isTeamA && !isTeamB)
            return -1;
        else if (!isTeamA && isTeamB)
            return 1;

        if (a.data.Rank > b.data.Rank)
            return 1;
        else if (a.data.Rank < b.data.Rank)
            return -1;

        if (a.data.RankLimit > b.data.RankLimit)
            return 1;
        else if (a.data.RankLimit < b.data.RankLimit)
            return -1;

        if (a.RankValue > b.RankValue)
            return 1;
        else if (a.RankValue < b.RankValue)
            return -1;

        if (a.Lv > b.Lv)
            return 1;
        else if (a.Lv < b.Lv)
            return -1;

        if (a.ID < b.ID)
            return -1;
        else if (a.ID > b.ID)
            return 1;

        return 0;
    }
    #endregion

    /// <summary>
    /// 設置標籤顏色，藍色表示使用中，白色表示取消
    /// </summary>
    /// <param name="tablbl"></param>
    /// <param name="isSelect"></param>
    public static void SetTabLbl(UILabel tablbl, bool isSelect)
    {
        if (isSelect)
        {
            tablbl.color = TabBlue;
        }

        else
        {
            tablbl.color = TabBlack;
        }
    }
}
