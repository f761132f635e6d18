/*
 * Drives the BlockBlast game through xUnit. Each fact boots the project and loads a level text
 * into the game scene through Play. It then recolours the ordinary pieces with Checker and Paint
 * so that only the intended group can blast. Finally it taps or presses at world points and reads
 * score, moves, objectives, panels and player prefs. Board coordinates run x right and y up from
 * (0, 0) at the bottom left, while Paint rows run from the top, so row r lands at y = 8 - r.
 */
using BlockBlast;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Type = BlockBlast.PlayObject.PlayObjectType;

public class BlockBlastTests
{
    /// <summary>
    /// One row of nine tile codes; Level pads any missing board rows with it.
    /// </summary>
    const string Full = "1 1 1 1 1 1 1 1 1\n";

    /// <summary>Boots the BlockBlast project (the map starts level 1), then plays a level of that text.</summary>
    static void Play(string level)
    {
        Harness.Boot(2);
        GameHandler.CurrentLevel = 1;
        GameHandler.CurrentLevelData = level;
        SceneManager.LoadScene("GameBlockBlast");
        Engine.Wait(3.5f);
    }

    /// <summary>
    /// Builds a level text: the head line, then exactly nine board rows, taking the given rows in
    /// order and padding with Full; Level("moves 20\ncolors 4") yields the head plus nine Full
    /// rows, and rows past the ninth are dropped.
    /// </summary>
    static string Level(string head, params string[] rows)
    {
        string text = head + "\n";
        for (int i = 0; i < 9; i++) text += i < rows.Length ? rows[i] + "\n" : Full;
        return text;
    }

    /// <summary>
    /// Shorthands for the tile, and for its main object, at board coordinates.
    /// </summary>
    static Tile T(int x, int y) { return Board.GetTile(x, y, false); }
    static PlayObject Piece(int x, int y) { return T(x, y).GetMainObject(); }

    /// <summary>Colours the ordinary pieces: rows top first, b r y p g, any other letter keeps the piece.</summary>
    static void Paint(params string[] rows)
    {
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
            {
                // IndexOf gives 0 for '?' and -1 for any letter not listed, so only b r y p g, as
                // colours 1 to 5, pass c > 0 and an empty row paints nothing; row 8 "??yy", for
                // example, paints (2, 0) and (3, 0) yellow.
                int c = "?brypg".IndexOf(rows[r][x]);
                // Only Normal pieces are recoloured, so boosts, keys and blockers keep their type.
                if (c > 0 && Piece(x, 8 - r) != null && Piece(x, 8 - r).MainType == Type.Normal) Piece(x, 8 - r).Init(Type.Normal, (PlayObject.PlayObjectColor)c);
            }
    }

    /// <summary>A board with no group: b and r alternating.</summary>
    static void Checker()
    {
        string[] rows = new string[9];
        // The colour follows the parity of r + x, so no two side neighbours share a colour.
        for (int r = 0; r < 9; r++) rows[r] = r % 2 == 0 ? "brbrbrbrb" : "rbrbrbrbr";
        Paint(rows);
    }

    static void Tap(int x, int y)
    {
        // Tile (x, y) is centred at (0.8x - 3.2, 0.8y - 3.2): (0, 0) lies at (-3.2, -3.2), (4, 4)
        // at the origin and (8, 8) at (3.2, 3.2). The wait lets the blast, fall and refill finish
        // before anything is read.
        Engine.Tap(0.8f * x - 3.2f, 0.8f * y - 3.2f);
        Engine.Wait(1.5f);
    }

    static void AssertFull()
    {
        // After a turn, every tile that exists must hold an object again, so the refill left no
        // hole.
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                Assert.True(!T(x, y).IsExist() || T(x, y).ObjectsInTile.Count > 0);
    }

    [Fact]
    public void TheMapStartsLevelOneAndATapOnAGroupPlaysIt()
    {
        // Without Play, the level is the one the map starts after boot.
        Harness.Boot(2);
        Engine.Wait(3.5f);
        Assert.Equal(1, GameHandler.CurrentLevel);
        Assert.False(T(0, 8).IsExist());
        Assert.Equal(Type.UnmatchableDestroyFall, Piece(1, 4).MainType);
        Assert.Equal(Type.FallBlock, T(2, 5).ObjectsInTile[1].MainType);
        // The four objective counts; Left[2] drops from 8 to 7 after the tap below.
        Assert.Equal(new[] { 2, 0, 8, 4 }, LevelObjectives.instance.Left);
        Assert.Equal(35f, UIStartObjectivesPanel.instance.objectiveParent.localPosition.x, 3);
        // Checkerboard; borders only where no tile is: left, top and their corner of (1, 8).
        Assert.Equal(ReferanceHandler.instance.TileColors[0], T(2, 2).TileImage.color);
        Assert.Equal(ReferanceHandler.instance.TileColors[1], T(2, 3).TileImage.color);
        Assert.NotEqual(T(2, 2).TileImage.color, T(2, 3).TileImage.color);
        Assert.Equal(3, T(1, 8).transform.childCount);
        Assert.Equal(0, T(4, 4).transform.childCount);
        // (-0.8, 1.6) maps back to ((-0.8 + 3.2) / 0.8, (1.6 + 3.2) / 0.8) = (3, 6); x = 4 gives
        // column 9, off the board, hence null.
        Assert.Same(T(3, 6), TouchListener.GetTileFromTouch(new Vector3(-0.8f, 1.6f, 0)));
        Assert.Null(TouchListener.GetTileFromTouch(new Vector3(4f, 0, 0)));
        Checker();
        // Yellow at (2, 0) and (3, 0) on the checker board forms the only group.
        Paint("", "", "", "", "", "", "", "", "??yy");
        Tap(3, 0);
        Assert.Equal(24, GameHandler.instance.Moves);
        // Two pieces and the ice block beside them.
        Assert.Equal(120, GameHandler.instance.Score);
        Assert.Equal(7, LevelObjectives.instance.Left[2]);
    }

    [Fact]
    public void AGroupBlastsAndThePiecesFallButALonePieceStays()
    {
        Play(Level("moves 20\ncolors 4"));
        Checker();
        // Rows 7 and 8 paint (0, 1) and (0, 0) yellow.
        Paint("", "", "", "", "", "", "", "y", "y");
        // Once the pair blasts, the piece at (0, 2) is expected to fall two cells into (0, 0).
        PlayObject above = Piece(0, 2);
        Tap(0, 0);
        Assert.Same(above, Piece(0, 0));
        // Two pieces at 10 each, and the move costs one of the 20.
        Assert.Equal(20, GameHandler.instance.Score);
        Assert.Equal(19, GameHandler.instance.Moves);
        AssertFull();
        Checker();
        // (4, 4) has no same-coloured neighbour on the checker, so the tap leaves the piece in
        // cantSelect and spends neither score nor a move.
        Tap(4, 4);
        Assert.Equal("cantSelect", Piece(4, 4).Mator.State);
        Assert.Equal(20, GameHandler.instance.Score);
        Assert.Equal(19, GameHandler.instance.Moves);
    }

    /// <summary>A group of count y pieces along the bottom row (and on into row 1), tapped at x.</summary>
    static PlayObject MakeBoost(int count, int x)
    {
        Play(Level("moves 20\ncolors 4"));
        Checker();
        // For a count over 9, the tenth and eleventh yellow go to (0, 1) and (1, 1), joined to the
        // full row below; 11 paints all of row 0 plus those two.
        Paint("", "", "", "", "", "", "", count > 9 ? "yy" : "", "yyyyyyyyy".Substring(0, Mathf.Min(count, 9)));
        // While held, the pressed piece shows SpecialImageA before the release.
        Engine.Press(0.8f * x - 3.2f, -3.2f);
        Assert.True(Piece(x, 0).SpecialImageA.gameObject.activeSelf);
        Engine.Release(0.8f * x - 3.2f, -3.2f);
        Engine.Wait(1.5f);
        // The group scores 10 for every piece but one, the piece left at x as the boost: 5 pieces
        // give 40.
        Assert.Equal(10 * (count - 1), GameHandler.instance.Score);
        return Piece(x, 0);
    }

    /// <summary>
    /// Taps the boost, checks that the board refilled and returns only the score the tap added.
    /// </summary>
    static int Fire(int x, int y)
    {
        int score = GameHandler.instance.Score;
        Tap(x, y);
        AssertFull();
        return GameHandler.instance.Score - score;
    }

    [Fact]
    public void FiveMakeARocketThatClearsItsLine()
    {
        // The rocket may face either way; both clear a line of nine, so the score is its own 50
        // plus 10 for each of the other eight pieces.
        Assert.True(MakeBoost(5, 0).MainType == Type.Horizontal || Piece(0, 0).MainType == Type.Vertical);
        Assert.Equal(50 + 8 * 10, Fire(0, 0));
    }

    [Fact]
    public void SevenMakeABombThatClearsTheTilesAround()
    {
        Assert.Equal(Type.Bomb, MakeBoost(7, 4).MainType);
        // From (4, 0), the bomb's neighbours are (3, 0), (5, 0), (3, 1), (4, 1) and (5, 1): five
        // pieces at 10 plus the bomb's 50.
        Assert.Equal(50 + 5 * 10, Fire(4, 0));
    }

    [Fact]
    public void NineMakeABottleThatRecoloursOneColour()
    {
        PlayObject bottle = MakeBoost(9, 0);
        Assert.Equal(Type.ColorSwitch, bottle.MainType);
        // With two colours only, the re-checkered board holds just blue and red, and after the
        // bottle fires no blue may remain in rows 0 to 7; row 8 is not counted.
        GameHandler.instance.ColorsCount = 2;
        Checker();
        // The bottle alone scores 50, and the recoloured pieces add nothing.
        Assert.Equal(50, Fire(0, 0));
        int blue = 0;
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 8; y++)
                if (Piece(x, y).SubType == PlayObject.PlayObjectColor.Blue) blue++;
        Assert.Equal(0, blue);
    }

    [Fact]
    public void ElevenMakeAColourBombThatClearsItsColour()
    {
        PlayObject bomb = MakeBoost(11, 0);
        Assert.Equal(Type.ColorDestroy, bomb.MainType);
        // Counts the Normal pieces of the bomb's colour before firing; the bomb itself is not
        // Normal, so the expected score is 10 for each counted piece.
        int count = 0;
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                if (Piece(x, y).MainType == Type.Normal && Piece(x, y).SubType == bomb.SubType) count++;
        Assert.Equal(10 * count, Fire(0, 0));
    }

    [Fact]
    public void ABoxBesideABlastBreaksAndALockHoldsItsPieceUntilHit()
    {
        // The last two rows carry other tile codes; Left[3] falls from the two of "boxes 2" to 1
        // when the blast at (0, 0) and (1, 0) breaks one box.
        Play(Level("moves 20\ncolors 4\nboxes 2", Full, Full, Full, Full, Full, Full, Full, "1 1 1 11 1 1 1 1 1", "1 1 7 1 1 1 1 7 1"));
        Checker();
        Paint("", "", "", "", "", "", "", "", "yy");
        Tap(0, 0);
        Assert.Equal(1, LevelObjectives.instance.Left[3]);
        Assert.Equal(Type.UnmatchableDestroyFall, Piece(7, 0).MainType);
        Checker();
        Paint("", "", "", "", "", "", "", "", "???yy");
        Tap(3, 0);
        // The pair at (3, 0) and (4, 0) blasts, yet (3, 0) stays empty, because the lock at (3,
        // 1), the second object in that tile, holds its piece from falling.
        Assert.Empty(T(3, 0).ObjectsInTile);
        Assert.Equal(Type.StayBlock, T(3, 1).ObjectsInTile[1].MainType);
        Checker();
        // Painting (2, 1) and (3, 1) yellow puts the blast on the locked tile itself; afterwards
        // only one object is left there and the board refills.
        Paint("", "", "", "", "", "", "", "??yy");
        Tap(2, 1);
        AssertFull();
        Assert.Single(T(3, 1).ObjectsInTile);
    }

    [Fact]
    public void AnUnhitCloudSpreadsAndAHitOneDoesNot()
    {
        Play(Level("moves 20\ncolors 4", Full, Full, Full, Full, Full, Full, Full, Full, "12 1 1 1 1 1 1 1 1"));
        Checker();
        // The pair in the top row is far from the cloud at (0, 0), which is left unhit, so after
        // the move the cloud spreads into a second tile.
        Paint("yy");
        Tap(0, 8);
        Assert.Equal(2, GameHandler.instance.SpreadingTiles.Count);
        // If the new cloud tile is at (1, 0), the next group is (0, 1) and (0, 2); otherwise it is
        // (1, 0) and (2, 0). Either way the group touches (0, 0) and avoids the new tile.
        bool right = GameHandler.instance.SpreadingTiles[1].GetX() == 1;
        Checker();
        // A blast beside the cloud at (0, 0) breaks it, and no cloud grows.
        Paint("", "", "", "", "", "", right ? "y" : "", right ? "y" : "", right ? "" : "?yy");
        Tap(right ? 0 : 1, right ? 1 : 0);
        // Of the two cloud tiles, the hit one is gone, leaving one.
        Assert.Single(GameHandler.instance.SpreadingTiles);
    }

    [Fact]
    public void AKeyBroughtDownWinsAndKeepsTheLevel()
    {
        Play(Level("moves 9\ncolors 4\nkeys 1 1"));
        Checker();
        // The key sits on (0, 1) above the yellow pair, so the blast at (0, 0) brings it down to
        // the bottom row.
        Piece(0, 1).Init(Type.MissionKey, PlayObject.PlayObjectColor.Bunny);
        Paint("", "", "", "", "", "", "", "", "yy");
        PlayerPrefs.SetString("ass", "1");
        // Checked right after the release and before any wait: while the turn plays, the pause
        // menu is refused.
        Engine.Press(-3.2f, -3.2f);
        Engine.Release(-3.2f, -3.2f);
        Assert.False(OverRideEvents.instance.CanOpenPauseMenu());
        Engine.Wait(1.5f);
        Assert.Equal(0, LevelObjectives.instance.Left[0]);
        Assert.Empty(GameHandler.instance.MissionKeys);
        // After the key objective completes, the eight moves left run down to zero within six
        // seconds, before the result panel opens; "mlc" becomes 1 and "ass" changes from "1" to
        // "3".
        Engine.Wait(6f);
        Assert.Equal(0, GameHandler.instance.Moves);
        Assert.Equal(1, PlayerPrefs.GetInt("mlc"));
        Assert.Equal("3", PlayerPrefs.GetString("ass"));
        Assert.True(PanelController.instance.GameOver.IsIn);
    }

    [Fact]
    public void SpentMovesOpenTheNoMovesPanelWhereMoreMovesResume()
    {
        Play(Level("moves 1\ncolors 4\ncollect 1 99"));
        Checker();
        Paint("", "", "", "", "", "", "", "", "yy");
        // With one move, the tap spends it and the level is not yet won, so the no-moves panel
        // opens and play stops.
        Tap(0, 0);
        Assert.True(PanelController.instance.NoMoreMoves.IsIn);
        Assert.False(GameHandler.instance.IsPlaying);
        // A balance of 9 under "cur" buys the offer, which sets 10 moves and resumes play.
        PlayerPrefs.SetInt("cur", 9);
        BubbleShooter.NoMovesPanel.instance.OnClickBuy();
        Assert.Equal(10, GameHandler.instance.Moves);
        Assert.True(GameHandler.instance.IsPlaying);
        Engine.Wait(1f);
        // Zeroing the moves, showing the panel again and then declining it ends the level as
        // failed and leaves "mlc" at 0.
        GameHandler.instance.Moves = 0;
        PanelController.instance.NoMoreMoves.Show();
        Engine.Wait(1f);
        BubbleShooter.NoMovesPanel.instance.OnClickHide();
        Engine.Wait(1f);
        Assert.True(PanelController.instance.GameOver.IsIn);
        Assert.Equal("Level 1 failed", GameHandler.instance.ResultText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("mlc"));
    }

    [Fact]
    public void ThePoolHandsBackAnInactiveObject()
    {
        Play(Level("moves 1\ncolors 4"));
        GameObject prefab = ReferanceHandler.instance.ScoreText;
        // Get returns an inactive instance of the prefab. An activated one is skipped, so the
        // second call yields another, and deactivating the first makes it the next one returned.
        GameObject first = ReferanceHandler.Get(prefab);
        Assert.False(first.activeSelf);
        first.SetActive(true);
        GameObject second = ReferanceHandler.Get(prefab);
        Assert.NotSame(first, second);
        second.SetActive(true);
        first.SetActive(false);
        Assert.Same(first, ReferanceHandler.Get(prefab));
    }

    [Fact]
    public void TheBuyBoostPanelChargesItsPriceOrOpensTheShop()
    {
        Play(Level("moves 1\ncolors 4"));
        bool bought = false;
        PlayerPrefs.SetInt("cur", 7);
        // Price 5 against 7 under "cur": the buy runs the callback and leaves 2.
        BuyBoostPanel.instance.SetUp(ReferanceHandler.instance.Bomb, "Hammer", 5, delegate { bought = true; });
        Engine.Wait(1f);
        Assert.Equal("Buy Hammer", BuyBoostPanel.instance.BoostName.text);
        Assert.Equal("7", PanelController.instance.GameCurrencyPanel.AmountText.text);
        BuyBoostPanel.instance.OnClickBuy();
        Assert.True(bought);
        Assert.Equal(2, PlayerPrefs.GetInt("cur"));
        Engine.Wait(1f);
        BuyBoostPanel.instance.SetUp(ReferanceHandler.instance.Bomb, "Hammer", 5, delegate { });
        Engine.Wait(1f);
        // With 2 left, the same price cannot be paid, so the shop panel opens and nothing is
        // charged.
        BuyBoostPanel.instance.OnClickBuy();
        Engine.Wait(1f);
        Assert.True(IAPPanel.instance.IsIn);
        Assert.Equal(2, PlayerPrefs.GetInt("cur"));
    }

    [Fact]
    public void ABannerEndsMirroredFromWhereItBegan()
    {
        Play(Level("moves 1\ncolors 4"));
        BeforeBoostsMessage message = GameHandler.instance.BeforeBoosts;
        message.Show(null);
        Engine.Wait(3f);
        // Three seconds after Show, the banner rests at x = 7.2.
        Assert.Equal(7.2f, message.transform.localPosition.x, 3);
    }
}
