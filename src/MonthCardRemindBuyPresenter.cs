/*
 * Drives a month-card reminder dialog through IMonthCardRemindBuyUI. The constructor fills the
 * labels for the given card kind at once, the detail group is shown and hidden on request, and the
 * buy action switches the main UI to the store page.
 */
using UnityEngine;

public class MonthCardRemindBuyPresenter
{
    private IMonthCardRemindBuyUI view;

    private eMonthCardKind monthCardKind;

    public MonthCardRemindBuyPresenter(IMonthCardRemindBuyUI view, eMonthCardKind monthCardKind)
    {
        this.view = view;
        this.monthCardKind = monthCardKind;
        Init();
    }

    /// <summary>
    /// Small and big cards differ only in the intro text and in which player card info gives the
    /// day count. Any other kind leaves the intro and button label unset and formats the message
    /// with 0 days.
    /// </summary>
    private void Init()
    {
        view.SetDetailGroupActive(false);
        int DaysLeft = 0;

        switch (monthCardKind)
        {
            case eMonthCardKind.MC_SMALL:
                {
                    view.SetDetailInfoLabel(GlobalString.Text_MonthDetailIntro1);
                    DaysLeft = RemindManager.instance.GetMonthCardReminderDays(DataStore.player.SmallMonthCardInfo);
                    view.SetSimpleRBtnLable(GlobalString.Button_JumpTo);
                }
                break;

            case eMonthCardKind.MC_BIG:
                {
                    view.SetDetailInfoLabel(GlobalString.Text_MonthDetailIntro2);
                    DaysLeft = RemindManager.instance.GetMonthCardReminderDays(DataStore.player.HugeMonthCardInfo);
                    view.SetSimpleRBtnLable(GlobalString.Button_JumpTo);
                }
                break;
        }

        view.SetSimpleMsgLabel(string.Format(GlobalString.Text_OpenMonthCardDetailInfo, DaysLeft));
    }

    public void OnShowDetailInfo()
    {
        view.SetDetailGroupActive(true);
    }

    public void OnCloseDetailInfo()
    {
        view.SetDetailGroupActive(false);
    }

    public void OnBuyMonthCard()
    {
        MainUI.ChangePage(MainFuncKind.Store, true);
    }
}
