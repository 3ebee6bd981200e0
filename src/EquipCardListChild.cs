/*
 * A row view for one equipment item with up to three action buttons and a hint area. Awake routes
 * each click to a handler that passes Serial to the matching callback the owning list assigns. A
 * callback left null makes its click do nothing. Awake also hides the refine reminder and both
 * friendship labels, so a row starts without them until the owner turns them on. The owner must
 * set Serial, the labels and the callbacks. DataIndex holds the list position the row currently
 * shows.
 */
using UnityEngine;

public class EquipCardListChild : MonoBehaviour
{
    public int DataIndex;
    //之下所有物件
    public GameObject ChildObj;

    //牌組流水號
    public int Serial;
    //名字
    public UILabel Name;
    //等級
    public UILabel Level;
    //效果
    public UILabel Effect;
    //狀態
    public UILabel State;
    //按鈕1(強化)
    public GameObject Btn1;
    //按鈕2(精練)
    public GameObject Btn2;
    //按鈕3(穿戴)
    public GameObject Btn3;
    //按鈕1鍵自
    public UIButton Btn1Comp;
    //按鈕2鍵自
    public UIButton Btn2Comp;
    //按鈕3鍵自
    public UIButton Btn3Comp;
    //底下
    //圖示
    public UITexture Icon;
    public UISprite FrameSp;
    //技能剋制符號
    public UISprite EffectSprite;
    //稀有度星星
    public StarGroup RankGroup;
    //圖示上的等級
    public UILabel IconLv;
    //關係卡提示
    public UILabel FriendshipHintLbl;
    //文字1
    public UILabel BtnLb1;
    //文字2
    public UILabel BtnLb2;
    //文字3
    public UILabel BtnLb3;
    //提示物件
    public GameObject HintObj;
    //背景sp
    public UISprite BgSp;

    public GameObject Remind2Obj;
	
    //按鈕1(強化)事件
    public System.Action<int> mBtn1Act;
    //按鈕2(精練)事件
    public System.Action<int> mBtn2Act;
    //按鈕3(穿戴)事件
    public System.Action<int> mBtn3Act;
    //提示界面事件
    public System.Action<int> mHintAct;

    public UISprite FriendshipPointSp;
    public UILabel FriendshipPointLbl;
    public GameObject FriendshipEffect;
    public UILabel BattlePowerLbl;

    /// <summary>
    /// Awake runs as soon as an active row is instantiated. The default hidden state is therefore
    /// applied before an owner that fills the row right after creating it can turn the friendship
    /// hint on. Hiding it later, for example in Start, would undo that.
    /// </summary>
    void Awake()
    {
        //按鈕的點擊事件添加
        UIEventListener.Get(Btn1).onClick = DoBtn1;
        UIEventListener.Get(Btn2).onClick = DoBtn2;
        UIEventListener.Get(Btn3).onClick = DoBtn3;
        UIEventListener.Get(HintObj).onClick = DoHint;
        //初始化預設
        NGUITools.SetActive(Remind2Obj, false);
        FriendshipHintLbl.gameObject.SetActive(false);
        FriendshipPointLbl.gameObject.SetActive(false);
    }

    //設置物件啟用
    public void SetChildActive(bool isActive)
    {
        ChildObj.SetActive(isActive);
    }

    //設置按鈕啟用與否
    public void SetBtnActive(bool btn1Visible = false, bool btn2Visible = false, bool btn3Visible = false)
    {
        Btn1.gameObject.SetActive(btn1Visible);
        Btn2.gameObject.SetActive(btn2Visible);
        Btn3.gameObject.SetActive(btn3Visible);
    }

    //按鈕1按下
    private void DoBtn1(GameObject obj)
    {
        // Each handler forwards the row's current Serial, so the owner must update Serial whenever
        // the row is reused for another item.
        if (mBtn1Act != null)
            mBtn1Act(Serial);
    }

    //按鈕2按下
    private void DoBtn2(GameObject obj)
    {
        if (mBtn2Act != null)
            mBtn2Act(Serial);
    }

    //按鈕3按下
    private void DoBtn3(GameObject obj)
    {
        if (mBtn3Act != null)
            mBtn3Act(Serial);
    }

    //提示按下
    private void DoHint(GameObject obj)
    {
        if (mHintAct != null)
            mHintAct(Serial);
    }
}
