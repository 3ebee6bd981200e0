/*
 * Places an object on the left arc of a circle by setting its local x from its y distance to the
 * center; the math takes radiusSquare as radius squared.
 */
using UnityEngine;

public class WheelOffset : MonoBehaviour {

	public Transform cachedTransform{
		get; private set;
	}
	// Use this for initialization
	void Awake () {
	
		cachedTransform = transform;
	}

	void Start()
    {
    }

	public void updateOffset(float radius, float radiusSquare, Vector3 center)
	{
		Vector3 localPos = cachedTransform.localPosition;
		
		float dy = localPos.y - center.y;
		
		float dySquare = dy * dy;
		
		float dx2Square = radiusSquare - dySquare;
		
		// With radius 5 and center 0,0, y=3 gives x=-4. Outside the circle, y=6 gives
		// x=(6-5)*1.5=1.5, which meets the arc at x=0 where |dy| equals the radius.
		if(dx2Square > 0)
		{
			localPos.x = center.x - Mathf.Sqrt(dx2Square);
		}
		else
		{
			dy = Mathf.Abs(dy) - radius;
			localPos.x = center.x + dy * 1.5f;
		}
		cachedTransform.localPosition = localPos;
	}
}
