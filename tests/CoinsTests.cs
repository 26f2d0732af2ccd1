/*
 * Checks that coin changes are saved to PlayerPrefs under GameEnums.totalCoins, and that a
 * negative add or an oversized deduction stops the total at zero.
 */
using UnityEngine;
using Xunit;

public class CoinsTests
{
    [Fact]
    public void CoinTotalIsSavedAndNeverGoesBelowZero()
    {
        Game.Open();
        StoreManager.AddCoins(300);
        StoreManager.DeductCoins(100);
        Assert.Equal(200, PlayerPrefs.GetInt(GameEnums.totalCoins));
        StoreManager.AddCoins(-500);
        Assert.Equal(0, StoreManager.GetCoins());
        StoreManager.DeductCoins(50);
        Assert.Equal(0, PlayerPrefs.GetInt(GameEnums.totalCoins));
    }
}
