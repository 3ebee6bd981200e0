/// <summary>
/// HadGot is 0, so a default value reads as already got.
/// </summary>
public enum IllustrationRewardState
{
	HadGot,
	Enough,
	NotEnough
}
