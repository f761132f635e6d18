using UnityEngine;

namespace BlockBlast {
    /// <summary>
    /// The 9 x 9 board of tiles under BoardParent, made from a level's cells as the level builder
    /// numbers them (0 no tile, 1 a piece, 10 ice and 11 a lock over a piece, other numbers the
    /// PlayObjectType that fills the tile).
    /// </summary>
    public class Board : MonoBehaviour {
        public static Board instance;
        public RectTransform BoardParent;
        public GameObject TilePrefab;
        public GameObject EmptyImage;
        public Tile[][] BoardTiles;

        void Awake() {
            instance = this;
        }

        /// <summary>
        /// cells is [x, y] with y = 0 the bottom row. Every tile is created before any Init, since
        /// Init reads the others through GetTile.
        /// </summary>
        public void Create(int[,] cells) {
            BoardTiles = new Tile[9][];
            for(int x = 0; x < 9; x++) {
                BoardTiles[x] = new Tile[9];
                for(int y = 0; y < 9; y++) {
                    int type = cells[x, y];
                    bool cover = type == 10 || type == 11;
                    TileData data = new TileData();
                    data.X = x;
                    data.Y = y;
                    data.Exist = type != 0;
                    data.MainPlayObject = cover || type == 0 ? PlayObject.PlayObjectType.Normal : (PlayObject.PlayObjectType)type;
                    data.FrontPlayObject = cover ? (PlayObject.PlayObjectType)type : PlayObject.PlayObjectType.Normal;
                    GameObject tile = Instantiate(TilePrefab);
                    tile.name = "Tile_" + x + "_" + y;
                    tile.SetActive(true);
                    BoardTiles[x][y] = tile.GetComponent<Tile>();
                    BoardTiles[x][y].Create(data);
                }
            }
            for(int x = 0; x < 9; x++) {
                for(int y = 0; y < 9; y++) {
                    BoardTiles[x][y].Init();
                }
            }
        }

        /// <summary>
        /// Null off the board; with onlyExisting also null for a tile the level leaves out.
        /// </summary>
        public static Tile GetTile(int x, int y, bool onlyExisting) {
            if(x < 0 || y < 0 || x > 8 || y > 8) return null;
            Tile tile = instance.BoardTiles[x][y];
            return onlyExisting && !tile.IsExist() ? null : tile;
        }

        public float GetTileSize() {
            return BoardParent.sizeDelta.x / 9f;
        }

        public float GetWorldTileSize() {
            Vector3[] corners = new Vector3[4];
            BoardParent.GetWorldCorners(corners);
            return (corners[2].x - corners[0].x) / 9f;
        }
    }
}
