/*
 * Shows one battle skill slot: the icon, the property colour and sprite, and, for active skills,
 * an MP cost label coloured by whether current MP is enough. A tap on the slot raises
 * OnSkillSelected with the stored SkillItemData and the tapped object, so SetData should run
 * before any tap. The black mask and the selection flash are switched from outside through
 * EnableBalckMask and SetFlashActive.
 */
using UnityEngine;
using BattlePlayCommonDefine;
/// <summary>
///战斗中的技能
/// </summary>
public class SkillItemObjController : MonoBehaviour
{
    public UITexture skillIcon;                //技能图标
    public UISprite skillIconFrameSp;          //技能图标边框颜色
    public UISprite skillProperty;             //技能属性
    public UILabel mpCostLabel;                //魔法值消耗
    public GameObject blackMask;               //黑色遮罩

    private SkillItemData mySkillItemData;

    public event DelegateDefine.DelegateSkillItemDataAndGameObjReturnVoid OnSkillSelected;

    public GameObject frameTween;//技能选中提示光效
    public UISprite frame;//内框

	void Start ()
	{
	    UIEventListener.Get(this.gameObject).onClick = this.OnSkillBtnClicked;
	}
	
	void OnDestroy () {

	}

    public SkillItemData GetMySkillItemData()
    {
        return mySkillItemData;
    }

    public void SetData(SkillItemData data)
    {
        mySkillItemData = data;

        skillIconFrameSp.color = CardDataController.GetSkillPropertyColor(mySkillItemData.data.Property);
        CardDataController.SetSkillPropertySp(mySkillItemData.data.Property, skillProperty);
        
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_SKILL, mySkillItemData.data.Icon, this.skillIcon);

        // Only active skills show a cost. For other skills the label is hidden.
        if (data.data.SkillType == SkillTableType.active)
        {
            mpCostLabel.gameObject.SetActive(true);
            mpCostLabel.text = string.Format("MP{0}", mySkillItemData.data.MPCost);
            // Example: current MP 20 against cost 30 gives red. MP 30 against cost 30 gives blue,
            // because an equal amount counts as enough.
            if (mySkillItemData.currentMP < mySkillItemData.data.MPCost)
            {
                mpCostLabel.color = new Color(1, 0, 0);
            }
            else
            {
                mpCostLabel.color = new Color( 0, 0.73f, 1 );
            }
        }
        else
        {
            mpCostLabel.gameObject.SetActive(false);
        }
        
    }

    ///没习得的技能统一置灰处理；
    public void ShowNotLearnedMask() {
        EnableBalckMask(true);
    
    }

    /// <summary>
    /// Because the default is false, calling this with no argument hides the mask.
    /// </summary>
    public void EnableBalckMask(bool enable = false)
    {
        blackMask.SetActive(enable);
    }


    private void OnSkillBtnClicked(GameObject obj)
    {
        if (OnSkillSelected != null)
        {
            OnSkillSelected(mySkillItemData, obj);
        }
    }

    public void SetFlashActive(bool isFlash)
    {
        frameTween.SetActive(isFlash);
        // Turning the flash off also sets frame alpha back to 1, whatever it was before.
        if(!isFlash)
            frame.alpha = 1f;
    }
}
