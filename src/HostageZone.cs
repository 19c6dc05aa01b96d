/*
 * Counts the child hostage takers, meaning Health objects tagged "Charlie", and registers this
 * zone as their kill listener. When the last one dies it calls Rescued on each child hostage whose
 * Health is alive, deactivates the related triggers, makes the player run and disables itself.
 */
using UnityEngine;

public class HostageZone : MonoBehaviour {

	int hostageTakerCount;
	PlayerMovement heroMovement;
	
	public string actionMessage = "Rescue";
	private bool displayAcitonMessage = true;
	public GameObject[] relatedTriggersToDisable;
	
	 InfoMessage infoMessage;

	
	private void Awake()
	{
		foreach(Health health in GetComponentsInChildren<Health>())
		{
			if (health.gameObject.tag == "Charlie" )
			{
				health.AddKillListener(gameObject);
				hostageTakerCount++;
			}
		}
		
		heroMovement = CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerMovement>();
		infoMessage = InfoMessage.GetInstance();

	}

	private void OnKill(bool gameOver)
	{
		// Each taker's death arrives here once. With two takers the count goes 2, then 1, then 0,
		// and only the second kill frees the hostages.
		--hostageTakerCount;
		
		if(hostageTakerCount == 0)
		{
			foreach(HostageFree hostage in GetComponentsInChildren<HostageFree>())
			{
				Health health = hostage.gameObject.GetComponent<Health>();
				if(health.Alive())
				{
					hostage.Rescued();
				}
			}
			
			for(int i = 0; i < relatedTriggersToDisable.Length; i++)
			{
				relatedTriggersToDisable[i].SetActive(false);
			}
			
			heroMovement.Run();
			
			this.enabled = false;
		}
		else if( hostageTakerCount < 0)
		{
			Debug.LogError("HostageZone.OnKill() Negative hostage takers?");
		}
	}
	
	private void OnCharlieTriggerEnter()
	{
		if(hostageTakerCount > 0 && displayAcitonMessage == true && actionMessage != string.Empty)
		{
			infoMessage.Display(actionMessage, true, true);
			displayAcitonMessage = false;
		}
	}

}
