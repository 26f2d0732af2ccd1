/*
 * Checks the menu's saved scores, music and name entry, the three-second loading with its periodic
 * video offer, and the Online button's wait for the network, all driven by Host clicks and timed
 * waits.
 */
using Tankers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuShowsScoresMusicAndTheNameThatStartsARound()
    {
        // With no saved name, Play focuses the name field instead of loading, and the name typed
        // there is saved and kept after a restart.
        Game.Open(name: null);
        Assert.True(Game.Visible("MenuPage"));
        string menu = Host.Show();
        Assert.Contains("Your best Score : 0", menu);
        Assert.Contains("Your last Score : ", menu);
        // Music is expected to be playing about two seconds after the menu opens.
        Host.Wait(2.1f);
        Assert.True(SoundManager.obj.MUSICSOURCE[0].isPlaying);

        var field = Game.Get<InputField>("NameField");
        Assert.Equal("Your Name", field.text);
        Assert.True(Host.Click("Play"));
        Assert.True(field.isFocused);
        Assert.False(Game.Visible("LoadingPage"));

        Host.Type("Ace");
        Assert.Equal("Ace", PlayerPrefs.GetString(GameEnums.ProfileName));
        Host.Start();
        Assert.Equal("Ace", Game.Get<InputField>("NameField").text);
        Assert.Equal("Ace", Game.StartRound().myName.text);
    }

    [Fact]
    public void PlayLoadsThreeSecondsAndEveryThirdStartOffersTheVideo()
    {
        Game.Open();
        Game.UntilOffered("NoThanks", () =>
        {
            Assert.True(Game.Visible("LoadingPage"));
            // The loading text reads 100% at 2.9 s and gives way to the game page by 3.1 s.
            Host.Wait(2.9f);
            Assert.True(Game.Visible("LoadingPage"));
            Assert.Equal("Connecting 100%", Game.Get<Text>("Loading").text);
            Host.Wait(0.2f);
            Assert.True(Game.Visible("GamePage"));
            Assert.True(Game.Get<Canvas>("Joysticks").enabled);
        });
    }
}

public class OnlineTests
{
    [Fact]
    public void OnlineWaitsForTheNetworkAndShowsEliminations()
    {
        Game.Open();
        // With the network off, Online shows NetAlert for more than 2.5 s but less than 3.1 s, and
        // loads nothing.
        Engine.networkOff = true;
        Host.Wait(3.9f);
        Assert.True(Host.Click("Online"));
        Assert.True(Game.Visible("NetAlert"));
        Assert.False(Game.Visible("LoadingPage"));
        Host.Wait(2.5f);
        Assert.True(Game.Visible("NetAlert"));
        Host.Wait(0.6f);
        Assert.False(Game.Visible("NetAlert"));

        Engine.networkOff = false;
        // Three seconds lets the game notice the network again, and the online load then ends
        // between 5.8 and 6.1 s.
        Host.Wait(3);
        Assert.True(GameManager.isNetActive);
        Assert.True(Host.Click("Online"));
        if (Game.Visible("VideoOfferPage")) Assert.True(Host.Click("NoThanks"));
        Host.Wait(5.8f);
        Assert.True(Game.Visible("LoadingPage"));
        Host.Wait(0.3f);
        Assert.True(Game.Visible("GamePage"));

        Host.Wait(1);
        AIPlayer ai = Fights.Freeze()[0];
        Fights.PutInFront(ai, GameManager.MainPlayer, 5.5f);
        ai.health = 5;
        Assert.True(Host.Click("Fire"));
        Host.Wait(0.3f);
        // In an online round, an elimination puts the opponent's name in the alert.
        Assert.True(Game.Visible("Alert"));
        Assert.Equal(ai._name + " is eliminated", Game.Get<Text>("AlertTxt").text);
    }
}
