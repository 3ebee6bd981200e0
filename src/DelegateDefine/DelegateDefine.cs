/*
 * Delegate types that return nothing, each taking one kind of payload: a number, a string, a
 * GameObject, role data, item-use data, mercenary data or skill item data. The AndGameObj forms
 * take a GameObject after the data.
 */
using UnityEngine;

namespace DelegateDefine
{
	/// <summary>
	/// Unsigned counterpart of DelegateIntReturnVoid below.
	/// </summary>
	public delegate void DelegateUIntReturnVoid(uint value);

	public delegate void DelegateIntReturnVoid(int num);

	public delegate void DelegateStringReturnVoid(string content);

	public delegate void DelegatGameObjReturnVoid(GameObject obj);

	public delegate void DelegateVoidReturnVoid();

	public delegate void DelegateRoleDataReturnVoid(RoleData data);

	public delegate void DelegateRoleDataAndGameObjReturnVoid(RoleData data, GameObject obj);

	public delegate void DelegateUseItemReturnVoid(BattlePlayCommonDefine.UseItemData data);

	public delegate void DelegateUseItemAndGameObjectReturnVoid(BattlePlayCommonDefine.UseItemData data, GameObject obj);

	public delegate void DelegateMercenaryDataReturnVoid(MercenaryData data);

	public delegate void DelegateSkillItemDataReturnVoid(BattlePlayCommonDefine.SkillItemData data);

	public delegate void DelegateSkillItemDataAndGameObjReturnVoid(BattlePlayCommonDefine.SkillItemData data, GameObject obj);
}
