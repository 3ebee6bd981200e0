/*
 * Shows a boss strategy panel for a quest stage. The singleton is built from a prefab under the UI
 * Root on first access, and Create fills it through SetData. The close button only raises OnClose,
 * so hiding or destroying the panel is up to whoever subscribed. Strategy entries are stacked top
 * to bottom in the grid as numbered labels.
 */
using UnityEngine;
using System;

public class BossStrategyView : MonoBehaviour
{
	public GameObject                  closeBtn;
	public GameObject                  grid;
	public GameObject				   strategyPrefab;

	public Action			OnClose;

	public static BossStrategyView mInstance;
	
	public static BossStrategyView instance 
	{
		get 
		{
			// The panel is built on first access and reused after that. A missing UI Root, prefab
			// or instance makes this getter return null.
			if(mInstance == null)
			{
				GameObject NGUIObject = GameObject.Find("UI Root");
				if(NGUIObject == null)
				{
					Util.LogError(NGUIObject + " not found.");
					return null;
				}
				GameObject loadedObject = Resources.Load("UI/BattlePlay/BossStrategyPanel") as GameObject;
				
				if (loadedObject == null) 
				{
					Util.LogError("could not load BossStrategyPanel prefab");
					return null;
				}
				
				GameObject instancedObject = NGUITools.AddChild (NGUIObject, loadedObject);
				
				if (instancedObject == null)
				{
					Util.LogError("could not instantiate TavernPanel");
					return null;
				}
				mInstance = instancedObject.GetComponent<BossStrategyView>();
			}
			return mInstance;
		}
	}

	public static void Create(int stageID)
	{
		BossStrategyView.instance.SetData (stageID);
		return;
	}

	void Awake(){
		// The handler is hooked up in Awake, so the close button works as soon as the panel
		// exists.
		UIEventListener.Get ( this.closeBtn ).onClick += Close;
	}
	
	void Start () {

	}

	void Close(GameObject g){
		if (OnClose != null) {
			OnClose();
		}
	}

	public void SetData(int stageID){
		QuestStageData questStageData = DataStore.GetQuestStageData (stageID);
		float y = 0.0f;
		if (questStageData != null && questStageData.BossStrategys != null) {
			// Each row sits below the one before it by that label's height plus 50. With labels 40
			// high, rows land at y 0, -90 and -180, numbered 1., 2. and 3.
			for(int loop=0; loop<questStageData.BossStrategys.Count; loop++){
				GameObject obj = NGUITools.AddChild(grid,strategyPrefab);
				obj.GetComponent<UILabel>().text = (loop+1)+"." + DataStore.GetBossStrategyData(questStageData.BossStrategys[loop]);
				obj.transform.localPosition = new Vector3(0,y,0);
				y -= obj.GetComponent<UILabel>().height + 50;
			}
		}
	}
}
