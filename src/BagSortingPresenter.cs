/*
 * Drives a filter menu of up to five buttons. The first level offers show all, rank and kind.
 * Picking rank or kind rebuilds the same buttons as a second level, and a final pick sends a
 * BagFilterSelection and an index to ResultAct, then closes the view. CardFilterInit or
 * EquipFilterInit must be called first. It sets curBagKind, which selects the kind label and the
 * kind names.
 */
using System;

public class BagSortingPresenter
{
    private System.Action<BagFilterSelection, int> ResultAct;
    private IBagSortingView view;
    private eBagFilterKind curBagKind = eBagFilterKind.Card;

    public BagSortingPresenter(IBagSortingView view, System.Action<BagFilterSelection, int> act)
    {
        this.view = view;
        this.ResultAct = act;
    }

    public void EquipFilterInit()
    {
        this.curBagKind = eBagFilterKind.Equipment;
        this.SetCommonFilter(GlobalString.Text_BagFilterEquipKind);
    }

    public void CardFilterInit()
    {
        this.curBagKind = eBagFilterKind.Card;
        this.SetCommonFilter(GlobalString.Text_BagFilterJob);
    }
    
    public void SetCommonFilter(string kindFilterText)
    {
        // Button 0 finishes at once with All and index 0. Buttons 1 and 2 open the second level,
        // and buttons 3 and 4 are hidden.
        this.view.SetBtn(0, true, GlobalString.Text_BagFilterShowAll,
          (idx) =>
          {
              this.SetResult(BagFilterSelection.All);
          }
        );

        this.view.SetBtn(1, true, GlobalString.Text_BagFilterRank,
          (idx) =>
          {
              this.SetSecondDetail(BagFilterSelection.Rank);
          }
        );

        this.view.SetBtn(2, true, kindFilterText,
          (idx) =>
          {
              this.SetSecondDetail(BagFilterSelection.Kind);
          }
        );

        this.view.SetBtn(3, false);
        this.view.SetBtn(4, false);
    }

    private void SetResult(BagFilterSelection kind, int paramIdx = 0)
    {
        if (this.ResultAct != null)
        {
            this.ResultAct(kind, paramIdx);
        }
        // The view closes even when no result callback was supplied.
        this.view.CloseUI();
    }

    private void SetSecondDetail(BagFilterSelection kind)
    {
        switch (kind)
        {
            case BagFilterSelection.Rank:
                // Button i shows rank 5-i, and its callback reports 4-idx. For example, button 0
                // shows rank 5 and reports 4, while button 4 shows rank 1 and reports 0. idx is
                // the number the view parses from the clicked button's name.
                for (int i = 0; i < 5; i++)
                {
                    this.view.SetBtn(i, true, CardDataController.GetRankStr((byte)(5 - i)),
                      (idx) =>
                      {
                          this.SetResult(BagFilterSelection.Rank, 4 - idx);
                      }
                    );
                }
                break;

            case BagFilterSelection.Kind:

                // Buttons 0 to 3 show job names for cards or equipment kind names otherwise, and
                // the clicked idx is reported unchanged. Button 4 stays hidden from the first
                // level.
                for (byte i = 0; i < 4; ++i)
                {
                    if (this.curBagKind == eBagFilterKind.Card)
                    {
                        this.view.SetBtn(i, true, CardDataController.GetCardJobName(i),
                          (idx) =>
                          {
                              this.SetResult(BagFilterSelection.Kind, (int)idx);
                          }
                        );
                    }
                    else
                    {
                        this.view.SetBtn(i, true, CardDataController.GetEquipKindName(i),
                          (idx) =>
                          {
                              this.SetResult(BagFilterSelection.Kind, (int)idx);
                          }
                        );
                    }
                }

                // The view ignores indexes beyond its button array, so this has an effect only if
                // the view has a sixth button.
                this.view.SetBtn(5, false);
                break;
        }
    }

    private enum eBagFilterKind : int
    {
        Equipment = 0,
        Card = 1,
    }
}
