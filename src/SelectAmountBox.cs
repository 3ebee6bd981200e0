/*
 * Amount picker. SetData sets the title, the maximum, the starting value and two callbacks.
 * Changes from the minus and plus buttons, or from typed input, are clamped to the range 0 to the
 * maximum. OK passes the current amount to its callback, and Cancel calls the exit callback. Both
 * play a sound first.
 */
using UnityEngine;
using System;

public class SelectAmountBox : MonoBehaviour {

    public UILabel amountTitleLbl;
    public UIInput amountInput;
    /// <summary>
    /// The upper bound until SetData replaces it.
    /// </summary>
    private int mMaxAmount = 255;
    private int mCurAmount = 0;
    public System.Action<int> mAmountOkAct = null;
    public System.Action mExitAct = null;

    public SelectAmountBoxBtnPress AmountPressLComp;
    public SelectAmountBoxBtnPress AmountPressRComp;


	// Use this for initialization
	void Start () {
		// The hold-to-repeat buttons call these, and they do so only after Start has subscribed
		// them.
		AmountPressLComp.BtnAct += DoMinusBtn;
		AmountPressRComp.BtnAct += DoAddBtn;
	}

    public void SetData(string title, int maxAmount, int curAmount = 0, System.Action<int> amountOkAct = null, System.Action exitAct = null) {
        amountTitleLbl.text = title;
        mMaxAmount = maxAmount;
        mAmountOkAct = amountOkAct;
        mExitAct = exitAct;
        SetCurAmount(curAmount);
    }

    public void DoMinusBtn() {
        mCurAmount--;
        SetCurAmount(mCurAmount);
    }

    public void DoAddBtn() {
        mCurAmount++;
        SetCurAmount(mCurAmount);
    }

    /// <summary>
    /// Clamps the value to 0..mMaxAmount and shows it. For example, with a maximum of 10, 12 shows
    /// 10 and -1 shows 0.
    /// </summary>
    private void SetCurAmount(int curAmount) {
        if (curAmount > mMaxAmount) {
            mCurAmount = mMaxAmount;
        } else if (curAmount < 0) {
            mCurAmount = 0;
        } else {
            mCurAmount = curAmount;
        }
        amountInput.value = mCurAmount.ToString();
    }

    /// <summary>
    /// Text that does not parse, such as an empty field, keeps the previous amount. An in-range
    /// value is not written back, so the text stays as typed.
    /// </summary>
    public void OnAmountChange() {
        int tmpAmount = 0;
        if (!Int32.TryParse(amountInput.value, out tmpAmount)) {
            return;
        }

        if (tmpAmount > mMaxAmount) {
            mCurAmount = mMaxAmount;
            amountInput.value = mCurAmount.ToString();
        } else if (tmpAmount < 0) {
            mCurAmount = 0;
            amountInput.value = mCurAmount.ToString();
        } else {
            mCurAmount = tmpAmount;
        }
    }

    public void DoOkBtn() {
        App.playSound(AudioBox.instance.Sure01Sound);
        if (mAmountOkAct != null) {
            mAmountOkAct(mCurAmount);
        }
    }

    public void DoCancelBtn() {
        App.playSound(AudioBox.instance.BackBtnSound);
        if (mExitAct != null) {
            mExitAct();
        }
    }
	
}
