/*
 * Connects one recover dialog view to one repository that supplies texts, counts, costs and the
 * purchase call for a resource. The constructor hooks view and repository events before Init fills
 * the labels. OK either points to the store, sends a purchase or refuses; only a successful server
 * reply closes the view.
 */
using UnityEngine;

public class RecoverDialogPresenter
{
    private IRecoerDialogView view;
    private IRecoverDialogRepository repository;

    public RecoverDialogPresenter(IRecoerDialogView view, IRecoverDialogRepository repository)
    {
        this.view = view;
        view.OnOKAct += OnOKAct;
        view.OnShowAct += OnShowAct;
        this.repository = repository;
        this.repository.OnSendSuccess += OnSendSuccess;
        Init();
    }

    private void Init()
    {
        // The repository prefix is joined into the format string, then a space and the amount
        // follow; a value of 60 gives "<prefix> 60". A brace in the prefix would be read as a
        // format item.
        view.SetRecoverValue(string.Format(repository.GetRecoverValueStr() + " {0}", repository.GetRecoverValue()));
        UpdateCost();
        UpdateChargeCount();
        // Runs at open, so a player already short of coin sees the store prompt at once; the
        // returned bool is ignored here.
        CheckGoToStoreMsg();
    }

    /// <summary>
    /// Recover value is set once in Init, while cost and charge count change after purchases and
    /// are reread on every show.
    /// </summary>
    private void OnShowAct()
    {
        UpdateCost();
        UpdateChargeCount();
    }

    private void UpdateCost()
    {
        view.SetCost(repository.GetCost());
    }

    private void UpdateChargeCount()
    {
        int chargeCount = repository.GetChargeCount();
        // Zero or fewer charges shows the out-of-charges text and greys out OK; charges enable it again.
        if (chargeCount <= 0)
        {
            view.SetChargeCount(repository.GetChargeCountOverStr());
            view.SetOKBtnEnable(false);
        }
        else
        {
            view.SetChargeCount(string.Format(repository.GetChargeCountStr(), chargeCount));
            view.SetOKBtnEnable(true);
        }
    }

    private bool OnOKAct()
    {
        // Returning false makes the view play the error sound.
        if(CheckGoToStoreMsg())
        {
            return false;
        }
        else
        {
            // Reached when the store check passed: either charges remain and the cost is
            // affordable, or no charges remain without VIP, which fails this test and returns
            // false with no message.
            if(repository.GetChargeCount() > 0 && repository.GetCost() <= (long)DataStore.player.StoreCoin)
            {
                repository.SendOK();
                // True as soon as the request is sent, before the server answers.
                return true;
            }
        }
        return false;
    }
    private void OnSendSuccess()
    {
        view.CloseView();
     }

    /// <summary>
    /// Charges 2, cost 50, coin 30 gives the coin message and true; charges 0 with VIP open gives
    /// the no-charge message; charges 0 without VIP returns false silently.
    /// </summary>
    bool CheckGoToStoreMsg()
    {
        if(repository.GetChargeCount() > 0)
        {
            if(repository.GetCost() > (long)DataStore.player.StoreCoin)
            {
                view.ShowMsg_GoToStore(repository.GetNoCoinMsg());
                return true;
            }
        }
        else
        {
            if (repository.HasOpenVip())
            {
                view.ShowMsg_GoToStore(repository.GetNoChargeCountMsg());
                return true;
            }
        }
        return false;
    }
}
