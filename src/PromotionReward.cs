/*
 * Base reward for the roulette; subclasses override Reward, and RewardValid can keep a reward from
 * being picked.
 */
using UnityEngine;





public class PromotionReward : MonoBehaviour
{
	public Texture icon;
	public string description = "Free Something!";
	
	public virtual void Reward()
	{
		Debug.LogWarning("This reward rewards nothing, use a subclass");
	}
	
	public virtual bool RewardValid()
	{
		return true;
	}
}
