/*
 * Covers what a run and the shop change beyond payouts: the end-spinning button, the multiplier
 * bar, the sliding shop with its tabs, buying upgrades, their effect on torque and drag, the
 * bobbing arrows, skins and sound. Each test starts a fresh scene through Play with prefs that set
 * coins or levels, then uses taps, swipes, manager methods and waits before reading alphas, texts,
 * prefs and the spinner's Rigidbody2D. Upgrade prices in use are 10, 30 and 10 at level 1 for
 * speed, grease and restless, and 60 for speed at level 2.
 */
using UnityEngine;
using Xunit;

/// <summary>End spinning, the multiplier bar, the shop, upgrades, skins and sound.</summary>
public class ShopTests
{
    [Fact]
    public void EndSpinningShowsWhenSwipesAreUsedUpAndStopsTheSpinnerFast()
    {
        // The button stays hidden after two swipes and shows only after the third; EndSpinning
        // brings the game-over panel within 0.5 s and hides the button.
        var scene = Play.Start();
        var button = scene.Get<SpinnerControl>().EndSpinningButton;
        scene.Swipe(0, 400);
        scene.Swipe(0, 400);
        scene.Wait(0.1f);
        Assert.False(button.activeSelf);

        scene.Swipe(0, 400);
        scene.Wait(0.1f);
        Assert.True(button.activeSelf);

        scene.Get<SpinnerControl>().EndSpinning();
        scene.Wait(0.5f);
        Assert.Equal(1, scene.Get<GameController>().GAMEOVER_CG.alpha);
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void MultiplierBarFillsOver25Times2PowMultiplierAndRaisesTheMultiplierWhenFull()
    {
        // At MULTIPLIER=1 the bar needs 25 × 2^1 = 50 spins, so its fill reads spinCounter / 50.
        // The first run of 500-pixel swipes stays between 25 and 49 spins and is collected at x2.
        var scene = Play.Start(null, "MULTIPLIER=1");
        var bar = scene.Get<GameController>().MultiplierImage;
        var texts = scene.Get<TextManager>();
        Play.ToGameOver(scene, 500);
        Assert.InRange(scene.Get<GameController>().tempSpinCounter, 25, 49);
        Assert.Equal("x2", texts.MultiplierGameoverText.text);
        scene.Get<GameController>().SetGameSimple();
        scene.Wait(0.5f);

        // Three 900-pixel swipes fill the bar by about 11 s and show the upgrade text; once the
        // run ends the multiplier is 2, saved, shown as "x4", and the text is cleared.
        for (int i = 0; i < 3; i++) scene.Swipe(0, 900);
        scene.Wait(3);
        Assert.Equal(SpinnerControl.spinCounter / 50f, bar.fillAmount, 4);
        Assert.Equal("", texts.UpgradeFillAmountText.text);
        scene.Wait(8);
        Assert.Equal(1, bar.fillAmount);
        Assert.Equal("升级 !", texts.UpgradeFillAmountText.text);

        scene.Wait(20);
        Assert.Equal(2, GameController.multiplier);
        Assert.Equal(2, PlayerPrefs.GetInt("MULTIPLIER"));
        Assert.Equal("x4", texts.MultiplierGameoverText.text);
        Assert.Equal("", texts.UpgradeFillAmountText.text);
    }

    [Fact]
    public void ShopTabsShowTheirPageAndColourAndThePanelSlidesWithItsSound()
    {
        var scene = Play.Start();
        var shop = scene.Get<ShopManager>();
        // The three arrays line up by index: tab i must give page i alpha 1, every other page 0,
        // and put colour i on the shop background.
        var pages = new[] { shop.SPINNERS_CG, shop.SPEED_CG, shop.GREASE_CG, shop.RESTLESS_CG, shop.SETTINGS_CG };
        var tabs = new System.Action[] { shop.OpenSpinnersPanel, shop.OpenSpeedPanel, shop.OpenGreasePanel, shop.OpenRestlessPanel, shop.OpenSettingsPanel };
        var colours = new[] { new Color32(174, 81, 207, 255), new Color32(224, 79, 95, 255), new Color32(120, 180, 83, 255), new Color32(239, 166, 63, 255), new Color32(71, 133, 191, 255) };
        scene.Wait(0.2f);
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i]();
            for (int j = 0; j < pages.Length; j++) Assert.Equal(i == j ? 1 : 0, pages[j].alpha);
            Assert.Equal((Color)colours[i], shop.ShopBgImage.color);
        }
        Assert.True(scene.Get<SoundController>().OpenShopPanelSound.isPlaying);
        // After a second the shop rests at y 0 with the back-to-game image at alpha 0.8, and
        // swipes are ignored until it closes.
        scene.Wait(1);
        Assert.Equal(0, shop.transform.position.y);
        Assert.Equal(0.8f, shop.BackToGameImage.color.a, 3);

        scene.Swipe(0, 400);
        Assert.Equal(3, SpinnerControl.swipesLeft);

        shop.CloseShopPanelMethod();
        scene.Wait(1);
        Assert.Equal(-1000, shop.transform.position.y);
        Assert.Equal(0, shop.BackToGameImage.color.a);
        scene.Swipe(0, 400);
        Assert.Equal(2, SpinnerControl.swipesLeft);
    }

    [Fact]
    public void UpgradesBuyOnThePurchaseButtonOrASecondTapAndNotBeyondTheCoins()
    {
        // From 100 coins the speed purchase leaves 90 and level 2, whose next price reads 60, with
        // the speed text at full alpha while coins cover it.
        var scene = Play.Start(null, "COINS=100");
        var upgrades = scene.Get<UpgradeManager>();
        var texts = scene.Get<TextManager>();

        Assert.True(scene.Tap("PurchaseSpeedButton"));
        Assert.Equal((90, 2), (PlayerPrefs.GetInt("COINS"), PlayerPrefs.GetInt("SPEEDLEVEL")));
        Assert.Equal(("陀螺性能 (2)", "3", "6", "60"), (texts.SpeedLevelText.text, texts.ActualSpeedText.text, texts.UpgradeSpeedText.text, texts.UpgradeSpeedPriceText.text));
        Assert.Equal(1, upgrades.upgardeSpeedText.color.a);
        Assert.True(scene.Get<SoundController>().PurchaseUpgradeSound.isPlaying);

        // The first tap on the grease tab only opens it; the second buys, leaving 60 coins and a
        // next price of 120.
        scene.Get<ShopManager>().OpenGreasePanel();
        Assert.Equal(90, PlayerPrefs.GetInt("COINS"));
        scene.Get<ShopManager>().OpenGreasePanel();
        Assert.Equal((60, 2, "120"), (PlayerPrefs.GetInt("COINS"), PlayerPrefs.GetInt("GREASELEVEL"), texts.UpgradeGreasePriceText.text));

        // Restless leaves 50 coins and earns 3 a minute; with 50 coins against its next price of
        // 60 its text drops to alpha 90/255.
        scene.Tap("PurchaseRestlessButton");
        Assert.Equal((50, "60", "每分钟赚取 3 金币"), (PlayerPrefs.GetInt("COINS"), texts.UpgradeRestlessPriceText.text, texts.EarnEachMinuteText.text));
        Assert.Equal(90 / 255f, upgrades.upgradeRestlessText.color.a, 3);

        // With 50 coins against the speed price of 60 the purchase does nothing, and the coins
        // text catches up after half a second.
        scene.Tap("PurchaseSpeedButton");
        Assert.Equal((50, 2), (PlayerPrefs.GetInt("COINS"), PlayerPrefs.GetInt("SPEEDLEVEL")));
        scene.Wait(0.5f);
        Assert.Equal("50", texts.CoinsText.text);
    }

    [Fact]
    public void SpeedLevelRaisesTheTorqueOfTheNextSwipe()
    {
        // Reads the angular velocity one frame after the same swipe, so the ratio of two levels
        // rests only on the speed factor.
        float FirstFrame(string level)
        {
            var scene = Play.Start(null, level);
            scene.Swipe(0, 400);
            scene.Wait(Scene.FrameTime);
            return scene.Get<SpinnerControl>().GetComponent<Rigidbody2D>().angularVelocity;
        }
        // Level 10 gives speed 55: torque × (1 + 55 / 6000) against × (1 + 1 / 6000) at level 1.
        Assert.Equal((1 + 55 / 6000f) / (1 + 1 / 6000f), FirstFrame("SPEEDLEVEL=10") / FirstFrame("SPEEDLEVEL=1"), 4);
    }

    [Theory]
    [InlineData(1, 0.485f)]
    [InlineData(29, 0.065f)]
    [InlineData(31, 0.05f)]
    public void GreaseLowersTheDragDownToItsFloor(int level, float drag)
    {
        var scene = Play.Start(null, "GREASELEVEL=" + level);
        scene.Swipe(0, 400);
        Assert.Equal(drag, scene.Get<SpinnerControl>().GetComponent<Rigidbody2D>().angularDrag, 4);
    }

    [Fact]
    public void ArrowsBobOnAffordableUpgradesAndComeBackWhenAffordableAgain()
    {
        // With 15 coins speed (10) is affordable, so its arrow shows and has moved off its start;
        // grease (30) is not, so its arrow is hidden.
        var scene = Play.Start(null, "COINS=15");
        var upgrades = scene.Get<UpgradeManager>();
        var speedArrow = upgrades.SpeedShopButton.transform.GetChild(1);
        var restlessArrow = upgrades.RestlessShopButton.transform.GetChild(1);
        scene.Wait(0.2f);
        Assert.Equal(1, speedArrow.GetComponent<UnityEngine.UI.Image>().color.a);
        Assert.NotEqual(upgrades.speedArrowInitialPos.transform.position, speedArrow.position);
        Assert.Equal(0, upgrades.GreaseShopButton.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color.a);

        // Buying speed leaves 5, below the restless price of 10, so that arrow hides until a
        // doubled collect brings the coins back to at least 10.
        scene.Tap("PurchaseSpeedButton");
        scene.Wait(0.2f);
        Assert.Equal(0, restlessArrow.GetComponent<UnityEngine.UI.Image>().color.a);

        Play.ToGameOver(scene);
        scene.Get<GameController>().SetGameDouble();
        scene.Wait(0.2f);
        Assert.True(GameController.COINS >= 10);
        Assert.Equal(1, restlessArrow.GetComponent<UnityEngine.UI.Image>().color.a);
    }

    [Fact]
    public void SpinningLevelsUpAndOnlyTheCurrentLevelsSkinUnlocksAndStaysUnlocked()
    {
        // A fill of 0.999 levels the spinner to 2 on the first swipe, and the skin-shop button's
        // colour changes within 0.25 s.
        var scene = Play.Start(null, "SPINNERFILLAMOUNT=0.999");
        var skins = scene.Get<SpinnerShopManager>();
        scene.Swipe(0, 400);
        scene.Wait(0.1f);
        Assert.Equal(2, SpinnerShopManager.spinnerLevel);
        var blink = skins.SpinnerButtonImage.color;
        scene.Wait(0.25f);
        Assert.NotEqual(blink, skins.SpinnerButtonImage.color);

        // Taps on Skin0 and Skin2 leave the sprite null; Skin1, the current level's skin, is
        // chosen, the level fill reads about 0, and only SPINNERUNLOCKED1 is saved.
        scene.Tap("Skin0");
        scene.Tap("Skin2");
        Assert.Null(skins.MainSpinnerImage.sprite);
        scene.Tap("Skin1");
        Assert.Equal("Skin1", skins.MainSpinnerImage.sprite.name);
        Assert.Equal(0, skins.LevelFillImage.fillAmount, 2);
        Assert.Equal((2, 1, 0), (PlayerPrefs.GetInt("SPINNERLEVEL"), PlayerPrefs.GetInt("SPINNERUNLOCKED1"), PlayerPrefs.GetInt("SPINNERUNLOCKED0")));

        var folder = System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        scene.Quit();
        scene = Play.Start(folder);
        scene.Wait(0.1f);
        // After a restart the unlocked slot's second child has no Button while the next slot's
        // still has one, and Skin1 can still be chosen.
        Assert.Null(scene.Get<SpinnerShopManager>().transform.GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Button>());
        Assert.NotNull(scene.Get<SpinnerShopManager>().transform.GetChild(2).GetChild(1).GetComponent<UnityEngine.UI.Button>());
        scene.Tap("Skin1");
        Assert.Equal("Skin1", scene.Get<SpinnerShopManager>().MainSpinnerImage.sprite.name);
    }

    [Fact]
    public void SoundSwitchesItsIconAndObjectAndTheShopSoundsPlay()
    {
        var scene = Play.Start(null, "COINS=100");
        var game = scene.Get<GameController>();
        var sounds = scene.Get<SoundController>();

        // ChangeSoundState swaps the icon and turns SoundGameObject off, and the shop then opens
        // with no sound.
        game.ChangeSoundState();
        Assert.Equal(game.SoundOFFSprite, game.SoundImage.sprite);
        Assert.False(game.SoundGameObject.activeSelf);
        scene.Get<ShopManager>().OpenSpeedPanel();
        Assert.False(sounds.OpenShopPanelSound.isPlaying);

        // Turned back on, the tab-switch, purchase and shop-panel sounds are all playing after the
        // shop closes.
        game.ChangeSoundState();
        Assert.Equal(game.SoundONSprite, game.SoundImage.sprite);
        Assert.True(game.SoundGameObject.activeSelf);
        scene.Tap("SoundController.PlaySwitchTabSound");
        scene.Tap("PurchaseSpeedButton");
        scene.Wait(1);
        scene.Get<ShopManager>().CloseShopPanelMethod();
        Assert.True(sounds.SwitchTabSound.isPlaying && sounds.PurchaseUpgradeSound.isPlaying && sounds.OpenShopPanelSound.isPlaying);
    }
}
