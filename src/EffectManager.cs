/*
 * Spawns battle visual effects by instantiating cached effect prefabs under a parent object and
 * placing them in that parent's local space. Every instance is created in CreateEffectAtPosition,
 * reached either through CreateEffect, which keeps the prefab's own local position, or through
 * CreateEffectShiftPosition, which adds an offset to a center object's local position. Lookups by
 * name go through AssetLoader.getCachedEffect, and a missing prefab logs a warning and returns
 * null or nothing. The static tables give fixed slots for hit effects, sound words and hit
 * messages, picked by index or at random within a group of three.
 */
#define ENABLE_LOG

using UnityEngine;

public class EffectManager
{
	/// <summary>
	/// Public effect names, used as keys for AssetLoader.getCachedEffect by the methods here that
	/// take a name.
	/// </summary>
	public static readonly string shadowEffectName = "Shadow";
	public static readonly string jumpRewardEffectName = "JumpReward";
	public static readonly string hitMsgEffectName = "HitMsgEffect";
	public static readonly string gotEffectMsgEffectName = "GotEffectMsg";
	public static readonly string soundWordEffectName = "S3_Hurt_SoundWord_01_Scale";
	public static readonly string lastHitSoundWordEffectName = "S3_Hurt_SoundWord_01";
	public static readonly string fxOverStar01EffectName = "FX_Overstar_01";
	public static readonly string fxOverStar02EffectName = "FX_Overstar_02";
	public static readonly string fxReward01EffectName = "FX_Reward_01";
	public static readonly string fX_Overstar_map_01Name = "FX_Overstar_map_01";
	public static readonly string fX_Overstar_map_02Name = "FX_Overstar_map_02";
	public static readonly string SHOW_WIN_EFFECT_NAME = "BattleWin";
	public static readonly string SHOW_BOSS_EFFECT_NAME = "FX_Bosstage_01";

	/// <summary>
	/// Only x is read: CreateHitEffect adds it to the prefab's own x, so pos 0, 1 and 2 shift left
	/// 30, not at all, or right 30; a prefab at x 10 with pos 2 ends at 40.
	/// </summary>
	private static Vector3[] hitEffectPos =
	{
		new Vector3( -30, 0, 0 ),
		new Vector3(   0, 0, 0 ),
		new Vector3(  30, 0, 0 ),
	};

	//
	// max soundwords
	//	3x2
	//			-50,150		50,150
	//			-100,100		100,100
	//			-50,13.4		50,13.4
	// last soundword
	//			  0,150
	//
	private static Vector3[] soundWordsPos =
	{
		new Vector3( -50, 150, -1.2f ),
		new Vector3( -100,100, -1.2f ),
		new Vector3( -50,  13.4f, -1.2f ),
		new Vector3(  50, 150, -1.2f ),
		new Vector3( 100, 100, -1.2f ),
		new Vector3(  50, 13.4f, -1.2f ),
	};

	/// <summary>
	/// The final hit uses this slot as both start and end, while every other sound word is spawned
	/// at the begin point and then sent to its slot; both are offsets from the center object.
	/// </summary>
	private static Vector3 soundWordFinalHitPos = new Vector3( 0, 150, -1.2f );
	private static Vector3 soundWordBeginPos = new Vector3( 0, 100, -1.2f );

	//
	// max hitmsg
	//	3x3
	//			-30,230	 0,230		30,230
	//			-30,180	 0,180		30,180
	//			-30,150	 0,150		30,150
	//
	private static Vector3[] hitMsgEffectPos =
	{
		new Vector3( -30, 230, -1.5f ),
		new Vector3(   0, 230, -1.5f ),
		new Vector3(  30, 230, -1.5f ),
		new Vector3( -30, 180, -1.5f ),
		new Vector3(   0, 180, -1.5f ),
		new Vector3(  30, 180, -1.5f ),
		new Vector3( -30, 150, -1.5f ),
		new Vector3(   0, 150, -1.5f ),
		new Vector3(  30, 150, -1.5f ),
	};

	private static Vector3 gotMsgEffectPos = new Vector3( 0, 150, -1.2f );

	//--------------------------------------------
	static public GameObject CreateJumpRewardEffect( BattlePlayCommonDefine.eJumpRewardType type, GameObject parent, Vector3 sourcePos, Vector3 targetPos, System.Action onEffectMoveCompleted, float delayTime )
	{
		GameObject jumpEffectObj = CreateEffect( jumpRewardEffectName, parent );
		if( null == jumpEffectObj )
		{
			// Null here means the prefab is not cached or parent is null, so no controller is set
			// up and the callback is never stored.
			return jumpEffectObj;
		}

		// The prefab is expected to carry a JumpRewardController; the callback is assigned before
		// the Show call, so the controller already holds it when the move starts.
		JumpRewardController jumpRewardCtrl = jumpEffectObj.GetComponent<JumpRewardController>();
		jumpRewardCtrl.OnJumpRewardMoveCompleted = onEffectMoveCompleted;

		// A type outside these three cases leaves the effect created but never started.
		switch( type )
		{
		case BattlePlayCommonDefine.eJumpRewardType.JRT_MONEY:
			jumpRewardCtrl.ShowMoney( sourcePos, targetPos, delayTime );
			break;

		case BattlePlayCommonDefine.eJumpRewardType.JRT_EXP:
			jumpRewardCtrl.ShowExp( sourcePos, targetPos, delayTime );
			break;

		case BattlePlayCommonDefine.eJumpRewardType.JRT_CARD:
			jumpRewardCtrl.ShowCard( sourcePos, targetPos, delayTime );
			break;
		}

		return jumpEffectObj;
	}

	// basic hit effect pos 3 style
	static public void CreateHitEffect( GameObject prefab, GameObject parent, int pos )
	{
		if( prefab == null )
			return;

		// Starts from the prefab's authored local position and shifts only x by the slot offset;
		// pos must be 0 to 2 or the table index throws.
		Vector3 final = prefab.transform.localPosition; // through prefab
		final.x += hitEffectPos[ pos ].x;

		// create localpos
		CreateEffectAtPosition( prefab, parent, final, false );
	}



	//--------------------------------------------
	static public void CreateSoundWordEffect( int kindNO, GameObject parent, GameObject center, int posGroup, bool isFinalHit )
	{
		GameObject prefab = null;
		GameObject soundWordEffect = null;

		Vector3 final = Vector3.zero;
		Vector3 begin = Vector3.zero;

		// The final hit takes no random slot and does not depend on posGroup.
		if( isFinalHit ) // last hit each pos x 0
		{
			prefab = AssetLoader.getCachedEffect( soundWordEffectName );

			if( null == prefab )
			{
				Util.LogWarning("no effect prefab "+soundWordEffectName);
				return;
			}

			final = soundWordFinalHitPos;
			begin = soundWordFinalHitPos;
		}
		else
		{
			prefab = AssetLoader.getCachedEffect( lastHitSoundWordEffectName );

			if( null == prefab )
			{
				Util.LogWarning("no effect prefab "+lastHitSoundWordEffectName);
				return;
			}

			// Integer Random.Range excludes its upper bound, so this picks 0 to 2 inside one
			// column of three; posGroup 0 gives slots 0 to 2 (left) and 1 gives 3 to 5 (right), so
			// posGroup must be 0 or 1. Example: posGroup 1 and roll 2 give slot 5, (50, 13.4).
			int group = Random.Range(0,3) + ( 3 * posGroup );
			final = soundWordsPos[ group ];
			begin = soundWordBeginPos;
		}

		// The target follows the center's x and y, while z is the slot depth plus the prefab's own
		// z; slot 5 with the center at (200, 0) gives x 250 and y 13.4.
		final.x += center.transform.localPosition.x;
		final.y += center.transform.localPosition.y;
		final.z += prefab.transform.localPosition.z;

		// The effect appears at center plus the begin offset and SetAndMove receives the target
		// computed above; parent must be non-null, since the result is used without a check.
		soundWordEffect = CreateEffectShiftPosition( prefab, parent, center, begin, false );

		SoundWordEffect effect = soundWordEffect.GetComponent<SoundWordEffect>();

		effect.SetAndMove( kindNO, final, isFinalHit );
	}

	//--------------------------------------------
	// posGroup 0:top 1:middle 2:bottom
	// pos num 9
	static public GameObject CreateHitMsgEffect( GameObject parent, GameObject center, int posGroup = -1 )
	{
		GameObject prefab = AssetLoader.getCachedEffect( hitMsgEffectName );

		if( null == prefab )
		{
			Util.LogWarning("no effect prefab "+hitMsgEffectName);
			return null;
		}

		int pos = 0;

		// With -1 any of the nine slots can be chosen; 0 to 2 limits it to that row, so posGroup 2
		// gives slots 6 to 8, all at y 150.
		if( posGroup != -1 )
		{
			pos = Random.Range(0,3) + ( 3 * posGroup );
		}
		else
		{
			pos = Random.Range(0,9);
		}

		return CreateEffectShiftPosition( prefab, parent, center, hitMsgEffectPos[ pos ], false );
	}

	static public void CreateGotEffectMsgEffect( GameObject parent, GameObject center, string msg, int idx )
	{
		GameObject prefab = AssetLoader.getCachedEffect( gotEffectMsgEffectName );
		
		if( null == prefab )
		{
			Util.LogWarning("no effect prefab "+gotEffectMsgEffectName);
			return;
		}

		GameObject obj = CreateEffectShiftPosition( prefab, parent, center, gotMsgEffectPos, false );
		if( null == obj )
		{
			Util.LogWarning("Can't create effect = "+gotEffectMsgEffectName);
			return;
		}

		// A missing GotEffectMsgController is tolerated; ShowMsg receives idx scaled by 0.5, so
		// idx 3 passes 1.5.
		GotEffectMsgController ctrl = obj.GetComponent<GotEffectMsgController>();
		if( null != ctrl )
		{
			ctrl.ShowMsg( msg, idx * 0.5f );
		}

	}

	//--------------------------------------------
	static public GameObject CreateEffect( string name, GameObject parent )
	{
		GameObject prefab = AssetLoader.getCachedEffect( name );

		if( null == prefab )
		{
			Util.LogWarning("no effect prefab "+name);
			return null;
		}

		return CreateEffect( prefab, parent );
	}

	/// <summary>
	/// Places the effect at the prefab's own local position under parent; a null prefab falls back
	/// to Vector3.zero only to reach the null check, which returns null.
	/// </summary>
	static public GameObject CreateEffect( GameObject prefabObj, GameObject parent, bool flip = false )
	{
		// prefab give pos in prefab setting
		return CreateEffectAtPosition(
			prefabObj, parent, (prefabObj)? prefabObj.transform.localPosition : Vector3.zero, flip );
	}


	static public GameObject CreateEffectShiftByLocal( string name, GameObject parent, GameObject centerTarget, bool flip = false )
	{
		GameObject prefab = AssetLoader.getCachedEffect( name );

		if( null == prefab )
		{
			Util.LogWarning("no effect prefab "+name);
			return null;
		}

		// The prefab's local position becomes an offset from the center; with flip its x is
		// mirrored and flip is passed on to negate the scale, so prefab x 20 beside a center at x
		// 100 lands at 80.
		Transform effectTrans = prefab.transform;

		Vector3 shiftPos = new Vector3( effectTrans.localPosition.x, effectTrans.localPosition.y, effectTrans.localPosition.z );

		if( flip )
		{
			shiftPos.x = -shiftPos.x;
		}

		return CreateEffectShiftPosition( prefab, parent, centerTarget, shiftPos, flip );

	}
	//------------------------------------
	// shift pos from target obj localpos
	//------------------------------------
	static public GameObject CreateEffectShiftPosition( string name, GameObject parent, GameObject centerTarget, Vector3 shiftPos, bool flip = false )
	{
		GameObject prefab = AssetLoader.getCachedEffect( name );

		if( null == prefab )
		{
			Util.LogWarning("no effect prefab "+name);
			return null;
		}

		return CreateEffectShiftPosition( prefab, parent, centerTarget, shiftPos, flip );
	}

	static public GameObject CreateEffectShiftPosition( GameObject prefabObj, GameObject parent, GameObject centerTarget, Vector3 shiftPos, bool flip = false )
	{
		// The center's local position is used as is and the sum is applied as a local position
		// under parent, so the effect lines up with the center only when both share the same
		// parent space; centerTarget must be non-null.
		Vector3 localPos = centerTarget.transform.localPosition + shiftPos;

		return CreateEffectAtPosition( prefabObj, parent, localPos, flip );
	}


	static public GameObject CreateEffectAtPosition( GameObject prefabObj, GameObject parent, Vector3 targetPos, bool flip = false )
	{
		// Returns before instantiating, so nothing is created for a null prefab or parent.
		if( null == prefabObj || null == parent )
		{
			return null;
		}

		GameObject effectObject = Object.Instantiate( prefabObj ) as GameObject;

	    Transform effTrans = effectObject.transform;
	    Transform prefabTrans = prefabObj.transform;

		// The parent is set before the local values, so they are read in the parent's space;
		// assigning parent keeps the world pose, which the next lines then overwrite.
		effTrans.parent = parent.transform;
		
		// effect object position
		effTrans.localPosition = targetPos;
		effTrans.localRotation = prefabTrans.localRotation;

		// Flip negates the prefab's x scale to mirror the effect horizontally; otherwise the
		// prefab scale is copied unchanged.
		if( flip )
		{
			Vector3 effectScale = prefabTrans.localScale;
			effectScale.x = -effectScale.x;

			effTrans.localScale = effectScale;
		}
		else
		{
			effTrans.localScale = prefabTrans.localScale;
		}
		effectObject.layer = prefabObj.layer;

		return effectObject;

	}
}
