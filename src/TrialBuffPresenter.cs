/// <summary>
/// Joins a buff view to a repository: construction subscribes to the view's selection event and
/// fills the view with buff data and the player's crystal count. Each selection is checked against
/// the current crystals before a purchase goes to the server.
/// </summary>
public class TrialBuffPresenter
{
    private ITrialBuffView view;
    private ITrialBuffRepository repository;

    public TrialBuffPresenter(ITrialBuffView view)
        : this(view, new TrialBuffRepository()) {
    }

    public TrialBuffPresenter(ITrialBuffView view, ITrialBuffRepository repository)
    {
        this.view = view;
        this.view.OnSelectBuff += SelectBuff;
        this.repository = repository;
        Init();
    }

    private void Init()
    {
        view.AddDatas(repository.GetBuffDatas());
        view.SetCrystalCount(repository.GetPlayerCrystal());
    }

    private void SelectBuff(int id)
    {
        var crystals = repository.GetPlayerCrystal();
        var data = repository.GetBuffData(id);
        // An unknown id (null data) takes the same error branch as too few crystals; with 5
        // crystals, a cost of 5 passes.
        if (data != null && crystals >= data.Cost)
        {
            App.playSound(AudioBox.instance.Buy01Sound);
            ServerProxy.buyBuffEffect(id, delegate(Result result, object obj)
            {
                if (result == Result.OK)
                    CentralMsg.ShowMsg(GlobalString.Text_BuySuccess, null);
                else if (result != Result.ERR_HANDLED)
                    SimpleMsgBox.ShowMsg(result);
            });
        }
        else
        {
            App.playSound(AudioBox.instance.Error01Sound);
            view.ShowMessage(GlobalString.NoCrystal);
        }
    }
}
