/*
 * Boots project 1 through Harness and checks the map, level buttons, sliding panels, pause menu,
 * shop, exit panel, cross promotion, notification and project data. Most tests open the map with
 * OpenMap, setting saved progress in PlayerPrefs before boot; the others boot with Harness.Boot.
 * Effects that leave no state, such as ads, sounds, requests and opened links, are checked in the
 * console text captured by Output.
 */
using System;
using System.IO;
using BubbleShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShellTests
{
    /// <summary>Boots project 1 with these levels completed; appData, when given, is the server's answer.</summary>
    static MapPositioner OpenMap(int completed, string stars = "", string appData = null)
    {
        Harness.Reset();
        if (appData != null)
        {
            // The server path is moved into the temporary data copy, so the written answer never
            // touches the repository's stub folder.
            Engine.ServerPath = Path.Combine(Engine.DataPath, "server");
            Directory.CreateDirectory(Path.Combine(Engine.ServerPath, "ads.example", "data"));
            File.WriteAllText(Path.Combine(Engine.ServerPath, "ads.example", "data", "get_app_data.php"), appData);
        }
        // These prefs are set after Reset and before Build, so the boot starts with this progress.
        PlayerPrefs.SetInt("mlc", completed);
        PlayerPrefs.SetString("ass", stars);
        Engine.Build(() => Boot.Build(1));
        Engine.Wait(1.1f);
        return MapPositioner.instance;
    }

    static LevelButton Button(int level)
    {
        GameObject button = GameObject.Find("Level" + level);
        // Returns null when no object named "Level" plus the number exists, which is how the test
        // sees that a map piece no longer shows a level.
        return button == null ? null : button.GetComponent<LevelButton>();
    }

    static string Output(Action action)
    {
        StringWriter writer = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    static string Resource(string path)
    {
        // A path such as "Json/2" reads Resources/Json/2.txt from the data copy.
        return File.ReadAllText(Path.Combine(Engine.DataPath, "Resources", path + ".txt"));
    }

    [Fact]
    public void TheMapOpensAtTheNextLevelAndRelabelsWrappedPieces()
    {
        MapPositioner map = OpenMap(30);
        Assert.Equal("Map", Scene());
        // With 30 levels completed, the map is scrolled to level 30; level 31 is the next open
        // button, and 32 stays locked.
        Assert.Equal(map.GetLevelPosition(30), map.MapsParent.localPosition.y, 3);
        Assert.False(Button(31).IsLocked);
        Assert.True(Button(32).IsLocked);
        // The lowest piece wrapped above the others and now shows levels 34 to 44.
        Assert.NotNull(Button(34));
        Assert.Null(Button(1));
        Assert.Equal(map.GetLevelButtonPosition(150), MapDrag.instance.ComingSoon.localPosition);
        Assert.Equal(map.GetLevelButtonPosition(30) + map.Gift.Offset, map.Gift.transform.localPosition);

        // A fresh boot with no saved progress goes straight into level 1 instead of showing the
        // map.
        Harness.Boot();
        Assert.Equal("GameBbl", Scene());
        Assert.Equal(1, GameHandler.CurrentLevel);
    }

    [Fact]
    public void DraggingScrollsTheMapWithinItsLevels()
    {
        MapPositioner map = OpenMap(30);
        float start = map.MapsParent.localPosition.y;
        Engine.Press(0, 0);
        Engine.Move(0, -2);
        // A drag of -2 moves the map by the same 2 units.
        Assert.Equal(start - 2, map.MapsParent.localPosition.y, 3);
        Engine.Move(0, 1000);
        Engine.Release(0, 1000);
        // Dragging far past the top stops at level 0's position, and the piece with level 1
        // appears again.
        Assert.Equal(map.GetLevelPosition(0), map.MapsParent.localPosition.y, 3);
        Assert.NotNull(Button(1));

        // A panel over the map takes the touch.
        PanelController.instance.IAPShop.Show();
        Engine.Press(0, 0);
        Engine.Move(0, -5);
        Assert.Equal(map.GetLevelPosition(0), map.MapsParent.localPosition.y, 3);
    }

    [Fact]
    public void ALevelButtonShowsItsStarsAndStartsItsLevel()
    {
        // The stars string "31" gives level 1 three stars and level 2 one, and leaves level 3 with
        // none.
        OpenMap(4, "31");
        Assert.True(Button(1).Stars[2].activeSelf);
        Assert.True(Button(2).Stars[0].activeSelf);
        Assert.False(Button(2).Stars[1].activeSelf);
        Assert.False(Button(3).Stars[0].activeSelf);
        // With 4 levels completed, level 6 is locked, so clicking it keeps the map open.
        Button(6).OnClick();
        Engine.Frame();
        Assert.Equal("Map", Scene());
        Button(2).OnClick();
        Engine.Frame();
        Assert.Equal("GameBbl", Scene());
        Assert.Equal(2, GameHandler.CurrentLevel);
        Assert.Equal(Resource("Json/2"), GameHandler.CurrentLevelData);

        // A level without a file leaves the game its defaults.
        OpenMap(4);
        Button(5).OnClick();
        Engine.Frame();
        Assert.Null(GameHandler.CurrentLevelData);
    }

    [Fact]
    public void PanelsSlideOneAtATimeAndReopenTheFirst()
    {
        Harness.Boot();
        Engine.Wait(3f);
        PanelController panels = PanelController.instance;
        MenuPanel pause = panels.PauseGame, shop = panels.IAPShop;
        Assert.Null(panels.CurrentlyIn);
        pause.Show();
        // After 0.1 s the panel is still sliding but already counts as the current one; by 0.7 s
        // it has reached the centre.
        Engine.Wait(0.1f);
        Assert.True(pause.IsMoving);
        Assert.Same(pause, panels.CurrentlyIn);
        Engine.Wait(0.6f);
        Assert.Equal(Vector3.zero, pause.transform.position);

        shop.ShowAfterClose = pause;
        shop.Show();
        Engine.Wait(0.7f);
        // Opening a second panel hides the first one.
        Assert.False(pause.gameObject.activeSelf);
        Assert.Same(shop, panels.CurrentlyIn);
        shop.Hide();
        Engine.Wait(1f);
        Assert.False(shop.gameObject.activeSelf);
        Assert.True(pause.IsIn);
        // Closing the shop brings pause back once and then clears ShowAfterClose, so a later close
        // reopens nothing.
        Assert.Null(shop.ShowAfterClose);
    }

    [Fact]
    public void PauseOpensRestartsExitsAndMutes()
    {
        Harness.Boot();
        Engine.Wait(3f);
        PauseGamePanel menu = GameObject.Find("MenuButton").GetComponent<PauseGamePanel>();
        PauseGamePanel pause = (PauseGamePanel)PanelController.instance.PauseGame;
        // No pause while a shot is on its way.
        InputHandler.instance.BallShooted = true;
        // While BallShooted is true the menu button opens nothing.
        menu.OnClickMenu();
        Assert.Null(PanelController.instance.CurrentlyIn);
        InputHandler.instance.BallShooted = false;
        menu.OnClickMenu();
        Engine.Wait(0.7f);
        Assert.True(pause.IsIn);

        pause.MuteOnClick();
        Assert.Equal(1, PlayerPrefs.GetInt("mute"));
        string output = Output(() => { pause.RestartOnClick(); Engine.Frame(); });
        // Muting first means the restart click plays no sound, while the interstitial and the
        // reload of GameBbl still happen.
        Assert.DoesNotContain("Sound Click", output);
        Assert.Contains("Ads: interstitial", output);
        Assert.Contains("Scene GameBbl", output);

        ((PauseGamePanel)PanelController.instance.PauseGame).ExitOnClick();
        Engine.Frame();
        Assert.Equal("Map", Scene());
    }

    [Fact]
    public void TheShopAndTheNewVersionFollowTheServer()
    {
        OpenMap(1);
        Assert.True(GameObject.Find("NewVersionButton"));
        Common.instance.OnClickOpenShop();
        Engine.Wait(0.7f);
        Assert.True(IAPPanel.instance.IsIn);
        IAPPanel.instance.Hide();
        Engine.Frame();
        // Still sliding out: the shop stays closed.
        Common.instance.OnClickOpenShop();
        Engine.Wait(0.5f);
        Assert.False(IAPPanel.instance.gameObject.activeSelf);

        // This server answer removes the new-version button and the promotion ad, and the shop
        // button then opens no panel.
        OpenMap(1, "", "{\"iap\": \"0\", \"version\": \"3\", \"apps\": []}");
        Assert.False(GameObject.Find("NewVersionButton"));
        Assert.False(GameObject.Find("CrossPromotionAd"));
        Common.instance.OnClickOpenShop();
        Engine.Frame();
        Assert.Null(PanelController.instance.CurrentlyIn);
    }

    [Fact]
    public void TheMapShowsTheCoinsOfCur()
    {
        OpenMap(1);
        Assert.Equal("0", Common.instance.CurrencyText.text);
        PlayerPrefs.SetInt("cur", 12);
        SceneManager.LoadScene("Map");
        Engine.Wait(0.1f);
        // The coin text is read from the "cur" pref when the Map scene loads, so the change shows
        // only after the reload.
        Assert.Equal("12", Common.instance.CurrencyText.text);
    }

    [Fact]
    public void TheExitPanelShowsMoreGamesAndQuits()
    {
        OpenMap(1);
        ExitGamePanel exit = (ExitGamePanel)PanelController.instance.ExitGame;
        exit.Show();
        Engine.Wait(1f);
        Assert.True(exit.IsIn);
        Assert.Contains("Ads: interstitial", Output(exit.MoreGames));
        Assert.False(Engine.QuitRequested);
        exit.ExitGame();
        // QuitRequested becomes true only after ExitGame, not after MoreGames.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void CrossPromotionLoadsAppsIconsAndInstalls()
    {
        OpenMap(1);
        CrossPromotion promotion = CrossPromotion.instance;
        Assert.Equal(4, promotion.CPdatas.Count);
        Assert.True(CrossPromotion.ImageExist("com.example.puzzle"));
        Assert.False(CrossPromotion.ImageExist("com.example.tiny"));
        Assert.Equal(new[] { "com.example.installed" }, promotion.installedPackages);
        // The 8 px icon and the installed app are skipped despite their priority.
        Assert.Equal("com.example.puzzle", promotion.GetCP().package);
        CPdata reward = promotion.GetInstallReward();
        Assert.Equal("com.example.cards", reward.package);
        reward.OnClickedRewardInstall();
        // Once its install reward is clicked, a package is no longer offered, so the reward falls
        // back to the next candidate.
        Assert.Equal("com.example.puzzle", promotion.GetInstallReward().package);
    }

    [Fact]
    public void ThePromotionAdShowsOpensTheStoreAndReportsTheClick()
    {
        OpenMap(1);
        CrossPromotionAd ad = CrossPromotionAd.instance;
        Assert.True(ad.gameObject.activeSelf);
        Assert.Equal("com.example.puzzle", ad.currentPackage);
        Assert.Equal(64, ad.img.sprite.texture.width);
        string output = Output(() => { ad.OnClick(); Engine.Frame(); });
        // The click is reported with a POST carrying the package before the store page for that
        // package is opened, and nothing logs an error.
        Assert.Contains("POST https://ads.example/data/clicked_cp.php AID=", output);
        Assert.Contains("package=com.example.puzzle", output);
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.puzzle", output);
        Assert.DoesNotContain("Error", output);
        ad.OnClickExit();
        Assert.False(ad.gameObject.activeSelf);
    }

    [Fact]
    public void TheNotificationIsScheduledADayAhead()
    {
        string output = Output(() => Harness.Boot());
        // The offset 29 is the length of "Notification 1 scheduled for ", and the 19 characters
        // that follow are the timestamp.
        string at = output.Substring(output.IndexOf("Notification 1 scheduled for ") + 29, 19);
        // The time is set 24 hours after scheduling, and boot has passed by the time it is read,
        // so it falls just under 24 hours; 0.01 h leaves 36 s for boot and for dropped fractions
        // of a second.
        Assert.InRange((DateTime.Parse(at) - DateTime.Now).TotalHours, 23.99, 24.0);
        Assert.Contains(at + ": Bubble Example - ", output);
    }

    [Fact]
    public void ProjectDataSavesLoadsIsFoundAndIsSetUp()
    {
        Harness.Boot();
        ProjectSelector project = ProjectSelector.instance;
        project.ProjectId = 3;
        project.IconId = "0";
        project.ProductName = "Third";
        project.PackageIdAndroid = "com.example.third";
        ProjectSelector.SaveProjectData();
        // Saving replaces the icon id "0" with "1_1_1".
        Assert.Equal("1_1_1", project.IconId);
        project.ProductName = "changed";
        ProjectSelector.LoadProjectData();
        Assert.Equal("Third", project.ProductName);
        project.PackageFind = "com.example.third";
        // PackageFindM prints the matching project's saved fields joined by '^'.
        Assert.Contains("3^1^1^1^Third^com.example.third^", Output(ProjectSelector.PackageFindM));

        ProjectSelector.SetUpProject();
        string data = Path.Combine(Engine.DataPath, "ProjectsData", "3.txt");
        // Setting up copies the project's saved file into Resources/config and writes its package
        // into the Android manifest.
        Assert.Equal(File.ReadAllText(data), Resource("config"));
        string manifestPath = Path.Combine(Engine.DataPath, "Plugins", "Android", "AndroidManifest.xml");
        string manifest = File.ReadAllText(manifestPath);
        Assert.Contains("package=\"com.example.third\"", manifest);

        // A project without a file changes nothing.
        project.ProjectId = 9;
        project.PackageIdAndroid = "";
        ProjectSelector.SetUpProject();
        Assert.Equal(File.ReadAllText(data), Resource("config"));
        Assert.Equal(manifest, File.ReadAllText(manifestPath));
    }

    [Fact]
    public void TheDescriptionHasItsSixBlocks()
    {
        Harness.Boot();
        string text = Output(ProjectSelector.CreateDescription);
        // Six blocks separated by blank runs split into seven parts, the last being what follows
        // the final separator.
        Assert.Equal(7, text.Split("\n\n\n").Length);
        Assert.Contains("Bubble Example", text);
        ProjectSelector.instance.CurrentGameType = ProjectSelector.GameType.BlockBlast;
        Assert.Equal(7, Output(ProjectSelector.CreateDescription).Split("\n\n\n").Length);
        ProjectSelector.instance.CurrentGameType = ProjectSelector.GameType.NON;
        // With no game type, only an empty line is written.
        Assert.Equal(Environment.NewLine, Output(ProjectSelector.CreateDescription));
    }
}
