/// <summary>
/// Month card reminder dialog raising detail open, detail close and buy events, and taking label
/// text for its simple and detail views.
/// </summary>
public interface IMonthCardRemindBuyUI
{
    event System.Action OnShowDetailInfo;
    event System.Action OnCloseDetailInfo;
    event System.Action OnBuyMonthCard;

    void SetDetailGroupActive(bool isActive);
    void SetDetailInfoLabel(string str);
    void SetSimpleMsgLabel(string str);
    void SetSimpleRBtnLable(string str);
    void DestroyUI();
}
