/// <summary>
/// 來源的資料
/// </summary>
public class sItemHintData
{
    public string NameStr;
    public bool BtnEnable;
    public bool BtnActive;
    public System.Action Act;

    /// <summary>
    /// The defaults are a visible, enabled button with empty text and no action; each builder
    /// overrides only the fields it needs.
    /// </summary>
    public sItemHintData()
    {
        NameStr = string.Empty;
        BtnEnable = true;
        BtnActive = true;
        Act = null;
    }
}
