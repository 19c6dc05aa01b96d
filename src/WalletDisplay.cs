/*
 * Shows the wallet balance by subscribing to Wallet's static callbacks, which only mark the
 * display dirty. Update then redraws at most once per frame. Enabling the object or loading a
 * level also forces a redraw.
 */
using UnityEngine;

public class WalletDisplay : MonoBehaviour
{
	public SlideOnOff slideOnOff;
	public FastDigits fastDigits;
	public TextMesh text;

	bool displayDirty = true;

	void Start()
	{
		Wallet.onCoinsAdded += CoinsAdded;
		Wallet.onCoinsSpent += CoinsChanged;
		Wallet.onCoinsSet += CoinsChanged;
		displayDirty = true;
	}

	/// <summary>
	/// Unsubscribes so the static delegates stop referring to this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		Wallet.onCoinsAdded -= CoinsAdded;
		Wallet.onCoinsSpent -= CoinsChanged;
		Wallet.onCoinsSet -= CoinsChanged;
	}
	
	void OnEnable()
	{
		displayDirty = true;
	}
	
	void OnLevelWasLoaded(int levelIndex)
	{
		displayDirty = true;
	}
	
	/// <summary>
	/// Reads the balance from Wallet.GetCoins rather than a callback argument, because onCoinsAdded
	/// passes the gross total instead of the balance.
	/// </summary>
	void SetValues()
	{
		displayDirty = false;
		int coins = Wallet.GetCoins();
		if (fastDigits)
		{
			fastDigits.SetDigits(coins);
		} 

		if( text )
		{
			text.text = "r" + coins.ToString();
		}
	}
	
	public void CoinsAdded(int totalCoins)
	{
		if (slideOnOff != null)
		{
			slideOnOff.SlideOn();
		}
		
		displayDirty = true;
	}
	
	public void CoinsChanged(int totalCoins)
	{
		displayDirty = true;
	}
	
	void Update()
	{
		if (displayDirty)
		{
			SetValues();
		}
	}
}
