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
        Fights.PutInFront(target, player, 5);
        Assert.True(Host.Click("Fire"));
        Host.Wait(0.3f);
        Assert.Equal(5, player.Score);
        Assert.Equal(target.maxHealth - 5, target.health);
        Assert.True(target.GetComponentInChildren<Canon>().autoShooting);

        target.health = 5;
        Assert.True(Host.Click("Fire"));
        Host.Wait(0.3f);
        Assert.Equal(1, player.kills);
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(3, Game.Named("HealthPack(Clone)").Length);
        Assert.Equal(4, Game.Opponents().Length);
        Host.Wait(2);
        Assert.Equal(5, Game.Opponents().Length);
    }

    [Fact]
    public void OpponentsTurnBackAtBordersChasePickupsFireWhenNearAndBumpsKnockBoth()
    {
        Game.Open();
        Player player = Game.StartRound();
        Host.Wait(0.6f);
        GameObject feed = Game.Named("AmmoFeed(Clone)").First(f => f.GetComponent<BoxCollider2D>().enabled);
        feed.transform.SetParent(null);
        feed.transform.position = new Vector3(0, 45, 0);
        AIPlayer[] ais = Fights.Freeze();

        AIPlayer roamer = ais[0];
        roamer.isActive = true;
        roamer.transform.position = new Vector3(40, 0, 0);
        roamer.transform.eulerAngles = new Vector3(0, 0, 270);
        roamer.Direction = roamer.transform.up;
        Host.Wait(1.5f);
        Assert.True(roamer.Direction.x < 0);

        AIPlayer hunter = ais[1];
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
        player.health = player.maxHealth - 30;
        Host.Wait(0.02f);
        float health = player.health;
        bumper._bullets = 0;
        Fights.PutInFront(bumper, player, 1.9f);
        Vector3 before = bumper.transform.position;
        Host.Wait(0.6f);
        Assert.Equal(health - 4, player.health);
        Assert.Equal(3, Vector3.Distance(before, bumper.transform.position), 1);
        Assert.True(player.transform.position.y < 29);
    }
}
