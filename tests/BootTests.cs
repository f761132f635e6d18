/*
 * Checks the boot scene. BootWith writes a caret-separated line to Resources/config.txt before
 * building the Boot scene. The facts then read what ProjectSelector took from each field and which
 * OverRideEvents the chosen game type installs. A short line leaves the trailing fields at their
 * defaults, and the last fact times the hop from boot to the Map scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    /// <summary>
    /// Reset runs before the config is written, and the file exists before Boot.Build runs.
    /// </summary>
    static ProjectSelector BootWith(string config)
    {
        Harness.Reset();
        File.WriteAllText(Path.Combine(Engine.DataPath, "Resources", "config.txt"), config);
        Engine.Build(() => Boot.Build());
        return ProjectSelector.instance;
    }

    [Fact]
    public void TheConfigFillsTheSelector()
    {
        // Fields five, six and eleven give ProductName, the Android package and VersionCode; the
        // trailing items, 3 and 40 give ItemsId, PathId and MaxLevels.
        ProjectSelector selector = BootWith("9^g^b^bg^My Game^com.example.my^cb^cs^iap^4^12^2^2^items^3^40");
        Assert.Equal("My Game", selector.ProductName);
        Assert.Equal("com.example.my", selector.PackageIdAndroid);
        Assert.Equal(12, selector.VersionCode);
        Assert.Equal(ProjectSelector.Acc.blmthsgames, selector.GameAcount);
        Assert.Equal(ProjectSelector.GameType.BlockBlast, selector.CurrentGameType);
        Assert.Equal("items", selector.ItemsId);
        Assert.Equal("3", selector.PathId);
        Assert.Equal(40, selector.MaxLevels);
        Assert.IsType<BlockBlast.BloackBlastOverRideEvents>(OverRideEvents.instance);
    }

    [Fact]
    public void ALineOfElevenFieldsTakesTheDefaults()
    {
        // Without fields twelve to sixteen, the selector keeps cp, BubbleShooter, "1" and 900, and
        // the BlockBlast events are not installed.
        ProjectSelector selector = BootWith("9^g^b^bg^My Game^com.example.my^cb^cs^iap^4^12");
        Assert.Equal(ProjectSelector.Acc.cp, selector.GameAcount);
        Assert.Equal(ProjectSelector.GameType.BubbleShooter, selector.CurrentGameType);
        Assert.Equal("1", selector.PathId);
        Assert.Equal(900, selector.MaxLevels);
        Assert.IsNotType<BlockBlast.BloackBlastOverRideEvents>(OverRideEvents.instance);
    }

    [Fact]
    public void TheMapLoadsAfterOneSecond()
    {
        Harness.Reset();
        PlayerPrefs.SetInt("mlc", 3);
        Engine.Build(() => Boot.Build());
        // At 0.9 s no scene is active yet; by 1.1 s the Map scene is active, and the
        // ProjectSelector object is still found after the load.
        Engine.Wait(0.9f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("ProjectSelector"));
        Engine.Wait(0.2f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("ProjectSelector"));
    }
}
