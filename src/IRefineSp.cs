/*
 * Special refine screen raising OnRefineSpAct and showing equipment or card data with icon, button
 * label, title, background and newbie hints.
 */
using System;

public interface IRefineSp
{
    event Action OnRefineSpAct;

    void SetTitle(string title);
    void SetNewbie(NewbieUIKind kind);
    void ChangeBackground(string filename);
    void SetIconBg(string spName);
    void SetIconBtnPic(bool IsActive);
    void SetRefineSpBtnLbl(string str);
    void SetEquipmentData(ItemInfo CurInfo);
    void SetCardData(CardInfo CurInfo);
}
