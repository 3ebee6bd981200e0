using UnityEngine;

/// <summary>
/// One state of a state machine kept on its own GameObject: the owner switches states by
/// deactivating the old object and activating the new one. Init runs once when the object first
/// wakes, Begin each time it is activated, Run every frame while it is active, and End when it is
/// deactivated.
/// </summary>
public class SimpleStateMachine : MonoBehaviour
{
	public virtual void Init()
	{
	}

	public virtual void Begin()
	{
	}

	public virtual void Run()
	{
	}

	public virtual void End()
	{
	}

	void Awake()
	{
		Init();
	}

	void OnEnable()
	{
		Begin();
	}

	void Update()
	{
		Run();
	}

	void OnDisable()
	{
		End();
	}
}
