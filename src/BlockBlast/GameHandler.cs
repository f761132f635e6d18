using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast {
    /// <summary>
    /// Runs a BlockBlast level: reads the level StartGamePanel hands over, takes the taps, blasts
    /// groups and fires boosts, refills the board after each move and ends the level.
    /// </summary>
    public class GameHandler : MonoBehaviour {
        public static int CurrentLevel;
        public static string CurrentLevelData;
        public static GameHandler instance;

        public GameObject PlayObjectPrefab;
        // Board units a second; 0 finishes falls and animations at once.
        public float MoveDownSpeed;
        // Seconds between hits one tile apart.
        public float DistanceDelay = 0.05f;
        public int Moves;
        public int MaxMoves;
        public int ColorsCount;
        public int Score;
        public bool IsPlaying;
        public bool IsMoveRunning;
        public bool ObjectivesMet;
        public bool HitSpreading;
        public Text MovesText;
        public Text ScoreText;
        public Text LevelText;
        public Text ResultText;
        public BeforeBoostsMessage BeforeBoosts;
        public List<PlayObject> MissionKeys = new List<PlayObject>();
        public List<Tile> SpreadingTiles = new List<Tile>();
        // Tiles waiting for a piece to fall in.
        public List<Tile> FreeTiles = new List<Tile>();
        public event Action OnMoveFinishEvent;

        private List<Tile> selected = new List<Tile>();
        private List<Tile> fired = new List<Tile>();
        private Dictionary<string, int[]> levelValues = new Dictionary<string, int[]>();

        void Awake() {
            instance = this;
        }

        void Start() {
            ((BuyBoostPanel)PanelController.instance.BuyBoost).SetInstance();
            int[,] cells = ReadLevel(CurrentLevelData);
            Moves = MaxMoves = LevelValue("moves", 0);
            ColorsCount = LevelValue("colors", 0);
            LevelObjectives.instance.SetObjectives(LevelValue("keys", 0), LevelValue("keys", 1), LevelValue("collect", 0), LevelValue("collect", 1), LevelValue("ice", 0) > 0, LevelValue("boxes", 0));
            Board.instance.Create(cells);
            ShuffleUntilMove();
            UpdateTexts();
            UIStartObjectivesPanel.instance.SetObjectiveCount(LevelObjectives.instance.GetObjectiveCount());
            UIStartObjectivesPanel.instance.Show(delegate { IsPlaying = true; });
        }

        /// <summary>
        /// A level file has "name value..." lines (moves, colors, keys types count, collect types
        /// count, ice 0/1, boxes count) and nine rows of nine cells, the top row first.
        /// </summary>
        private int[,] ReadLevel(string data) {
            int[,] cells = new int[9, 9];
            int row = 8;
            string[] lines = data.Split('\n');
            for(int i = 0; i < lines.Length; i++) {
                string[] parts = lines[i].Trim().Split(' ');
                if(parts.Length == 9) {
                    for(int x = 0; x < 9; x++) cells[x, row] = int.Parse(parts[x]);
                    row--;
                } else if(parts.Length > 1) {
                    int[] values = new int[parts.Length - 1];
                    for(int j = 1; j < parts.Length; j++) values[j - 1] = int.Parse(parts[j]);
                    levelValues[parts[0]] = values;
                }
            }
            return cells;
        }

        private int LevelValue(string name, int index) {
            return levelValues.ContainsKey(name) ? levelValues[name][index] : 0;
        }

        /// <summary>
        /// Selects the touched tile's group of one colour with the boost it would make, or a boost.
        /// </summary>
        public void OnTouchDownTile(Tile tile) {
            if(!IsPlaying || IsMoveRunning || selected.Contains(tile)) return;
            UnSelect();
            PlayObject main = tile != null ? tile.GetMainObject() : null;
            if(main == null) return;
            if(main.IsBoost()) {
                selected.Add(tile);
                tile.OnSelect(PlayObject.PlayObjectType.Normal);
            } else if(main.MainType == PlayObject.PlayObjectType.Normal) {
                List<Tile> group = GetGroup(tile);
                if(group.Count < 2) {
                    main.OnSelectedOneNotification();
                    return;
                }
                selected = group;
                for(int i = 0; i < group.Count; i++) group[i].OnSelect(GetCreationType(group.Count));
            }
        }

        /// <summary>
        /// A release on the selection plays it; anywhere else drops it.
        /// </summary>
        public void OnTouchUpTile(Tile tile) {
            if(!IsPlaying || IsMoveRunning) return;
            List<Tile> group = selected;
            UnSelect();
            if(tile != null && group.Contains(tile)) StartCoroutine(MoveRoutine(tile, group));
        }

        private void UnSelect() {
            for(int i = 0; i < selected.Count; i++) {
                if(selected[i].GetMainObject() != null) selected[i].OnUnSelect();
            }
            selected = new List<Tile>();
        }

        private List<Tile> GetGroup(Tile start) {
            List<Tile> group = new List<Tile>() { start };
            PlayObject.PlayObjectColor color = start.GetMainObject().SubType;
            for(int i = 0; i < group.Count; i++) {
                for(int j = 0; j < group[i].Neighbors.Count; j++) {
                    Tile next = group[i].Neighbors[j];
                    PlayObject main = next.GetMainObject();
                    if(main != null && main.MainType == PlayObject.PlayObjectType.Normal && main.SubType == color && !group.Contains(next)) group.Add(next);
                }
            }
            return group;
        }

        /// <summary>
        /// A rocket from 5, a bomb from 7, a colour bottle from 9 and a colour bomb from 11.
        /// </summary>
        private PlayObject.PlayObjectType GetCreationType(int count) {
            if(count >= 11) return PlayObject.PlayObjectType.ColorDestroy;
            if(count >= 9) return PlayObject.PlayObjectType.ColorSwitch;
            if(count >= 7) return PlayObject.PlayObjectType.Bomb;
            if(count >= 5) return PlayObject.PlayObjectType.Horizontal;
            return PlayObject.PlayObjectType.Normal;
        }

        private IEnumerator MoveRoutine(Tile touched, List<Tile> group) {
            IsMoveRunning = true;
            CounterByReferance counter = new CounterByReferance();
            fired.Clear();
            if(touched.GetMainObject().IsBoost()) {
                FireBoost(touched, counter, 0f);
            } else {
                PlayObject.PlayObjectType creation = GetCreationType(group.Count);
                // The preview shows a horizontal rocket; either way round is made.
                if(creation == PlayObject.PlayObjectType.Horizontal && UnityEngine.Random.Range(0, 2) == 0) creation = PlayObject.PlayObjectType.Vertical;
                for(int i = 0; i < group.Count; i++) {
                    group[i].OnDirectHit(group[i] == touched ? creation : PlayObject.PlayObjectType.Normal, counter, GetDelay(touched, group[i]), group, PlayObject.PlayObjectColor.Non, false);
                }
            }
            yield return StartCoroutine(Settle(counter));
            // A cloud grows only after a move that hit none.
            if(!HitSpreading) Spread();
            HitSpreading = false;
            ShuffleUntilMove();
            Moves--;
            FinishMove();
            if(ObjectivesMet) {
                StartCoroutine(WinRoutine());
            } else if(Moves <= 0) {
                IsPlaying = false;
                PanelController.instance.NoMoreMoves.Show();
            }
        }

        private void FinishMove() {
            if(OnMoveFinishEvent != null) OnMoveFinishEvent();
            UpdateTexts();
            IsMoveRunning = false;
        }

        /// <summary>
        /// Hits the boost's tiles: a rocket its row or column, a bomb the tiles around, a colour
        /// bottle recolours one other colour to its own, a colour bomb's lightning hits its colour.
        /// A boost among the tiles fires in turn.
        /// </summary>
        private void FireBoost(Tile tile, CounterByReferance counter, float delay) {
            PlayObject boost = tile.GetMainObject();
            PlayObject.PlayObjectType type = boost.MainType;
            PlayObject.PlayObjectColor color = PlayObject.PlayObjectColor.Non;
            List<Tile> tiles = new List<Tile>();
            fired.Add(tile);
            if(type == PlayObject.PlayObjectType.ColorDestroy) {
                tiles = GetNormalTiles(boost.SubType);
            } else if(type == PlayObject.PlayObjectType.ColorSwitch) {
                color = boost.SubType;
                int other = UnityEngine.Random.Range(1, ColorsCount);
                tiles = GetNormalTiles((PlayObject.PlayObjectColor)(other < (int)color ? other : other + 1));
            } else {
                int reach = type == PlayObject.PlayObjectType.Bomb ? 1 : 8;
                for(int x = -reach; x <= reach; x++) {
                    for(int y = -reach; y <= reach; y++) {
                        if(type == PlayObject.PlayObjectType.Horizontal && y != 0 || type == PlayObject.PlayObjectType.Vertical && x != 0) continue;
                        Tile target = Board.GetTile(tile.GetX() + x, tile.GetY() + y, true);
                        if(target != null && target != tile) tiles.Add(target);
                    }
                }
                // The rocket's effect releases the counter once more when its missiles are away.
                if(type != PlayObject.PlayObjectType.Bomb) counter.counter++;
            }
            tile.OnDirectHit(PlayObject.PlayObjectType.Normal, counter, delay, tiles, PlayObject.PlayObjectColor.Non, false);
            if(type == PlayObject.PlayObjectType.ColorDestroy) return;
            for(int i = 0; i < tiles.Count; i++) {
                PlayObject main = tiles[i].GetMainObject();
                if(main != null && main.IsBoost() && !fired.Contains(tiles[i])) {
                    FireBoost(tiles[i], counter, delay + GetDelay(tile, tiles[i]));
                } else {
                    tiles[i].OnDirectHit(PlayObject.PlayObjectType.Normal, counter, delay + GetDelay(tile, tiles[i]), tiles, color, false);
                }
            }
        }

        private float GetDelay(Tile from, Tile to) {
            return DistanceDelay * (Mathf.Abs(from.GetX() - to.GetX()) + Mathf.Abs(from.GetY() - to.GetY()));
        }

        /// <summary>
        /// Existing tiles whose main piece is an ordinary one, of the colour unless it is Non.
        /// </summary>
        private List<Tile> GetNormalTiles(PlayObject.PlayObjectColor color) {
            List<Tile> tiles = new List<Tile>();
            for(int x = 0; x < 9; x++) {
                for(int y = 0; y < 9; y++) {
                    Tile tile = Board.GetTile(x, y, true);
                    if(tile == null || !tile.CanUseForShuffle()) continue;
                    PlayObject main = tile.GetMainObject();
                    if(main.MainType == PlayObject.PlayObjectType.Normal && (color == PlayObject.PlayObjectColor.Non || main.SubType == color)) tiles.Add(tile);
                }
            }
            return tiles;
        }

        /// <summary>
        /// Waits for the hits, lets pieces fall and new ones come in, and sends keys on a bottom
        /// tile out, until no key is left there.
        /// </summary>
        private IEnumerator Settle(CounterByReferance counter) {
            bool keyOut = true;
            while(keyOut) {
                while(counter.counter > 0) yield return null;
                FillBoard(counter);
                while(counter.counter > 0) yield return null;
                keyOut = false;
                for(int i = MissionKeys.Count - 1; i >= 0; i--) {
                    if(MissionKeys[i].CurrentTile.IsBottomSpot) {
                        MissionKeys[i].ActDestroy(counter, 0f, null, false);
                        keyOut = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fills free tiles bottom up, one row a pass: from the tile above when it has a piece that
        /// can fall (ice falls with its piece), or with a new piece at a creation spot. Then the
        /// moved pieces fall to their tiles.
        /// </summary>
        private void FillBoard(CounterByReferance counter) {
            List<PlayObject> moved = new List<PlayObject>();
            bool changed = true;
            while(changed) {
                changed = false;
                Tile[] free = FreeTiles.ToArray();
                Array.Sort(free, delegate(Tile a, Tile b) { return a.GetY() - b.GetY(); });
                for(int i = 0; i < free.Length; i++) {
                    Tile tile = free[i];
                    PlayObject fall = tile.TileAbove != null ? tile.TileAbove.GetFallDownObject() : null;
                    if(!tile.IsFree() || tile.GetUnFallingObject() != null) {
                        FreeTiles.Remove(tile);
                    } else if(fall != null) {
                        List<PlayObject> objects = tile.TileAbove.ObjectsInTile;
                        for(int j = objects.Count - 1; j >= 0; j--) {
                            PlayObject po = objects[j];
                            if(po != fall && po.MainType != PlayObject.PlayObjectType.FallBlock) continue;
                            po.TileChanged(tile);
                            if(!moved.Contains(po)) moved.Add(po);
                        }
                        FreeTiles.Remove(tile);
                        changed = true;
                    } else if(tile.IsCreationSpot) {
                        tile.CreatePlayObject(false, PlayObject.PlayObjectType.Normal);
                        PlayObject created = tile.GetMainObject();
                        created.transform.localPosition += Vector3.up * Board.instance.GetTileSize();
                        moved.Add(created);
                        FreeTiles.Remove(tile);
                        changed = true;
                    }
                }
            }
            for(int i = 0; i < moved.Count; i++) StartCoroutine(FallDown(moved[i], counter));
        }

        private IEnumerator FallDown(PlayObject po, CounterByReferance counter) {
            counter.counter++;
            Vector3 target = po.CurrentTile.transform.localPosition;
            target.z = -2f;
            while(MoveDownSpeed > 0 && po.transform.localPosition != target) {
                po.transform.localPosition = Vector3.MoveTowards(po.transform.localPosition, target, MoveDownSpeed * Time.deltaTime);
                yield return null;
            }
            po.transform.localPosition = target;
            po.OnFinishFallDown();
            counter.counter--;
        }

        /// <summary>
        /// A cloud takes a random neighbour tile that can take it, and the piece there goes.
        /// </summary>
        private void Spread() {
            List<Tile> spots = new List<Tile>();
            for(int i = 0; i < SpreadingTiles.Count; i++) {
                for(int j = 0; j < SpreadingTiles[i].Neighbors.Count; j++) {
                    Tile next = SpreadingTiles[i].Neighbors[j];
                    if(next.CanUseForSpreading() && !spots.Contains(next)) spots.Add(next);
                }
            }
            if(spots.Count == 0) return;
            Tile spot = spots[UnityEngine.Random.Range(0, spots.Count)];
            PlayObject covered = spot.GetMainObject();
            spot.CreatePlayObject(true, PlayObject.PlayObjectType.Spreading);
            if(covered != null) {
                covered.TileChanged(null);
                covered.gameObject.SetActive(false);
            }
        }

        private bool HasMove() {
            for(int x = 0; x < 9; x++) {
                for(int y = 0; y < 9; y++) {
                    Tile tile = Board.GetTile(x, y, true);
                    PlayObject main = tile != null ? tile.GetMainObject() : null;
                    if(main != null && (main.IsBoost() || main.MainType == PlayObject.PlayObjectType.Normal && GetGroup(tile).Count > 1)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With no group and no boost left, the pieces' colours are shuffled until there is one.
        /// </summary>
        private void ShuffleUntilMove() {
            for(int tries = 0; tries < 100 && !HasMove(); tries++) {
                List<Tile> tiles = GetNormalTiles(PlayObject.PlayObjectColor.Non);
                for(int i = tiles.Count - 1; i > 0; i--) {
                    PlayObject a = tiles[i].GetMainObject();
                    PlayObject b = tiles[UnityEngine.Random.Range(0, i + 1)].GetMainObject();
                    PlayObject.PlayObjectColor color = a.SubType;
                    a.Init(PlayObject.PlayObjectType.Normal, b.SubType);
                    b.Init(PlayObject.PlayObjectType.Normal, color);
                }
            }
        }

        /// <summary>
        /// A pooled piece on the board, Init'ed with one of the level's colours. A refill
        /// (disableObjectiveCreation false) brings a key instead while the key goal needs one.
        /// </summary>
        public PlayObject GetPlayObjectToCreate(bool disableObjectiveCreation, PlayObject.PlayObjectType type) {
            PlayObject po = ReferanceHandler.Get(PlayObjectPrefab).GetComponent<PlayObject>();
            po.gameObject.SetActive(true);
            po.transform.SetParent(Board.instance.BoardParent, false);
            po.CurrentTile = null;
            PlayObject.PlayObjectColor color = PlayObject.PlayObjectColor.Non;
            if(!disableObjectiveCreation && type == PlayObject.PlayObjectType.Normal && LevelObjectives.instance.NeedsKey(MissionKeys.Count)) {
                type = PlayObject.PlayObjectType.MissionKey;
                color = (PlayObject.PlayObjectColor)((int)PlayObject.PlayObjectColor.Bunny + UnityEngine.Random.Range(0, LevelObjectives.instance.KeyTypes));
            } else if(type == PlayObject.PlayObjectType.Normal) {
                color = (PlayObject.PlayObjectColor)UnityEngine.Random.Range(1, ColorsCount + 1);
            }
            po.Init(type, color);
            po.transform.localScale = Vector3.one * (Board.instance.GetTileSize() / po.MainSpriteA.sprite.bounds.size.x);
            return po;
        }

        public void OnTileFree(Tile tile, bool free) {
            if(!free) {
                FreeTiles.Remove(tile);
            } else if(!FreeTiles.Contains(tile)) {
                FreeTiles.Add(tile);
            }
        }

        public void OnScoreMade(Vector3 position, int amount) {
            Score += amount;
            UpdateTexts();
            GameObject text = ReferanceHandler.Get(ReferanceHandler.instance.ScoreText);
            text.transform.position = position;
            text.GetComponent<Text>().text = amount.ToString();
            text.SetActive(true);
            StartCoroutine(HideLater(text));
        }

        private IEnumerator HideLater(GameObject target) {
            yield return new WaitForSeconds(0.5f);
            target.SetActive(false);
        }

        /// <summary>
        /// Stars by the moves left: 3 with a third or more, 2 with any. Then the banner shows, each
        /// move left becomes a rocket and every boost on the board fires before the level ends.
        /// </summary>
        private IEnumerator WinRoutine() {
            IsPlaying = false;
            IsMoveRunning = true;
            int stars = Moves * 3 >= MaxMoves ? 3 : Moves > 0 ? 2 : 1;
            if(Moves > 0) {
                bool shown = false;
                BeforeBoosts.Show(delegate { shown = true; });
                while(!shown) yield return null;
                CounterByReferance counter = new CounterByReferance();
                List<Tile> tiles = GetNormalTiles(PlayObject.PlayObjectColor.Non);
                for(; Moves > 0 && tiles.Count > 0; Moves--) {
                    Tile tile = tiles[UnityEngine.Random.Range(0, tiles.Count)];
                    tiles.Remove(tile);
                    tile.GetMainObject().ChangeType(UnityEngine.Random.Range(0, 2) == 0 ? PlayObject.PlayObjectType.Horizontal : PlayObject.PlayObjectType.Vertical, counter, 0f, PlayObject.PlayObjectColor.Non);
                }
                while(counter.counter > 0) yield return null;
                fired.Clear();
                for(int x = 0; x < 9; x++) {
                    for(int y = 0; y < 9; y++) {
                        Tile tile = Board.GetTile(x, y, true);
                        if(tile != null && tile.GetMainObject() != null && tile.GetMainObject().IsBoost() && !fired.Contains(tile)) FireBoost(tile, counter, 0f);
                    }
                }
                yield return StartCoroutine(Settle(counter));
                FinishMove();
            }
            EndLevel(true, stars);
        }

        public void OnMoreMoves(int amount) {
            Moves += amount;
            UpdateTexts();
            IsPlaying = true;
        }

        /// <summary>
        /// A win is kept for the map through MapPositioner.SaveWin.
        /// </summary>
        public void EndLevel(bool won, int stars) {
            IsPlaying = false;
            IsMoveRunning = false;
            if(won) MapPositioner.SaveWin(CurrentLevel, stars);
            ResultText.text = won ? "Level " + CurrentLevel + " complete: " + stars + " stars" : "Level " + CurrentLevel + " failed";
            PanelController.instance.GameOver.Show();
        }

        private void UpdateTexts() {
            MovesText.text = Moves.ToString();
            ScoreText.text = Score.ToString();
            LevelText.text = CurrentLevel.ToString();
        }
    }
}
