// Shared start for the tests: a fresh scene built by the example, with its own PlayerPrefs file,
// driven through the example's own input calls (Host).
using System;
using System.IO;
using System.Linq;
using Tankers;
using DG.Tweening;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static void Open(string scene = "Main", string name = "Tester")
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "tankers-test-" + Guid.NewGuid() + ".json");
        Engine.networkOff = false;
        StoreManager.totalCoins = 0;
        GameManager.isChallengeMode = false;
        UpgradeHandler.canReloadGame = false;
        Host.Release();
        if (name != null) PlayerPrefs.SetString(GameEnums.ProfileName, name);
        Host.Start(scene);
    }

    public static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

    public static GameObject[] Named(string name) { return All<GameObject>().Where(o => o.name == name).ToArray(); }

    public static bool Visible(string name) { return Named(name).Length > 0; }

    public static T Get<T>(string name) { return Named(name).Single().GetComponent<T>(); }

    /// <summary>Clicks Play once, takes "no thanks" if the video offer shows, and waits for the round to open.</summary>
    public static Player StartRound()
    {
        Assert.True(Host.Click("Play"));
        if (Visible("VideoOfferPage")) Assert.True(Host.Click("NoThanks"));
        Host.Wait(3.1f);
        Assert.True(Visible("GamePage"));
        return GameManager.MainPlayer;
    }

    /// <summary>From a fresh menu, starts rounds (each followed by loaded) until the video offer shows and answers it with choice.</summary>
    public static void UntilOffered(string choice, Action loaded)
    {
        bool offered = false;
        for (int start = 0; start < 3 && !offered; start++)
        {
            Host.Start();
            Assert.True(Host.Click("Play"));
            offered = Visible("VideoOfferPage");
            if (offered) Assert.True(Host.Click(choice));
            loaded();
        }
        Assert.True(offered);
    }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Log(Action action)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { action(); }
        finally { Console.SetOut(old); }
        return text.ToString();
    }

    /// <summary>Opens the upgrades page on the first tank.</summary>
    public static void FirstTank()
    {
        Assert.True(Host.Click("Upgrades"));
        for (int i = 0; i < 15; i++) Host.Click("PrevTank");
    }

    public static AIPlayer[] Opponents() { return All<AIPlayer>(); }
}

public static class Fights
{
    /// <summary>Holds every opponent still and quiet, in a row far apart, and takes the feeds away.</summary>
    public static AIPlayer[] Freeze()
    {
        Game.Named("AmmoFeeds")[0].SetActive(false);
        Game.Named("CannonFeeds")[0].SetActive(false);
        AIPlayer[] ais = Game.Opponents();
        for (int i = 0; i < ais.Length; i++)
        {
            ais[i].isActive = false;
            ais[i].DisableShooting();
            ais[i].RemoveTarget();
            ais[i].transform.DOKill();
            ais[i].transform.position = new Vector3(-40 + 20 * i, -40, 0);
        }
        Host.Wait(1.05f);
        return ais;
    }

    /// <summary>Holds the opponent still, distance units ahead of the tank and facing away from it.</summary>
    public static void PutInFront(AIPlayer ai, BasePlayer tank, float distance)
    {
        ai.isActive = false;
        ai.transform.rotation = tank.transform.rotation;
        ai.transform.position = tank.transform.position + tank.transform.up * distance;
    }

    /// <summary>A second at full health, then 30 below it: the regeneration tick comes at once and the next a second later.</summary>
    public static void JustAfterTick(BasePlayer tank)
    {
        tank.health = tank.maxHealth;
        Host.Wait(1.05f);
        tank.health = tank.maxHealth - 30;
        Host.Wait(0.02f);
    }

    /// <summary>Brings the tank's health to 4 just after its regeneration tick, so one hit ends it.</summary>
    public static void LastHit(AIPlayer ai, BasePlayer tank)
    {
        JustAfterTick(tank);
        tank.health = 4;
        OpponentHits(ai, tank);
    }

    /// <summary>The opponent's own cannon fires once from 2.5 units below the tank, straight at it.</summary>
    public static void OpponentHits(AIPlayer ai, BasePlayer tank)
    {
        ai.isActive = false;
        ai.transform.rotation = Quaternion.identity;
        ai.transform.position = tank.transform.position - new Vector3(0, 2.5f, 0);
        ai.GetComponentInChildren<Canon>().generateBullet();
        // With no ammo, meeting the tank makes the opponent reload instead of firing on.
        ai._bullets = 0;
        Host.Wait(0.1f);
    }
}
