/*
 * Per-reward settings; RewardRoulette adds the reward to its pick list rewardCount times, which
 * weights its chance.
 */
using UnityEngine;





[ExecuteInEditMode]
public class PromotionRewardDefinition : MonoBehaviour
{
	public PromotionReward reward;
	public int rewardCount;
	
	public float percentageChance;
	public float groupChance;
	
	public int totalRewardCount;
	public int groupRewardCount;
}
