/*
 * On Awake it registers itself as the shared instance and lays out an 11 by 15 grid of bricks. The
 * span between the LeftEdge and RightEdge scene objects is split into 11 columns, and each brick
 * is half as tall as it is wide. The prefab itself is rescaled so its clones inherit that size,
 * and rows run down from TopEdge with each brick centered in its cell.
 */
using UnityEngine;

namespace BrickBreaker {
    public class BricksHandler : MonoBehaviour {
        public static BricksHandler instance;
        public const int XCount = 11;
        public const int YCount = 15;
        public GameObject BrickPrefab;
        public Vector2 BrickSize;
        public float WorldWidth;

        void Awake() {
            instance = this;
            Create();
        }

        public void Create() {
            CreateBricks();
        }

        private void CreateBricks() {
            GameObject left = GameObject.Find("LeftEdge");
            GameObject right = GameObject.Find("RightEdge");
            GameObject top = GameObject.Find("TopEdge");
            WorldWidth = right.transform.position.x - left.transform.position.x;
            float topYPos = top.transform.position.y;
            BrickSize.x = WorldWidth / XCount;
            BrickSize.y = BrickSize.x / 2f;
            Vector3 scale = BrickPrefab.transform.localScale;
            scale.x *= BrickSize.x / BrickPrefab.GetComponent<SpriteRenderer>().bounds.size.x;
            scale.y *= BrickSize.y / BrickPrefab.GetComponent<SpriteRenderer>().bounds.size.y;
            BrickPrefab.transform.localScale = scale;
            for(int i = 0; i < XCount; i++) {
                for(int j = 0; j < YCount; j++) {
                    GameObject brick = Instantiate(BrickPrefab);
                    // E.g. edges at -5.5 and 5.5 give 1 by 0.5 bricks; the first brick sits at x
                    // -5.0, half a brick below TopEdge.
                    brick.transform.position = new Vector3(left.transform.position.x + i * BrickSize.x + BrickSize.x / 2f,
                        topYPos - j * BrickSize.y - BrickSize.y / 2f, 0f);
                    brick.SetActive(true);
                }
            }
        }
    }
}
