/*
 * Holds the ShipData of one ship object, set by ShipRoot.CreateShip.
 */
using UnityEngine;

public class ShipSettings : MonoBehaviour 
{
	public ShipData myShipData;
}
