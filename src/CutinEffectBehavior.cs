/*
 * Plays a skill cut-in and hides the rest of the battle while it runs. ShowCutinEffect slides the
 * portrait in, MoveInCompleted pops in the skill name, ShowTextAndBGEffect spawns the text and
 * background effects and waits for them to be killed, and DoMoveOut slides the portrait off the
 * far side before ShowCutinEffectCompleted resets it and raises OnShowCutinEffectCompleted.
 * CurrentSetting must be set first, since it names every effect prefab. Separately,
 * CulledCharacterStart and CulledCharacterEnd move roles, tombstones and shields between rendering
 * layers and add or remove a scene background effect, with hideOtherList recording which roles
 * were moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CutinEffectBehavior : MonoBehaviour {

	public Transform playerCutinStartPos;
	public Transform playerCutinEndPos;
	public Transform enemyCutinStartPos;
	public Transform enemyCutinEndPos;
	public SpriteRenderer mySpriteRenderer;
	public UILabel mySkillNameLabel;

	public GameObject moveRoot;
	public GameObject roleRoot;

	public event DelegateDefine.DelegateVoidReturnVoid OnShowCutinEffectCompleted;
	public event DelegateDefine.DelegateVoidReturnVoid OnMoveInCompleted;


	private bool m_HadFlipped = false;
    private CutinEffectSetting currentSetting = null;
	private AnimFinishDestory textEffectFinish;
	private AnimFinishDestory bgEffectFinish;
	private Vector3 startPos = Vector3.zero;
	private Vector3 endPos = Vector3.zero;
	private Vector3 goOutPos = Vector3.zero;

	private int waitEffectEndCnt = 0;
	
	private GameObject currentTextEffect;
	private GameObject currentBgEffect;
	private List<GameObject> hideOtherList;
	private bool isTestScene = false;
	private GameObject sceneEffect;
	private GameObject fxObject;

	void Awake () {
		hideOtherList = new List<GameObject>();
	}
	
	// Use this for initialization
	void Start () {
		// Falls back to a scene-wide lookup by name when roleRoot is not wired up; AddFxBackground
		// parents its effect here.
		if(roleRoot == null)
		{
			roleRoot = GameObject.Find("RoleRoot");
		}
	}
	
	/// <summary>
	/// Mirrors the portrait root and the skill name label on x, e.g. scale 1 becomes -1, and
	/// toggles m_HadFlipped so ShowCutinEffectCompleted undoes exactly one flip.
	/// </summary>
	void Flip() {
		Vector3 theScale = moveRoot.transform.localScale;
		theScale.x *= -1;
		moveRoot.transform.localScale = theScale;

		theScale = mySkillNameLabel.transform.localScale;
		theScale.x *= -1;
		mySkillNameLabel.transform.localScale = theScale;
		m_HadFlipped = !m_HadFlipped;
	}

    public CutinEffectSetting CurrentSetting{ 
        get{ return currentSetting; }
        set{ currentSetting = value; } 
    }

    public void ShowCutinEffect( bool bIsPlayer, Sprite cutinSprite, SkillTableData skillData, bool isTestScene = false) {
        
        // Without a setting nothing plays and neither OnMoveInCompleted nor
        // OnShowCutinEffectCompleted is raised.
        if (currentSetting == null) return;
		this.isTestScene = isTestScene;
		mySkillNameLabel.text = skillData.Name;

		// In test scenes the prefabs are read by editor asset path under Assets/Effects; otherwise
		// they come from AssetLoader's effect cache.
		if(isTestScene)
		{	
			currentTextEffect = Resources.LoadAssetAtPath<GameObject>("Assets/Effects/" + currentSetting.TextEffect + ".prefab");
			currentBgEffect = Resources.LoadAssetAtPath<GameObject>("Assets/Effects/" + currentSetting.BGEffect + ".prefab");
		}
		else
		{
			currentTextEffect = AssetLoader.getCachedEffect(currentSetting.TextEffect);
			currentBgEffect = AssetLoader.getCachedEffect(currentSetting.BGEffect);
		}
        
        if (cutinSprite != null)
        {
            mySpriteRenderer.sprite = cutinSprite;
        }
        else
        {
            Debug.Log("Can't find cutinSprite");
        }

        mySpriteRenderer.gameObject.SetActive(true);

        // Player cut-ins enter from the player start to the player end and leave toward the enemy
        // start; enemy cut-ins use the mirrored points and are flipped.
        if (bIsPlayer)
        {
            startPos = playerCutinStartPos.transform.localPosition;
            endPos = playerCutinEndPos.transform.localPosition;
            goOutPos = enemyCutinStartPos.transform.localPosition;
        }
        else
        {
            startPos = enemyCutinStartPos.transform.localPosition;
            endPos = enemyCutinEndPos.transform.localPosition;
            goOutPos = playerCutinStartPos.transform.localPosition;
            Flip();
        }

        // The root is snapped to the start point first, so the 0.5 second slide always begins from
        // the same place.
        moveRoot.transform.localPosition = startPos;
		TweenParms parms = new TweenParms()
			.Ease(EaseType.EaseInOutBack)
			.Prop("localPosition", endPos)
			.OnComplete(new TweenDelegate.TweenCallback(MoveInCompleted));
        HOTween.To(moveRoot.transform, 0.5f, parms);
	}
	
	void MoveInCompleted() {
		if(OnMoveInCompleted != null) {
			OnMoveInCompleted();
		}
		
		mySkillNameLabel.gameObject.SetActive(true);
		// endScale is read before tripling, so the label pops from 3x back to its own scale, e.g.
		// (1,1,1) to (3,3,3) and back; a flipped label keeps its negative x.
		Vector3 endScale = mySkillNameLabel.transform.localScale;
		mySkillNameLabel.transform.localScale *= 3;
		TweenParms parms = new TweenParms()
			.Prop("localScale",endScale)
			.Ease(EaseType.EaseInOutBack)
			.OnComplete(new TweenDelegate.TweenCallback(ShowTextAndBGEffect));
		
		HOTween.To(mySkillNameLabel.transform, 0.3f, parms);
	}
	
	void ShowCutinEffectCompleted() {
		if(m_HadFlipped) {
			Flip();
		}
		// Restores the pre-slide position and hides the portrait so the next ShowCutinEffect
		// starts from the same state.
		moveRoot.transform.localPosition = startPos;
		mySpriteRenderer.gameObject.SetActive(false);
		if(OnShowCutinEffectCompleted != null) {
			OnShowCutinEffectCompleted();
		}
	}
	
	void ShowTextAndBGEffect() {
		// Counts only effects that were actually spawned, since only those report back through
		// OnEffectKilled.
		waitEffectEndCnt = 0;

		if (currentSetting != null) {
			GameObject effectClone = EffectManager.CreateEffect(currentTextEffect, moveRoot, false);
			if (effectClone != null) {
				textEffectFinish = effectClone.GetComponent<AnimFinishDestory>();
				textEffectFinish.OnEffectKilled += OnEffectFinished;
				waitEffectEndCnt++;
			}
			GameObject effectCloneBG = EffectManager.CreateEffect(currentBgEffect, moveRoot, false);
			if (effectCloneBG != null) {
				bgEffectFinish = effectCloneBG.GetComponent<AnimFinishDestory>();
				bgEffectFinish.OnEffectKilled += OnEffectFinished;
				waitEffectEndCnt++;
			}
		}
		
		// With nothing spawned, the portrait holds for one second before leaving instead of
		// waiting for effects.
		if(waitEffectEndCnt == 0) {
			MoveOut(1.0f);
		}
	}
	
	void OnEffectFinished() {
		// Each effect's kill decrements the count; the slide-out starts when the last one ends,
		// with no extra delay.
		waitEffectEndCnt--;
		if(waitEffectEndCnt <= 0) {
			// Both handlers are dropped here; with only one effect spawned, the other reference
			// may be null or from an earlier cut-in.
			if (textEffectFinish != null)
				textEffectFinish.OnEffectKilled -= OnEffectFinished;
			if (bgEffectFinish != null)
				bgEffectFinish.OnEffectKilled -= OnEffectFinished;
			MoveOut(0);
		}
	}
	
	void MoveOut(float delayTime) {
		StartCoroutine(DoMoveOut(delayTime));
	}
	
	IEnumerator DoMoveOut(float delayTime) {
		// The label stays visible through the delay and is hidden only when the slide-out begins.
		yield return new WaitForSeconds(delayTime);
		
		mySkillNameLabel.gameObject.SetActive(false);//prepare to go out
		
		TweenParms parms = new TweenParms()
			.Ease(EaseType.EaseOutQuart)
			.Prop("localPosition", goOutPos)
			.OnComplete(new TweenDelegate.TweenCallback(ShowCutinEffectCompleted));
		HOTween.To(moveRoot.transform, 0.5f, parms);
	}

	/// <summary>
	/// Sides are relative to the caster: for a non-player caster the player and enemy role arrays
	/// swap. The caster is mercenaryRole or the entry at rolePos on its own side.
	/// </summary>
	public void CulledCharacterStart(bool bIsPlayer, bool bIsMercenary, uint rolePos, List<GameObject> targets, BattleController battleController, bool isTestScene)
	{
		this.isTestScene = isTestScene;
		AddFxBackground(this.isTestScene);
		
		CulledAllTomb(battleController.battleUIController);
		SetAllShieldObjLayer("CutinSkill");
		
		var targetsIds = BattleController.GetCurrentTargetsPosList();
		var targetType = BattleController.GetCurrentTargetType();

		hideOtherList.Clear ();
		GameObject[] enemyRoots;
		GameObject[] playerRoots;
		if (bIsPlayer)
		{
			enemyRoots = BattleController.GetEnemyRoles();
			playerRoots = BattleController.GetPlayerRoles();
		}
		else
		{
			enemyRoots = BattleController.GetPlayerRoles();
			playerRoots = BattleController.GetEnemyRoles();
		}
		GameObject myRole;
		if(bIsMercenary)
		{
			myRole = battleController.mercenaryRole;
		}
		else
		{
			myRole = playerRoots[rolePos];
		}

			// Every role on either side that is neither the caster nor a target is moved to the
			// CutinSkill layer and recorded. With an empty targets list the inner loop never runs,
			// so every role, the caster included, is moved.
			foreach(GameObject enemyRoot in enemyRoots) {
				bool shouldSet = true;
				foreach(GameObject target in targets) {
					if(enemyRoot != myRole)
					{
						if(enemyRoot == target)
						{
							shouldSet = false;
							break;
						}
					}
					else
					{
						shouldSet = false;
						break;
					}
				}
				if(shouldSet) {
					SetCutinSkillMask(enemyRoot);
				}
			}

			foreach(GameObject playerRoot in playerRoots) {
				bool shouldSet = true;
				foreach(GameObject target in targets) {
					if(playerRoot != myRole)
					{
						if(playerRoot == target) {
							shouldSet = false;
							break;
						}
					}
					else
					{
						shouldSet = false;
						break;
					}
				}
				if(shouldSet) {
					SetCutinSkillMask(playerRoot);
				}
			}
	}
	
	public void CulledCharacterEnd(BattleUIController battleUIController)
	{
		// Reverses CulledCharacterStart: drops the background, returns tombstones and shields to
		// Effect, and restores each recorded role that still exists and has a RoleController.
		// hideOtherList is cleared by the next CulledCharacterStart, not here.
		RemoveFxBackground();
		NotCulledAllTomb(battleUIController);
		SetAllShieldObjLayer("Effect");
		
		for (int i = 0; i < hideOtherList.Count; i++) {
			if(hideOtherList[i] == null) {
				continue;
			}
			RoleController roleCtrl = hideOtherList[i].GetComponentInChildren<RoleController>();
			if(roleCtrl != null) {
				ResumeCutinSkillMask(hideOtherList[i]);
			}
		}
	}

	void SetCutinSkillMask(GameObject obj) {
		if(obj == null) {
			return;
		}
		// The root is added to hideOtherList once per skinned mesh, so a multi-mesh role is listed
		// several times and is restored several times with the same layers. Only the first
		// SpriteRenderer found is moved.
		SkinnedMeshRenderer[] meshs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer mesh in meshs) {
			if(mesh != null) {
				mesh.gameObject.layer = LayerMask.NameToLayer("CutinSkill");
				hideOtherList.Add(obj);
			}
		}
		SpriteRenderer sprite = obj.GetComponentInChildren<SpriteRenderer>();
		if(sprite != null) {
			sprite.gameObject.layer = LayerMask.NameToLayer("CutinSkill");
		}
	}
	
	/// <summary>
	/// Meshes return to Character, but the sprite is set to Effect regardless of the layer it had
	/// before.
	/// </summary>
	void ResumeCutinSkillMask(GameObject obj) {
		SkinnedMeshRenderer[] meshs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer mesh in meshs) {
			if(mesh != null) {
				mesh.gameObject.layer = LayerMask.NameToLayer("Character");
			}
		}
		SpriteRenderer sprite = obj.GetComponentInChildren<SpriteRenderer>();
		if(sprite != null) {
			sprite.gameObject.layer = LayerMask.NameToLayer("Effect");
		}
	}

	// Tomb stone
	void CulledAllTomb(BattleUIController controller)
	{
		// Tombstones of both sides are moved to CutinSkill; null status objects and missing
		// tombstones are skipped.
		var enemyStatusObjList = controller.GetEnemyStatusObjs();
		foreach(EnemyStatusObj status in enemyStatusObjList)
		{
			if(status != null)
			{
				var tomb = status.enemyTombstone;
				if(tomb != null)
				{
					tomb.layer = LayerMask.NameToLayer("CutinSkill");
				}
			}
		}
		
		foreach(GameObject tomb in controller.playerTombStones)
		{
			if(tomb != null)
			{
				tomb.layer = LayerMask.NameToLayer("CutinSkill");
			}
		}
	}
	
	void NotCulledAllTomb(BattleUIController controller)
	{
		// Mirror of CulledAllTomb, returning every tombstone to the Effect layer.
		var enemyStatusObjList = controller.GetEnemyStatusObjs();
		foreach(EnemyStatusObj status in enemyStatusObjList)
		{
			if(status != null)
			{
				var tomb = status.enemyTombstone;
				if(tomb != null)
				{
					tomb.layer = LayerMask.NameToLayer("Effect");
				}
			}
		}
		
		foreach(GameObject tomb in controller.playerTombStones)
		{
			if(tomb != null)
			{
				tomb.layer = LayerMask.NameToLayer("Effect");
			}
		}
	}
	
	void SetAllShieldObjLayer(string maskLayer)
	{
		// Applies the given layer to the shield effect of every role on both sides that has a
		// RoleController and a shield.
		var roots = BattleController.GetPlayerRoles();
		for(int i = 0; i < roots.Length; i++)
		{
			if(roots[i] == null)
			{
				continue;
			}
			RoleController roleCtrl = roots[i].GetComponentInChildren<RoleController>();
			if(roleCtrl != null)
			{
				var shieldObj = roleCtrl.GetShieldEffect();
				if(shieldObj != null)
				{
					shieldObj.layer = LayerMask.NameToLayer(maskLayer);
				}
			}
		}
		
		roots = BattleController.GetEnemyRoles();
		for(int i = 0; i < roots.Length; i++)
		{
			if(roots[i] == null)
			{
				continue;
			}
			RoleController roleCtrl = roots[i].GetComponentInChildren<RoleController>();
			if(roleCtrl != null)
			{
				var shieldObj = roleCtrl.GetShieldEffect();
				if(shieldObj != null)
				{
					shieldObj.layer = LayerMask.NameToLayer(maskLayer);
				}
			}
		}
	}
	
	public void AddFxBackground(bool isTestScene = false)
	{
		if (currentSetting == null) return;

		// The earlier background is destroyed first, so repeated calls do not pile up backgrounds.
		RemoveFxBackground();
		
		if(isTestScene)
		{
			sceneEffect = Resources.LoadAssetAtPath<GameObject>("Assets/Effects/" + currentSetting.SceneEffect + ".prefab");
		}
		else
		{
			sceneEffect = AssetLoader.getCachedEffect(currentSetting.SceneEffect);
		}
		
		fxObject = EffectManager.CreateEffect(sceneEffect, roleRoot, false);
		if (fxObject == null) return;
		// The true argument includes inactive children, so every part of the effect is set to the
		// Effect layer; its sorting order is then set to 0.
		var transforms = fxObject.GetComponentsInChildren<Transform>(true);
		foreach(Transform trans in transforms)
		{
			trans.gameObject.layer = LayerMask.NameToLayer("Effect");
		}
		SortingLayerAdjustment slAdjustment = Util.getOrAddComponent<SortingLayerAdjustment>(fxObject);
		if(slAdjustment != null)
			slAdjustment.setOrder(0);
	}
	
	public void RemoveFxBackground()
	{
		// Unity destroys the object at the end of the frame; fxObject keeps its reference until
		// then.
		if(fxObject != null)
		{
			Destroy(fxObject);
		}
	}
}
