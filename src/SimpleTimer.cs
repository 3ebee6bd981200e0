using UnityEngine;

/// <summary>
/// Calls its work once the end time has passed after StartTimer, and again each end time when it
/// loops. A disabled timer does not count.
/// </summary>
public class SimpleTimer : MonoBehaviour
{
	private float endTime;
	private bool loop;
	private DelegateDefine.DelegateVoidReturnVoid timesUpWork;
	private float passedTime;
	private bool running;

	public void EnableTimer(bool enable)
	{
		enabled = enable;
	}

	public void SetEndTime(float seconds)
	{
		endTime = seconds;
	}

	public void SetLoop(bool isLoop)
	{
		loop = isLoop;
	}

	public void SetTimesUpWork(DelegateDefine.DelegateVoidReturnVoid work)
	{
		timesUpWork = work;
	}

	/// <summary>
	/// Counts from zero again.
	/// </summary>
	public void StartTimer()
	{
		passedTime = 0f;
		running = true;
	}

	public void StopTimer()
	{
		running = false;
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		passedTime += Time.deltaTime;
		if (passedTime < endTime)
		{
			return;
		}
		if (loop)
		{
			passedTime = 0f;
		}
		else
		{
			running = false;
		}
		if (timesUpWork != null)
		{
			timesUpWork();
		}
	}
}
