/*
 * A selectable row in a disassembly list. Clicking CheckObj flips the selection, shows or hides
 * the check sprite and plays a check or erase sound. It then reports Serial and the new state
 * through SelectAct. The hint object reports Serial through HintAct. Start hides the check sprite,
 * which matches mIsSelect starting false.
 */
using UnityEngine;

public class DisassembleChild : MonoBehaviour
{
    public int DataIndex;
    //之下所有物件
    public GameObject childObj;

    //牌組流水號
    public int Serial;
    //名字
    public UILabel Name;
    //效果
    public UILabel Effect;
    //狀態
    public UILabel State;
    //等級
    public UILabel Level;
    //底下
    //圖示
    public UITexture Icon;
    //外框
    public UISprite FrameSp;
    //稀有度星星
    public StarGroup RankGroup;
    //圖示上的等級
    public UILabel IconLv;
    //提示物件
    public GameObject HintObj;
    //按鈕物件
    public GameObject CheckObj;
    //按鈕sp
    public UISprite CheckSp;
    //背景sp
    public UISprite BgSp;
    public UISprite EffectSprite;
    public UILabel BattlePowerLbl;

    //提示界面事件
    public System.Action<int> HintAct;
    //選擇更改事件
    public System.Action<int, bool> SelectAct;

    private bool mIsSelect;

    void Start()
    {
        UIEventListener.Get(CheckObj).onClick = ChangeToggle;
        UIEventListener.Get(HintObj).onClick = DoHint;
        CheckSp.gameObject.SetActive(false);
    }

    public void SetChildActive(bool isActive)
    {
        childObj.SetActive(isActive);
    }

    private void DoHint(GameObject obj)
    {
        if (HintAct != null)
            HintAct(Serial);
    }

    public void ChangeToggle(GameObject obj)
    {
        // SetSelect runs first, so mIsSelect already holds the new state when the sound is picked;
        // selecting plays Check01, deselecting plays Erase01.
        SetSelect(!mIsSelect);
        if (mIsSelect)
        {
            App.playSound(AudioBox.instance.Check01Sound);
        }
        else
        {
            App.playSound(AudioBox.instance.Erase01Sound);
        }
    }

    /// <summary>
    /// The owner can call this directly. It raises SelectAct even when the value does not change,
    /// so listeners must tolerate repeated reports.
    /// </summary>
    public void SetSelect(bool isSelect)
    {
        mIsSelect = isSelect;
        CheckSp.gameObject.SetActive(mIsSelect);
        if (SelectAct != null)
            SelectAct(Serial, mIsSelect);
    }

}
