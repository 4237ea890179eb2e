/*
 * Drives the game through the shared Play helper to check each rewarded-ad path: the doubled
 * game-over collect, offline earnings, the free-coin panel and the five-payout award. Each test
 * starts a fresh scene from a prefs file of "KEY=value" lines, calls the managers' public methods,
 * advances time with scene.Wait, and then reads coins, panel alphas and prefs. An ad request shows
 * up as an "ad: ..." line in Play.Output, and where an ad is requested the payout is asserted only
 * after a wait. The last test clears RestlessEarningManager.haveAd and checks that the doubled
 * collects then pay without a wait and write no ad line.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Double collect, offline earnings, free coins and the award, with and without ads.</summary>
public class AdTests
{
    /// <summary>
    /// Builds a prefs line holding the time minutesAgo minutes before now in DateTime.ToBinary
    /// form, so the started game reads it as the moment it was last left.
    /// </summary>
    static string ExitTime(double minutesAgo) => "EXITDATETIME=" + DateTime.Now.AddMinutes(-minutesAgo).ToBinary();

    /// <summary>
    /// Passes only if the saved exit time lies within five seconds before now; a missing key falls
    /// back to "0", which parses to the zero-tick DateTime and so fails the range.
    /// </summary>
    static void AssertExitTimeSavedNow() =>
        Assert.InRange(DateTime.Now - DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("EXITDATETIME", "0"))), TimeSpan.Zero, TimeSpan.FromSeconds(5));

    [Fact]
    public void CollectDoubleGoesThroughTheAdAndPaysTwice()
    {
        var scene = Play.Start(null, "COINS=7");
        var game = scene.Get<GameController>();
        Play.ToGameOver(scene, 300);
        int spins = game.tempSpinCounter;

        // SetGameDouble requests the ad, and the coins stay at 7 until the scene has run; after
        // 0.2 s they read 7 plus twice the run's spins, both in memory and in prefs, and the
        // game-over panel is hidden.
        game.SetGameDouble();
        Assert.Contains("ad: Game\n", Play.Output.ToString());
        Assert.Equal(7, GameController.COINS);
        scene.Wait(0.2f);
        Assert.Equal(7 + 2 * spins, GameController.COINS);
        Assert.Equal(7 + 2 * spins, PlayerPrefs.GetInt("COINS"));
        Assert.Equal(0, game.GAMEOVER_CG.alpha);
    }

    [Fact]
    public void OfflineEarningsPayRateTimesMinutesOnceOnCollect()
    {
        // Being away 10.5 minutes at restless level 3 shows 60 coins on the offline panel once it
        // has faded in by 1.1 s.
        var scene = Play.Start(null, ExitTime(10.5), "RESTLESSLEVEL=3");
        var earning = scene.Get<RestlessEarningManager>();
        scene.Wait(1.1f);
        Assert.Equal(1, earning.EARNINGPANEL_CG.alpha);
        Assert.Equal("60", scene.Get<TextManager>().CoinsEarnedOfflineText.text);
        // While the panel is up a swipe is not taken, so swipesLeft stays 3; after collecting, the
        // same swipe spends one.
        scene.Swipe(0, 400);
        Assert.Equal(3, SpinnerControl.swipesLeft);

        earning.CollectCoins();
        scene.Wait(0.2f);
        Assert.Equal((60, 0f), (PlayerPrefs.GetInt("COINS"), earning.EARNINGPANEL_CG.alpha));
        scene.Swipe(0, 400);
        Assert.Equal(2, SpinnerControl.swipesLeft);

        // The restart without Quit comes well under a minute later, so the panel stays closed and
        // the 60 coins come back from the prefs file.
        var folder = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        scene = Play.Start(folder);
        scene.Wait(2);
        Assert.Equal(0, scene.Get<RestlessEarningManager>().EARNINGPANEL_CG.alpha);
        Assert.Equal(60, GameController.COINS);
    }

    [Fact]
    public void OfflineCollectDoublePaysTwiceTheCappedAmount()
    {
        // Being away 200 minutes at level 3 shows only 500, the capped amount; the doubled collect
        // requests the offline ad, stores 1000 and saves the exit time.
        var scene = Play.Start(null, ExitTime(200), "RESTLESSLEVEL=3");
        scene.Wait(1.1f);
        Assert.Equal("500", scene.Get<TextManager>().CoinsEarnedOfflineText.text);

        scene.Get<RestlessEarningManager>().CollectCoinsDouble();
        Assert.Contains("ad: OffLine", Play.Output.ToString());
        scene.Wait(0.1f);
        Assert.Equal(1000, PlayerPrefs.GetInt("COINS"));
        AssertExitTimeSavedNow();
    }

    [Theory]
    [InlineData(null)]
    [InlineData(0.5)]
    public void NoOfflinePanelOnAFirstStartOrUnderAMinuteAndTheExitTimeIsSaved(double? minutesAgo)
    {
        // The null case writes only COINS=0, so there is no saved exit time, as on a first start;
        // 0.5 is a return under a minute. Neither case shows the panel or sets the static flag;
        // only the returning case checks the exit time before quitting, and both check it after
        // scene.Quit.
        var scene = Play.Start(null, minutesAgo == null ? "COINS=0" : ExitTime(minutesAgo.Value));
        scene.Wait(2);
        Assert.Equal(0, scene.Get<RestlessEarningManager>().EARNINGPANEL_CG.alpha);
        Assert.False(RestlessEarningManager.offlineEarningPanelActive);
        if (minutesAgo != null)
            AssertExitTimeSavedNow();

        scene.Quit();
        AssertExitTimeSavedNow();
    }

    [Fact]
    public void FreeCoinsOfferTheTwoDearestPricesAndCollectThroughTheAd()
    {
        // At SPEEDLEVEL=2 the speed upgrade costs 60 and the level-1 grease upgrade 30, the two
        // dearest against the restless price of 10 (prices as ShopTests buys them), so the offer
        // is 60 + 30 = 90. The panel blocks swipes; closing it requests the GetCoin ad and after
        // 0.2 s the coins are 5 + 90 = 95.
        var scene = Play.Start(null, "COINS=5", "SPEEDLEVEL=2");
        var earning = scene.Get<RestlessEarningManager>();
        scene.Wait(0.2f);

        earning.ShowGetCoinPanel();
        Assert.Equal((1f, "90"), (earning.GETCOINPANEL_GC.alpha, earning.getCoinsText.text));
        scene.Swipe(0, 400);
        Assert.Equal(3, SpinnerControl.swipesLeft);

        earning.CloseGetCoinPanel();
        Assert.Contains("ad: GetCoin", Play.Output.ToString());
        scene.Wait(0.2f);
        Assert.Equal((95, 0f), (PlayerPrefs.GetInt("COINS"), earning.GETCOINPANEL_GC.alpha));
        scene.Swipe(0, 400);
        Assert.Equal(2, SpinnerControl.swipesLeft);

        // CloseGetCoinBtn declines the offer: the panel hides and the coins stay at 95.
        earning.ShowGetCoinPanel();
        earning.CloseGetCoinBtn();
        scene.Wait(0.2f);
        Assert.Equal((95, 0f), (PlayerPrefs.GetInt("COINS"), earning.GETCOINPANEL_GC.alpha));
    }

    [Fact]
    public void FreeCoinsWithoutAVideoGiveAFifthFiveTimesThenNothing()
    {
        // At speed and restless level 5 the offer shown is "1.5k" while the stub reports a video.
        var scene = Play.Start(null, "SPEEDLEVEL=5", "RESTLESSLEVEL=5");
        var earning = scene.Get<RestlessEarningManager>();
        earning.ShowGetCoinPanel();
        Assert.Equal("1.5k", earning.getCoinsText.text);

        // ShowCoinsAnswer is the stub's answer, which Play.Start resets to 1. With -1 the offer is
        // a fifth of 1530, 306, for five panels and 0 on the sixth; setting it to 0 does not bring
        // an offer back.
        AndroidJavaObject.ShowCoinsAnswer = -1;
        for (int i = 0; i < 5; i++)
        {
            earning.ShowGetCoinPanel();
            Assert.Equal("306", earning.getCoinsText.text);
        }
        earning.ShowGetCoinPanel();
        Assert.Equal("0", earning.getCoinsText.text);

        AndroidJavaObject.ShowCoinsAnswer = 0;
        earning.ShowGetCoinPanel();
        Assert.Equal("0", earning.getCoinsText.text);
    }

    [Fact]
    public void AwardDoublesTheNextFivePayoutsShowingWhatIsLeft()
    {
        var scene = Play.Start();
        var game = scene.Get<GameController>();
        var earning = scene.Get<RestlessEarningManager>();
        // Before any game over ShowAwardPanel leaves the panel hidden.
        earning.ShowAwardPanel();
        Assert.Equal(0, earning.AWARDPANEL_GC.alpha);
        Play.ToGameOver(scene, 300);
        int pay = game.tempSpinCounter;

        earning.ShowAwardPanel();
        Assert.Equal(1, earning.AWARDPANEL_GC.alpha);
        // Accepting requests the Award ad; after it the panel hides and the buff text reads
        // "双倍金币剩余5次" with a count of 5.
        earning.CloseAwardDoublePanel();
        Assert.Contains("ad: Award", Play.Output.ToString());
        scene.Wait(0.1f);
        Assert.Equal(0, earning.AWARDPANEL_GC.alpha);
        Assert.Equal("双倍金币剩余5次", earning.buffText.GetComponent<UnityEngine.UI.Text>().text);

        // Coins start at 0 from the empty prefs. With the award on, the doubled collect pays 2 × 2
        // × pay = 4 × pay; four single collects add 2 × pay each, 12 × pay in all, which spends
        // the five and hides the buff text, so the sixth adds only pay.
        game.SetGameDouble();
        scene.Wait(0.1f);
        Assert.Equal(4 * pay, GameController.COINS);
        for (int i = 0; i < 4; i++) game.SetGameSimple();
        scene.Wait(0.1f);
        Assert.Equal(12 * pay, GameController.COINS);
        Assert.False(earning.buffText.activeSelf);
        game.SetGameSimple();
        Assert.Equal(13 * pay, GameController.COINS);
    }

    [Fact]
    public void AwardDeclinedLeavesPayoutsSingle()
    {
        var scene = Play.Start();
        var earning = scene.Get<RestlessEarningManager>();
        Play.ToGameOver(scene, 300);
        earning.ShowAwardPanel();
        // CloseAwardBtn declines, so no buff shows and one single collect pays exactly the run's
        // spins onto zero coins.
        earning.CloseAwardBtn();
        scene.Wait(0.1f);
        Assert.Equal(0, earning.AWARDPANEL_GC.alpha);
        Assert.False(earning.buffText.activeSelf);
        scene.Get<GameController>().SetGameSimple();
        Assert.Equal(scene.Get<GameController>().tempSpinCounter, GameController.COINS);
    }

    [Fact]
    public void WithoutAdsTheDoubleButtonsHideAndEachJobPaysAtOnce()
    {
        var scene = Play.Start(null, ExitTime(10.5), "COINS=0");
        // haveAd is cleared after the start but before the offline panel appears at 1.1 s. The
        // offline double button is hidden and the doubled collect pays 10 at once; the game-over
        // double button is hidden too, and accepting the award turns the buff on with no ad, so
        // the doubled collect adds 4 × spins at once.
        RestlessEarningManager.haveAd = false;
        var game = scene.Get<GameController>();
        var earning = scene.Get<RestlessEarningManager>();
        var texts = scene.Get<TextManager>();

        scene.Wait(1.1f);
        Assert.False(texts.OffLineBtn.activeSelf);
        earning.CollectCoinsDouble();
        Assert.Equal(10, GameController.COINS);
        scene.Wait(0.2f);

        Play.ToGameOver(scene, 300);
        Assert.False(texts.GameOverBtn.activeSelf);
        earning.CloseAwardDoublePanel();
        Assert.True(SpinnerControl.isBuff);
        game.SetGameDouble();
        Assert.Equal(10 + 4 * game.tempSpinCounter, GameController.COINS);

        earning.ShowGetCoinPanel();
        earning.CloseGetCoinPanel();
        Assert.Equal(0, earning.GETCOINPANEL_GC.alpha);
        // No call in the run, the free-coin panel included, writes any ad line.
        Assert.DoesNotContain("ad:", Play.Output.ToString());
    }
}
