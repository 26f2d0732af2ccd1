/*
 * Keeps the coin balance in a static field that is mirrored to PlayerPrefs. AddCoins and
 * DeductCoins clamp the balance at zero, save it, and raise coinsUpdatedEvent so listeners can
 * refresh; AddCoins can also show a toast. GetCoins falls back to the cached value when no balance
 * is saved.
 */
using UnityEngine;


public class StoreManager : MonoBehaviour
{
	#region Enums

	#endregion

	#region Methods

	public static event CoinsUpdateStatus coinsUpdatedEvent;
	public delegate void CoinsUpdateStatus();
	public static int GetCoins()
	{
		totalCoins = PlayerPrefs.GetInt(GameEnums.totalCoins, totalCoins);
		return totalCoins;
	}

	public static void AddCoins(int _coins, bool toastEnable = true)
	{
		totalCoins = GetCoins();
		totalCoins += _coins;
		totalCoins = Mathf.Clamp(totalCoins, 0, int.MaxValue);
		
			PlayerPrefs.SetInt(GameEnums.totalCoins, totalCoins);
		if (coinsUpdatedEvent != null)
		{
			coinsUpdatedEvent();
		}
		Debug.LogError("-->> AddCoins " + _coins);
		if(_coins>0 && toastEnable)
		AdManager.instance.ShowToast(_coins + "Coins added... ");
	}

	public static void DeductCoins(int coins)
	{
		// Works on the cached balance without rereading PlayerPrefs, so it relies on an earlier
		// GetCoins or AddCoins call. Deducting more than is held leaves zero.
		totalCoins -= coins;
			totalCoins = Mathf.Clamp(totalCoins, 0, int.MaxValue);
			PlayerPrefs.SetInt(GameEnums.totalCoins, totalCoins);
		if (coinsUpdatedEvent != null)
		{
			coinsUpdatedEvent();
		}
	}
	public static int totalCoins = 0;
	#endregion
}
