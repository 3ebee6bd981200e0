using UnityEngine;
/// <summary>
/// Moves toward myMaster along one axis at a time, with a gap between start and stop distances so
/// it does not jitter.
/// </summary>
public class FollowerController : MonoBehaviour {
	public GameObject myMaster;
	
	/// <summary>
	/// follow the master at this distance
	/// </summary>
	public float startFollowDistance = 50f;
	
	//if the follower could get closer then this distance then stop moving!
	public float endFollowDistance = 20f;
	
	public float moveSpeed = 1000f;
	
	private float _fStartFollowDisSqr;
	
	private float _fEndFollowDisSqr;
	
	private bool _bStartFollowing;
	
	private bool bFaceRight = true;
	
	private MapPlayPlayer myMapPlayPlayer;
	
	
	// Use this for initialization
	void Start () 
	{	
		// Squared here so FixedUpdate can compare against sqrMagnitude without a square root.
		_fStartFollowDisSqr = startFollowDistance * startFollowDistance;
		_fEndFollowDisSqr = endFollowDistance * endFollowDistance;
	}
	
	void Awake()
	{
		myMapPlayPlayer = GetComponent<MapPlayPlayer>() as MapPlayPlayer;
	}
	
	void Flip()
	{
		myMapPlayPlayer.Flip();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	/// <summary>
	/// Passing null disables the component, which stops FixedUpdate.
	/// </summary>
	public void AttachMaster(GameObject master)
	{
		myMaster = master;
		
		if (master != null)
		{
			this.enabled = true;
		}else {
			this.enabled = false;
		}
	}
	
	// FixedUpdate is called once per Integrating physical events
	void FixedUpdate()
	{
		if (myMaster == null) return;
		
		Vector3 myPos = this.transform.localPosition;
		Vector3 masterpos = myMaster.transform.localPosition;
		
		Vector3 relativeV3 = masterpos - myPos;
		Vector3 newPos = myPos;
		
		float fTemp = moveSpeed * Time.fixedDeltaTime;
		float fRelativeDis  = relativeV3.sqrMagnitude;
		
		// Between the two distances the previous state holds: it keeps moving until it is within
		// endFollowDistance, and stays still until the gap reaches startFollowDistance.
		if (fRelativeDis <= _fEndFollowDisSqr) //reach the end distance
		{
			_bStartFollowing = false;
		}else if (fRelativeDis >= _fStartFollowDisSqr) //exceed the start distance
		{
			_bStartFollowing = true;
		}
	  
		if (_bStartFollowing)
		{
			// Steps only along the larger axis of the offset, so the path is made of horizontal
			// and vertical pieces.
			if (Mathf.Abs(relativeV3.x) > Mathf.Abs(relativeV3.y))
			{
				if (relativeV3.x > 0.0f)
				{
					newPos.x += fTemp;
				}else 
				{
					newPos.x -= fTemp;
				}
			}else 
			{
				if (relativeV3.y > 0.0f)
				{
					newPos.y += fTemp;
				}else 
				{
					newPos.y -= fTemp;
				}
			}
			
			// Facing changes only when x has a clear sign; with x at zero the current facing
			// stays.
			if ( relativeV3.x > 0.0f && bFaceRight == false)
			{
				Flip();
				bFaceRight = true;
			}else if (relativeV3.x < 0.0f &&  bFaceRight == true)
			{
				Flip();
				bFaceRight = false;
			}
			
			myMapPlayPlayer.MoveTo(newPos.x,newPos.y);
		}
	
	}//fixupdate	
}
