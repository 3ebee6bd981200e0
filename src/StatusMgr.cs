using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The status icons above one role: one icon per effect the role carries, in the order the effects
/// were added; icons beyond the slots are not shown.
/// </summary>
public class StatusMgr : MonoBehaviour
{
	/// <summary>
	/// Sprite of an effect's icon: this prefix and the effect id.
	/// </summary>
	public static readonly string statusSpritePrefix = "status_";

	public UISprite[] statusIcons;

	private Dictionary<int, EffectInfo> m_Effects = null;

	/// <summary>
	/// The role's own effect table, read again on each redraw.
	/// </summary>
	public void AttachEffects(Dictionary<int, EffectInfo> effects)
	{
		m_Effects = effects;
	}

	public void ReDrawCurrentStatus()
	{
		int slot = 0;
		if (m_Effects != null)
		{
			foreach (KeyValuePair<int, EffectInfo> pair in m_Effects)
			{
				if (slot >= statusIcons.Length)
				{
					break;
				}
				statusIcons[slot].spriteName = statusSpritePrefix + pair.Key;
				statusIcons[slot].gameObject.SetActive(true);
				slot++;
			}
		}
		for (; slot < statusIcons.Length; slot++)
		{
			statusIcons[slot].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Mirrors the icons back when the role they sit on is mirrored, so they stay readable.
	/// </summary>
	public void Flip()
	{
		Vector3 scale = transform.localScale;
		scale.x *= -1;
		transform.localScale = scale;
	}

	/// <summary>
	/// Faces the icons the way the role faces, which mirrors them back on a role facing left.
	/// </summary>
	public void faceTo(bool isRight)
	{
		Vector3 scale = transform.localScale;
		scale.x = isRight ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
