/// <summary>
/// EffectMsgTab row: the battle messages of one effect, for one target or all, first hit or later.
/// </summary>
public class EffectMsgTabData
{
	public string GotEffectMsg;
	public string EffectToOneMsgFirst;
	public string EffectToOneMsgNonFirst;
	public string EffectToAllMsgFirst;
	public string EffectToAllMsgNonFirst;
}
