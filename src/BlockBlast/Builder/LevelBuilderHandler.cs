using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    /// <summary>
    /// The level builder's board of 81 cells and its colour and move fields.
    /// </summary>
    public class LevelBuilderHandler : MonoBehaviour
    {
        public static LevelBuilderHandler instance;
        public InputField ColorsInputField;
        public InputField MovesInputField;
        public List<LevelBuilderCell> AllCells = new List<LevelBuilderCell>();

        void Awake()
        {
            instance = this;
        }
    }
}
