/*
 * Plays the bubble shooter scene "GameBbl" through xUnit. Play boots and loads a level text made
 * by Level; the facts fire shots with Shoot or ShootAt and read the grid back as text with Row.
 * They then check score, moves, boosts, panels and player prefs. Cell turns a row counted from the
 * top into the grid's own index, which counts from the bottom. Pops score 15 for the first ball
 * and 5 more for each next: three give 60, four give 90.
 */
using BubbleShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BubbleTests
{
    /// <summary>
    /// Boots, opens "GameBbl" on that level text (null: no data) as a level button does, and waits
    /// out the intro scroll and the start pop.
    /// </summary>
    static void Play(string level, int number = 1, bool bot = false)
    {
        Harness.Boot();
        GameHandler.BotTest = bot;
        GameHandler.CurrentLevel = number;
        GameHandler.CurrentLevelData = level;
        SceneManager.LoadScene("GameBbl");
        Engine.Wait(3f);
    }

    /// <summary>A level with rows of balls from the top (R Y G B P, lowercase cream, S spike).</summary>
    static string Level(string s3, string mmax, params string[] rows)
    {
        // Builds the level JSON, with s3 and mmax as strings and the rows as the balls array; mmax
        // "1" leaves a single move, as the out-of-moves fact relies on.
        return "{\"s3\":\"" + s3 + "\",\"mmax\":\"" + mmax + "\",\"balls\":[\"" + string.Join("\",\"", rows) + "\"]}";
    }

    static GridBallCell Cell(int column, int rowFromTop)
    {
        // Columns come first; with R rows, rowFromTop 0 is index R - 1, the top.
        return GameGrid.instance.BallCellsGrid[column][GameGrid.instance.BallCellsGrid[0].Count - 1 - rowFromTop];
    }

    static string Row(int rowFromTop)
    {
        string row = "";
        for (int c = 0; c < GameGrid.instance.Columns; c++)
        {
            GridBallCell cell = Cell(c, rowFromTop);
            // A null cell adds nothing, so a nine-cell row reads as nine characters. An empty cell
            // reads "." and a ball gives the first letter of its name, which for a cream ball is
            // still the upper case colour letter.
            row += cell == null ? "" : cell.ContainedBall == null ? "." : cell.ContainedBall.name.Substring(0, 1);
        }
        return row;
    }

    /// <summary>Taps at that point with a shooting ball of that type and waits out the turn.</summary>
    static void Shoot(Ball.BallType type, Vector3 at, float wait = 2f)
    {
        // The type is forced before the tap, so each shot's colour is set by the fact.
        PlayerHandler.instance.ShootingBall.SetType(type, Ball.BallSubType.None);
        Engine.Tap(at.x, at.y);
        Engine.Wait(wait);
    }

    static void ShootAt(Ball.BallType type, int column, int rowFromTop)
    {
        // Aims at the cell's centre; the ball lands in a free cell next to the ball it strikes.
        Shoot(type, Cell(column, rowFromTop).GetWorldPosition());
    }

    static int Score()
    {
        return GameEvents.instance.Score;
    }

    [Fact]
    public void ALevelStartsFromItsFileOrFromTheDefaults()
    {
        Harness.Boot();
        GameHandler.BotTest = false;
        // Starts level 2 from its own data rather than from a Level string.
        StartGamePanel.PlayLevel(2);
        Engine.Wait(3f);
        Assert.Equal(1200, GameEvents.instance.MaxScore);
        Assert.Equal("25", GameObject.Find("MovesText").GetComponent<Text>().text);
        Assert.Equal("Level 2", GameObject.Find("LevelText").GetComponent<Text>().text);
        Assert.Equal("BBGGRRYYPP", Row(0));
        Assert.Equal(Ball.BallSubType.Cream, Cell(4, 0).ContainedBall.subType);
        Assert.Equal(Ball.BallType.Spike, Cell(0, 2).ContainedBall.type);
        Assert.Equal(".", Row(6).Substring(0, 1));
        Assert.True(GridMovement.instance.BallsReady);
        Assert.Null(PanelController.instance.CurrentlyIn);
        Assert.Equal(PlayerHandler.instance.ShootingBallPos.position, PlayerHandler.instance.ShootingBall.transform.position);
        // The first shooting ball is never a spike, even though the grid holds one.
        Assert.NotEqual(Ball.BallType.Spike, PlayerHandler.instance.ShootingBall.type);

        // With no level text, the defaults give six full rows and an empty seventh.
        Play(null);
        Assert.Equal(1000, GameEvents.instance.MaxScore);
        Assert.Equal(10, GameEvents.instance.MaxMoves);
        for (int r = 0; r < 6; r++)
            Assert.DoesNotContain(".", Row(r));
        Assert.Equal("..........", Row(6));
    }

    [Fact]
    public void AnAimBelowTheShooterIsRefused()
    {
        Play(Level("100", "5", "R........."));
        // Pressing high shows the aim dots; dragging below the shooter's y of -5 hides them, and
        // the release fires nothing.
        Engine.Press(0, 3f);
        Assert.NotNull(GameObject.Find("Dot(Clone)"));
        Engine.Move(1f, -5.1f);
        Assert.Null(GameObject.Find("Dot(Clone)"));
        Engine.Release(1f, -5.1f);
        Engine.Wait(1f);
        Assert.Equal(0, GameEvents.instance.MovesMade);
        Assert.False(InputHandler.instance.BallShooted);
    }

    [Fact]
    public void AShotLandsInTheFreeCellByTheBallItHits()
    {
        Play(Level("100", "5", "....R....."));
        Ball shot = PlayerHandler.instance.ShootingBall;
        // Right of the ball's centre: the lower right neighbour is nearest to the contact.
        Shoot(Ball.BallType.Blue, Cell(4, 0).GetWorldPosition() + new Vector3(0.15f, 0, 0));
        Assert.Same(shot, Cell(4, 1).ContainedBall);
        Assert.Same(Cell(4, 1), shot.GridCell);
        // The landed ball snaps to the cell centre with its collider enabled.
        Assert.Equal(Cell(4, 1).GetWorldPosition(), shot.transform.position);
        Assert.True(shot.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal("R", Row(0).Trim('.'));
        // The move is counted, and a new shooting ball is loaded.
        Assert.Equal(1, GameEvents.instance.MovesMade);
        Assert.NotSame(shot, PlayerHandler.instance.ShootingBall);
        Assert.False(InputHandler.instance.BallShooted);
    }

    [Fact]
    public void ThreeOfAColourPopForFifteenTwentyTwentyFiveAndTwoDoNot()
    {
        Play(Level("100", "5", "R........B"));
        // Two reds do not pop; the third, at column 2, pops all three for 15 + 20 + 25.
        ShootAt(Ball.BallType.Red, 1, 0);
        Assert.Equal("RR.......B", Row(0));
        Assert.Equal(0, Score());
        ShootAt(Ball.BallType.Red, 2, 0);
        Assert.Equal(".........B", Row(0));
        Assert.Equal(60, Score());
        Assert.Equal("60", GameObject.Find("ScoreText").GetComponent<Text>().text);
        Assert.Equal(0.1f, GameObject.Find("BombBoost").GetComponent<BoostGui>().Fill.fillAmount, 3);
    }

    [Fact]
    public void BallsCutOffFall()
    {
        // Yellow at (0, 1) hangs only from the red at (0, 0), and green at (0, 2) hangs from the
        // yellow, so popping the reds cuts both off.
        Play(Level("100", "5", "RR...B....", "Y........", "G........."));
        Ball yellow = Cell(0, 1).ContainedBall;
        float y = yellow.transform.position.y;
        // The shorter wait catches the yellow mid-fall, and the dropped balls add nothing to the
        // 60.
        Shoot(Ball.BallType.Red, Cell(2, 0).GetWorldPosition(), 1.2f);
        Assert.Equal(".....B....", Row(0));
        Assert.Null(Cell(0, 1).ContainedBall);
        Assert.Null(Cell(0, 2).ContainedBall);
        Assert.Equal(60, Score());
        Assert.True(yellow.transform.position.y < y - 1f);
        Engine.Wait(1f);
        // A second later the fallen ball is destroyed, which Unity's overloaded == reports as
        // null.
        Assert.True(yellow == null);
    }

    [Fact]
    public void AShotThatPopsNothingBesideASpikeIsDestroyed()
    {
        Play(Level("100", "5", "S.....R..."));
        // The red beside the spike pops nothing and is removed, leaving the row as it was; the
        // blue beside the red at 6 makes no pop either but stays.
        ShootAt(Ball.BallType.Red, 1, 0);
        Assert.Equal("S.....R...", Row(0));
        ShootAt(Ball.BallType.Blue, 5, 0);
        Assert.Equal("S....BR...", Row(0));
        Assert.Equal(0, Score());
    }

    [Fact]
    public void CreamJoinsOnlyAPopThatHasThreeWithoutIt()
    {
        Play(Level("100", "5", "RR.r.R.r.."));
        // Red at 6 joins R at 5 and the cream at 7, but only two of them are plain, so nothing
        // pops. Red at 2 then links R at 0 and 1: three plain reds let the cream at 3 join, and
        // four pop for 15 + 20 + 25 + 30 = 90. Columns 5 to 7 stay, cut off by the gap at 4.
        ShootAt(Ball.BallType.Red, 6, 0);
        Assert.Equal("RR.R.RRR..", Row(0));
        ShootAt(Ball.BallType.Red, 2, 0);
        Assert.Equal(".....RRR..", Row(0));
        Assert.Equal(90, Score());
    }

    [Fact]
    public void ABoughtBombTakesTwoRingsAndTheShopOpensWithTooFewCoins()
    {
        Play(Level("100", "5", "YYYYY.YYYY", "Y.......Y"));
        // A balance of 4 under "cur" is below the price, so buying opens the shop without arming
        // the boost; closing the shop returns to the buy panel.
        PlayerPrefs.SetInt("cur", 4);
        BoostGui bomb = GameObject.Find("BombBoost").GetComponent<BoostGui>();
        bomb.BoostOnClick();
        Engine.Wait(1f);
        BuyBoostPanel.instance.OnClickBuy();
        Engine.Wait(1f);
        Assert.Same(IAPPanel.instance, PanelController.instance.CurrentlyIn);
        Assert.False(PlayerHandler.instance.IsBoostActive);
        IAPPanel.instance.OnClickClosePanel();
        Engine.Wait(1f);
        Assert.Same(BuyBoostPanel.instance, PanelController.instance.CurrentlyIn);

        // At 5, the buy spends all of it and arms the bomb on the shooting ball.
        PlayerPrefs.SetInt("cur", 5);
        BuyBoostPanel.instance.OnClickBuy();
        Engine.Wait(1f);
        Assert.Equal(0, PlayerPrefs.GetInt("cur"));
        Assert.Equal(BoostGui.BoostType.Bomb, PlayerHandler.instance.ShootingBall.boostType);
        Assert.Equal(0f, bomb.Fill.fillAmount);
        ShootAt(Ball.BallType.Red, 5, 0);
        // Two steps reach columns 3 to 7 of the top row and the row below's 3 to 6; the bomb scores nothing.
        Assert.Equal("YYY.....YY", Row(0));
        Assert.Equal("Y.......Y", Row(1));
        // Only the four yellows at columns 3, 4, 6 and 7 were there to clear: 15 + 20 + 25 + 30.
        Assert.Equal(15 + 20 + 25 + 30, Score());
        Assert.False(PlayerHandler.instance.IsBoostActive);
        Assert.Equal(BoostGui.BoostType.None, PlayerHandler.instance.ShootingBall.boostType);
    }

    [Fact]
    public void TheSuperBallPopsItsStraightLineAndIsNotPlaced()
    {
        Play(Level("100", "5", "YYYYYYYYYY", "YYYYYYYYY"));
        BoostGui superBall = GameObject.Find("SuperBallBoost").GetComponent<BoostGui>();
        // OnReady fills the boost, so the click arms it without a purchase.
        superBall.OnReady();
        superBall.BoostOnClick();
        Ball shot = PlayerHandler.instance.ShootingBall;
        // From the shooter at (0, -5) to the centre of column 5 the line crosses column 4 below.
        ShootAt(Ball.BallType.Red, 5, 0);
        Assert.Equal("YYYYY.YYYY", Row(0));
        Assert.Equal("YYYY.YYYY", Row(1));
        // Two balls pop, (5, 0) and (4, 1), for 15 + 20, and the shot is destroyed instead of
        // placed.
        Assert.Equal(15 + 20, Score());
        Assert.Equal("..........", Row(2));
        Assert.True(shot == null);
    }

    [Fact]
    public void SuperAimCostsFourOnce()
    {
        Play(Level("100", "5", "R........."));
        PlayerPrefs.SetInt("cur", 10);
        // Ten under "cur" pays the price of four once; the second show and buy change nothing and
        // leave no panel open.
        BuyUpgradePanel upgrade = GameObject.Find("Panels").transform.Find("BuyUpgrade").GetComponent<BuyUpgradePanel>();
        upgrade.ShowOnClick();
        Engine.Wait(1f);
        upgrade.BuyOnClick();
        Engine.Wait(1f);
        Assert.True(PlayerHandler.instance.IsSuperAim);
        Assert.False(GameObject.Find("SuperAimButton").transform.GetChild(0).gameObject.activeSelf);
        upgrade.ShowOnClick();
        upgrade.BuyOnClick();
        Assert.Equal(6, PlayerPrefs.GetInt("cur"));
        Assert.Null(PanelController.instance.CurrentlyIn);
    }

    [Fact]
    public void OutOfMovesBuysWatchesOrInstallsForMovesAndDecliningLoses()
    {
        Play(Level("100", "1", "R........B"));
        // The one move is spent without a pop, so the no-moves panel opens while the game is not
        // over.
        ShootAt(Ball.BallType.Blue, 4, 0);
        NoMovesPanel panel = NoMovesPanel.instance;
        Assert.Same(panel, PanelController.instance.CurrentlyIn);
        Assert.False(GameEvents.instance.IsGameOver);

        PlayerPrefs.SetInt("cur", 9);
        Engine.Wait(1f);
        // Nine under "cur" buys the offer; it costs all nine and sets the moves text to 10.
        panel.OnClickBuy();
        Assert.Equal(0, PlayerPrefs.GetInt("cur"));
        Assert.Equal("10", GameObject.Find("MovesText").GetComponent<Text>().text);

        // The server's cross-promotion offers an install first; with none left a video is offered.
        int[] rewards = { 10, 8 };
        for (int i = 0; i < rewards.Length; i++)
        {
            Engine.Wait(1f);
            if (i == 1)
                CrossPromotion.instance.CPdatas.Clear();
            // Using up the moves and finishing the turn reopens the panel for the next offer.
            GameEvents.instance.MovesMade = GameEvents.instance.MaxMoves;
            GameEvents.instance.OnFinishTurn();
            Engine.Wait(1f);
            panel.OnClickWAtch();
            Assert.Equal(rewards[i], GameEvents.instance.MaxMoves - GameEvents.instance.MovesMade);
        }

        Engine.Wait(1f);
        GameEvents.instance.MovesMade = GameEvents.instance.MaxMoves;
        GameEvents.instance.OnFinishTurn();
        Engine.Wait(1f);
        // Declining the panel ends the game as failed.
        panel.OnClickHide();
        Engine.Wait(1f);
        Assert.True(GameEvents.instance.IsGameOver);
        Assert.Same(PanelController.instance.GameOver, PanelController.instance.CurrentlyIn);
        Assert.StartsWith("Level failed", GameEvents.instance.ResultText.text);
    }

    [Fact]
    public void AWinKeepsTheLevelAndItsBestStars()
    {
        string level = Level("90", "5", "RR........");
        // Level 3 with "mlc" at 2: the win raises it to 3 and changes "ass" from "1" to "102".
        Play(level, 3);
        PlayerPrefs.SetInt("mlc", 2);
        PlayerPrefs.SetString("ass", "1");
        ShootAt(Ball.BallType.Red, 2, 0);
        Assert.True(GameEvents.instance.IsGameOver);
        Assert.Equal(3, PlayerPrefs.GetInt("mlc"));
        Assert.Equal("102", PlayerPrefs.GetString("ass"));
        Assert.Same(PanelController.instance.GameOver, PanelController.instance.CurrentlyIn);

        // Replaying with s3 raised to 900 earns one star, and neither "ass" nor "mlc" changes.
        GameHandler.CurrentLevelData = Level("900", "5", "RR........");
        SceneManager.LoadScene("GameBbl");
        Engine.Wait(3f);
        ShootAt(Ball.BallType.Red, 2, 0);
        Assert.Equal("102", PlayerPrefs.GetString("ass"));
        Assert.Equal(3, PlayerPrefs.GetInt("mlc"));
        Assert.StartsWith("Level complete\n1 stars", GameEvents.instance.ResultText.text);
    }

    [Fact]
    public void TheBotPlaysALevelToItsEnd()
    {
        Harness.Boot();
        GameHandler.BotTest = true;
        // BotTest is a static flag, so it is cleared again before the assertions.
        StartGamePanel.PlayLevel(2);
        Engine.Wait(5f);
        GameHandler.BotTest = false;
        Assert.True(GameEvents.instance.IsGameOver);
        // Level 2 allows 25 moves, so the bot used between one and all of them.
        Assert.InRange(GameEvents.instance.MovesMade, 1, 25);
        Assert.Same(PanelController.instance.GameOver, PanelController.instance.CurrentlyIn);
    }
}
