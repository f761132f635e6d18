/*
 * Assembles the BlockBlast game scene as live objects. Prefabs are parked under an inactive
 * "Prefabs" root. Then the board, the GameHandler with its piece prefab, the ReferanceHandler's
 * sprites and pooled effects, the canvas labels and goals, and the PanelController with its panels
 * are created and wired field by field. The panel list is gathered only after every panel exists.
 * Cell and BoardView turn the board into text that `show BoardView` prints, one board row per
 * line.
 */
using System.Text;
using BlockBlast;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BlockBlast's game scene "GameBlockBlast" with blank art: the 720-wide BoardParent at scale 0.01,
/// so tile (x, y) is tapped at (0.8x - 3.2, 0.8y - 3.2); the tile and piece prefabs, the sprites,
/// the pooled effects, the goals, the banners and the panels. MoveDownSpeed is 0, since no
/// animation clip is here to raise the animation events.
/// </summary>
public static class BlockBlastScene
{
    public static void Build()
    {
        Transform prefabs = Art.Make("Prefabs", null).transform;
        // The root is switched off before any child is added, so no prefab under it is active in
        // the hierarchy and their components don't run Awake or Update, while they still serve as
        // templates.
        prefabs.gameObject.SetActive(false);
        Board board = Art.Make("Board", null).AddComponent<Board>();
        board.BoardParent = Art.Make("BoardParent", null, typeof(RectTransform)).GetComponent<RectTransform>();
        board.BoardParent.sizeDelta = new Vector2(720, 720);
        // With the 720 x 720 size and scale 0.01 the board spans 7.2 x 7.2 world units.
        board.BoardParent.localScale = Vector3.one * 0.01f;
        GameObject tile = Sprite("Tile", prefabs);
        // The Tile component points at the prefab's own SpriteRenderer, made by Sprite just above.
        tile.AddComponent<Tile>().TileImage = tile.GetComponent<SpriteRenderer>();
        board.TilePrefab = tile;
        board.EmptyImage = Sprite("Boarder", prefabs);

        GameHandler handler = Art.Make("GameHandler", null, typeof(TouchListener)).AddComponent<GameHandler>();
        handler.MoveDownSpeed = 0;
        handler.DistanceDelay = 0.02f;
        GameObject piece = Sprite("PlayObject", prefabs);
        PlayObject playObject = piece.AddComponent<PlayObject>();
        GameObject main = Sprite("MainSprite", piece.transform);
        playObject.MainSpriteA = main.GetComponent<SpriteRenderer>();
        // The Animator gets no controller, so nothing here plays a clip on the piece.
        playObject.Mator = main.AddComponent<Animator>();
        main.AddComponent<AnimationListener>();
        playObject.MainImageOnSelect = Sprite("OnSelect", piece.transform).GetComponent<SpriteRenderer>();
        playObject.SpecialImageA = Sprite("Special", piece.transform).GetComponent<SpriteRenderer>();
        // Both overlays start hidden on the prefab, so every copy made from it starts with them
        // hidden too.
        playObject.MainImageOnSelect.gameObject.SetActive(false);
        playObject.SpecialImageA.gameObject.SetActive(false);
        handler.PlayObjectPrefab = Pooled(piece);

        ReferanceHandler refs = Art.Make("ReferanceHandler", null).AddComponent<ReferanceHandler>();
        // The sprites are named so that `show ReferanceHandler` lists each by name.
        refs.Items = new Sprite[] { Blank("Blue"), Blank("Red"), Blank("Yellow"), Blank("Purple"), Blank("Green"), Blank("Pink") };
        refs.MissionKey = new Sprite[] { Blank("Bunny"), Blank("Egg"), Blank("Flower") };
        refs.RocketVertFull = Blank("RocketVert");
        refs.RocketHorzFull = Blank("RocketHorz");
        refs.Bomb = Blank("Bomb");
        refs.ColorBomb = Blank("ColorBomb");
        refs.ColorBottle = Blank("ColorBottle");
        refs.Box = Blank("Box");
        refs.JellyFrame = Blank("JellyFrame");
        refs.Lock = Blank("Lock");
        refs.Ice = Blank("Ice");
        refs.IceBlock = Blank("IceBlock");
        refs.Cloud = Blank("Cloud");
        // Two slots, each left at Color's default.
        refs.TileColors = new Color[2];
        // Each effect is a prefab under the inactive root and is also switched off itself by
        // Pooled.
        refs.ItemExplodePartical = Pooled(Sprite("ItemExplode", prefabs));
        refs.BombExplodeParticle = Pooled(Sprite("BombExplode", prefabs));
        refs.SmallSparklesEffect = Pooled(Sprite("SmallSparkles", prefabs));
        refs.Lightning = Pooled(Sprite("Lightning", prefabs));
        refs.LightningStarter = Pooled(Art.Make("LightningStarter", prefabs, typeof(LightningEffect)));
        refs.VerticalRocketEffect = Rocket("VerticalRocket", prefabs, true);
        refs.HorizontalRocketEffect = Rocket("HorizontalRocket", prefabs, false);
        refs.CurveSprite = Pooled(Sprite("CurveSprite", prefabs));
        // CurveLerp is added after Pooled has switched the object off, so it joins an already
        // inactive template.
        refs.CurveSprite.AddComponent<CurveLerp>();
        refs.ScoreText = Pooled(Art.Make("ScorePop", prefabs, typeof(RectTransform), typeof(Text)));

        // The canvas is a bare RectTransform root with no Canvas component; its children are
        // placed in world-sized units.
        Transform ui = Art.Make("Canvas", null, typeof(RectTransform)).transform;
        handler.LevelText = Label("LevelText", ui, -2.5f, 5.5f);
        handler.MovesText = Label("MovesText", ui, 0, 5.5f);
        handler.ScoreText = Label("ScoreText", ui, 2.5f, 5.5f);
        LevelObjectives objectives = Art.Make("LevelObjectives", ui, typeof(RectTransform)).AddComponent<LevelObjectives>();
        // Four slots; the loop below fills indexes 0 to 3 once each.
        objectives.ObjectiveImages = new Image[4];
        objectives.ObjectiveTexts = new Text[4];
        // At x -7.2 the start panel rests one board width (7.2 units) left of the centre.
        UIStartObjectivesPanel start = Art.UI("StartObjectives", ui, -7.2f, 0).AddComponent<UIStartObjectivesPanel>();
        start.objectiveParent = Art.UI("StartObjectiveIcons", start.transform, 0, 0).GetComponent<RectTransform>();
        for (int i = 0; i < 4; i++)
        {
            // (i - 1.5) * 0.7 spaces the four icons evenly about x 0: -1.05, -0.35, 0.35, 1.05.
            objectives.ObjectiveImages[i] = Art.UI("Objective" + i, objectives.transform, (i - 1.5f) * 0.7f, 4.5f, typeof(Image)).GetComponent<Image>();
            objectives.ObjectiveTexts[i] = Label("ObjectiveText" + i, objectives.ObjectiveImages[i].transform, 0, -0.4f);
            // The start icons are not stored in a field; they exist only as children of
            // objectiveParent.
            Art.UI("StartObjective" + i, start.objectiveParent, (i - 1.5f) * 0.7f, 0, typeof(Image));
        }
        handler.BeforeBoosts = Art.UI("BeforeBoostsMessage", ui, -7.2f, 0).AddComponent<BeforeBoostsMessage>();
        Art.Make("MenuButton", ui, typeof(RectTransform), typeof(PauseGamePanel));
        // Cell is passed as a method group, so BoardView calls the static Cell below on each
        // Update.
        Art.Make("BoardView", null).AddComponent<BoardView>().Cell = Cell;

        PanelController panels = Art.UI("Panels", ui, 0, 0).AddComponent<PanelController>();
        // NoMovesPanel is written with its BubbleShooter namespace, since this file imports only
        // BlockBlast's.
        BubbleShooter.NoMovesPanel noMoves = Art.Panel<BubbleShooter.NoMovesPanel>("NoMoreMoves", MenuPanel.PanelType.NoMoreMoves, panels, true);
        noMoves.PriceText = Label("PriceText", noMoves.transform, 0, 0);
        noMoves.RewardBtnText = Label("RewardBtnText", noMoves.transform, 0, -1f);
        noMoves.RewardBtnRext = Art.UI("RewardButton", noMoves.transform, 0, -1f).GetComponent<RectTransform>();
        BuyBoostPanel buyBoost = Art.Panel<BuyBoostPanel>("BuyBoost", MenuPanel.PanelType.BuyBoost, panels, false);
        buyBoost.BoostName = Label("BoostName", buyBoost.transform, 0, 1f);
        buyBoost.BoostPrice = Label("BoostPrice", buyBoost.transform, 0, -1f);
        buyBoost.BoostImage = Art.UI("BoostImage", buyBoost.transform, 0, 0, typeof(Image)).GetComponent<Image>();
        Art.Panel<IAPPanel>("Shop", MenuPanel.PanelType.IAPShop, panels, true);
        Art.Panel<PauseGamePanel>("PauseGame", MenuPanel.PanelType.PauseGame, panels, false);
        // The GameOver panel is a PauseGamePanel with its type set to GameOver; ResultText sits on
        // it, 1 unit above its centre.
        handler.ResultText = Label("ResultText", Art.Panel<PauseGamePanel>("GameOver", MenuPanel.PanelType.GameOver, panels, false).transform, 0, 1f);
        // Passing true includes the panels made inactive above; this must follow the last
        // Art.Panel call, or later panels would be left out.
        panels.Panels = panels.GetComponentsInChildren<MenuPanel>(true);
        panels.GameCurrencyPanel = Art.UI("GameCurrency", ui, 2.5f, 6f, typeof(GameCurrency)).GetComponent<GameCurrency>();
        panels.GameCurrencyPanel.AmountText = Label("AmountText", panels.GameCurrencyPanel.transform, 0, 0);
        // The currency panel is switched off only after its AmountText is wired.
        panels.GameCurrencyPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// A piece is its colour's letter (b r y p g k), a boost - | * @ % (rockets, bomb, colour bomb,
    /// bottle), # a box, I an ice block, ~ ice, L a lock, C a cloud, K a key; a cell shows all it holds.
    /// </summary>
    static string Cell(int x, int y)
    {
        string cell = "";
        Tile tile = Board.GetTile(x, y, false);
        // Each object in the tile adds one letter: a Normal piece indexes ".brypgk" by its
        // SubType, so SubType 1 gives 'b'; any other object indexes the second string by its
        // MainType. A tile holding a piece and a lock thus yields two letters.
        foreach (PlayObject po in tile.ObjectsInTile)
            cell += po.MainType == PlayObject.PlayObjectType.Normal ? ".brypgk"[(int)po.SubType] : "..-|*@%#IJ~LCK"[(int)po.MainType];
        // The objects are read before the existence check, so the loop runs on every tile; only
        // the returned text depends on IsExist.
        return tile.IsExist() ? cell : "";
    }

    /// <summary>
    /// Names the sprite, so Program's Format, which prints a Unity object by its name, shows which
    /// art a field holds.
    /// </summary>
    static Sprite Blank(string name)
    {
        Sprite sprite = Art.Blank();
        sprite.name = name;
        return sprite;
    }

    static GameObject Sprite(string name, Transform parent)
    {
        // A SpriteRenderer object with its own 100 x 100 blank, one unit square at 100 pixels a
        // unit.
        GameObject go = Art.Make(name, parent, typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = Art.Blank();
        return go;
    }

    /// <summary>Pooled prefabs are off, so that ReferanceHandler.Get hands out inactive copies.</summary>
    static GameObject Pooled(GameObject prefab)
    {
        // Returns the very object it was given, now inactive, so a creation call can be wrapped
        // inline.
        prefab.SetActive(false);
        return prefab;
    }

    static GameObject Rocket(string name, Transform parent, bool vertical)
    {
        // The rocket gets two missile sprites as children and a speed of 0.3, and is returned
        // switched off as a pooled template.
        RocketEffect rocket = Art.Make(name, parent).AddComponent<RocketEffect>();
        rocket.Vertical = vertical;
        rocket.Speed = 0.3f;
        rocket.Missles = new Transform[] { Sprite("Missle1", rocket.transform).transform, Sprite("Missle2", rocket.transform).transform };
        return Pooled(rocket.gameObject);
    }

    static Text Label(string name, Transform parent, float x, float y)
    {
        // Art.UI adds the RectTransform first and then the Text, at that local position.
        return Art.UI(name, parent, x, y, typeof(Text)).GetComponent<Text>();
    }
}

/// <summary>
/// The screen's stand-in for a 9 x 9 board: `show BoardView` prints its rows, top first, each cell
/// as Cell gives it.
/// </summary>
public class BoardView : MonoBehaviour
{
    /// <summary>
    /// Holds the last grid built; being public, `show` prints it, and the leading newline starts
    /// the grid on its own line.
    /// </summary>
    public string Rows;
    /// <summary>
    /// Internal rather than public, so Program's Show, which reads only public fields, does not
    /// print it.
    /// </summary>
    internal System.Func<int, int, string> Cell;

    void Update()
    {
        StringBuilder rows = new StringBuilder("\n");
        // y runs from 8 down to 0, so the top row prints first; x runs left to right.
        for (int y = 8; y >= 0; y--)
        {
            // PadRight(3) makes each cell at least three characters wide, so "b" becomes "b  " and
            // a cell with no letters becomes three spaces; longer cells are not cut and push the
            // rest of the row right.
            for (int x = 0; x < 9; x++) rows.Append(Cell(x, y).PadRight(3));
            rows.Append('\n');
        }
        Rows = rows.ToString();
    }
}
