/// <summary>
/// Holds value-only enums shared by other code. Several use explicit numbers that are neither
/// zero-based nor contiguous, so an integer converted to one of these enums must use these exact
/// values, not declaration order.
/// </summary>
public enum BattleStepStyle
{
    /// <summary>
    /// Values skip 3 to 6, 9 and 16, and FifthSubIcon (8) sits between entries numbered 15 and 10,
    /// so casting one of the skipped integers yields an unnamed value.
    /// </summary>
    FirstSubIcon = 1,
    SceneRole = 2,
    MercenaryRole = 7,
    ThirdSubIcon = 14,
    ForthSubIcon = 15,
    FifthSubIcon = 8,
    MercenarySkill = 10,
    MercenaryOk = 11,
    HPItem = 12,
    FirstSkill = 13,
    ThirdSkill = 17,
    SecondSubIcon = 18,
}

/// <summary>
/// Numbering starts at 1, so the default value 0 matches no member.
/// </summary>
public enum CardGachaKind
{
    FRIENDSHIP = 1,
    GEM = 2,
}

public enum CharacterSide
{
    Left = 0,
    Right = 1,
    None = 2,
}

public enum ChestType
{
    GiftBox = 0,
    LuckyBag = 1,
}

public enum DataMode
{
    REPLACE = 0,
    UPDATE = 1,
    APPEND = 2,
    REMOVE = 3,
}

/// <summary>
/// ERROR is -1, outside the 0 to 10 range of the data kinds, so it cannot collide with any of them.
/// </summary>
public enum DataType
{
    ERROR = -1,
    PLAYER_INFO = 0,
    CARD_LIST = 1,
    ITEM_LIST = 2,
    TEAM_LIST = 3,
    ACTIVE_TEAM = 4,
    TOWN_INFO = 5,
    GUARD_LIST = 6,
    QUEST_LIST = 7,
    EVENT_LIST = 8,
    SHIP_LIST = 9,
    CARD_SHARED_DATA = 10,
}

public enum DifficultyKind
{
    Easy = 0,
    Normal = 1,
    Hard = 2,
}

/// <summary>
/// Matching names carry different numbers here and in EditMode: Enemy is 2 here and 1 there. A
/// direct cast between the two enums would turn Enemy into Boss, so conversion has to go by name.
/// </summary>
public enum DisplayMode
{
    All = 0,
    Transport = 1,
    Enemy = 2,
    Boss = 3,
    Elite = 4,
    NPC = 5,
    Treasure = 6,
    Story = 7,
    Trigger = 8,
    RollingRoad = 9,
    Exit = 10,
    Marsh = 11,
}

public enum DisplayType
{
    StageTag = 0,
    StageData = 1,
}

public enum DrawCardKind
{
    GEM = 1,
}

/// <summary>
/// This enum has no Transport or Exit, so those two DisplayMode values have no counterpart here.
/// </summary>
public enum EditMode
{
    None = 0,
    Enemy = 1,
    Boss = 2,
    Elite = 3,
    NPC = 4,
    Treasure = 5,
    Story = 6,
    Trigger = 7,
    RollingRoad = 8,
    Marsh = 9,
}

public enum EverydayMissionType
{
    Null = 0,
    Mission = 1,
    Achievement = 2,
}

public enum ExploreFuncKind
{
    Tavern = 0,
    EquipmentVendor = 1,
    Myst = 2,
    Explore = 3,
}

public enum ExploreResultKind
{
    Regular = 0,
    Big = 1,
    Super = 2,
    SuperBig = 3,
}

public enum FragmentType
{
    Character = 0,
    Equipment = 1,
    Prop = 2,
    Stage = 3,
}

public enum FriendshipConditionType
{
    Character = 1,
    Equipment = 2,
}

public enum GiftBoxTabKind
{
    LoginReward = 0,
    LevelReward = 1,
}

/// <summary>
/// All five codes are negative, -1 to -5, which keeps zero and positive integers free of any error
/// meaning.
/// </summary>
public enum GiftCodeErrors
{
    HadGot = -1,
    WrongCode = -2,
    ExpireCode = -3,
    NotBeginCode = -4,
    HadGotBySomeone = -5,
}

public enum GiftType
{
    Accessories = 0,
    Weapon = 1,
    Food = 2,
    Antique = 3,
    Special = 4,
}

public enum GuideClickKind
{
    Treasure = 0,
    NpcEvent = 1,
}

public enum GuideEventDataKind
{
    None = 0,
    ClickTarget = 1,
    Slide = 2,
}
