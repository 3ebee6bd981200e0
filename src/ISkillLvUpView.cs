/*
 * Skill level-up screen that raises show, card-change, skill-select and tooltip events. It is
 * filled slot by slot, since most setters take a skill index idx first. The card icon is set from
 * a texture name and rank, or cleared with SetCardIconEmpty.
 */
using System;

public interface ISkillLvUpView
{
    event Action OnShow;
    event Action OnChangeCard;
    event Action<int> OnSelectSkill;
    event Action<int, bool> OnTooltipHint;

    void SetTitle(string str);
    void ChangeBackground(string textureName);
    void PopView();
    /// <summary>
    /// Takes no count, so callers cannot choose how many children are made.
    /// </summary>
    void CreateChild();

    void SetUpdateTrigger(bool isTrigger);
    void SetNextLvSkillHintUI(int idx, string str);
    void SetCardIcon(string roleTextureName, byte rank);
    void SetCardIconEmpty();
    void SetChildGroupActive(int idx, bool isActive);
    void SetSkillLvLbl(int idx, string str);
    void SetSkillNameLbl(int idx, string str);
    void SetSkillExplainLbl(int idx, string str);
    /// <summary>
    /// Takes a bool active together with the label text.
    /// </summary>
    void SetCostNumLbl(int idx, bool active, string str);
    void SetSkillIcon(int idx, string textureName);
    void SetProperty(int idx, byte property);
    void SetBlackSpLbl(int idx, bool isActive);
    void SetMPCostLbl(int idx, int mpCost);
    void SetRecoverLbl(string str);
    void SetSkillPointLbl(string str);
    void SetLvUpBtnLbl(int idx, string str);
    void SetLvUpBtnEnable(int idx, bool enable);
}
