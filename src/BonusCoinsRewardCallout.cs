using UnityEngine;

/// <summary>
/// The callout for bonus coins: it shows the amount, and Spawn puts the coins effect at the given
/// place and pays the coins into the wallet.
/// </summary>
public class BonusCoinsRewardCallout : MonoBehaviour
{
	public TextMesh coinsText;
	public GameObject coinsEffect;

	private int coins;
	private bool playSound;

	public void Initialise(int newCoins, bool newPlaySound)
	{
		coins = newCoins;
		playSound = newPlaySound;
		coinsText.text = "+" + coins.ToString();
	}

	public void Spawn(Transform spawnTransform)
	{
		ObjectPoolManager.InstantiatePooled(coinsEffect, spawnTransform.position, spawnTransform.rotation);
		Wallet.AddCoins(coins, playSound);
	}
}
