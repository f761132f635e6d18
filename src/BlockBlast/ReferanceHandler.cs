/*
 * Holds the scene's shared sprites, colours and effect prefabs behind a static instance, derives
 * tile and border colours from a reference image at startup, and pools effect objects. Get returns
 * an inactive pooled copy of a prefab or creates a new one. Callers take an object by activating
 * it and give it back by deactivating it, so the pool relies on activeSelf rather than explicit
 * returns.
 */
using System.Collections.Generic;
using UnityEngine;
namespace BlockBlast
{
    public class ReferanceHandler : MonoBehaviour
    {
        public static ReferanceHandler instance;

        /// <summary>
        /// Normal item sprites, indexed by colour minus one, with Blue first.
        /// </summary>
        public Sprite[] Items;
        public Sprite RocketVert;
        public Sprite RocketHorz;
        public Sprite RocketVertFull;
        public Sprite RocketHorzFull;
        public Sprite Bomb;
        public Sprite ColorBomb;
        public Sprite ColorBottle;
        public Sprite Box;

        public Sprite Jelly;
        public Sprite JellyFrame;
        public Sprite Lock;
        public Sprite Ice;
        public Sprite IceBlock;

        public Sprite Cloud;

        /// <summary>
        /// Key sprites indexed from Bunny: Bunny, Egg, Flower.
        /// </summary>
        public Sprite[] MissionKey;

        public Sprite Wand;
        public Sprite ColorBrush;
        public Sprite Hammer;
        public Sprite WhiteSquare;

        public Color[] TileColors;
        public Color BoarderColor;

        public GameObject ItemExplodePartical;
        public GameObject BombExplodeParticle;
        public GameObject Lightning;
        public GameObject LightningStarter;

        public GameObject VerticalRocketEffect;

        public GameObject HorizontalRocketEffect;

        public GameObject SmallSparklesEffect;

        public GameObject CurveSprite;

        public GameObject ScoreText;

        public Color[] TextColor;

        public Sprite EditorEmpty;

        public Sprite ColorReferance;

        /// <summary>
        /// One list per prefab, holding every copy made for it, whether active or not.
        /// </summary>
        Dictionary<GameObject, List<GameObject>> Pool = new Dictionary<GameObject, List<GameObject>>();


        void Awake()
        {
            instance = this;
            if (ColorReferance != null)
            {
                // Samples the pixel at the centre of the sprite's rectangle within its texture;
                // GetPixel needs a readable texture.
                int x = (int)ColorReferance.rect.center.x;
                int y = (int)ColorReferance.rect.center.y;

                MapPositioner.CurrentPathColor = ColorReferance.texture.GetPixel(x, y);
            }

            // Multiplying a Color by a float scales alpha too. Example: path colour (1, 0.5, 0, 1)
            // gives tile 0 = (0.8, 0.4, 0, 0.8), tile 1 = (0.8, 0.4, 0, 0.45) and border (0.32,
            // 0.16, 0, 1). TileColors needs at least two entries.
            TileColors[0] = MapPositioner.CurrentPathColor * 0.8f;

            TileColors[1].a = 0.8f;
            TileColors[1] = TileColors[0];
            TileColors[1].a = 0.45f;

            BoarderColor = TileColors[0] * 0.4f;
            BoarderColor.a = 1;
        }

        public static GameObject Get(GameObject prefab)
        {
            return instance.internalGet(prefab);
        }
        GameObject internalGet(GameObject prefab)
        {
            if (!Pool.ContainsKey(prefab))
                Pool.Add(prefab, new List<GameObject>());

            var lst = Pool[prefab];
            // Scans from the end so destroyed copies can be removed during the loop. A copy counts
            // as free only while inactive, so one that is fetched but never activated is handed
            // out again.
            for (var i = lst.Count - 1; i >= 0; i--)
            {
                if (lst[i] != null)
                {
                    if (!lst[i].activeSelf)
                        return lst[i];
                }
                else
                {
                    Pool[prefab].Remove(lst[i]);
                }
            }
            var result = Instantiate(prefab);
            Pool[prefab].Add(result);
            return result;
        }
    }
}
