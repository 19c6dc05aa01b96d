using UnityEngine;

/// <summary>
/// An Invoker on a component, for the scripts and inspector classes that fire wired calls
/// (menus, toggles, timers, slides, popup sequences).
/// </summary>
public class InvokerComponent : MonoBehaviour
{
	public Invoker invoker = new Invoker("Invoker", true);

	void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}

	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}

	public void OnPostLoad()
	{
		invoker.InitialiseInvokers();
	}

	public void Fire()
	{
		invoker.Fire(false);
	}

	public void FireDebug(bool debug)
	{
		invoker.Fire(debug);
	}
}
