using UnityEngine;

/// <summary>
/// One stat row of the card detail popup's property tab: its icon, name and value.
/// </summary>
public class SkillPropertyChild : MonoBehaviour
{
    public UISprite PropertyIcon;
    public UILabel PropertyNameLbl;
    public UILabel PropertyValueLbl;
}
