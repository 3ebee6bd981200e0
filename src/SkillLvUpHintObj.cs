/// <summary>
/// Forwards NGUI press (true) and release (false) to TooltipAct, when set.
/// </summary>
public class SkillLvUpHintObj : UnityEngine.MonoBehaviour {
    public System.Action<bool> TooltipAct;
    void OnPress(bool isPressed) {
        if (null != TooltipAct) {
            TooltipAct(isPressed);
        }
    }
}
