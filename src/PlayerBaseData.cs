/// <summary>
/// Plain record of player base values in public fields, with no logic or validation.
/// </summary>
public class PlayerBaseData
{
	public uint Level;

	public uint ExpRequired;

	public uint StaminaMax;

	public float FragmentRate;

	public int SPRestorePercent;

	public int EPRestorePercent;

	public uint EpMax;
}
