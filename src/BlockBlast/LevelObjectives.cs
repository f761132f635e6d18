using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast {
    /// <summary>
    /// The level's goals, as the level builder sets them: keys to bring down, pieces of the first
    /// colours to collect, all ice (ice and ice blocks) and boxes. Each goal in use takes the next
    /// icon slot and shows what is left.
    /// </summary>
    public class LevelObjectives : MonoBehaviour {
        public static LevelObjectives instance;
        public Image[] ObjectiveImages;
        public Text[] ObjectiveTexts;
        public int KeyTypes;
        public int CollectTypes;
        // Indexed by goal: keys, collect, ice, boxes.
        public int[] Left = new int[4];
        public bool[] InUse = new bool[4];
        private int[] slots = new int[4];
        private const int Keys = 0, Collect = 1, Ice = 2, Boxes = 3;

        void Awake() {
            instance = this;
        }

        /// <summary>
        /// The ice goal starts at 0 and counts the ice that the board then creates.
        /// </summary>
        public void SetObjectives(int keyTypes, int keys, int collectTypes, int collect, bool ice, int boxes) {
            KeyTypes = keyTypes;
            CollectTypes = collectTypes;
            Left = new int[] { keys, collect, 0, boxes };
            InUse = new bool[] { keys > 0, collect > 0, ice, boxes > 0 };
            PlayObject.PlayObjectType[] types = { PlayObject.PlayObjectType.MissionKey, PlayObject.PlayObjectType.Normal, PlayObject.PlayObjectType.FallBlock, PlayObject.PlayObjectType.UnmatchableDestroyFall };
            PlayObject.PlayObjectColor[] colors = { PlayObject.PlayObjectColor.Bunny, PlayObject.PlayObjectColor.Blue, PlayObject.PlayObjectColor.Non, PlayObject.PlayObjectColor.Non };
            int slot = 0;
            for(int i = 0; i < 4; i++) {
                slots[i] = InUse[i] ? slot : -1;
                if(InUse[i]) {
                    ObjectiveImages[slot].sprite = PlayObject.GetSpriteByMainType(types[i], colors[i]);
                    slot++;
                }
            }
            for(int i = 0; i < ObjectiveImages.Length; i++) {
                ObjectiveImages[i].gameObject.SetActive(i < slot);
            }
            ShowLeft();
        }

        public int GetObjectiveCount() {
            int count = 0;
            for(int i = 0; i < 4; i++) {
                if(InUse[i]) count++;
            }
            return count;
        }

        public void OnPlayobjectCreated(PlayObject po) {
            if(GetGoal(po) == Ice) {
                Left[Ice]++;
                ShowLeft();
            }
        }

        /// <summary>
        /// Counts the piece toward its goal and gives that goal's icon position; Vector3.zero when
        /// no goal wants it. Keys count in OnKeyStatusChange.
        /// </summary>
        public Vector3 OnPlayobjectDestroyed(PlayObject po) {
            int goal = GetGoal(po);
            if(goal < 0 || Left[goal] == 0) return Vector3.zero;
            if(goal != Keys) Count(goal);
            return ObjectiveImages[slots[goal]].transform.position;
        }

        public void OnKeyStatusChange(PlayObject.PlayObjectColor color, bool collected) {
            if(collected && InUse[Keys] && Left[Keys] > 0) Count(Keys);
        }

        /// <summary>
        /// True while the key goal needs more keys than are on the board, at most one a key type.
        /// </summary>
        public bool NeedsKey(int keysOnBoard) {
            return InUse[Keys] && keysOnBoard < Mathf.Min(Left[Keys], KeyTypes);
        }

        private int GetGoal(PlayObject po) {
            int goal = -1;
            switch(po.MainType) {
                case PlayObject.PlayObjectType.MissionKey:
                    goal = Keys;
                    break;
                case PlayObject.PlayObjectType.Normal:
                    if((int)po.SubType <= CollectTypes) goal = Collect;
                    break;
                case PlayObject.PlayObjectType.FallBlock:
                case PlayObject.PlayObjectType.UnmatchableDestroyStay:
                    goal = Ice;
                    break;
                case PlayObject.PlayObjectType.UnmatchableDestroyFall:
                    goal = Boxes;
                    break;
            }
            return goal >= 0 && InUse[goal] ? goal : -1;
        }

        private void Count(int goal) {
            Left[goal]--;
            ShowLeft();
            for(int i = 0; i < 4; i++) {
                if(InUse[i] && Left[i] > 0) return;
            }
            GameHandler.instance.ObjectivesMet = true;
        }

        private void ShowLeft() {
            for(int i = 0; i < 4; i++) {
                if(InUse[i]) ObjectiveTexts[slots[i]].text = Left[i].ToString();
            }
        }
    }
}
