/*
 * Checks challenges, saved settings, menu services, a page fetch and two scene details, each test
 * opening a fresh game. ChallengeTests seeds the saved challenge count before pressing Challenge,
 * so the briefing shows which level runs, then meets the goal and waits for the result.
 * ServiceTests restarts the scene to show what PlayerPrefs keeps, the page test is answered by a
 * local HttpListener, and SceneTests samples scales, positions and bullet counts step by step.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Tankers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests
{
    static string Details() { return Game.Get<Text>("Details").text; }

    /// <summary>Starts the challenge after level saved ones and checks its briefing.</summary>
    static void StartChallenge(int level, string details)
    {
        Game.Open();
        // The saved count picks the level: 0 gives "Survive for 10 seconds", 1 gives "Score 20"
        // and 2 gives "Destroy 1 Tanks".
        PlayerPrefs.SetInt(GameEnums.challangesCompleted, level);
        Assert.True(Host.Click("Challenge"));
        Host.Wait(3.1f);
        Assert.Equal(details, Details());
    }

    static void Complete()
    {
        // Seven seconds lets the met goal end the challenge and show its result page.
        Host.Wait(7);
        Assert.True(Game.Visible("ChallengeResultPage"));
    }

    [Fact]
    public void AChallengeMetPays200AndSavesTheNextLevelAndPastTheLastOneIsRandom()
    {
        StartChallenge(2, "Destroy 1 Tanks");
        AIPlayer ai = Fights.Freeze()[0];
        Fights.PutInFront(ai, GameManager.MainPlayer, 5.5f);
        ai.health = 5;
        Assert.True(Host.Click("Fire"));
        Complete();
        Assert.Equal("Kills : 1", Game.Get<Text>("ChallengeKills").text);
        // Game.Open starts from zero coins, so 200 is the whole reward, and the saved count moves
        // from 2 to 3.
        Assert.Equal(200, StoreManager.GetCoins());
        Assert.Equal(3, PlayerPrefs.GetInt(GameEnums.challangesCompleted));

        Assert.True(Host.Click("Next"));
        Assert.True(Game.Visible("LoadingPage"));
        Host.Wait(3.1f);
        // With all three levels done, the next briefing is one of the same three.
        Assert.Contains(Details(), new[] { "Survive for 10 seconds", "Score 20", "Destroy 1 Tanks" });
    }

    [Fact]
    public void RetryAfterAChallengeStartsTheNextOne()
    {
        StartChallenge(1, "Score 20");
        GameManager.MainPlayer.Score = 20;
        Complete();
        // Next after level 1 runs level 2.
        Assert.True(Host.Click("Next"));
        Host.Wait(3.1f);
        Assert.Equal("Destroy 1 Tanks", Details());
    }

    [Fact]
    public void AChallengeWithTwoGoalsEndsAtTheFirstOneMet()
    {
        Game.Open();
        // The first challenge has two goals, and meeting the score of 5 alone ends it. The extra
        // two seconds show that it pays 200 only once and saves a count of 1.
        ChallangesHandler.instance._challanges = new[] { new ChallangeData { taregetScore = 5, targetsToKill = 1 }, new ChallangeData { timeToSurvive = 100 } };
        Assert.True(Host.Click("Challenge"));
        Host.Wait(3.1f);
        GameManager.MainPlayer.Score = 5;
        Complete();
        Host.Wait(2);
        Assert.Equal(200, StoreManager.GetCoins());
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
    }

    [Fact]
    public void SurvivingCountsDownFromTheBriefingsTime()
    {
        StartChallenge(0, "Survive for 10 seconds");
        Assert.Equal("00:00:10", Game.Get<Text>("Timer").text);
        // Freeze holds the opponents still and silent while the timer runs.
        Fights.Freeze();
        Host.Wait(4);
        Assert.Equal("00:00:07", Game.Get<Text>("Timer").text);
        Complete();
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
    }
}

public class ServiceTests
{
    [Fact]
    public void CoinTotalSurvivesARestartAndFreeCoinsPayMoreEachTime()
    {
        Game.Open();
        StoreManager.AddCoins(250);
        Assert.Equal("250", Game.Get<Text>("CoinsTxt").text);
        // Clearing the static total before the restart means the 250 shown afterwards comes from
        // the saved prefs.
        StoreManager.totalCoins = 0;
        PlayerPrefs.path = PlayerPrefs.path;
        Host.Start();
        Assert.Equal("250", Game.Get<Text>("CoinsTxt").text);

        // Free coins pay 1000, then 2000, then 3000, and stay at 3000, which the button's label
        // then shows.
        foreach (int pay in new[] { 1000, 2000, 3000, 3000 })
        {
            int before = StoreManager.GetCoins();
            Assert.True(Host.Click("FreeCoins"));
            Assert.Equal(before + pay, StoreManager.GetCoins());
            Assert.Equal((before + pay).ToString(), Game.Get<Text>("CoinsTxt").text);
        }
        Assert.Equal("Free coins 3000", Game.Named("FreeCoins")[0].GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void SoundOffMutesEffectsAndMusicAndTheChoiceSurvivesARestart()
    {
        Game.Open();
        // Muting covers both music and effect sources and swaps the button for UnmuteSound, and a
        // restart keeps the choice.
        Assert.True(Host.Click("MuteSound"));
        Assert.True(SoundManager.ismutesound);
        Assert.True(Game.Get<AudioSource>("Music").mute);
        Assert.True(Game.Get<AudioSource>("Source2").mute);
        Assert.False(Game.Visible("MuteSound"));

        Host.Start();
        Assert.True(SoundManager.ismutesound);
        Assert.True(Game.Get<AudioSource>("Music").mute);
        Assert.True(Game.Visible("UnmuteSound"));
        Assert.True(Host.Click("UnmuteSound"));
        Assert.False(Game.Get<AudioSource>("Music").mute);
        Assert.False(Game.Get<AudioSource>("Source2").mute);
        Assert.True(Game.Visible("MuteSound"));
    }

    [Fact]
    public void EveryFifthMenuVisitOpensTheOfferAndRateAndLeaderboardsReachTheServices()
    {
        Game.Open();
        // Up to five visits bring the offer. After it is closed, it shows again on exactly the
        // fifth further visit and on none before.
        for (int visit = 0; visit < 5 && !Game.Visible("OfferPanel"); visit++)
        {
            Assert.True(Host.Click("Upgrades"));
            Assert.True(Host.Click("Back"));
        }
        Assert.True(Game.Visible("OfferPanel"));
        Assert.True(Host.Click("CloseOffer"));
        for (int visit = 1; visit <= 5; visit++)
        {
            Assert.True(Host.Click("Upgrades"));
            Assert.True(Host.Click("Back"));
            Assert.Equal(visit == 5, Game.Visible("OfferPanel"));
        }
        // Rate and Leaderboards are checked through the lines they print for AdManager.
        Assert.Contains("[AdManager] ShowRatePopUp", Game.Log(() => Host.Click("Rate")));
        Assert.Contains("[AdManager] ShowLeaderBoards", Game.Log(() => Host.Click("Leaderboards")));
    }

    [Fact]
    public void PagePeekReturnsTheFirst80CharactersOrEmptyWhenTheRequestFails()
    {
        Game.Open();
        // A port the machine has free: the listener takes it only for the page requests.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The long page is 213 characters, so only its first 80 come back; the short one is 18 and
        // comes back whole.
        string page = "<html>" + new string('x', 200) + "</html>", shortPage = "<html>short</html>";
        using (var listener = new HttpListener())
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Serves exactly two requests, in order, then ends.
            Task.Run(() =>
            {
                foreach (string text in new[] { page, shortPage })
                {
                    // Sent in two parts, the first 40 bytes a moment before the rest.
                    var context = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(text);
                    int first = Math.Min(40, body.Length);
                    context.Response.OutputStream.Write(body, 0, first);
                    context.Response.OutputStream.Flush();
                    Thread.Sleep(100);
                    context.Response.OutputStream.Write(body, first, body.Length - first);
                    context.Response.Close();
                }
            });
            Assert.Equal(page.Substring(0, 80), UIHandler.Instance.GetHtmlFromUri("http://127.0.0.1:" + port + "/"));
            Assert.Equal(shortPage, UIHandler.Instance.GetHtmlFromUri("http://127.0.0.1:" + port + "/"));
        }
        // The listener is disposed by this point, so the request fails and an empty string comes
        // back.
        Assert.Equal(string.Empty, UIHandler.Instance.GetHtmlFromUri("http://127.0.0.1:" + port + "/"));
    }
}

public class SceneTests
{
    [Fact]
    public void PlayButtonPulsesForeverFromTheRestScaleWhenReEnabledAtItsLargest()
    {
        Game.Open();
        Transform play = Game.Named("Play")[0].transform;
        while (play.localScale.x < 1.095f) Host.Wait(Host.Step);
        Assert.True(Host.Click("Upgrades"));
        Assert.True(Host.Click("Back"));
        float min = 2, max = 0;
        for (int i = 0; i < 240; i++)
        {
            Host.Wait(Host.Step);
            min = Math.Min(min, play.localScale.x);
            max = Math.Max(max, play.localScale.x);
        }
        Assert.InRange(min, 0.99f, 1.02f);
        Assert.InRange(max, 1.08f, 1.101f);
    }

    [Fact]
    public void TestSceneLeaderTurnsWithArrowsFollowersTrailAndTheTurretFiresEveryHalfSecondUpTo500()
    {
        Game.Open("Test");
        Transform leader = Game.Named("Leader")[0].transform, follower = Game.Named("Follower0")[0].transform;
        // A second lets the leader move up. The right arrow then turns it to 270 degrees, heading
        // +x, and the trailing follower must end up above and to the right of the origin.
        Host.Wait(1);
        Assert.True(leader.position.y > 0.5f);
        float gap = Vector3.Distance(leader.position, follower.position);
        Host.Key(KeyCode.RightArrow);
        Host.Wait(1);
        Assert.Equal(270, leader.eulerAngles.z, 0);
        Assert.True(leader.position.x > 0.5f);
        Assert.True(follower.position.y > 0 && follower.position.x > 0);

        // Worked count: at one bullet each half second, 500 bullets take 250 s. At 2.05 + 247.9 =
        // 249.95 s bullets remain, and two seconds later none are left.
        Host.Wait(0.05f);
        Assert.Equal(2, Game.Named("DummyBullet(Clone)").Length);
        Host.Wait(247.9f);
        Assert.NotEmpty(Game.Named("DummyBullet(Clone)"));
        Host.Wait(2);
        Assert.Empty(Game.Named("DummyBullet(Clone)"));
    }

    [Fact]
    public void Key1LogsAWeightedRandomValueFrom0To10()
    {
        Game.Open();
        Game.StartRound();
        string log = Game.Log(() => Host.Key(KeyCode.Alpha1));
        // The value follows a marker of 13 underscores, hence Substring(13), and 3000 draws must
        // cover every value from 0 to 10.
        int value = int.Parse(log.Split('\n').Last(l => l.StartsWith("_____________")).Substring(13));
        Assert.InRange(value, 0, 10);
        Assert.Equal(Enumerable.Range(0, 11), Enumerable.Range(0, 3000).Select(i => GameManager.GetRandomValue()).Distinct().OrderBy(v => v));
    }
}
