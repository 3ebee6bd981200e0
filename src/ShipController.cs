/*
 * Drives a ship model's Animator. Callers start a skill with UseSkill, and animation events on the
 * clips call the private methods. These chain the ready clip into the attack clip, play sounds,
 * spawn effects, shake the camera and, when the attack ends, hand control back to the
 * BoatRootController. Init must set the controller before any event that uses it fires.
 */
using UnityEngine;

using BattlePlayCommonDefine;

public class ShipController : MonoBehaviour
{
	private Animator m_Animator;
	private Transform m_ParentTransform;

	private BoatRootController myBoatRootController;
	private SkillTableData m_CurrentSkillData;

	private void Awake()
	{
		m_Animator = GetComponentInChildren<Animator>();
		m_ParentTransform = transform.parent;
	}

	public void Init(BoatRootController controller)
	{
		myBoatRootController = controller;
	}

	private void Flip()
	{
		// Mirrors this object's own x scale onto the parent: an own scale of (1,1,1) sets the
		// parent to (-1,1,1).
		Vector3 scalue = transform.localScale;
		scalue.x *= -1;
		m_ParentTransform.localScale = scalue;
	}

	public void UseSkill(SkillTableData skillData)
	{
		m_CurrentSkillData = skillData;
		m_Animator.Play(m_CurrentSkillData.SkillRdyAction);
	}

	public void Idle()
	{
		m_Animator.Play("IDLE");
	}

	public void WaitLong()
	{
		// Skips the switch while a strengthen success animation is playing on layer 0, so that
		// animation is not cut off.
		if(m_Animator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.STRENGTHEN_SUCCESS"))
			m_Animator.Play("WAIT_LONG");
	}

	public void StrngthenSuccess()
	{
		m_Animator.Play("STRENGTHEN_SUCCESS");
	}

	private void PlaySound(AnimationEvent animEvent)
	{
		if(null == animEvent)
			return;

		App.playSound(animEvent.objectReferenceParameter as AudioClip);
	}

	private void ShowEffect(Object effect)
	{
		if(null == effect)
			return;

		EffectManager.CreateEffect(effect as GameObject, m_ParentTransform.gameObject, !myBoatRootController.isPlayer);
	}

	/// <summary>
	/// UseSkill must have stored the skill data first, because the attack clip name is read from
	/// it.
	/// </summary>
	private void SkillReadyAnimCompleted()
	{
		m_Animator.Play(m_CurrentSkillData.SkillAtkAciton);
	}

	private void SkillAtkAnimCompleted(Object effect)
	{
		myBoatRootController.GoBackToBattleScene(effect as GameObject);
	}

	private void ShakeCamera(float shakeDistance)
	{
		if(myBoatRootController && myBoatRootController.myBattleController && myBoatRootController.myBattleController.roleCamera)
		{
			myBoatRootController.myBattleController.roleCamera.ShakeCamera(shakeDistance,0.0f,0.5f);
		}
	}
}
