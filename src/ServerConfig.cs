public class ServerConfig
{
	/// <summary>
    /// 探索體力恢復時間
    /// </summary>
    public int ExploreApRecoverTime = 600;
    public int MaxExploreApChargeCount = 3;
    
    /// <summary>
    /// 移動體力
    /// </summary>
    public int ApRecoverTime = 600;
    public int EnergyChargeCount = 3;

    /// <summary>
    /// 傭兵更新倒數時間
    /// </summary>
    public int TavernUpdateSeconds = 7200;

    /// <summary>
    /// 裝備更新倒數時間
    /// </summary>
    public int EquipUpdateSeconds = 7200;

    /// <summary>
    /// 競技場點數恢復時間
    /// </summary>
    public int arenaPointRevoerTime = 3600;

    /// <summary>
    /// 升等所需的基本經驗值
    /// </summary>
    public int[] upgradeBasicExp = new int[]{100,  200,  500, 1000, 1500, 2000, 3000, 5000};

    /// <summary>
    /// Ratio 0.4 as a fraction, e.g. 1000 base experience becomes 400 off.
    /// </summary>
    public float  upgradeExpDiscontRatio = 0.4F;
 
    public double upgradeSkillRate = 0.05;
    
    
    
    /// <summary>
    /// 儲存盤抽卡費用
    /// </summary>
    public int moneyDrawCost = 5;
    
    /// <summary>
    /// 友情點數抽卡費用
    /// </summary>
    public int friendDrawCost = 200;
    
    public int restoreStaminaCost = 1;
    
    public int restoreArenaCost = 1;
    
    
    
    /// <summary>
    /// 變身卡片 上限
    /// </summary>
    public int maxCardNum = 200;
	
	/// <summary>
	/// 倉庫最大格子數
	/// </summary>
	public int maxItemNum = 200;
    
    /// <summary>
    /// 變身卡片 上限擴充費用
    /// </summary>
    public int extendCardCost = 1;
	
	/// <summary>
    /// 倉庫 上限擴充費用
    /// </summary>
    public int extendItemCost = 1;
    
    /// <summary>
    /// 卡片上限每次增加值
    /// </summary>
    public int eachAddCardNum = 5;
	
	/// <summary>
    /// 倉庫上限每次增加值
    /// </summary>
    public int eachAddItemNum = 5;
    
    public int continueCost = 1;
	//設施
	public int[] facilityLockLv = new int[]{10,10,10,10,10,10};
	public bool isInReview = true;

}
