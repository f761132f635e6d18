using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// The level's rules: score, moves, and the end. Three stars take MaxScore ("s3"); a win gives
    /// at least one.
    /// </summary>
    public class GameEvents : MonoBehaviour
    {
        public static GameEvents instance;
        public int MaxScore;
        public int MaxMoves;
        public int Score;
        public int MovesMade;
        public bool IsGameOver;
        public Text ResultText;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// position is in BallsParent's space unless isWorldPosition; it places the score pop.
        /// </summary>
        public void AddScore(int amount, Vector3 position, bool isWorldPosition)
        {
            Score += amount;
            GameGui.instance.ShowScorePop(amount, isWorldPosition ? position : GameGrid.instance.BallsParent.TransformPoint(position));
        }

        public void OnBallShooted(Ball ball)
        {
            MovesMade++;
        }

        /// <summary>
        /// A bot has no one to buy moves, so it loses at once.
        /// </summary>
        public void OnFinishTurn()
        {
            if (GameGrid.instance.GetHighestBall() == null)
            {
                GameOver(true);
            }
            else if (MovesMade >= MaxMoves)
            {
                if (GameHandler.BotTest)
                {
                    GameOver(false);
                }
                else
                {
                    PanelController.instance.NoMoreMoves.Show();
                }
            }
        }

        public void OnMoreMoves(int amount)
        {
            MaxMoves += amount;
            GameGui.instance.Refresh();
        }

        public void OnDidntGetMoreMoves()
        {
            GameOver(false);
        }

        /// <summary>
        /// A win is kept for the map through MapPositioner.SaveWin.
        /// </summary>
        void GameOver(bool win)
        {
            IsGameOver = true;
            var stars = Mathf.Clamp(Score * 3 / MaxScore, 1, 3);
            var level = GameHandler.CurrentLevel;
            if (win && level > 0)
            {
                MapPositioner.SaveWin(level, stars);
            }
            ResultText.text = (win ? "Level complete\n" + stars + " stars" : "Level failed") + "\nscore " + Score;
            Debug.Log("Level " + level + ": " + ResultText.text.Replace("\n", ", "));
            PanelController.instance.GameOver.Show();
        }
    }
}
