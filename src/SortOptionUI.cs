/*
 * A sort-choice popup. CreateShowData creates it under a given parent and returns its component,
 * or null if loading or creating fails. Each of the six stat buttons plays a sound, raises
 * onSortTypeChanged with a code equal to the matching eSortDataType value, and destroys the popup.
 * The close button and the outside collider only destroy it. Handlers must subscribe to the
 * returned component's event before a click, since the event is read when the button fires.
 */
using UnityEngine;


public class SortOptionUI : MonoBehaviour {
	/// <summary>
	/// Values 0 to 5 are the codes the buttons send; this class never sends SDT_MAX.
	/// </summary>
	public enum eSortDataType {
		SDT_LAST_ONLINE_TIME = 0,
		SDT_LEVEL            = 1,
		SDT_HP               = 2,
		SDT_STR              = 3,
		SDT_INT              = 4,
		SDT_AGI              = 5,
		SDT_MAX              = 6
	}
	
	public GameObject lastOnlineBtn;
	public GameObject lvBtn;
	public GameObject hpBtn;
	public GameObject strBtn;
	public GameObject intBtn;
	public GameObject agiBtn;
	/// <summary>
	/// A click on this collider counts as cancel.
	/// </summary>
	public GameObject OutsindBoxCollider;
    public GameObject CloseBtn;

	public event DelegateDefine.DelegateIntReturnVoid onSortTypeChanged;
	
	void Start () {
		UIEventListener.Get(lastOnlineBtn).onClick = OnLastOnlineBtnClicked;
		UIEventListener.Get(lvBtn).onClick = OnLvBtnClicked;
		UIEventListener.Get(hpBtn).onClick = OnHPBtnClicked;
		UIEventListener.Get(strBtn).onClick = OnStrBtnClicked;
		UIEventListener.Get(intBtn).onClick = OnIntBtnClicked;
		UIEventListener.Get(agiBtn).onClick = OnAgiBtnClicked;
		UIEventListener.Get(CloseBtn).onClick = OnCancel;
		UIEventListener.Get(OutsindBoxCollider).onClick = OnCancel;
	}
	
	public static SortOptionUI CreateShowData(GameObject parent)
	{
		GameObject prefab = Resources.Load("UI/FriendUI/SortOptionUI") as GameObject;
		if(prefab == null)
		{
			Util.LogError("could not load SortOptionUI prefab");
			return null;
		}
		GameObject obj = NGUITools.AddChild(parent , prefab) as GameObject;
		
		if(obj == null)
		{
			Util.LogError("could not instantiate SortOptionUI");
			return null;
		}
		
		return obj.GetComponent<SortOptionUI>();
	}
	
	private void OnLastOnlineBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		if(this.onSortTypeChanged != null)
		{
			this.onSortTypeChanged(0);
		}
		// The popup closes right after the event is raised and keeps no selection state.
		Destroy(this.gameObject);
	}
	private void OnLvBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		if(this.onSortTypeChanged != null)
		{
			// Example: the level button sends 1, which equals SDT_LEVEL.
			this.onSortTypeChanged(1);
		}
		Destroy(this.gameObject);
	}
	private void OnHPBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		if(this.onSortTypeChanged != null)
		{
			this.onSortTypeChanged(2);
		}
		Destroy(this.gameObject);
	}
	private void OnStrBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		if(this.onSortTypeChanged != null)
		{
			this.onSortTypeChanged(3);
		}
		Destroy(this.gameObject);
	}
	private void OnIntBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		if(this.onSortTypeChanged != null)
		{
			this.onSortTypeChanged(4);
		}
		Destroy(this.gameObject);
	}
	private void OnAgiBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		if(this.onSortTypeChanged != null)
		{
			this.onSortTypeChanged(5);
		}
		Destroy(this.gameObject);
	}

	private void OnCancel(GameObject obj) {
		App.playSound( AudioBox.instance.Btn03Sound );
		
		Destroy(this.gameObject);
	}
}
