/*
 * Stages a ship skill as a camera sequence. CreateShip instantiates the ship under boatRoot and
 * hides it; UseSkill shows the sea scenery and chains a camera move, then a zoom, before the ship
 * performs the skill. GoBackToBattleScene snaps the camera back, idles the ship and spawns the
 * skill effect on the battle's role root. BoatSkillEnd hides the scenery and zooms back, and when
 * that finishes the RoleAction battle state's role action is marked complete. Each camera callback
 * unsubscribes itself, so later skills do not receive callbacks from earlier ones.
 */
using UnityEngine;
using Holoville.HOTween;

public class BoatRootController : MonoBehaviour {

	public GameObject boatRoot;
	public GameObject boatBlackMask;

	public BattleController myBattleController;

	public UITexture fullScreenTexture;
	public GameObject seaEffect;
	public SpriteRenderer seaBackground;
	public GameObject moveToBoatMask;

	public RoleCameraController m_roleCameraController;

	public bool isPlayer = true;

	private SkillTableData currentSkillData;
	private ShipInfo m_ShipInfo;
	private ShipController m_Ship;
	private GameObject m_SkillEffectPrefab;

	/// <summary>
	/// myBattleController must be assigned before Awake, since the camera reference is taken from
	/// it here.
	/// </summary>
	void Awake() {
		m_roleCameraController = myBattleController.roleCamera;
	}

	void Start() {
		seaEffect.SetActive(false);
		seaBackground.gameObject.SetActive(false);
		moveToBoatMask.SetActive(false);
	}

	public void CreateShip(ShipInfo shipInfo, IBattleDataProvider dataProvider){
		m_ShipInfo = shipInfo;

		// With no prefab this returns before m_Ship is set, and UseSkill, GoBackToBattleScene and
		// BoatSkillEnd all use m_Ship.
		GameObject prefab = dataProvider.getShipPrefab (m_ShipInfo.shipData.ShipInstanceName);
		if(null == prefab)
			return;
		GameObject obj = NGUITools.AddChild (boatRoot, prefab);
		

		Vector3 boatPos = obj.transform.localPosition;
		boatPos.z = -1f;
		obj.transform.localPosition = boatPos;

		m_Ship = obj.GetComponentInChildren<ShipController> ();

		m_Ship.Init (this);

		m_Ship.gameObject.SetActive (false);
	}
	
	public void UseSkill(SkillTableData data) {
		currentSkillData = data;
		ShowBoat();
	}
	
	private void ShowBoat() {
		seaEffect.SetActive (true);
		seaBackground.gameObject.SetActive(true);
		moveToBoatMask.SetActive(true);
		m_Ship.gameObject.SetActive (true);
		// Subscribed only for this move; OnMoveToTargetCompleted removes itself and chains the
		// zoom, whose handler in turn starts the ship's skill.
		m_roleCameraController.OnMoveToTargetCompleted += OnMoveToTargetCompleted;
		m_roleCameraController.MoveToTarget(boatRoot.transform, EaseType.EaseOutSine,0.5f);
	}
	
	void OnMoveToTargetCompleted() {
		m_roleCameraController.OnMoveToTargetCompleted -= OnMoveToTargetCompleted;
		m_roleCameraController.OnZoomInCompleted += OnZoomInCompleted;
		m_roleCameraController.ZoomIn(0.5f, EaseType.EaseInOutBack, 1f);
	}
	
	private void OnZoomInCompleted() {
		m_roleCameraController.OnZoomInCompleted -= OnZoomInCompleted;
		boatBlackMask.SetActive(true);
		m_Ship.UseSkill(currentSkillData);
	}
	
	public void GoBackToBattleScene(GameObject effect) {
		m_roleCameraController.ZoomInInstantly (1.3f);
		m_roleCameraController.MoveToPositionInstantly(Vector3.zero);
		boatBlackMask.SetActive(false);
		m_Ship.Idle ();
		
		if (effect) {
			m_SkillEffectPrefab = effect;
			StartExplode();
		}
	}

	private void StartExplode() {
		// The effect goes under the battle's role root, not boatRoot, with !isPlayer passed as
		// EffectManager's flag; the clone is then given the prefab's name.
		GameObject clone = EffectManager.CreateEffect(m_SkillEffectPrefab, myBattleController.roleRoot, !isPlayer);
		clone.name = m_SkillEffectPrefab.name;
		ShipSkillEffectController m_ShipSkillEffectController = clone.GetComponentInChildren<ShipSkillEffectController>();
		m_ShipSkillEffectController.Init(this, m_ShipInfo, currentSkillData, isPlayer);
	}

	public void BoatSkillEnd() {
		fullScreenTexture.gameObject.SetActive (true);
		
		seaEffect.SetActive (false);
		seaBackground.gameObject.SetActive(false);
		moveToBoatMask.SetActive(false);
		m_Ship.gameObject.SetActive (false);
		
		// Reuses the zoom-completed event with a different handler, bringing zoom back to 1 over
		// 0.15 seconds.
		m_roleCameraController.OnZoomInCompleted += OnZoomBackCompleted;
		m_roleCameraController.ZoomIn(1f, EaseType.Linear, 0.15f);
	}
	
	void OnZoomBackCompleted() {
		m_roleCameraController.OnZoomInCompleted -= OnZoomBackCompleted;

        m_roleCameraController.CompleteAllShakeEffect ();
		
		// Setting this flag on the RoleAction state is how the boat sequence signals that the
		// role's action has finished.
		var m_ActionState = myBattleController.allBattleStates[(int)BattleData.BattleRuntimeData.eBattleSceneState.RoleAction].GetComponent<BattleRoleActionState>();
		m_ActionState.m_IsRoleActionCompleted = true;
		
		fullScreenTexture.gameObject.SetActive (false);
	}


	public void ShakeCamera (float shakeTime)
	{
		m_roleCameraController.ShakeCamera(80.0f, 0.0f, shakeTime);
	}
	
	void OnDestroy() {
	}
	
}
