/*
 * Builds the map scene. MapPositioner gets the map root, three stacked map piece rects and the
 * hidden level-button prefab, plus a path colour reference sprite, the corner and HUD rects and
 * the gift. MapDrag, the panels, Common's currency text, the ad and the new-version button are
 * created beside it. The gift and ComingSoon live under MapsParent, so they move when it scrolls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Map" scene with blank art, in world units on a 7.2 x 12.8 screen centred at 0: three map
/// pieces (7.2 x 10) scrolled under MapsParent, whose root sits at the screen's bottom edge, level
/// buttons at Pos1..Pos11, the gift, the coming-soon sign, the corner rects, the shop, the
/// exit panel, the cross-promotion ad and the new-version button.
/// </summary>
public static class MapScene
{
    public static void Build()
    {
        // Map's root at y -6.4 is the screen's bottom edge; MapsParent and LowestPosition start at
        // its origin.
        Transform map = Art.UI("Map", null, 0, -6.4f).transform;
        MapPositioner positioner = Art.Make("MapPositioner", null).AddComponent<MapPositioner>();
        positioner.MapsParent = Art.UI("MapsParent", map, 0, 0).GetComponent<RectTransform>();
        positioner.LowestPosition = Art.UI("LowestPosition", map, 0, 0).GetComponent<RectTransform>();
        positioner.MapsRects = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            RectTransform piece = Art.UI("MapPiece" + (i + 1), positioner.MapsParent, 0, 0, typeof(Image)).GetComponent<RectTransform>();
            // Each piece is 7.2 x 10, the full screen width; all three start at the same spot.
            piece.sizeDelta = new Vector2(7.2f, 10f);
            Art.UI("Background", piece, 0, 0, typeof(Image));
            // Only the Path image is marked Main; the shade copy sits 0.1 higher.
            Art.UI("Path", piece, 0, 0, typeof(Image), typeof(PathColorSet)).GetComponent<PathColorSet>().Main = true;
            Art.UI("PathShade", piece, 0, 0.1f, typeof(Image), typeof(PathColorSet));
            positioner.MapsRects[i] = piece;
        }
        Transform positions = Art.Make("ButtonPositions", null).transform;
        // x cycles with i % 5, so i = 1 to 5 give -1, 0, 1, 2, -2 and then repeat; y climbs 0.9 a
        // step from -4.5, reaching 4.5 at Pos11.
        for (int i = 1; i <= 11; i++)
            Art.UI("Pos" + i, positions, (i % 5 - 2) * 1f, -4.5f + (i - 1) * 0.9f);

        GameObject button = Art.UI("LevelButton", null, 0, 0, typeof(Image), typeof(LevelButton));
        LevelButton level = button.GetComponent<LevelButton>();
        level.LevelText = Art.UI("Number", button.transform, 0, 0, typeof(Text)).GetComponent<Text>();
        level.LockImage = Art.UI("Lock", button.transform, 0, 0, typeof(Image));
        level.Stars = new GameObject[3];
        // The stars sit at x -0.2, 0 and 0.2, 0.3 above the number.
        for (int i = 0; i < 3; i++)
            level.Stars[i] = Art.UI("Star" + (i + 1), button.transform, (i - 1) * 0.2f, 0.3f, typeof(Image));
        // The button is switched off, as a template.
        button.SetActive(false);
        positioner.LevelButtonPrefab = button;

        positioner.PathColorRefarance = Art.Blank();
        // The pixel at (50, 50) is the centre of the 100 x 100 blank texture.
        positioner.PathColorRefarance.texture.SetPixel(50, 50, new Color(0.9f, 0.5f, 0.2f));
        // These two rects mark the screen's top-right and bottom-left corners, at plus and minus
        // 3.6 and 6.4.
        positioner.TopRightPos = Rect("TopRightPos", null, 3.6f, 6.4f);
        positioner.BottomLeftPos = Rect("BottomLeftPos", null, -3.6f, -6.4f);
        positioner.MuteRect = Rect("MuteButton", null, 0, 0);
        positioner.CurrencyRect = Rect("Currency", null, 0, 0);
        positioner.WheelRect = Rect("Wheel", null, 0, 5f);
        // The wheel rect is the only one given a size, 1 x 1, near the top at y 5.
        positioner.WheelRect.sizeDelta = new Vector2(1f, 1f);

        positioner.Gift = Art.UI("Gift", positioner.MapsParent, 0, 0, typeof(Image), typeof(MapGift)).GetComponent<MapGift>();
        positioner.Gift.Offset = new Vector3(1f, 0.5f, 0);
        // The finger sits one unit left of the gift and moves with it.
        Art.UI("Finger", positioner.Gift.transform, -1f, 0, typeof(Image), typeof(FingerScript)).GetComponent<FingerScript>().Range = 0.2f;
        MapDrag drag = Art.Make("MapDrag", null).AddComponent<MapDrag>();
        drag.ComingSoon = Rect("ComingSoon", positioner.MapsParent, 0, 0);

        PanelController panels = Art.UI("Panels", null, 0, 0).AddComponent<PanelController>();
        IAPPanel shop = Art.Panel<IAPPanel>("Shop", MenuPanel.PanelType.IAPShop, panels, true);
        panels.ExitGame = Art.Panel<ExitGamePanel>("ExitGame", MenuPanel.PanelType.ExitGame, panels, false);
        // Only these two panels are listed, set by hand rather than gathered from children.
        panels.Panels = new MenuPanel[] { shop, panels.ExitGame };
        // Common's CurrencyText sits inside the currency rect, offset down and to the left.
        Art.Make("Common", null, typeof(Common)).GetComponent<Common>().CurrencyText = Art.UI("CurrencyText", positioner.CurrencyRect, -0.5f, -0.3f, typeof(Text)).GetComponent<Text>();

        CrossPromotionAd ad = Art.UI("CrossPromotionAd", null, 0, 0, typeof(CrossPromotionAd)).GetComponent<CrossPromotionAd>();
        ad.img = Art.UI("CPIcon", ad.transform, 0, 0, typeof(Image)).GetComponent<Image>();
        Art.UI("NewVersionButton", null, 0, -5.5f, typeof(Image), typeof(NewVersionButton));
    }

    static RectTransform Rect(string name, Transform parent, float x, float y)
    {
        // A bare UI object at that position, returned as its RectTransform.
        return Art.UI(name, parent, x, y).GetComponent<RectTransform>();
    }
}
