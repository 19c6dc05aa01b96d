/*
 * Promotion reward that grants a fixed coin amount through Wallet.AddCoins.
 */
using UnityEngine;





public class FreeCoins : PromotionReward
{
	public int freeCoins = 500;
	
	public override void Reward()
	{
		Wallet.AddCoins(freeCoins, true);	
	}
}
