/*
 * One reward row. DoBtn plays the take sound and passes this row's Point to BtnAct when it is set.
 */
using UnityEngine;

public class IllustrationsRewardChild : MonoBehaviour {
	public UILabel			PointLbl;
	public UILabel			BtnLbl;
	public UITexture		IconSp;
	public UILabel			ItemName;
	public UIButton			BtnComp;
	public UILabel			NumLbl;
	public uint				Point;

	public System.Action<uint> BtnAct;
	
	public void DoBtn()
	{
		App.playSound(AudioBox.instance.Take01Sound);

		if(null != BtnAct)
		{
			BtnAct(Point);
		}
	}
}
