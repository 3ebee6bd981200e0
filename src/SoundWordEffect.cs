using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// An onomatopoeia word that pops out of a hit role (Effects/S3_Hurt_SoundWord_01[_Scale]); the
/// words are the sprites Effects/SoundWords/01 to 03.
/// </summary>
public class SoundWordEffect : MonoBehaviour
{
	public const int minKindNo = 1;
	public const int maxKindNo = 3;

	public SpriteRenderer mySpriteRenderer;
	/// <summary>
	/// Seconds the word flies to its place, and the seconds it is shown in all.
	/// </summary>
	public float moveTime = 0.2f;
	public float showTime = 0.6f;

	public static void loadSoundWords(CallbackGroup group)
	{
		for (int no = minKindNo; no <= maxKindNo; no++)
		{
			group.add<int, Sprite>(AssetLoader.loadSoundWords, no, s => { return s; });
		}
	}

	/// <summary>
	/// Shows word kindNO and moves it to finalPos; the final hit's word stays where it appears.
	/// </summary>
	public void SetAndMove(int kindNO, Vector3 finalPos, bool isFinalHit)
	{
		mySpriteRenderer.sprite = AssetLoader.getCachedSoundWords(kindNO);
		if (!isFinalHit)
		{
			HOTween.To(transform, moveTime, new TweenParms().Prop("localPosition", finalPos).Ease(EaseType.EaseOutSine));
		}
		Destroy(gameObject, showTime);
	}
}
