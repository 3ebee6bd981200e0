/*
 * Relays animation callbacks to actions set by other code, invoking each action only when it is
 * assigned. CallBack raises EndTrigger only for ids at or above IconActiveNum. With IconActiveNum
 * 3, ids 0 to 2 are ignored and any id of 3 or more ends the sequence.
 */
using System;
using UnityEngine;

public class CardRefineSpAniCtrl : MonoBehaviour {

	public  int IconActiveNum;

	public Action EndTrigger;
	public Action TriggerAct1;
	public Action<int> TriggerTargetAct;
	public Action<int> TriggerTalkAct;

	public Action TriggerPlayCatch;
	public Action<int> TriggerPlayCheer;
	public Action<int> TriggerPlayGet;

	public void CallBack(int id){
		if (id < IconActiveNum) {
			return;
		}

		if(EndTrigger != null)
			EndTrigger();
	}

	public void Trigger1(){
		if (TriggerAct1 != null) {
			TriggerAct1();
		}
	}

	public void TriggerTalk(int id){
		if (TriggerTalkAct != null) {
			TriggerTalkAct(id);
		}
	}

	public void TriggerTarget(int id){
		if (TriggerTargetAct != null) {
			TriggerTargetAct(id);
		}
	}

	public void PlayAudioCatch(){
		if (TriggerPlayCatch != null) {
			TriggerPlayCatch();
		}
	}

	public void PlayAudioCheer(int ED){
		if (TriggerPlayCheer != null) {
			TriggerPlayCheer(ED);
		}
	}

	public void PlayAudioGet(int ED){
		if (TriggerPlayGet != null) {
			TriggerPlayGet(ED);
		}
	}
}
