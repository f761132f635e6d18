using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    /// <summary>
    /// The level builder's goal fields: key types and count to bring down, colour types and count
    /// to collect, boxes to destroy and whether all ice must go.
    /// </summary>
    public class LevelBuilderObjectives : MonoBehaviour
    {
        public static LevelBuilderObjectives instance;
        public InputField BringDownTypesInput;
        public InputField BringDownTypesCount;
        public InputField CollectColorTypesInput;
        public InputField CollectColorTypesCount;
        public InputField DestroyBoxInput;
        public Toggle DestroyIceToggle;

        void Awake()
        {
            instance = this;
        }
    }
}
