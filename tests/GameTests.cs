/*
 * Plays single runs of the game through Play: loading saved prefs into the UI texts, swiping the
 * spinner, slowing down to game over and collecting the payout. Tests advance simulated time with
 * scene.Wait and read the text components, the spinner's Rigidbody2D and the statics of
 * GameController and SpinnerControl. The multiplier is shown and paid as 2 to its power, so
 * MULTIPLIER=2 reads "x4", empty prefs read "x1" and a collect at MULTIPLIER=1 pays twice the
 * spins.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Start, spin, game over and collect: the run of one game.</summary>
public class GameTests
{
    [Fact]
    public void StartLoadsTheSavedGameAndHidesTheSplash()
    {
        // 1500 coins read "1.5k", and each level text pairs its level with the next upgrade price
        // shown beside it; the splash is still up at 1 s and gone by 1.6 s.
        var scene = Play.Start(null, "COINS=1500", "MULTIPLIER=2", "SPEEDLEVEL=3", "GREASELEVEL=2", "RESTLESSLEVEL=2", "SPINNERLEVEL=3");
        var texts = scene.Get<TextManager>();
        scene.Wait(1);

        Assert.Equal("1.5k", texts.CoinsText.text);
        Assert.Equal("x4", texts.MultiplierText.text);
        Assert.Equal(("陀螺性能 (3)", "180"), (texts.SpeedLevelText.text, texts.UpgradeSpeedPriceText.text));
        Assert.Equal(("轴承润滑 (2)", "120"), (texts.GreaseLevelText.text, texts.UpgradeGreasePriceText.text));
        Assert.Equal(("离线收益 (2)", "60"), (texts.RestlessLevelText.text, texts.UpgradeRestlessPriceText.text));
        Assert.Equal(3, SpinnerShopManager.spinnerLevel);
        Assert.True(texts.splashImage.activeSelf);

        scene.Wait(0.6f);
        Assert.False(texts.splashImage.activeSelf);
    }

    [Fact]
    public void SwipeTurnsTheSpinnerByDragLengthAndDirection()
    {
        var scene = Play.Start();
        var body = scene.Get<SpinnerControl>().GetComponent<Rigidbody2D>();
        var texts = scene.Get<TextManager>();

        scene.Swipe(0, 400);
        scene.Wait(2);

        // A 400 pixel drag: torque 1600, about 1528 degrees per second, less two seconds of drag.
        Assert.InRange(body.angularVelocity, 560, 600);
        // The speedometer, remaining swipes, spin count and best-spins pref all follow the first
        // swipe; the fidget sound plays with its pitch set to the angular velocity over 500.
        Assert.Equal(SpinnerControl.angularVelocity + " /分钟", texts.SpeedometerText.text);
        Assert.Equal("剩余次数: 2", texts.SwipesLeftText.text);
        Assert.True(SpinnerControl.spinCounter > 0);
        Assert.Equal("圈数: " + SpinnerControl.spinCounter, texts.SpinsText.text);
        Assert.Equal(SpinnerControl.spinCounter, PlayerPrefs.GetInt("BESTSPINAMOUNT"));
        var fidget = scene.Get<SoundController>().FidgetSound;
        Assert.True(fidget.isPlaying);
        Assert.Equal(SpinnerControl.angularVelocity / 500f, fidget.pitch);

        // 1000 pixels to the left: about 3820 degrees per second the other way, less the 580 it had.
        scene.Swipe(400, -600);
        scene.Wait(0.1f);
        Assert.InRange(body.angularVelocity, -3200, -3000);
    }

    [Fact]
    public void GameOverShowsTheRunAndAsksForTheAd()
    {
        var scene = Play.Start();
        var game = scene.Get<GameController>();
        var texts = scene.Get<TextManager>();
        var shop = scene.Get<ShopManager>();
        // Three 300-pixel swipes and a shop opened mid-run, which slides up to y 0 within a
        // second.
        for (int i = 0; i < 3; i++) scene.Swipe(0, 300);
        scene.Wait(1);
        shop.OpenSpeedPanel();
        scene.Wait(1);
        Assert.Equal(0, shop.transform.position.y);
        Assert.Equal(0, game.GAMEOVER_CG.alpha);

        // By 26 s the spinner has stopped: the game-over panel shows the run's spins as both run
        // and best, the shop is pushed back to -1000, and one game-over ad is requested and
        // counted.
        scene.Wait(25);

        Assert.Equal(1, game.GAMEOVER_CG.alpha);
        Assert.Equal(GameController.State.GAMEOVER, GameController.GameState);
        int spins = game.tempSpinCounter;
        Assert.InRange(spins, 10, 24);
        Assert.Equal("" + spins, texts.SpinsAmountText.text);
        Assert.Equal("最佳纪录: " + spins, texts.BestSpinsAmountText.text);
        Assert.Equal("x1", texts.MultiplierGameoverText.text);
        Assert.Equal("" + spins, texts.CoinsToCollectText.text);
        Assert.Equal(-1000, shop.transform.position.y);
        Assert.Contains("ad: GameOver", Play.Output.ToString());
        Assert.Equal(1, AdManager.gameoverCounter);
    }

    [Fact]
    public void CollectPaysSpinsTimesTheMultiplierAndStartsANewRun()
    {
        var scene = Play.Start(null, "COINS=100", "MULTIPLIER=1");
        var game = scene.Get<GameController>();
        Play.ToGameOver(scene, 200);
        int spins = game.tempSpinCounter;
        Assert.True(spins > 0);

        // At MULTIPLIER=1 the collect pays 100 + spins × 2, hides the game-over panel, returns to
        // GAME and resets the swipes to 3.
        scene.Get<GameController>().SetGameSimple();
        scene.Wait(0.5f);

        Assert.Equal(100 + spins * 2, GameController.COINS);
        Assert.Equal("" + (100 + spins * 2), scene.Get<TextManager>().CoinsText.text);
        Assert.Equal(0, game.GAMEOVER_CG.alpha);
        Assert.Equal(GameController.State.GAME, GameController.GameState);
        Assert.Equal(3, SpinnerControl.swipesLeft);
        scene.Swipe(0, 200);
        Assert.Equal(2, SpinnerControl.swipesLeft);

        // After Quit, a restart in the same folder shows the saved total.
        var folder = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        scene.Quit();
        scene = Play.Start(folder);
        Assert.Equal("" + (100 + spins * 2), scene.Get<TextManager>().CoinsText.text);
    }
}
