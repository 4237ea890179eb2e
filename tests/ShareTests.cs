/*
 * Checks the screenshot share and the rate button through the console lines the game writes and
 * the files it saves in the persistent folder.
 */
using System;
using System.IO;
using Xunit;

/// <summary>Screenshot share and rating the game.</summary>
public class ShareTests
{
    [Fact]
    public void ScreenshotClosesTheShopWaitsASecondAndSharesThePng()
    {
        var scene = Play.Start();
        var folder = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        scene.Get<ShopManager>().OpenSettingsPanel();
        scene.Wait(1);

        scene.Get<TakeScreenshot>().shareScreenshot();
        // The shop is closed at once, but the PNG is written only after a second: there is none at
        // 0.9 s and exactly one at 1.1 s.
        scene.Wait(0.9f);
        Assert.Empty(Directory.GetFiles(folder, "*.png"));
        Assert.Equal(-1000, scene.Get<ShopManager>().transform.position.y);
        scene.Wait(0.2f);

        var file = Assert.Single(Directory.GetFiles(folder, "*.png"));
        var png = File.ReadAllBytes(file);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        // A PNG starts with an 8-byte signature, then the IHDR chunk's length and type, so width
        // and height are the big-endian ints at bytes 16 and 20.
        Assert.Equal((720, 1280), (BigEndian(png, 16), BigEndian(png, 20)));
        Assert.Contains($"action=ACTION_SEND type=image/png EXTRA_STREAM=file://{file} ", Play.Output.ToString());
    }

    /// <summary>
    /// Reads four bytes as a 32-bit int, most significant byte first.
    /// </summary>
    static int BigEndian(byte[] bytes, int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];

    [Fact]
    public void RateOpensTheStorePageOfThePackage()
    {
        var scene = Play.Start();
        // The rate button must print the store URL for the GameController's own package name.
        scene.Get<GameController>().RateGame();
        Assert.Contains("open URL: market://details?id=" + scene.Get<GameController>().packageName + "\n", Play.Output.ToString());
    }
}
