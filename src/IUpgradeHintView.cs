/// <summary>
/// View that takes upgrade hint buttons, added by kind with their info, and that can destroy
/// itself.
/// </summary>
public interface IUpgradeHintView
{
	void DestroyUI();

	void AddUpgradeHintBtn(eUpgradeHintKind kind, UpgradeHintInfo info);
}
