/*
 * Xunit tests that drive the game's UI by clicking named buttons and then check what pages show,
 * the text in named labels, coin totals and saved PlayerPrefs strings. They cover sending a lost
 * round to the menu or the upgrades page, browsing tanks, buying tanks and skins, and the video
 * offer. Each test calls Game.Open first, and later steps rely on state such as coins and the
 * selected tank that earlier clicks in the same test have set.
 */
using System.Linq;
using Tankers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests
{
    static string Text(string name) { return Game.Get<Text>(name).text; }

    /// <summary>
    /// Starts a round, gives the player a last hit from the first frozen fighter, then waits one
    /// second so the Retry or GoToUpgrade buttons can be clicked.
    /// </summary>
    static void LoseARound()
    {
        Player player = Game.StartRound();
        Fights.LastHit(Fights.Freeze()[0], player);
        Host.Wait(1);
    }

    [Fact]
    public void RetryReloadsToTheMenuOrEveryThirdPlayToUpgradesAndGoToUpgradeAlwaysDoes()
    {
        Game.Open();
        var outcomes = new System.Collections.Generic.HashSet<bool>();
        for (int round = 0; round < 3; round++)
        {
            LoseARound();
            // Plays that are a multiple of three send Retry to the upgrades page. Three rounds in
            // a row must give both results, which the count of 2 checks.
            bool toUpgrades = GameManager.playsCount % 3 == 0;
            outcomes.Add(toUpgrades);
            Assert.True(Host.Click("Retry"));
            Assert.Equal(toUpgrades, Game.Visible("UpgradesPage"));
            Assert.Equal(!toUpgrades, Game.Visible("MenuPage"));
            // Back leaves the upgrades page so the next round starts from the menu.
            if (toUpgrades) Assert.True(Host.Click("Back"));
        }
        Assert.Equal(2, outcomes.Count);

        LoseARound();
        Assert.True(Host.Click("GoToUpgrade"));
        Assert.True(Game.Visible("UpgradesPage"));
    }

    [Fact]
    public void BrowsingShowsEachTankAndStopsAtBothEnds()
    {
        Game.Open();
        string log = Game.Log(() =>
        {
            Game.FirstTank();
            Assert.Equal("Tecler", Text("Title"));
            Assert.False(Game.Visible("PricePanel"));
            Assert.Equal(0, UpgradeHandler.selectedUpgrade);
            Assert.True(Game.Get<Button>("Tank0Skin1").interactable);
            Assert.True(Host.Click("NextTank"));
            // Stat bars are the stat divided by 300, so health 110 gives about 0.367. Bullet speed
            // is multiplied by 1000 first, so 0.207 gives 0.69.
            Assert.Equal("Assaulto ", Text("Title"));
            Assert.Equal("500", Text("Price"));
            Assert.Equal(110f / 300, Game.Get<Image>("HealthBar").fillAmount, 3);
            Assert.Equal(0.207f * 1000 / 300, Game.Get<Image>("BulletSpeedBar").fillAmount, 3);
            Assert.False(Game.Get<Button>("Tank1Skin1").interactable);
            Assert.True(Host.Click("Tank0Skin0"));
            Assert.False(Game.Visible("PlayTank"));
            Assert.True(Game.Visible("BuyTank"));
            // The bought string has 15 places, so 14 NextTank clicks from the first tank reach the
            // last one. This loop starts one tank in and clicks past that point, and the extra
            // click after it must leave Calid shown.
            for (int i = 0; i < 14; i++) Assert.True(Host.Click("NextTank"));
            Assert.Equal("Calid ", Text("Title"));
            Assert.True(Host.Click("NextTank"));
            Assert.Equal("Calid ", Text("Title"));
            Assert.Equal("7000", Text("Price"));
        });
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void BuyingATankDeductsItsPriceUnlocksAndSelectsItOrSaysNotEnoughCoins()
    {
        Game.Open();
        StoreManager.AddCoins(600);
        Game.FirstTank();
        Assert.True(Host.Click("NextTank"));
        Assert.True(Host.Click("BuyTank"));
        // 600 coins minus the 500 price leaves 100. The second '1' in the saved string marks tank
        // 1 as bought.
        Assert.Equal("100", Text("CoinsTxt"));
        Assert.Equal("110000000000000", PlayerPrefs.GetString(GameEnums.charactersBought));
        Assert.Equal(1, UpgradeHandler.selectedUpgrade);
        Assert.False(Game.Visible("PricePanel"));

        Assert.True(Host.Click("NextTank"));
        // With 100 coins the next tank can't be bought, so coins and the saved string stay
        // unchanged.
        string log = Game.Log(() => Assert.True(Host.Click("BuyTank")));
        Assert.Contains("Toast: Not enough coins", log);
        Assert.Contains("[AdManager] BuyItem", log);
        Assert.Equal(100, StoreManager.GetCoins());
        Assert.Equal("110000000000000", PlayerPrefs.GetString(GameEnums.charactersBought));
    }

    [Fact]
    public void BoughtSkinIsSavedAndDressesThePlayersTank()
    {
        Game.Open();
        StoreManager.AddCoins(500);
        Game.FirstTank();
        Assert.True(Host.Click("Tank0Skin1"));
        Assert.Equal("300", Text("SkinPrice"));
        // 500 minus the 300 skin price leaves 200. Character 1 of skinsBought is tank 0, skin 1.
        Assert.True(Host.Click("BuySkin"));
        Assert.Equal(200, StoreManager.GetCoins());
        Assert.Equal('1', PlayerPrefs.GetString(GameEnums.skinsBought)[1]);
        Assert.True(Host.Click("Tank0Skin1"));
        Assert.False(Game.Visible("SkinPricePanel"));
        Assert.Equal(1, UpgradeHandler.selectedType);

        Assert.True(Host.Click("PlayTank"));
        // The video offer may or may not appear, so it is dismissed only when it is shown.
        if (Game.Visible("VideoOfferPage")) Assert.True(Host.Click("NoThanks"));
        Host.Wait(3.1f);
        Player player = GameManager.MainPlayer;
        // Sprite names carry the tank and skin, here tank 0 and skin 1.
        Assert.Equal("top0_1", player.transform.Find("Top").GetComponent<SpriteRenderer>().sprite.name);
        Assert.StartsWith("body0_1_", player.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void WatchingTheOfferedVideoStartsTheRoundWithCannonStrength20()
    {
        Game.Open();
        Game.UntilOffered("Watch", () => Host.Wait(3.1f));
        Assert.True(Game.Visible("GamePage"));
        Assert.Equal(20, GameManager.MainPlayer._canonStrength);
        Assert.True(GameManager.MainPlayer.canonsHave[1].gameObject.activeSelf);
    }

    [Fact]
    public void SkinsAreStoredSixToATankAndNeedEnoughCoins()
    {
        Game.Open();
        StoreManager.AddCoins(850);
        Game.FirstTank();
        Assert.True(Host.Click("NextTank"));
        Assert.True(Host.Click("BuyTank"));

        Assert.True(Host.Click("Tank1Skin4"));
        Assert.Equal("300", Text("SkinPrice"));
        Assert.True(Host.Click("Tank1Skin2"));
        Assert.Equal("200", Text("SkinPrice"));
        Assert.True(Host.Click("BuySkin"));
        // 850 minus 500 for the tank and 200 for the skin leaves 150. Each tank has six places, so
        // tank 1 skin 2 is index 1*6+2 = 8. Indexes 0, 6 and 12 are each tank's first skin.
        Assert.Equal(150, StoreManager.GetCoins());
        string skins = PlayerPrefs.GetString(GameEnums.skinsBought);
        Assert.Equal(90, skins.Length);
        Assert.Equal(new[] { 0, 6, 8, 12 }, Enumerable.Range(0, 18).Where(i => skins[i] == '1').Take(4));

        Assert.True(Host.Click("Tank1Skin1"));
        Assert.Contains("Toast: Not enough coins", Game.Log(() => Host.Click("BuySkin")));
        Assert.Equal(150, StoreManager.GetCoins());
    }
}
