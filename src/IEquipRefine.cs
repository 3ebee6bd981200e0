/// <summary>
/// Refine screen contract that raises four parameterless events outward and is driven through item
/// data, page animation, background and refine button state.
/// </summary>
public interface IEquipRefine
{
    event System.Action OnRefine;
    event System.Action OnRefineSp;
    event System.Action OnHint;
    event System.Action OnSelectMaterial;
    bool CheckRefineSpBtnEnable(int serial);
    void ChangeBackground(string filename, string filename2);
    void SetUIActive (bool isShow);
    void CloseUI();
    void SetData(ItemInfo info);
    void SetPageAni(int materialSerial);
    void SetRefineBtnEnable(bool isEnable);
}
