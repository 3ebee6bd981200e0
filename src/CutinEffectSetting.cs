/// <summary>
/// CutinEffectSettings row: the effect prefab names of a skill's cut-in; SkillID is copied from the
/// table key, and entry 0 is the fallback.
/// </summary>
public class CutinEffectSetting
{
	public int SkillID;
	public string BGEffect;
	public string SceneEffect;
	public string TextEffect;
}
