using UnityEngine;

/// <summary>
/// The main role's skill screen (UI/Skill/SkillLvUpView). The team menu turns its button off, so
/// the screen only opens as an empty page on the view stack; its rows (SkillLvUpSubChild) and the
/// repository calls (CardRepository.GetSkillLvUpCardData, SendSkillLvUp) have no presenter yet.
/// </summary>
public class SkillLvUpView : MonoBehaviour
{
    private IView view;

    public static GameObject Create()
    {
        GameObject container = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/Skill/SkillLvUpView") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load SkillLvUpView prefab");
            return null;
        }
        return NGUITools.AddChild(container, prefab);
    }

    void Start()
    {
        view = new View(gameObject, GlobalString.Button_ProtagonistSkill);
    }
}
