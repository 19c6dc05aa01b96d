using UnityEngine;

/// <summary>
/// The hero's movement state. Each change of state is told to the stateChanged listeners.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
	public enum MovementState
	{
		Idle,
		Running,
	}
	
	public event System.Action<MovementState> stateChanged;
	
	private MovementState state = MovementState.Idle;
	
	/// <summary>
	/// Sets the hero off running. Public so a component enabled late can be started at once; a second
	/// call changes nothing.
	/// </summary>
	public void Start()
	{
		Run();
	}
	
	public void Run()
	{
		SetState(MovementState.Running);
	}
	
	/// <summary>
	/// Once the player has respawned after a continue, the hero runs on.
	/// </summary>
	void OnRespawnLate(bool respawn)
	{
		Run();
	}
	
	private void SetState(MovementState newState)
	{
		if (state != newState)
		{
			state = newState;
			if (stateChanged != null)
			{
				stateChanged(state);
			}
		}
	}
	
	/// <summary>
	/// The zone's UI element is enabled while the hero is inside the zone.
	/// </summary>
	public void OnUIEnablerZoneEnter(UIElementEnabler zone)
	{
		zone.Enable();
	}
	
	public void OnUIEnablerZoneExit(UIElementEnabler zone)
	{
		zone.Disable();
	}
}
