using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    /// <summary>
    /// One cell of the level builder's board. MainType holds a PlayObject.PlayObjectType number, 0
    /// for no tile.
    /// </summary>
    public class LevelBuilderCell : MonoBehaviour
    {
        public int IndexX;
        public int IndexY;
        public int MainType;
        public Image CellImage;

        public void SetMainType(int type)
        {
            MainType = type;
            CellImage.sprite = type == 0 ? ReferanceHandler.instance.EditorEmpty : PlayObject.GetSpriteByMainType((PlayObject.PlayObjectType)type, PlayObject.PlayObjectColor.Blue);
        }
    }
}
