/*
 * Runs a scrolling carousel of ship models inside a grid centered by UICenterOnChild. The load
 * methods instantiate a proxy per ship-table entry (all entries, or only owned ones with an ID 0
 * placeholder fallback), remember the first and last, and request a grid reposition. The
 * reposition callback then centers the boarded ship, or the first one, at end of frame. Each
 * centering runs OnChangeShip, which hides every other grid child, updates the arrows and reports
 * the centered ShipData. A looping timer plays a long idle on whichever ship is centered.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipRoot : MonoBehaviour
{
	public System.Action<ShipData> onChangeShipCallBack;
	public System.Action<ShipData> onShipClickedCallBack;

	public UIScrollView			myScrollView;
	public UIGrid				myGrid;
	public UICenterOnChild		myCenterOnChild;
	public GameObject			leftArrow;
	public GameObject			rightArrow;
	public GameObject			shipCollider;
	public SimpleTimer			currentShipIdleTimer;
	public UITexture			backgroundTexture;

	public GameObject			shipProxyPrefab;

	private ShipData			currentShipData;
	private GameObject			firstShip = null;
	private GameObject			finalShip = null;
	/// <summary>
	/// Ship objects keyed by ship ID; ID 0 is the placeholder ship.
	/// </summary>
	private Dictionary<int, GameObject>		shipModels = new Dictionary<int, GameObject>();
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(shipCollider).onClick = OnShipClicked;
		
		shipCollider.AddComponent<SlideSound>().Init(myScrollView, null, AudioBox.instance.Slide01Sound);

		myCenterOnChild.onCenter = OnChangeShip;
		
		// Loops every 10.99 s, replaying the long idle on the centered ship each time.
		currentShipIdleTimer.SetEndTime(10.99f);
		currentShipIdleTimer.SetLoop(true);
		currentShipIdleTimer.SetTimesUpWork(PlayCurrentShipIdleLong);
		currentShipIdleTimer.StartTimer();
	}
	
	void PlayCurrentShipIdleLong()
	{
		GameObject	centerObject = myCenterOnChild.centeredObject;
		if(centerObject != null)
		{
			ShipController	player = centerObject.GetComponentInChildren<ShipController>();
			if (player != null)
			{
				player.WaitLong();
			}	
		}
	}

	public void setBackground (string name)
	{
		if (backgroundTexture) {
			backgroundTexture.mainTexture = AssetLoader.getCachedUiBackground (name);
		}
	}

	public void PlayCurrentShipStrengthenSuccess()
	{
		GameObject	centerObject = myCenterOnChild.centeredObject;
		if(centerObject != null)
		{
			ShipController	owner = centerObject.GetComponentInChildren<ShipController>();
			if (owner != null)
			{
				owner.StrngthenSuccess();
			}	
		}
	}

	void OnShipClicked(GameObject obj)
	{
		if(onShipClickedCallBack != null)
		{
			onShipClickedCallBack(currentShipData);
		}
	}

	/// <summary>
	/// Reuses existing models through TryGetValue, so repeated calls add only missing ships.
	/// finalShip is the object from the last table entry, and it stays null on an empty table.
	/// </summary>
	public void LoadAllShipDatas()
	{
		PlayerInfo playerInfo = DataStore.player;
		Dictionary<int, ShipData> allShipList = DataStore.shipDataTab;

		GameObject	shipGO = null;
		foreach (KeyValuePair<int, ShipData> item in allShipList)
		{
			if(!shipModels.TryGetValue(item.Key, out shipGO))
			{
				shipGO = CreateShip(item.Value);
				shipGO.name = string.Format("Ship{0:d2}", item.Key);
				shipModels.Add(item.Key, shipGO);
			}

			if(shipModels.Count == 1)
				firstShip = shipGO;
		}
		finalShip = shipGO;

		// Deferred to end of frame so centering happens after the grid has laid out;
		// ShowCurrentBoardShip then clears this hook so it runs once.
		myGrid.onReposition = delegate()
		{	
			App.runAtEndOfFrame(ShowCurrentBoardShip);
		};

		myGrid.repositionNow = true;
		myScrollView.ResetPosition();
	}


	/// <summary>
	/// Returns how many models exist. When the player owns no ship, a placeholder with ID 0 is
	/// created instead. The collider is disabled only if even that placeholder could not be made.
	/// With one model or none, both arrows are hidden right away.
	/// </summary>
	public int LoadMyShipDatas()
	{
		PlayerInfo playerInfo = DataStore.player;
		Dictionary<int, ShipData> allShipList = DataStore.shipDataTab;

		GameObject	shipGO = null;
		foreach (KeyValuePair<int, ShipData> item in allShipList)
		{
			if(!playerInfo.HasShip(item.Key))
				continue;

			shipGO = CreateShip(item.Value);
			if(shipGO == null)
				continue; 
			shipGO.name = string.Format("Ship{0:d2}", item.Key);
			shipModels.Add(item.Key, shipGO);

			if(shipModels.Count == 1)
				firstShip = shipGO;
		}
		if(shipModels.Count == 0)
		{
			ShipData newShipData = new ShipData();
			newShipData.ShipInstanceName = "Ship000";
			newShipData.ShipTextureName = "ship101_old";
			newShipData.ID = 0;
			shipGO = CreateShip(newShipData);
			if(shipGO != null)
			{
				shipGO.name = string.Format("Ship{0:d2}", 0);
				shipModels.Add(0, shipGO);
				firstShip = shipGO;
			}
		}
		finalShip = shipGO;
		myGrid.onReposition = delegate()
		{	
			App.runAtEndOfFrame(ShowCurrentBoardShip);
		};
		myGrid.repositionNow = true;
		myScrollView.ResetPosition();
		if(shipModels.Count == 0)
			shipCollider.SetActive(false);
		if(shipModels.Count <= 1)
			CheckLeftAndRightBoundary();
		return shipModels.Count;
	}
	
	/// <summary>
	/// Reads the data from the centered object's ShipSettings, so it requires a centered object.
	/// </summary>
	public ShipData GetCurrentShipData()
	{
		GameObject centerObject = myCenterOnChild.centeredObject;
		ShipSettings shipSettings = centerObject.GetComponent<ShipSettings>();
		currentShipData = shipSettings.myShipData;
		
		return currentShipData;
	}
	
	/// <summary>
	/// CenterOn is used only when the target differs from the centered object; otherwise
	/// OnChangeShip is called directly to refresh the display. A boarded ID missing from shipModels
	/// passes null, which hides every ship.
	/// </summary>
	public void ShowCurrentBoardShip()
	{
		myGrid.onReposition = null;
		int boardShipID = DataStore.player.ActiveShip;
		if(boardShipID != 0)
		{
			GameObject boardShip = null;
			shipModels.TryGetValue(boardShipID, out boardShip);
			if(boardShip != null && boardShip != myCenterOnChild.centeredObject)
			{
				myCenterOnChild.CenterOn(boardShip.transform);
			}
			else
			{
				OnChangeShip(boardShip);
			}
		}
		else
		{
			if(firstShip != null && firstShip != myCenterOnChild.centeredObject)
			{
				myCenterOnChild.CenterOn(firstShip.transform);
			}
			else
			{
				OnChangeShip(firstShip);
			}
		}
	}

	/// <summary>
	/// Ships with non-zero ID start inactive and are shown only when OnChangeShip centers them. The
	/// local transform is reset so the grid alone positions the ship.
	/// </summary>
	GameObject CreateShip(ShipData data)
	{
		GameObject		newShipGO = GameObject.Instantiate(shipProxyPrefab) as GameObject;
		if(data.ID != 0)
			newShipGO.SetActive(false);
		ShipSettings	shipSetting = Util.getOrAddComponent<ShipSettings>(newShipGO);
		shipSetting.myShipData = data;
		ShipProxy.Get (newShipGO , data);

		Transform		myTR = newShipGO.transform;

		myTR.parent = myGrid.gameObject.transform;
		myTR.localPosition = Vector3.zero;
		myTR.localRotation = Quaternion.identity;
		myTR.localScale = Vector3.one;

		return newShipGO;
	}

	/// <summary>
	/// No arrows for one ship or none, only the right arrow at the first ship, only the left arrow
	/// at the last ship, and both arrows in between.
	/// </summary>
	void CheckLeftAndRightBoundary()
	{
		GameObject centerObject = myCenterOnChild.centeredObject;
		if(shipModels.Count <= 1)
		{
			leftArrow.SetActive(false);
			rightArrow.SetActive(false);
		}
		else if(centerObject == firstShip)
		{
			leftArrow.SetActive(false);
			rightArrow.SetActive(true);
		}
		else if(centerObject == finalShip)
		{
			leftArrow.SetActive(true);
			rightArrow.SetActive(false);
		}
		else
		{
			leftArrow.SetActive(true);
			rightArrow.SetActive(true);
		}

	}

	/// <summary>
	/// A null target hides every child and updates the arrows, then returns without firing
	/// onChangeShipCallBack.
	/// </summary>
	void OnChangeShip(GameObject centeredObject)
	{
		GameObject centerObject = centeredObject;
		Transform  gridTr       = myGrid.transform;
		
		for(int i=0 ; i<gridTr.childCount ; i++ )
		{
			GameObject go = gridTr.GetChild(i).gameObject;
			if(go != centerObject)
			{
				go.SetActive(false);
			}
		}
		
		CheckLeftAndRightBoundary();
		
		if(centerObject == null)
		{
			return;
		}
		
		centerObject.SetActive(true);
		
		
		ShipSettings shipSettings = centerObject.GetComponent<ShipSettings>();		
		currentShipData = shipSettings.myShipData;
		if(onChangeShipCallBack != null)
		{
			onChangeShipCallBack(currentShipData);
		}
	}
}
