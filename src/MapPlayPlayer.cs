/*
 * Builds and drives one role's avatar on the map. CreateMyRole adds the cached character prefab as
 * a child, applies the role texture to matching skinned meshes, scales it, attaches a status
 * manager, RoleSettings and a kinematic Rigidbody, and links the RoleController to the role data
 * and map controller. The other members rely on the fields CreateMyRole sets. Position is set in
 * local space with a stored Z layer, and facing is tracked here so faceTo is sent only when the
 * direction changes.
 */
using UnityEngine;

public class MapPlayPlayer : MonoBehaviour {

    private Animator m_Animator;	// Reference to the player's animator component.
	public RoleController m_RoleController;
    /// <summary>
    /// Facing starts to the right; FaceToLeft and FaceToRight call faceTo only when this flag
    /// changes.
    /// </summary>
    private bool m_FacingRight = true;

    private MapPlayController myMapPlayController;
    private RoleData roleData;

    /// <summary>
    /// Depth layer reused by MoveTo, so moving in X and Y keeps the role at the same Z.
    /// </summary>
    float displayZ;

    void Start () {
        m_FacingRight=true;
    }

    public RoleData GetMyRoleData()
    {
        return roleData;
    }

    public void CreateMyRole(RoleData roleData,MapPlayController controller)
    {
        this.roleData = roleData;
        this.myMapPlayController = controller;

        // Init avatar
        GameObject originalRole = AssetLoader.getCachedCharacter(roleData.m_CardInfo.data.RoleInstanceName);
        // When the cached prefab is missing, nothing is built and the controller fields stay
        // unset.
        if (originalRole == null)
        {
            Debug.LogError("Can't create role = " + roleData.m_CardInfo.data.RoleInstanceName);
            return;
        }
        GameObject role = NGUITools.AddChild(gameObject, originalRole);

		CardData cardData = roleData.m_CardInfo.data;
		if (cardData == null)
		{
			Util.LogError("no card data of role " + roleData.m_CardInfo.ID);
		}
		else
		{
			string instName = cardData.RoleInstanceName;
			Texture2D target = AssetLoader.getCachedCharacterTexture(instName, cardData.RoleTextureName);
			if (null == target)
			{
				Util.LogError("could not find role texture " + instName + " / " + cardData.RoleTextureName);
			}

			SkinnedMeshRenderer[] meshes = role.GetComponentsInChildren<SkinnedMeshRenderer>();
			int countChangedMesh = 0;
			foreach (var mesh in meshes)
			{
				// Only meshes whose name contains the instance name, ignoring case, get the
				// texture; an error is logged for each non-matching mesh seen before the first
				// match.
				if (!mesh.name.ToLower().Contains(instName.ToLower()))
				{
					//This mesh is not Player's mesh
					if (countChangedMesh == 0)
					{
						Util.LogError("Can not find correct role name=" + instName);
					}
					continue;
				}

				// In Unity, reading mesh.material gives this renderer its own material instance,
				// so the texture change affects only this role.
				Material m  = mesh.material;
				m.mainTexture = target;
				++countChangedMesh;
			}
		}

        // Scale
        Transform roleTR = role.transform;
        if (roleData.isBoss)
        {
            // Bosses are drawn at 1.026 times the prefab scale and other roles at 0.76 times.
            roleTR.localScale = originalRole.transform.localScale * 1.026f;
        }
        else
        {
            roleTR.localScale = originalRole.transform.localScale * 0.76f;
        }
        // Get animator
        m_Animator = Util.getComponentInChildren<Animator>(role);
        if (m_Animator == null)
            Debug.Log("Can't find Animator");

		// Get Effect Controller
		m_RoleController = Util.getComponentInChildren<RoleController>(role);
		if (m_RoleController == null)
			Debug.Log("Can't find RoleController");

        // Add the status manager to the role
        GameObject  originalStatusMgr = (GameObject)Resources.Load("UI/BattlePlay/StatusMgr");
        GameObject statusMgr =  NGUITools.AddChild(role, originalStatusMgr);
        // The status manager keeps the prefab's own local scale and offset under the role.
        statusMgr.transform.localScale = originalStatusMgr.transform.localScale;
        statusMgr.transform.localPosition = originalStatusMgr.transform.localPosition;
        RoleSettings roleSettings = gameObject.AddComponent<RoleSettings>();
        roleSettings.SetRoleController(m_RoleController);
        m_RoleController.SetRoleDataForMapPlay(roleData,myMapPlayController, statusMgr.GetComponent<StatusMgr>());

        // Add Rigidbody for trigger event
        Rigidbody r = gameObject.AddComponent<Rigidbody>();
        // Kinematic, so the body lets the role receive trigger events without physics moving it.
        r.isKinematic = true;

		// Add shadow effect to the role.
		EffectManager.CreateEffect(EffectManager.shadowEffectName, role);
    }
	public void SetDisplayZ(float z)
	{
		displayZ = z;
        Vector3 pos = transform.localPosition;
        pos.z = displayZ;
		transform.localPosition = pos;
	}

	public float GetDisplayZ()
	{
		return displayZ;
	}

    public void MoveTo(float x, float y)
    {
        Vector3 pos = new Vector3(x,y,displayZ);
        transform.localPosition = pos;
    }

	public void DoCmdAction(BattlePlayCommonDefine.RoleActCmdData cmdData)
	{
		m_RoleController.DoCmdAction(cmdData);
	}

	public bool EffectProcess()
	{
		// Returns whether the controller reports effects still playing, after letting it remove
		// the effects it no longer needs; returns false without a controller.
		if (m_RoleController != null)
		{
			bool isPlaying = m_RoleController.EffectProcess();
			m_RoleController.CheckNeedToRemoveEffects();
			return isPlaying;
		}
		return false;
	}

    public void PlayAnimation(string animState)
    {
        // Play animation
        if (m_Animator)
        {
            m_Animator.Play(animState);
        }
    }

     
    public void Flip()
    {
        // Switch the direction of character
        if (m_RoleController)
        {
            m_RoleController.Flip();
        }
    }

    public void FaceToRight()
    {
        if (!m_FacingRight)
        {
            if (m_RoleController)
            {
                m_RoleController.faceTo(true);
            }
            m_FacingRight = true;
        }
    }

    public void FaceToLeft()
    {
        if (m_FacingRight)
        {
            if (m_RoleController)
            {
                m_RoleController.faceTo(false);
            }
            m_FacingRight = false;
        }
    }

    public void OnTriggerEvent(UnityEngine.Object obj)
    {

        // Only Marsh objects are passed on to the map controller.
        if (obj is Marsh)
        {
            myMapPlayController.OnMarshHandler();
        }

    }

    public void DecPercentHP(float percent)
    {
        // A role already at 0 HP or below is left unchanged.
        if (roleData.HP <= 0)
        {
            return;
        }
        // The loss is a share of MaxHP cut to an integer: MaxHP 55 and percent 0.1 take 5 HP.
        roleData.HP -= (int)(roleData.MaxHP * percent);
        // HP is kept at 1 or more, so this damage alone never brings a role to 0.
        roleData.HP = Mathf.Max(roleData.HP,1);
    }
}
