/*
 * Holds an inspector-set object array, getting or setting entries by index and ignoring a null
 * array or out-of-range index.
 */
using UnityEngine;
using Holoville.HOTween;

public class NewbieObject : MonoBehaviour 
{
	public GameObject[] NewbieObjects;
	public GameObject GetObj(int idx)
	{
		if(NewbieObjects == null || idx < 0 || idx >= NewbieObjects.Length)
			return null;
		return NewbieObjects[idx];
	}
	public void SetObj(int idx, GameObject obj)
	{
		if(NewbieObjects == null || idx < 0 || idx >= NewbieObjects.Length)
			return;
		NewbieObjects[idx] = obj;
	}
}
