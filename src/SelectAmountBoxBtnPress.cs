/*
 * Repeats BtnAct while the button is held. Pressing starts a coroutine that calls BtnAct at once
 * and then every PressIntervalTime seconds. Releasing stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectAmountBoxBtnPress : MonoBehaviour {

    public System.Action BtnAct = null;
    public float PressIntervalTime = 0.2f;

    void OnPress(bool pressed) {
        if(pressed) {
            // Started by its string name so StopCoroutine can stop it by that same name.
            StartCoroutine("PressContinueTrigger");
        } else {
            StopCoroutine("PressContinueTrigger");
        }
    }

    IEnumerator PressContinueTrigger() {
        while(true) {
            if(BtnAct != null) {
                BtnAct();
            }
            yield return new WaitForSeconds(PressIntervalTime);
        }
    }
}
