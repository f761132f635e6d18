/*
 * Keeps the level's texts in step with GameEvents' counters: Create hooks Refresh to GameHandler's
 * move event, and GameEvents also calls Refresh when moves are bought.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// The level's texts: level, moves left and score, refreshed as moves are made,
    /// and a short "+N" pop where balls score.
    /// </summary>
    public class GameGui : MonoBehaviour
    {
        public static GameGui instance;
        public Text LevelText;
        public Text MovesText;
        public Text ScoreText;
        public Text ScorePopPrefab;

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            GameHandler.instance.OnMoveMade += Refresh;
            Refresh();
        }

        public void Refresh()
        {
            LevelText.text = "Level " + GameHandler.CurrentLevel;
            // Moves left is MaxMoves minus MovesMade: 25 allowed and 7 made shows 18. Bought moves
            // raise MaxMoves, so the count goes up.
            MovesText.text = (GameEvents.instance.MaxMoves - GameEvents.instance.MovesMade).ToString();
            ScoreText.text = GameEvents.instance.Score.ToString();
        }

        public void ShowScorePop(int amount, Vector3 position)
        {
            // When visuals are off, no pop is created.
            if (!GameHandler.ShowVisual())
            {
                return;
            }
            var pop = Instantiate(ScorePopPrefab, transform);
            pop.text = "+" + amount;
            pop.transform.position = position;
            pop.gameObject.SetActive(true);
            // Each pop destroys itself after half a second.
            Destroy(pop.gameObject, 0.5f);
        }
    }
}
