/*
 * Shows one combinable item row and reports clicks on it to its owner. SetData fills the icon,
 * frame and name, and stores the ID and callbacks. It looks up the fragment data for the ID and
 * compares the player's held count with CombinationNum to color the count and enable or disable
 * the button. Start routes the button to DoCombine and the hint object to DoHint. These pass the
 * stored ID and fragment data to whichever callbacks SetData last supplied.
 */
using UnityEngine;

public class CombineObj : MonoBehaviour
{
    public int DataIndex;
    //之下所有物件
    public GameObject ChildObj;

    //牌組流水號
    public int mID;
    //名字
    public UILabel Name;
    //數量
    public UILabel Num;
    //按鈕物件
    public GameObject BtnObj;
    //提示物件
    public GameObject HintObj;
    //按鈕組件
    public UIButton BtnComp;
    //底下
    //圖示
    public UITexture Icon;
    //外框
    public UISprite FrameSp;
    //圖示上的等級
    public UILabel IconLv;
    //按鈕文字
    public UILabel BtnLb1;
    //部分碎片資料
    public FragmentData mFragmentdata;
    /// <summary>
    /// Invoked with mID and mFragmentdata when the button is clicked; a null value makes the click
    /// do nothing.
    /// </summary>
    public System.Action<int, FragmentData> mBtnAct;
    public System.Action<FragmentData> mHintAct;

    void Start()
    {
        UIEventListener.Get(BtnObj).onClick = DoCombine;
        UIEventListener.Get(HintObj).onClick = DoHint;
    }

    //設置物件啟用
    public void SetChildActive(bool isActive)
    {
        ChildObj.SetActive(isActive);
    }

    public void SetData(ItemInfo info, string btnStr,
        System.Action<int, FragmentData> btnAct, 
        System.Action<FragmentData> hintAct)
    {
        mID = info.ID;
        mBtnAct = btnAct;
        mHintAct = hintAct;
        BtnLb1.text = btnStr;
        // Cleared on every SetData, and nothing in this class fills it again.
        IconLv.text = string.Empty;
        //優良度顯示
        CardDataController.SetItemTextureWithFrame(info.itemData, Icon, FrameSp, Name);
        //進階所需素材數量
        mFragmentdata = DataStore.GetFragmentData(info.ID);
        // With no fragment data for the ID, the method returns before touching the button or Num,
        // so both keep what an earlier SetData left on this row.
        if (mFragmentdata == null)
            return;
        
        //與玩家擁有的素材作判定
        if (DataStore.player.GetItemNum(info.ID) >= mFragmentdata.CombinationNum)
        {
            // The test reads the player's count through GetItemNum, but the label prints info.Num;
            // e.g. with 7 held and CombinationNum 5 the button is enabled and, if both counts
            // agree, the label reads a green 7/5.
            Util.enableButton(BtnObj, true);
            Num.text = string.Format("[00ff00]{0}/{1}[-]", info.Num, mFragmentdata.CombinationNum);
        }
        else
        {
            Util.enableButton(BtnObj, false);
            Num.text = string.Format("[ff0000]{0}/{1}[-]", info.Num, mFragmentdata.CombinationNum);
        }
    }

    //合成按下
    private void DoCombine(GameObject obj)
    {
        // DoCombine and DoHint both do nothing until SetData has supplied their callbacks.
        if(mBtnAct != null)
            mBtnAct(mID, mFragmentdata);
    }

    //提示按下
    private void DoHint(GameObject obj)
    {
        if (mHintAct != null)
            mHintAct(mFragmentdata);
    }
}
