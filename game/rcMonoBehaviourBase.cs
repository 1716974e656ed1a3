using UnityEngine;

/// <summary>
/// Base of the components that keep the engine's messages but let subclasses extend them:
/// Awake, Start, Update and LateUpdate each forward to a protected virtual step, so a subclass
/// overrides the step and may call the base instead of hiding the message.
/// </summary>
public class rcMonoBehaviourBase : MonoBehaviour
{
	private void Awake()
	{
		AwakeVirtual();
	}

	private void Start()
	{
		StartVirtual();
	}

	private void Update()
	{
		UpdateVirtual();
	}

	private void LateUpdate()
	{
		LateUpdateVirtual();
	}

	protected virtual void AwakeVirtual()
	{
	}

	protected virtual void StartVirtual()
	{
	}

	protected virtual void UpdateVirtual()
	{
	}

	protected virtual void LateUpdateVirtual()
	{
	}
}
