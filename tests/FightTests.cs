/*
 * Drives whole rounds through Host clicks and timed waits to check how opponents spawn, fight, die
 * and are replaced, and how the leaderboard, best score and end-of-round payout follow. Most tests
 * call Fights.Freeze so that only the opponent a step places can act, and each wait is chosen to
 * fall just past a tick, spawn or refresh.
 */
using System.Linq;
using Tankers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests
{
    [Fact]
    public void OpponentsSpawnNamedAndHitOnesAreEliminatedAndReplaced()
    {
        Game.Open();
        Player player = Game.StartRound();
        Host.Wait(0.1f);
        AIPlayer[] ais = Game.Opponents();
        Assert.Equal(5, ais.Length);
        Assert.All(ais, ai => Assert.Contains(ai._name, AiHandler.aiNames));
        Assert.All(ais, ai => Assert.Equal(ai._name, ai.myName.text));
        Assert.All(ais, ai => Assert.InRange(ai.Score, 100, AiHandler.Instance.randMaxScore));
        Assert.All(ais, ai => Assert.NotNull(ai.GetComponent<SpriteRenderer>().sprite));

        Fights.Freeze();
        AIPlayer target = ais[0];
        // At 5.5 units straight ahead the player's single shot reaches the target, and the hit is
        // expected to give the player 5 score, take 5 health and turn the target's cannon to auto
        // fire.
        Fights.PutInFront(target, player, 5.5f);
        float health = target.health;
        Assert.True(Host.Click("Fire"));
        Host.Wait(0.3f);
        Assert.Equal(5, player.Score);
        Assert.Equal(health - 5, target.health);
        Assert.True(target.GetComponentInChildren<Canon>().autoShooting);

        // With 5 health left, the next 5-damage shot eliminates it.
        target.health = 5;
        Assert.True(Host.Click("Fire"));
        Host.Wait(0.3f);
        Assert.Equal(1, player.kills);
        // An offline round shows no elimination alert, while the online test expects one.
        Assert.False(Game.Visible("Alert"));
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(3, Game.Named("HealthPack(Clone)").Length);
        Assert.Equal(4, Game.Opponents().Length);
        // The lost opponent is replaced within two seconds, and the list holds five distinct
        // entries again.
        Host.Wait(2);
        Assert.Equal(5, Game.Opponents().Length);
        Assert.Equal(5, AiHandler.Instance.ais.Distinct().Count());
        Assert.Equal(5, AiHandler.Instance.ais.Count);

        // 150 extra spawns draw many names, so an opponent ever given the name "You" would almost
        // surely show up here.
        for (int i = 0; i < 150; i++) AiHandler.Instance.StartCoroutine(AiHandler.Instance.CreateNewOne());
        Host.Wait(2.05f);
        Assert.DoesNotContain("You", Game.Opponents().Select(ai => ai._name));
    }

    [Fact]
    public void OpponentsTurnBackAtBordersChasePickupsFireWhenNearAndBumpsKnockBoth()
    {
        Game.Open();
        Player player = Game.StartRound();
        Host.Wait(0.6f);
        GameObject feed = Game.Named("AmmoFeed(Clone)").First(f => f.GetComponent<BoxCollider2D>().enabled);
        // The feed is detached from its parent so that Freeze, which deactivates the AmmoFeeds
        // object, leaves this feed in the scene.
        feed.transform.SetParent(null);
        feed.transform.position = new Vector3(0, 45, 0);
        AIPlayer[] ais = Fights.Freeze();

        AIPlayer roamer = ais[0];
        roamer.isActive = true;
        roamer.transform.position = new Vector3(40, 0, 0);
        // At angle 270 the tank's up vector is (1, 0), so the roamer starts at x = 40 heading for
        // the +x border and must have turned back within 1.5 s.
        roamer.transform.eulerAngles = new Vector3(0, 0, 270);
        roamer.Direction = roamer.transform.up;
        Host.Wait(1.5f);
        Assert.True(roamer.Direction.x < 0);

        AIPlayer hunter = ais[1];
        // The hunter is inactive, yet a feed 4 units above it still becomes its target within 0.05
        // s.
        hunter.isActive = false;
        hunter.transform.position = new Vector3(-30, -30, 0);
        feed.transform.position = new Vector3(-30, -26, 0);
        Host.Wait(0.05f);
        Assert.Equal(feed.transform, hunter.target);

        AIPlayer guard = ais[2];
        player.transform.position = new Vector3(-30, 30, 0);
        Fights.PutInFront(guard, player, 4.5f);
        Host.Wait(0.05f);
        Assert.Equal(player.transform, guard.target);
        Assert.True(guard.GetComponentInChildren<Canon>().autoShooting);

        AIPlayer bumper = ais[3];
        player.transform.position = new Vector3(30, 30, 0);
        // Starting just after a regeneration tick keeps the next tick, a second later, out of the
        // 0.6 s wait, so the 4 health lost comes from the bump alone. With no ammo the bumper
        // cannot shoot.
        Fights.JustAfterTick(player);
        float health = player.health;
        bumper._bullets = 0;
        Fights.PutInFront(bumper, player, 1.9f);
        Vector3 before = bumper.transform.position;
        Host.Wait(0.6f);
        Assert.Equal(health - 4, player.health);
        // Precision 1 means the bumper must have moved 3 units, give or take about 0.05.
        Assert.Equal(3, Vector3.Distance(before, bumper.transform.position), 1);
        Assert.True(player.transform.position.y < 29);
    }
}

public class ScoreTests
{
    [Fact]
    public void LeaderboardSortsPlayersByScoreAndANewBestIsSavedAndSubmitted()
    {
        Game.Open();
        Player player = Game.StartRound();
        AIPlayer[] ais = Fights.Freeze();
        // With five opponents, scores of 100 to 180 plus the player's 150 sort to 180, 160, 150,
        // 140, 120, 100. The rows then read the top four, and the player stat reads "3. Tester :
        // 150", with any rank past 5 shown as 5.
        for (int i = 0; i < ais.Length; i++) ais[i].Score = 100 + 20 * i;
        player.Score = 150;
        Host.Wait(3.8f);
        int[] scores = Enumerable.Range(0, 4).Select(i => int.Parse(Game.Get<Text>("Row" + i).text.Split(" : ")[1])).ToArray();
        int[] all = ais.Select(a => a.Score).Append(150).OrderByDescending(s => s).ToArray();
        Assert.Equal(all.Take(4), scores);
        int rank = System.Array.IndexOf(all, 150) + 1;
        Assert.Equal(System.Math.Min(rank, 5) + ". Tester : 150", Game.Get<Text>("PlayerStat").text);

        Assert.True(Host.Click("HideLB"));
        Assert.False(Game.Visible("LeaderBoard"));
        Assert.True(Host.Click("LBButton"));
        Assert.True(Game.Visible("LeaderBoard"));

        // A new best is submitted and saved, while a lower score leaves both alone.
        Assert.Contains("[AdManager] SubmitScore 160", Game.Log(() => player.Score = 160));
        Assert.Equal(160, PlayerPrefs.GetInt("bestScore"));
        Assert.DoesNotContain("SubmitScore", Game.Log(() => player.Score = 10));
        Assert.Equal(160, PlayerPrefs.GetInt("bestScore"));
    }

    [Fact]
    public void OpponentHitsTakeFourAndDeathShowsTheResultAndPaysTwiceTheScore()
    {
        Game.Open();
        Player player = Game.StartRound();
        AIPlayer[] ais = Fights.Freeze();
        StoreManager.AddCoins(100);
        Fights.JustAfterTick(player);
        float health = player.health;
        Fights.OpponentHits(ais[0], player);
        Assert.Equal(health - 4, player.health);

        // Worked payout: a score of 30 pays 60 coins, which added to the 100 already held gives a
        // total of 160.
        player.Score = 30;
        player.kills = 2;
        Fights.LastHit(ais[1], player);
        Assert.True(Game.Visible("Explosion(Clone)"));
        Host.Wait(1);
        Assert.True(Game.Visible("ResultPage"));
        Assert.Equal("Score : 30", Game.Get<Text>("Score").text);
        Assert.Equal("Kills : 2", Game.Get<Text>("Kills").text);
        Assert.Equal("Coins : 60", Game.Get<Text>("CoinsWon").text);
        Assert.Equal(160, PlayerPrefs.GetInt(GameEnums.totalCoins));
        Assert.Empty(Game.Opponents());
        Assert.True(Host.Click("Retry"));
        // Retry may pass through the upgrades page; Back then returns to the menu, which shows the
        // last score.
        if (Game.Visible("UpgradesPage")) Assert.True(Host.Click("Back"));
        Assert.Contains("Your last Score : 30", Host.Show());
    }
}
