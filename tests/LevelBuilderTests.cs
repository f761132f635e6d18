/*
 * Checks the random level generator against its rules over 40 seeds. Each run reads the 9 by 9
 * board and groups cells by type. Each group must form a small square or a mirror-symmetric set,
 * and the goal and settings fields must match the generator's tables.
 */
using System.Collections.Generic;
using BlockBlast.Builder;
using UnityEngine;
using Xunit;

public class LevelBuilderTests
{
    /// <summary>
    /// Cells are stored row by row, so (x, y) is at y * 9 + x; the centre (4, 4) is index 40.
    /// </summary>
    static int Type(int x, int y)
    {
        return LevelBuilderHandler.instance.AllCells[y * 9 + x].MainType;
    }

    /// <summary>A square of side 2 or 3 (a 0 cell in it left out), or a set its mirrored copy keeps.</summary>
    static bool SquareOrMirrored(List<Vector2> cells)
    {
        // The minimums start above any coordinate and the maximums at zero, so the first cell sets
        // both. An empty list gives minX 9 > maxX 0, so it is not a square, but the mirror flags
        // stay true and it passes.
        float minX = 9, minY = 9, maxX = 0, maxY = 0;
        foreach (Vector2 c in cells) { minX = Mathf.Min(minX, c.x); minY = Mathf.Min(minY, c.y); maxX = Mathf.Max(maxX, c.x); maxY = Mathf.Max(maxY, c.y); }
        // The span is the side minus one, so spans 1 and 2 accept only 2x2 and 3x3 squares.
        bool square = maxX - minX == maxY - minY && maxX - minX >= 1 && maxX - minX <= 2;
        for (float x = minX; x <= maxX && square; x++)
            for (float y = minY; y <= maxY; y++)
                square &= cells.Contains(new Vector2(x, y)) || Type((int)x, (int)y) == 0;
        bool[] mirrors = { true, true, true };
        foreach (Vector2 c in cells)
        {
            // 8 - x reflects across the middle column, so (1, 2) needs (7, 2). The next two lines
            // reflect across the middle row and through the centre.
            mirrors[0] &= cells.Contains(new Vector2(8 - c.x, c.y));
            mirrors[1] &= cells.Contains(new Vector2(c.x, 8 - c.y));
            mirrors[2] &= cells.Contains(new Vector2(8 - c.x, 8 - c.y));
        }
        return square || mirrors[0] || mirrors[1] || mirrors[2];
    }

    static bool Pair(IntInt[] table, string x, string y)
    {
        // Both fields at "0" mean no goal of this kind, which any table allows.
        if (x == "0" && y == "0") return true;
        foreach (IntInt pair in table)
            if (pair.x.ToString() == x && pair.y.ToString() == y) return true;
        return false;
    }

    [Fact]
    public void RandomFillsTheBoardAndTheGoalsByTheRules()
    {
        Harness.Reset();
        Engine.BuildScene("LevelBuilder");
        // One frame runs before the singleton instances are read.
        Engine.Frame();
        LevelBuilderObjectives goals = LevelBuilderObjectives.instance;
        RandomLevelGenerater generater = RandomLevelGenerater.instance;
        bool keys = false;
        for (int seed = 0; seed < 40; seed++)
        {
            Random.InitState(seed);
            // The centre cell gets type 12, which is not in the allowed set, so the checks below
            // prove Random overwrites every cell rather than leaving old values.
            LevelBuilderHandler.instance.AllCells[40].SetMainType(12);
            generater.Random();
            Dictionary<int, List<Vector2>> placed = new Dictionary<int, List<Vector2>>();
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                {
                    bool corner = (x == 0 || x == 8) && (y == 0 || y == 8);
                    // Only the corners may be empty; every other cell must get a type.
                    Assert.Equal(corner, Type(x, y) == 0);
                    if (Type(x, y) < 2) continue;
                    Assert.Contains(Type(x, y), new[] { 7, 8, 10, 11 });
                    if (!placed.ContainsKey(Type(x, y))) placed[Type(x, y)] = new List<Vector2>();
                    placed[Type(x, y)].Add(new Vector2(x, y));
                }
            foreach (List<Vector2> cells in placed.Values) Assert.True(SquareOrMirrored(cells));
            Assert.True(Pair(generater.BringDown, goals.BringDownTypesInput.text, goals.BringDownTypesCount.text));
            Assert.True(Pair(generater.CollectColor, goals.CollectColorTypesInput.text, goals.CollectColorTypesCount.text));
            Assert.Contains(goals.DestroyBoxInput.text, new[] { "0", "20", "25", "30" });
            Assert.Contains(LevelBuilderHandler.instance.ColorsInputField.text, new[] { "4", "5" });
            // The moves field must be 6 when there is a bring-down goal and 7 otherwise.
            Assert.Equal(goals.BringDownTypesInput.text != "0" ? "6" : "7", LevelBuilderHandler.instance.MovesInputField.text);
            keys |= goals.BringDownTypesInput.text != "0";
        }
        // At least one of the 40 seeds must produce a bring-down goal, so that branch of the
        // checks above is exercised.
        Assert.True(keys);
    }
}
