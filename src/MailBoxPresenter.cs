using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Presenter of the mail box: fills the pooled rows by mail index, claims one mail or all of them,
/// and deletes a mail that has nothing attached. A claimed or deleted mail leaves the list.
/// </summary>
public class MailBoxPresenter
{
    const string BG_NAME = "UI_bg_player";

    private IMailBoxView view;
    private IMailBoxRepository repository;
    private List<MailInfo> mails;

    public MailBoxPresenter(IMailBoxView view, List<MailInfo> mails) : this(view, new MailBoxRepository(), mails)
    {
    }

    public MailBoxPresenter(IMailBoxView view, IMailBoxRepository repository, List<MailInfo> mails)
    {
        this.view = view;
        this.repository = repository;
        this.mails = mails ?? new List<MailInfo>();
    }

    public IEnumerator Init()
    {
        CallbackGroup group = new CallbackGroup().add<string, Texture2D>(AssetLoader.loadUiBackground, BG_NAME, t => t != null);
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }
        yield return null;

        view.SetTitle(GlobalString.Title_MailBox);
        view.ChangeBackground(BG_NAME);
        view.CreateChild(mails);
        view.SetClaimAllBtnEnable(mails.Exists(HasAttachment));
    }

    public void OnClaimAllClick()
    {
        var checkCardRewardAniData = DataStore.player.GetCardBookClone();
        repository.SendClainAll(reward =>
        {
            mails.RemoveAll(HasAttachment);
            RenewList();
            ShowReward(reward, checkCardRewardAniData);
        });
    }

    public void OnSetData(GameObject obj, int index)
    {
        MailChild child = obj.GetComponent<MailChild>();
        child.Index = index;
        // The wrap content shows or hides the pooled rows by position, so a row past the last mail
        // is emptied rather than hidden.
        foreach (Transform part in obj.transform)
        {
            NGUITools.SetActive(part.gameObject, index < mails.Count);
        }
        if (index >= mails.Count) return;

        MailInfo mail = mails[index];
        child.TitleLbl.text = mail.Title;
        child.DescLbl.text = mail.Desc;
        child.TimeLbl.text = GetExpireStr(mail);

        bool attached = HasAttachment(mail);
        NGUITools.SetActive(child.IconObj, attached);
        NGUITools.SetActive(child.ClaimBtnObj, attached);
        NGUITools.SetActive(child.DeleteBtnObj, !attached);
        if (attached)
        {
            CardDataController.SetItemTextureWithFrame(mail.Content, child.IconSp, child.IconFrame);
            child.IconNumLbl.text = mail.Num.ToString();
        }
        child.ClaimBtnLbl.text = GlobalString.Text_Claim;
        child.DeleteBtnLbl.text = GlobalString.Button_Delete;
        child.ClaimAct = OnClaim;
        child.DeleteAct = OnDelete;
    }

    /// <summary>
    /// Redraws a pooled row for the mail it showed; false when that mail is gone.
    /// </summary>
    public bool OnRenewChild(GameObject obj)
    {
        int index = obj.GetComponent<MailChild>().Index;
        OnSetData(obj, index);
        return index < mails.Count;
    }

    private void OnClaim(MailChild child)
    {
        App.playSound(AudioBox.instance.Take01Sound);
        MailInfo mail = mails[child.Index];
        var checkCardRewardAniData = DataStore.player.GetCardBookClone();
        repository.SendClainMail(mail._id, reward =>
        {
            mails.Remove(mail);
            RenewList();
            ShowReward(reward, checkCardRewardAniData);
        });
    }

    private void OnDelete(MailChild child)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        MailInfo mail = mails[child.Index];
        repository.SendDeleteMail(mail._id, () =>
        {
            mails.Remove(mail);
            RenewList();
        });
    }

    private void RenewList()
    {
        view.RenewAllChild(mails);
        view.SetClaimAllBtnEnable(mails.Exists(HasAttachment));
    }

    private static bool HasAttachment(MailInfo mail)
    {
        return mail.Content != 0 && mail.Num > 0;
    }

    /// <summary>
    /// Expire 0 never expires; otherwise the days left, rounded up, and the sending date.
    /// </summary>
    private static string GetExpireStr(MailInfo mail)
    {
        if (mail.Expire == 0)
        {
            return GlobalString.Text_MailBoxExistForever;
        }
        int days = (int)Math.Ceiling((mail.Expire - DataStore.serverTime) / 86400.0);
        return string.Format(GlobalString.Text_MailBoxExpireTime, Math.Max(days, 0), Util.longToDateTime(mail.SendTime).ToString("yyyy/MM/dd"));
    }

    private static void ShowReward(List<ItemGroup> reward, Dictionary<int, byte> checkCardRewardAniData)
    {
        if (reward == null || reward.Count == 0) return;
        GetCardAniPanel.Create(reward, checkCardRewardAniData, () => RewardHintUI.CreateShowData(reward));
    }
}
