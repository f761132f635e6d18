/*
 * Builds the BubbleShooter scene: walls and floor, the grid with its edges, top bar and ball
 * template, the player's shooting position and aim templates, the handlers, the GUI and the
 * panels. Each reference is stored in the field its component reads. BuildBot sets GameHandler's
 * static level state first and then runs the same Build. Templates are created inactive so they
 * serve only as sources for copies. PanelController's list is filled only after every panel
 * exists.
 */
using BubbleShooter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The BubbleShooter game scene "GameBbl" with blank art: side walls (layers 9, 10), a floor (11),
/// the grid with its top bar (13) and edges, the ball prefab (12), the shooter, the handlers, the
/// GUI with two boosts, and the panels, on a 7.2 x 12.8 screen centred at 0. Balls are 0.25 units
/// in radius; the shooter is at (0, -5).
/// </summary>
public static class BubbleScene
{
    /// <summary>
    /// Radius sets the ball collider, the top bar's height and, through 50-pixel sprites, the ball
    /// art: 50 pixels at 100 a unit is 0.5, one diameter.
    /// </summary>
    const float Radius = 0.25f;

    /// <summary>"GameBblBot": level 1 played by the bot, as the level editor's bot test opens it.</summary>
    public static void BuildBot()
    {
        // These statics are set before Build, so they are in place when the scene's components
        // start; the cast and .text throw if no TextAsset is found at Json/1.
        GameHandler.BotTest = true;
        GameHandler.CurrentLevel = 1;
        GameHandler.CurrentLevelData = ((TextAsset)Resources.Load("Json/1")).text;
        Build();
    }

    public static void Build()
    {
        // The walls span -3.5 to -2.5 and 2.5 to 3.5, leaving 5 units between them, room for ten
        // balls 0.5 across.
        Art.Collider("LeftWall", null, 9, new Vector3(-3f, 0, 0), new Vector2(1f, 40f));
        Art.Collider("RightWall", null, 10, new Vector3(3f, 0, 0), new Vector2(1f, 40f));
        // The floor spans -6.5 to -5.5, its top half a unit below the shooter at -5.
        Art.Collider("Floor", null, 11, new Vector3(0, -6f, 0), new Vector2(6f, 1f));

        GameObject grid = Art.Make("Grid", null, typeof(GridMovement), typeof(GameGrid));
        GridMovement movement = grid.GetComponent<GridMovement>();
        movement.TopEdge = Art.Make("TopEdge", null).transform;
        movement.TopEdge.position = new Vector3(0, 5.5f, 0);
        // The intro scroll starts 3 radii below LowestEdge; from this far down it outlasts the start
        // pop's 0.4 s slide-in that begins at 1 s, so the pop is fully in when the scroll hides it.
        movement.LowestEdge = Art.Make("LowestEdge", null).transform;
        movement.LowestEdge.position = new Vector3(0, -7f, 0);
        GameGrid gameGrid = grid.GetComponent<GameGrid>();
        gameGrid.BallRadius = Radius;
        gameGrid.BallsParent = grid.transform;
        // The top bar is a child of the grid at its local origin, one ball diameter (0.5) tall.
        gameGrid.TopBar = Art.Collider("TopBar", grid.transform, 13, Vector3.zero, new Vector2(6f, 2 * Radius)).transform;
        GameObject ball = Template("Ball", 50);
        ball.layer = 12;
        CircleCollider2D circle = ball.AddComponent<CircleCollider2D>();
        circle.radius = Radius;
        // The template's collider starts disabled.
        circle.enabled = false;
        gameGrid.BallPrefab = ball.AddComponent<Ball>();

        PlayerHandler player = Art.Make("Player", null).AddComponent<PlayerHandler>();
        player.ShootingBallPos = Art.Make("ShootingBallPos", player.transform).transform;
        player.ShootingBallPos.position = new Vector3(0, -5f, 0);
        // 30 and 10 pixels make the trail 0.3 and the dot 0.1 units wide.
        player.BallTrail = Template("BallTrail", 30);
        player.DotPrefab = Template("Dot", 10);

        // GameHandler, InputHandler and BallsAnimations share a single object.
        Art.Make("GameHandler", null, typeof(GameHandler), typeof(InputHandler), typeof(BallsAnimations));
        Transform ui = Art.Make("Canvas", null, typeof(RectTransform)).transform;
        GameEvents events = Art.Make("GameEvents", null).AddComponent<GameEvents>();
        BotHandler bot = Art.Make("Bot", null).AddComponent<BotHandler>();
        bot.BackToEditorButton = Art.Make("BackToEditorButton", ui, typeof(RectTransform));

        GameGui gui = Art.Make("GameGui", ui, typeof(RectTransform)).AddComponent<GameGui>();
        gui.LevelText = Label("LevelText", gui.transform);
        gui.MovesText = Label("MovesText", gui.transform);
        gui.ScoreText = Label("ScoreText", gui.transform);
        // The score pop is a Label kept only as a template, so it is switched off straight away.
        gui.ScorePopPrefab = Label("ScorePop", gui.transform);
        gui.ScorePopPrefab.gameObject.SetActive(false);
        Boost("BombBoost", BoostGui.BoostType.Bomb, ui);
        Boost("SuperBallBoost", BoostGui.BoostType.SuperBall, ui);
        Art.Make("MenuButton", ui, typeof(RectTransform), typeof(PauseGamePanel));
        GameObject superAim = Art.Make("SuperAimButton", ui, typeof(RectTransform));

        // Panels is made with Make, not UI, so it sits at its parent's origin, while each
        // Art.Panel child starts at x -5.
        PanelController panels = Art.Make("Panels", ui, typeof(RectTransform)).AddComponent<PanelController>();
        NoMovesPanel noMoves = Art.Panel<NoMovesPanel>("NoMoreMoves", MenuPanel.PanelType.NoMoreMoves, panels, true);
        noMoves.PriceText = Label("PriceText", noMoves.transform);
        noMoves.RewardBtnText = Label("RewardBtnText", noMoves.transform);
        noMoves.RewardBtnRext = Art.Make("RewardButton", noMoves.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        BuyBoostPanel buyBoost = Art.Panel<BuyBoostPanel>("BuyBoost", MenuPanel.PanelType.BuyBoost, panels, true);
        buyBoost.BoostName = Label("BoostName", buyBoost.transform);
        buyBoost.BoostPrice = Label("BoostPrice", buyBoost.transform);
        buyBoost.BoostImage = Art.Make("BoostImage", buyBoost.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        BuyUpgradePanel upgrade = Art.Panel<BuyUpgradePanel>("BuyUpgrade", MenuPanel.PanelType.BuyUpgrade, panels, false);
        // PlusIcon is parented to the super-aim button, not to the upgrade panel that holds the
        // reference.
        upgrade.PlusIcon = Art.Make("PlusIcon", superAim.transform, typeof(RectTransform));
        Art.Panel<IAPPanel>("Shop", MenuPanel.PanelType.IAPShop, panels, true);
        Art.Panel<MenuPanel>("StartPlayPop", MenuPanel.PanelType.StartPlayPop, panels, false);
        Art.Panel<PauseGamePanel>("PauseGame", MenuPanel.PanelType.PauseGame, panels, false);
        events.ResultText = Label("ResultText", Art.Panel<PauseGamePanel>("GameOver", MenuPanel.PanelType.GameOver, panels, false).transform);
        // Gathered after every Art.Panel call, with true so the inactive panels are included.
        panels.Panels = panels.GetComponentsInChildren<MenuPanel>(true);
        panels.GameCurrencyPanel = Art.Make("GameCurrency", ui, typeof(RectTransform), typeof(GameCurrency)).GetComponent<GameCurrency>();
        panels.GameCurrencyPanel.AmountText = Label("AmountText", panels.GameCurrencyPanel.transform);
        // The currency panel is switched off after its AmountText is wired.
        panels.GameCurrencyPanel.gameObject.SetActive(false);
    }

    /// <summary>An inactive template with a blank sprite of that many pixels (100 a unit).</summary>
    static GameObject Template(string name, int pixels)
    {
        // A root object, inactive, with a square blank of pixels by pixels.
        GameObject go = Art.Make(name, null, typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = Art.Blank(pixels, pixels);
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent)
    {
        // Made at the parent's origin, since this Label takes no position.
        return Art.Make(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
    }

    static void Boost(string name, BoostGui.BoostType type, Transform parent)
    {
        // The Image added here doubles as the boost's Fill, with a 50-pixel sprite.
        BoostGui boost = Art.Make(name, parent, typeof(RectTransform), typeof(Image)).AddComponent<BoostGui>();
        boost.boostType = type;
        boost.Fill = boost.GetComponent<Image>();
        boost.Fill.sprite = Art.Blank(50, 50);
    }
}
