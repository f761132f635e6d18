/*
 * Lays out the level map as tall background pieces stacked vertically under MapsParent, each
 * holding 11 level buttons at the positions of the scene objects Pos1 to Pos11. Start reads
 * progress from PlayerPrefs, spaces the pieces, builds their buttons and scrolls toward the
 * highest completed level. OnMapMoved shifts any piece that strays more than two piece heights
 * from the world origin by three heights to the other side, then relabels its buttons for the
 * block of levels at its new height. In this way the same pieces are reused along the whole map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapPositioner : MonoBehaviour
{
    public static MapPositioner instance;

    public RectTransform MapsParent;
    public RectTransform[] MapsRects;
    public RectTransform LowestPosition;
    public Vector2 mapSize;
    private float FirstMapY;

    private List<Vector3> LocalButtonPositions = new List<Vector3>();

    public GameObject LevelButtonPrefab;
    private List<List<LevelButton>> LevelButtons = new List<List<LevelButton>>();

    public int MaxLevel;

    public string AllStars;

    public RectTransform TopRightPos, BottomLeftPos, MuteRect, CurrencyRect, WheelRect;

    /// <summary>
    /// Filled in Awake from the centre pixel of PathColorRefarance; PathColorSet reads it in its
    /// Start.
    /// </summary>
    public static Color CurrentPathColor;

    public Sprite PathColorRefarance;


	
    public MapGift Gift;

    #region primery

    public static int MaxLevelAvialable()
    {
        // BlockBlast takes its level count from the loaded project config, and every other type is
        // capped at 150.
        return ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BlockBlast ? ProjectSelector.instance.MaxLevels : 150;
    }

    void Awake()
    {
        instance = this;

        int centerX, centerY;
        centerX = (int)PathColorRefarance.rect.center.x;
        centerY = (int)PathColorRefarance.rect.center.y;
        CurrentPathColor = PathColorRefarance.texture.GetPixel(centerX, centerY);
    }

    /// <summary>
    /// A won level, as Start reads it back: "mlc" keeps the highest level completed, "ass" one star
    /// digit a level, the best kept.
    /// </summary>
    public static void SaveWin(int level, int stars)
    {
        PlayerPrefs.SetInt("mlc", Mathf.Max(PlayerPrefs.GetInt("mlc"), level));
        // Example: with "ass" = "32", a level 4 win with 2 stars pads the string to "3200", finds
        // '0' < 2 at index 3 and stores "3202". A later 1-star win leaves it as it is. Keeping one
        // character per level needs stars from 0 to 9 and a level of at least 1.
        string allStars = PlayerPrefs.GetString("ass").PadRight(level, '0');
        if (allStars[level - 1] - '0' < stars)
            allStars = allStars.Substring(0, level - 1) + stars + allStars.Substring(level);
        PlayerPrefs.SetString("ass", allStars);
    }

    public void GoToLevel(int level)
    {
        // Level 0 starts level 1 at once. It then leaves the map where it is, as every level below
        // 6 does.
        if (level == 0)
        {
            StartGamePanel.PlayLevel(1);
        }
        if (level < 6)
            return;
        // 11 levels per map piece. For example, level 25 gives piece 2 and index 3, so y = 2 *
        // mapSize.y + Pos4.y.
        int piece = level / 11;
        Vector3 pos = LocalButtonPositions[level - piece * 11];
        float posy = piece * mapSize.y + pos.y ;
        MapsParent.localPosition = new Vector3(0, -posy, 0);
        bool didMoved = true;
        // One pass shifts each piece by at most three heights, so a long jump may need several
        // passes. The loop ends on the first pass that moves nothing.
        while (didMoved)
            OnMapMoved(out didMoved);
    }

    void Start()
    {
        MaxLevel = PlayerPrefs.GetInt("mlc");
        // Example: a saved 200 in a bubble shooter game becomes 150.
        MaxLevel = MaxLevel > MaxLevelAvialable() ? MaxLevelAvialable() : MaxLevel;
        AllStars = PlayerPrefs.GetString("ass");
        for(int i = 1; i <= 11; i++)
        {
            LocalButtonPositions.Add(GameObject.Find("Pos" + i.ToString()).transform.localPosition);
        }
        mapSize = MapsRects[0].sizeDelta;
        // Spacing the pieces at 99% of their height makes neighbours overlap slightly; 2000-high
        // pieces end up 1980 apart.
        mapSize.y *= 0.99f;
        Vector3 lowPost = MapsParent.InverseTransformPoint(LowestPosition.transform.position);
        // The lowest piece sits 0.6 heights above the LowestPosition marker, measured in
        // MapsParent space.
        FirstMapY = lowPost.y + mapSize.y * 0.6f;
        for(int i = 0; i < MapsRects.Length; i++)
        {
            MapsRects[i].transform.localPosition = new Vector3(0, FirstMapY + mapSize.y * i, 0);
        }
        bool didMove;
        // Runs before GoToLevel, because that returns early below level 6, and this first pass is
        // what creates each piece's buttons.
        OnMapMoved(out didMove);
        GoToLevel(MaxLevel);

        MuteRect.position = BottomLeftPos.position;
        CurrencyRect.position = TopRightPos.position;
        WheelRect.position = new Vector3(TopRightPos.position.x, WheelRect.position.y, WheelRect.position.z);
        WheelRect.localPosition += new Vector3(WheelRect.sizeDelta.x * 0.1f, 0, 0);
        MapDrag.instance.PositionComingSoon();
        Gift.SetPositionOnStart();
    }
    #endregion

    public void OnMapMoved(out bool didMoved)
    {
        didMoved = false;
        bool changedSomething = false;
        for(int i = 0; i < MapsRects.Length; i++)
        {
            // The piece's height relative to the world origin, in MapsParent space. Example with
            // height 1000: a piece at 2100 moves down 3000 to -900, and one at -2100 moves up to
            // 900.
            float y = MapsRects[i].transform.localPosition.y - MapsParent.InverseTransformPoint(Vector3.zero).y;
            didMoved = false;
            if (y > mapSize.y * 2)
            { 
                MapsRects[i].transform.localPosition -= new Vector3(0, mapSize.y * 3, 0);
                didMoved = true;
                changedSomething = true;
            }
            if (y < - mapSize.y * 2)
            {
                MapsRects[i].transform.localPosition += new Vector3(0, mapSize.y * 3, 0);
                didMoved = true;
                changedSomething = true;
            }
            // Gives the block of 11 levels the piece shows: local y 2500 with height 1000 is
            // segment 2, levels 23 to 33.
            int segment = (int)Mathf.Floor(MapsRects[i].transform.localPosition.y / mapSize.y);
            
            // Only pieces moved in this pass, and on the first pass pieces without buttons, are
            // relabelled and reordered.
            if (didMoved || LevelButtons.Count <= i)
            {
                UpdateButtons(i, segment);
                bool isHighest = true, isLowest = true;

                float y2 = MapsRects[i].position.y;
                for (int j = 0; j < MapsRects.Length; j++)
                {
                    if (i == j)
                        continue;
                    if (isHighest)
                        isHighest = MapsRects[j].position.y < y2;
                    if (isLowest)
                        isLowest = MapsRects[j].position.y > y2;
                }
                // Sibling order sets UI draw order. The highest piece goes first and is drawn
                // behind, the lowest goes last and is drawn in front, and the gift is then moved
                // after both so it stays on top.
                if (isHighest)
                {
                    MapsRects[i].SetAsFirstSibling();
                    Gift.GetComponent<RectTransform>().SetAsLastSibling();
                }
                if (isLowest)
                {
                    MapsRects[i].SetAsLastSibling();
                    Gift.GetComponent<RectTransform>().SetAsLastSibling();
                }

            }
            // After each piece this holds whether any piece so far in this call was shifted, so
            // the caller learns whether the pass moved anything.
            didMoved = changedSomething;
        }
    }

    void UpdateButtons(int index, int segment)
    {
        // One list is added per call, so the first calls must come with index 0, 1, 2 in order, as
        // OnMapMoved's loop does.
        if (LevelButtons.Count <= index)
        {
            LevelButtons.Add(new List<LevelButton>());
        }
        int startIndex = LocalButtonPositions.Count * segment;
        for(int i=0;i< LocalButtonPositions.Count; i++)
        {
            int level = startIndex + (1 + i);
            // Each slot's button is created once; when the piece is reused, SetLevel only relabels
            // it.
            if (LevelButtons[index].Count <= i)
            {
                GameObject newButton = Instantiate(LevelButtonPrefab);
                LevelButtons[index].Add(newButton.GetComponent<LevelButton>());
                newButton.transform.SetParent(MapsRects[index], false);
                newButton.transform.localPosition = LocalButtonPositions[i];
                newButton.SetActive(true);
                newButton.GetComponent<RectTransform>().SetSiblingIndex(3);
            }
            LevelButtons[index][i].SetLevel(level);
        }
    }

    

    /// <summary>
    /// Gives the MapsParent y that GoToLevel sets for this level, using the same level / 11 and
    /// level % 11 split.
    /// </summary>
    public float GetLevelPosition(int level)
    {
        int piece = level / 11;
        Vector3 pos = LocalButtonPositions[level - piece * 11];
        float posy = piece * mapSize.y + pos.y;
        return -posy;
    }

    public Vector3 GetLevelButtonPosition(int level)
    {
        int piece = level / 11;
        Vector3 pos = LocalButtonPositions[level - piece * 11];
        float posy = piece * mapSize.y;
        // Adds FirstMapY, where Start puts piece 0, to give a point in MapsParent space; level 12
        // gives Pos2 raised by one height plus FirstMapY.
        pos.y += posy + FirstMapY;
        return pos;
    }

    

}
