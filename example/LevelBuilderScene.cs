/*
 * Builds the level builder. It creates a ReferanceHandler with the sprites the cells use, and the
 * LevelBuilderHandler with its two input fields and a 9 x 9 grid of cells. The objectives form, a
 * random generator and a BoardView follow. Cells are created row by row, so AllCells holds cell
 * (x, y) at index y * 9 + x, the order the BoardView delegate reads.
 */
using BlockBlast;
using BlockBlast.Builder;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The BlockBlast level builder "LevelBuilder" (opened directly) with blank art: 81 cells named
/// Cell_X_Y (the four corners at 0, no tile; the rest pieces), the colours and moves fields, the
/// goal fields and the ice toggle, the RandomLevelGenerater ("click RandomLevelGenerater Random") and
/// a BoardView of the cells' types.
/// </summary>
public static class LevelBuilderScene
{
    public static void Build()
    {
        ReferanceHandler refs = Art.Make("ReferanceHandler", null).AddComponent<ReferanceHandler>();
        // One item sprite is enough, as every non-corner cell shows Items[0].
        refs.Items = new Sprite[] { Art.Blank() };
        refs.Box = Art.Blank();
        refs.IceBlock = Art.Blank();
        refs.Ice = Art.Blank();
        refs.Lock = Art.Blank();
        refs.Cloud = Art.Blank();
        refs.EditorEmpty = Art.Blank();
        // Two slots, each left at Color's default.
        refs.TileColors = new Color[2];

        LevelBuilderHandler handler = Art.Make("LevelBuilderHandler", null, typeof(RectTransform)).AddComponent<LevelBuilderHandler>();
        handler.ColorsInputField = Field<InputField>("ColorsInputField", handler.transform);
        handler.MovesInputField = Field<InputField>("MovesInputField", handler.transform);
        for (int y = 0; y < 9; y++)
        {
            for (int x = 0; x < 9; x++)
            {
                LevelBuilderCell cell = Art.Make("Cell_" + x + "_" + y, handler.transform, typeof(RectTransform), typeof(Image)).AddComponent<LevelBuilderCell>();
                // The same spacing as the BlockBlast board: x 0 is at -3.2, x 8 at 3.2, 0.8 apart.
                cell.transform.localPosition = new Vector3(x * 0.8f - 3.2f, y * 0.8f - 3.2f, 0);
                cell.IndexX = x;
                cell.IndexY = y;
                cell.CellImage = cell.GetComponent<Image>();
                // Only (0, 0), (8, 0), (0, 8) and (8, 8) pass both tests.
                bool corner = (x == 0 || x == 8) && (y == 0 || y == 8);
                cell.MainType = corner ? 0 : 1;
                cell.CellImage.sprite = corner ? refs.EditorEmpty : refs.Items[0];
                handler.AllCells.Add(cell);
            }
        }

        LevelBuilderObjectives objectives = Art.Make("LevelBuilderObjectives", null, typeof(RectTransform)).AddComponent<LevelBuilderObjectives>();
        objectives.BringDownTypesInput = Field<InputField>("BringDownTypesInput", objectives.transform);
        objectives.BringDownTypesCount = Field<InputField>("BringDownTypesCount", objectives.transform);
        objectives.CollectColorTypesInput = Field<InputField>("CollectColorTypesInput", objectives.transform);
        objectives.CollectColorTypesCount = Field<InputField>("CollectColorTypesCount", objectives.transform);
        objectives.DestroyBoxInput = Field<InputField>("DestroyBoxInput", objectives.transform);
        objectives.DestroyIceToggle = Field<Toggle>("DestroyIceToggle", objectives.transform);
        Art.Make("RandomLevelGenerater", null).AddComponent<RandomLevelGenerater>();
        // The delegate captures handler and reads AllCells on each Update, so a changed MainType
        // shows on the next frame; cell (2, 1) is index 11.
        Art.Make("BoardView", null).AddComponent<BoardView>().Cell = delegate (int x, int y) { return handler.AllCells[y * 9 + x].MainType.ToString(); };
    }

    static T Field<T>(string name, Transform parent) where T : Component
    {
        // A RectTransform object with a component of type T, returned as that T.
        return Art.Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }
}
