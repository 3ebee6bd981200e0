/*
 * Ship attribute kinds: HP is 1, STR 2, INT 3 and AGI 4; 0 has no member.
 */
using UnityEngine;

public enum eShipAddAttributeType
{
	AABT_HP = 1,
	AABT_STR,
	AABT_INT,
	AABT_AGI
}
