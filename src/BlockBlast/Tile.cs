/*
 * Represents one board cell: it holds the cell's TileData, places and colors itself on the board,
 * draws border strips where the cell meets the outside and records its neighbors and the nearest
 * existing cell above. It keeps the PlayObjects occupying the cell and tells GameHandler when the
 * cell becomes free or taken and when Spreading objects arrive or leave. Hits come in through
 * OnDirectHit and OnHitByNeighbor. Two flags limit each cell to one direct hit and one neighbor
 * hit until GameHandler raises OnMoveFinishEvent. Create must run before Init, and Init asks
 * Board.GetTile about the surrounding cells.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BlockBlast {
    public class Tile : MonoBehaviour {
        public TileData tileData;
        public SpriteRenderer TileImage;
        /// <summary>
        /// IsCreationSpot and IsBottomSpot are set by SetNeighbors. Each is true only when no
        /// existing cell lies within 12 rows above, or below, in this column.
        /// </summary>
        public bool IsCreationSpot;
        public bool IsBottomSpot;
        /// <summary>
        /// Nearest existing cell above in the same column, skipping non-existing gaps; it stays
        /// null when none lies within 12 rows.
        /// </summary>
        public Tile TileAbove;
        /// <summary>
        /// Objects layered in this cell, kept free of duplicates by OnPlayObjectEnter and
        /// OnPlayObjectExit. List order decides which object GetFallDownObject, GetUnFallingObject
        /// and GetMainObject pick.
        /// </summary>
        public List<PlayObject> ObjectsInTile = new List<PlayObject>();
        /// <summary>
        /// Up to four orthogonal cells, added in right, left, up, down order, for which
        /// Board.GetTile with false returned non-null.
        /// </summary>
        public List<Tile> Neighbors = new List<Tile>();

        private bool TileHittedDirect;
        private bool TileHittedByNeighbor;

        public void Create(TileData data) {
            tileData = data;
        }

        /// <summary>
        /// SetPosition must run before any object is created, because CreatePlayObject copies this
        /// cell's local position. A front object is added only when FrontPlayObject is not Normal,
        /// so Normal there means no front layer.
        /// </summary>
        public void Init() {
            SetGraphics();
            SetPosition();
            SetNeighbors();
            SetBoarders();
            if(IsExist()) {
                CreatePlayObject(true, tileData.MainPlayObject);
            }
            if(IsExist() && tileData.FrontPlayObject != PlayObject.PlayObjectType.Normal) {
                CreatePlayObject(true, tileData.FrontPlayObject);
            }
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        }

        /// <summary>
        /// Takes an object from GameHandler, puts it at this cell's x and y with z -2 (the cell
        /// itself sits at -1) and passes this cell to its TileChanged.
        /// </summary>
        public void CreatePlayObject(bool disableObjectiveCreation, PlayObject.PlayObjectType playObjectType) {
            PlayObject playObject = GameHandler.instance.GetPlayObjectToCreate(disableObjectiveCreation, playObjectType);
            playObject.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -2f);
            playObject.TileChanged(this);
        }

        /// <summary>
        /// Scales the sprite so one cell spans tileSize, then centers the cell's column and row
        /// inside BoardParent; e.g. with a 720-wide parent and tileSize 80, column 0 lands at -360
        /// + 0 + 40 = -320 and column 8 at 320.
        /// </summary>
        private void SetPosition() {
            float tileSize = Board.instance.GetTileSize();
            transform.SetParent(Board.instance.BoardParent, false);
            float xScale = tileSize / TileImage.sprite.bounds.size.x;
            float yScale = tileSize / TileImage.sprite.bounds.size.y;
            transform.localScale = new Vector3(xScale, yScale, 0);
            float x = -(Board.instance.BoardParent.sizeDelta.x / 2f) + tileSize * GetX() + tileSize * 0.5f;
            float y = -(Board.instance.BoardParent.sizeDelta.y / 2f) + tileSize * GetY() + tileSize * 0.5f;
            transform.localPosition = new Vector3(x, y, -1f);      
        }

        /// <summary>
        /// Checkerboard coloring: when X and Y share parity the cell takes TileColors[0], otherwise
        /// TileColors[1]; e.g. (2,4) and (1,3) get the first color and (1,2) the second.
        /// Non-existing cells hide their sprite.
        /// </summary>
        private void SetGraphics() {
            TileImage.enabled = IsExist();
            bool bothEven = (tileData.X % 2) == 0 && (tileData.Y % 2) == 0;
            bool bothOdd = (tileData.X % 2) == 1 && (tileData.Y % 2) == 1;
            TileImage.color = (bothEven || bothOdd) ? ReferanceHandler.instance.TileColors[0] : ReferanceHandler.instance.TileColors[1];
        }

        /// <summary>
        /// Applies the same checkerboard rule, but derives column and row from the current local
        /// position instead of tileData.
        /// </summary>
        public void SetGraphicsSS() {
            int x = (int)(transform.localPosition.x / 80f) + 4;
            int y = (int)(transform.localPosition.y / 80f) + 4;
            bool bothEven = (x % 2) == 0 && (y % 2) == 0;
            bool bothOdd = (x % 2) == 1 && (y % 2) == 1;
            TileImage.color = (bothEven || bothOdd) ? ReferanceHandler.instance.TileColors[0] : ReferanceHandler.instance.TileColors[1];
        }

        /// <summary>
        /// Each has flag is true when the lookup on that side returns null, so a strip is drawn
        /// where the cell touches the outside. A corner square is added only when both adjacent
        /// sides and the diagonal are all missing.
        /// </summary>
        private void SetBoarders() {
            if(!IsExist()) return;
            bool hasLeft = Board.GetTile(GetX() - 1, GetY(), true) == null;
            bool hasRight = Board.GetTile(GetX() + 1, GetY(), true) == null;
            bool hasTop = Board.GetTile(GetX(), GetY() + 1, true) == null;
            bool hasBottom = Board.GetTile(GetX(), GetY() - 1, true) == null;
            bool hasLeftTop = hasLeft && hasTop && Board.GetTile(GetX() - 1, GetY() + 1, true) == null;
            bool hasRightTop = hasRight && hasTop && Board.GetTile(GetX() + 1, GetY() + 1, true) == null;
            bool hasLeftBottom = hasBottom && hasLeft && Board.GetTile(GetX() - 1, GetY() - 1, true) == null;
            bool hasRightBottom = hasBottom && hasRight && Board.GetTile(GetX() + 1, GetY() - 1, true) == null;

            // Strips are 7% of the sprite width thick and offset by half a sprite plus half a
            // strip, so they sit just outside the cell edge; a sprite 1 unit wide gives thickness
            // 0.07 and offset 0.535.
            float size = TileImage.sprite.bounds.size.x;
            float width = size * 0.07f;
            float boarderMargin = size * 0.5f + width * 0.5f;
            if(hasLeft) CreateBoarder(new Vector3(-boarderMargin, 0, 0), new Vector2(width, size));
            if(hasRight) CreateBoarder(new Vector3(boarderMargin, 0, 0), new Vector2(width, size));
            if(hasTop) CreateBoarder(new Vector3(0, boarderMargin, 0), new Vector2(size, width));
            if(hasBottom) CreateBoarder(new Vector3(0, -boarderMargin, 0), new Vector2(size, width));
            if(hasLeftTop) CreateBoarder(new Vector3(-boarderMargin, boarderMargin, 0), new Vector2(width, width));
            if(hasRightTop) CreateBoarder(new Vector3(boarderMargin, boarderMargin, 0), new Vector2(width, width));
            if(hasLeftBottom) CreateBoarder(new Vector3(-boarderMargin, -boarderMargin, 0), new Vector2(width, width));
            if(hasRightBottom) CreateBoarder(new Vector3(boarderMargin, -boarderMargin, 0), new Vector2(width, width));
        }

        /// <summary>
        /// Dividing by the cell sprite's bounds makes sizeDelta come out in the cell's local units
        /// when EmptyImage's sprite has those same bounds.
        /// </summary>
        private void CreateBoarder(Vector3 localPosition, Vector2 sizeDelta) {
            Transform boarder = Instantiate(Board.instance.EmptyImage).transform;
            boarder.SetParent(transform, false);
            float xScale = sizeDelta.x / TileImage.sprite.bounds.size.x;
            float yScale = sizeDelta.y / TileImage.sprite.bounds.size.y;
            boarder.localScale = new Vector3(xScale, yScale, 1f);
            boarder.localPosition = localPosition;
            boarder.GetComponent<SpriteRenderer>().color = ReferanceHandler.instance.BoarderColor;
        }

        private void SetNeighbors() {
            if(Board.GetTile(GetX() + 1, GetY(), false) != null) {
                Neighbors.Add(Board.GetTile(GetX() + 1, GetY(), false));
            }
            if(Board.GetTile(GetX() - 1, GetY(), false) != null) {
                Neighbors.Add(Board.GetTile(GetX() - 1, GetY(), false));
            }
            if(Board.GetTile(GetX(), GetY() + 1, false) != null) {
                Neighbors.Add(Board.GetTile(GetX(), GetY() + 1, false));
            }
            if(Board.GetTile(GetX(), GetY() - 1, false) != null) {
                Neighbors.Add(Board.GetTile(GetX(), GetY() - 1, false));
            }
            int row = GetY();
            int column = GetX();

            // The upward scan stops at the first existing cell and skips gaps: for a cell at row 3
            // with row 4 missing and row 5 existing, i=1 sets IsCreationSpot true, then i=2 makes
            // row 5 the TileAbove and resets IsCreationSpot to false.
            for(int i = 1; i < 13; i++) {
                Tile tile = Board.GetTile(column, row + i, false);
                if(tile != null && tile.IsExist() && TileAbove == null) {
                    TileAbove = tile;
                    IsCreationSpot = false;
                    break;
                } else if(tile == null || tile.IsExist() == false) {
                    IsCreationSpot = true;
                }
            }

            for(int i = 1; i < 13; i++) {
                Tile tile = Board.GetTile(column, row - i, false);
                if(tile != null && tile.IsExist()) {
                    IsBottomSpot = false;
                    break;
                } else if(tile == null || tile.IsExist() == false) {
                    IsBottomSpot = true;
                }
            }
                
        }

        public int GetX() { return tileData.X; }
        public int GetY() { return tileData.Y; }
        public bool IsExist() { return tileData.Exist; }

        public PlayObject GetFallDownObject() {
            // top of the playobjects
            PlayObject playObject = null;
            // Scanning goes on after a match, so the last object in list order that CanFallDown
            // wins. A StayBlock anywhere in the list makes the cell return null, even when it
            // comes after a fallable object.
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].CanFallDown()) {
                    playObject = ObjectsInTile[i];
                }
                if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock) {
                    return null; // handle stay blocks
                }
            }

            return playObject; 
        }

        /// <summary>
        /// Returns the last UnmatchableDestroyStay or Spreading object, or null when there is none.
        /// The enter and exit handlers use it to decide whether to report the cell as taken or
        /// free.
        /// </summary>
        public PlayObject GetUnFallingObject() {
            PlayObject playObject = null;
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading) {
                    playObject = ObjectsInTile[i];
                }
            }

            return playObject;
        }

        /// <summary>
        /// Returns the first object whose IsMain is true; IsFree, OnSelect and OnUnSelect all
        /// depend on it.
        /// </summary>
        public PlayObject GetMainObject() {
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].IsMain()) {
                    return ObjectsInTile[i];
                }
            }

            return null;
        }

        public PlayObject GetSpreading() {
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading) {
                    return ObjectsInTile[i];
                }
            }
            return null;
        }

        public void OnMoveFinish() {
            TileHittedDirect = false;
            TileHittedByNeighbor = false;
        }

        public void OnPlayObjectEnter(PlayObject playObject) {
            // The Contains check keeps ObjectsInTile free of duplicates if the same object enters
            // twice.
            if(!ObjectsInTile.Contains(playObject)) {
                ObjectsInTile.Add(playObject);
            }
            // if this tile is a fall spot and it's not free anymore, gravity will not work for now
            if(!IsFree() && GetUnFallingObject() != null) {
                GameHandler.instance.OnTileFree(this, false);
            }
            if(playObject.MainType == PlayObject.PlayObjectType.Spreading && !GameHandler.instance.SpreadingTiles.Contains(this)) {
                GameHandler.instance.SpreadingTiles.Add(this);
            }
        }

        public void OnPlayObjectExit(PlayObject playObject) {
            if(ObjectsInTile.Contains(playObject)) {
                ObjectsInTile.Remove(playObject);
            }
            // if this is a fall spot and it is free now, then call this method later
            if(IsFree() && GetUnFallingObject() == null) {
                GameHandler.instance.OnTileFree(this, true);
            }
            // Any Spreading object leaving sets GameHandler.HitSpreading and removes this cell
            // from SpreadingTiles.
            if(playObject.MainType == PlayObject.PlayObjectType.Spreading) {
                GameHandler.instance.HitSpreading = true;
                if(GameHandler.instance.SpreadingTiles.Contains(this)) {
                    GameHandler.instance.SpreadingTiles.Remove(this);
                }
            }
        }

        public bool IsFree() {
            return GetMainObject() == null;
        }

        public bool IsBlocked() {
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Requires a main object: GetMainObject returns null on a free cell, and the call would
        /// then throw.
        /// </summary>
        public void OnSelect(PlayObject.PlayObjectType creationType) {
            GetMainObject().OnSelect(creationType);
        }

        public void OnUnSelect() {
            GetMainObject().OnUnselect();
        }

        /// <summary>
        /// Calling OnHitByNeighbor on this cell first also sets TileHittedByNeighbor. When a direct
        /// hit on an adjacent cell later spreads here in the same move, these objects are then not
        /// hit a second time.
        /// </summary>
        public void OnDirectHit(PlayObject.PlayObjectType creationType, CounterByReferance counter, float delay, List<Tile> affectedTiles, PlayObject.PlayObjectColor changeToColor, bool ignoreEffect) {
            if(TileHittedDirect) return;
            // create counter's first tile to hit everything in current tile
            OnHitByNeighbor(counter, delay);
            // if current tile can hit it's neigborhood
            if(CanHitNeighbors()) {
                // Neighbors are hit DistanceDelay later than this cell. They receive only
                // OnHitByNeighbor, so the hit spreads exactly one cell outward.
                HitNeighbors(counter, delay + GameHandler.instance.DistanceDelay);
            }
            TileHittedDirect = true;
            
            // Walks backward so that, if a hit removes an object from ObjectsInTile, the entries
            // not yet visited keep their indices.
            for(int i = ObjectsInTile.Count - 1; i >= 0; i--) {
                // create boost or change her color
                if(creationType != PlayObject.PlayObjectType.Normal && ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Normal || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Normal &&  changeToColor != PlayObject.PlayObjectColor.Non) {
                    // && binds before ||, so a Normal object changes type when a boost is being
                    // created or a color change is asked for. With creationType Normal and
                    // changeToColor Non, a Normal object goes to ReciveHit instead.
                    ObjectsInTile[i].ChangeType(creationType, counter, delay, changeToColor);
                } else { // send it to list, hit her later
                    ObjectsInTile[i].ReciveHit(counter, delay, affectedTiles, ignoreEffect);
                }
            }
        }

        /// <summary>
        /// Hits only objects whose CanBeHitByNeighbor is true, with an affected list holding just
        /// this cell and ignoreEffect false.
        /// </summary>
        public void OnHitByNeighbor(CounterByReferance counter, float delay) {
            if(TileHittedByNeighbor) return;
            TileHittedByNeighbor = true;
            // if playobject can be hitted, send ot to list, hit her later
            for(int i = ObjectsInTile.Count - 1; i >= 0; i--) {
                if(ObjectsInTile[i].CanBeHitByNeighbor()) {
                    ObjectsInTile[i].ReciveHit(counter, delay, new List<Tile>() { this }, false);
                }
            }
        }

        private void HitNeighbors(CounterByReferance counter, float delay) {
            for(int i = 0; i < Neighbors.Count; i++) {
                Neighbors[i].OnHitByNeighbor(counter, delay);
            }
        }

        /// <summary>
        /// False for an empty cell or when any object has one of the five listed types; e.g. a lone
        /// Normal passes, while a Normal with a TileCollectable does not.
        /// </summary>
        private bool CanHitNeighbors() {
            if(ObjectsInTile.Count == 0) return false;
            bool has = true;
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay || 
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable || 
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading) {
                    has = false;
                }
            }
            return has;
        }

        /// <summary>
        /// An existing empty cell qualifies; any object of the seven listed types rules the cell
        /// out.
        /// </summary>
        public bool CanUseForSpreading() {
            if(!IsExist()) return false;
            if(ObjectsInTile.Count == 0) return true;
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay || 
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable || 
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Needs an existing, non-empty cell that holds at least one Normal object or boost.
        /// </summary>
        public bool CanUseForShuffle() {
            if(!IsExist()) return false;
            if(ObjectsInTile.Count == 0) return false;
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Normal || ObjectsInTile[i].IsBoost()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads TileAbove, so a key beyond a gap of missing cells still counts.
        /// </summary>
        public bool IsUnderKey() {
            if(TileAbove != null) {
                for(int i = 0; i < TileAbove.ObjectsInTile.Count; i++) {
                    if(TileAbove.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey) {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsContainJelly() {
            for(int i = 0; i < ObjectsInTile.Count; i++) {
                if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable) {
                    return true;
                }
            }
            return false;     
        }

        /// <summary>
        /// Checks only the orthogonal Neighbors for an UnmatchableDestroyFall object; IsNextToIce
        /// does the same for UnmatchableDestroyStay.
        /// </summary>
        public bool IsNextToBox() {
            for(int i = 0; i < Neighbors.Count; i++) {
                for(int j = 0; j < Neighbors[i].ObjectsInTile.Count; j++) {
                    if(Neighbors[i].ObjectsInTile[j].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall) {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsNextToIce() {
            for(int i = 0; i < Neighbors.Count; i++) {
                for(int j = 0; j < Neighbors[i].ObjectsInTile.Count; j++) {
                    if(Neighbors[i].ObjectsInTile[j].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay) {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Serializable so Unity can store it. X and Y are grid coordinates, Exist marks a real cell,
    /// and the three types name the back, main and front layers.
    /// </summary>
    [System.Serializable]
    public class TileData {
        public int X;
        public int Y;
        public bool Exist;
        public PlayObject.PlayObjectType BackPlayObject;
        public PlayObject.PlayObjectType MainPlayObject;
        public PlayObject.PlayObjectType FrontPlayObject;
    }
}
