/*
 * Plays one round with the opponents removed to check the player's own tank: stick steering, arena
 * bounds and camera, health regeneration, firing and ammo, the pickups and how they spawn, and
 * cannon tiers. Drop places feeds onto the tank, and the results are read from the player's fields
 * and the HUD.
 */
using System.Linq;
using Tankers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    [Fact]
    public void StickTurnsAndMovesTheTankInsideTheArenaWithTheCameraAndHealthComesBack()
    {
        Game.Open();
        Player player = Game.StartRound();
        AiHandler.Instance.DestroyAllAIs();
        // Holding the stick right for six seconds turns the tank to 270 degrees and runs it into
        // the +x boundary, with the camera following past x = 30.
        Host.Stick(1, 0);
        Host.Wait(6);
        Host.Release();
        Assert.Equal(270, player.transform.eulerAngles.z, 0);
        Assert.Equal(GameManager.bounderies[0], player.transform.position.x, 3);
        Assert.True(Game.Named("Camera")[0].transform.position.x > 30);

        // Worked case: a tank 10 below max is 4 below after 1.05 s, and back at full health three
        // seconds later without going over.
        player.health = player.maxHealth - 10;
        Host.Wait(1.05f);
        Assert.Equal(player.maxHealth - 4, player.health);
        Host.Wait(3);
        Assert.Equal(player.maxHealth, player.health);
    }

    [Fact]
    public void FireShootsFromEachCannonHoldFireRepeatsAndNoAmmoWarns()
    {
        Game.Open();
        Player player = Game.StartRound();
        AiHandler.Instance.DestroyAllAIs();
        Game.Named("AmmoFeeds")[0].SetActive(false);
        // One tap fires one bullet, taking ammo from 50 to 49; holding fire for a second fires
        // five more, down to 44, and every bullet is gone 1.1 s later.
        Assert.True(Host.Click("Fire"));
        Assert.Single(Game.Named("PlayerBullet(Clone)"));
        Assert.Equal("49", Game.Get<Text>("Ammo").text);

        Assert.True(Host.Click("HoldFire"));
        Host.Wait(1);
        Assert.True(Host.Click("ReleaseFire"));
        Assert.Equal("44", Game.Get<Text>("Ammo").text);
        Host.Wait(1.1f);
        Assert.Empty(Game.Named("PlayerBullet(Clone)"));

        // With no ammo, Fire shoots nothing and shows a warning that is mid-fade half a second
        // later.
        player._bullets = 0;
        Assert.True(Host.Click("Fire"));
        Assert.Empty(Game.Named("PlayerBullet(Clone)"));
        Assert.True(Game.Visible("BulletsWarning"));
        Host.Wait(0.5f);
        Assert.InRange(Game.Get<CanvasGroup>("BulletsWarning").alpha, 0.1f, 0.9f);
    }

    [Fact]
    public void PickupsGiveAmmoCannonHealthAndCoins()
    {
        Game.Open();
        Player player = Game.StartRound();
        AiHandler.Instance.DestroyAllAIs();
        Host.Wait(0.6f);
        int bullets = player._bullets;
        Drop("AmmoFeed(Clone)", player);
        Assert.Equal(bullets + 10, player._bullets);

        // Worked case: a cannon feed raises strength from 18 to 20, which selects canonsHave[1],
        // sets the bar to 20/60 and makes one shot cost one bullet. Waiting only one step shows
        // the pickup takes effect at once.
        player._canonStrength = 18;
        Drop("CannonFeed(Clone)", player, Host.Step);
        Assert.Equal(20, player._canonStrength);
        Assert.True(Host.Click("Fire"));
        Assert.Equal(bullets + 9, player._bullets);
        Assert.True(player.canonsHave[1].gameObject.activeSelf);
        Assert.False(player.canonsHave[0].gameObject.activeSelf);
        Assert.Equal("source4clip0", Game.Get<AudioSource>("Source4").clip.name);
        Assert.Equal(20f / 60, Game.Get<Image>("CannonBar").fillAmount, 3);

        // A health feed restores 15, taking health from 20 below max to 5 below.
        player.health = player.maxHealth - 20;
        HealthGenerator.instance.GenerateFeedIn(0, player.transform.position);
        Host.Wait(0.05f);
        Assert.Equal(player.maxHealth - 5, player.health);

        int coins = Player.coinsEarned;
        // Stepping onto a coin and off again pays 5 coins and leaves two objects named Coin.
        player.transform.position = Game.Named("Coin")[0].transform.position;
        Host.Wait(Host.Step);
        player.transform.position += new Vector3(2, 0, 0);
        Host.Wait(0.6f);
        Assert.Equal(coins + 5, Player.coinsEarned);
        Assert.Equal(2, Game.Named("Coin").Length);
    }

    static void Drop(string feed, Player player, float wait = 0.05f)
    {
        Game.Named(feed).First(f => f.GetComponent<BoxCollider2D>().enabled).transform.position = player.transform.position;
        Host.Wait(wait);
    }

    [Fact]
    public void FeedsComeInBatchesOfFiveUpToTheCap()
    {
        Game.Open();
        Game.StartRound();
        var feeds = Game.Get<FeedHandler>("CannonFeeds");
        // The tank is parked far off and inactive so it picks up no feeds as they pile up: 5 at
        // 0.5 s, 10 at 1 s, 15 at 3 s and 25 at 15 s.
        GameManager.MainPlayer.transform.position = new Vector3(0, -200, 0);
        GameManager.MainPlayer.isActive = false;
        AiHandler.Instance.DestroyAllAIs();
        Host.Wait(0.5f);
        Assert.Equal(5, feeds.GetComponentsInChildren<Feed>().Length);
        Host.Wait(0.5f);
        Assert.Equal(10, feeds.GetComponentsInChildren<Feed>().Length);
        Host.Wait(2);
        Assert.Equal(15, feeds.GetComponentsInChildren<Feed>().Length);
        Host.Wait(12);
        Assert.Equal(25, feeds.GetComponentsInChildren<Feed>().Length);
    }

    [Fact]
    public void CannonTiersOnlyRiseAndHealthNeverPassesTheMaximum()
    {
        Game.Open();
        Player player = Game.StartRound();
        AiHandler.Instance.DestroyAllAIs();
        Host.Wait(0.6f);
        Drop("AmmoFeed(Clone)", player);
        // 48 plus a feed's 2 reaches canonsHave[4], with two cannons and its own skin. A later
        // feed at strength 10 leaves that tier in place.
        player._canonStrength = 48;
        Drop("CannonFeed(Clone)", player);
        Assert.True(player.canonsHave[4].gameObject.activeSelf);
        Assert.Equal(2, player.canonsHave[4].GetComponentsInChildren<Canon>().Length);
        Assert.Equal("canon" + player.upgradeIndex + "_4", player.transform.Find("CanonSkin").GetComponent<SpriteRenderer>().sprite.name);
        player._canonStrength = 10;
        Drop("CannonFeed(Clone)", player);
        Assert.True(player.canonsHave[4].gameObject.activeSelf);
        int bullets = player._bullets;
        Assert.True(Host.Click("Fire"));
        Assert.Equal(2, Game.Named("PlayerBullet(Clone)").Length);
        Assert.Equal((bullets - 2).ToString(), Game.Get<Text>("Ammo").text);

        player.health = player.maxHealth;
        HealthGenerator.instance.GenerateFeedIn(0, player.transform.position);
        Host.Wait(0.05f);
        Assert.Equal(player.maxHealth, player.health);
        Assert.Equal(1, player.progressBar.fillAmount);
    }
}
