using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BubbleShooter
{
    /// <summary>
    /// Plays the level by itself when GameHandler.BotTest is set: each turn it traces aims across
    /// the upper half circle and shoots the one whose landing cell joins the most balls of the
    /// shooting ball's colour.
    /// </summary>
    public class BotHandler : MonoBehaviour
    {
        public static BotHandler instance;
        public GameObject BackToEditorButton;
        public float AimStep = 3f;

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            StartCoroutine(PlayC());
        }

        IEnumerator PlayC()
        {
            while (!GameEvents.instance.IsGameOver)
            {
                yield return null;
                if (GridMovement.instance.BallsReady && !InputHandler.instance.BallShooted && !PlayerHandler.instance.IsSwitchingBall)
                {
                    InputHandler.instance.ShootBall(FindBestAim());
                }
            }
        }

        /// <summary>
        /// Ties go to a random one of the aims that share the best count.
        /// </summary>
        Vector3 FindBestAim()
        {
            var start = PlayerHandler.instance.ShootingBallPos.position;
            var bestAims = new List<Vector3>();
            var bestCount = -1;
            for (var angle = AimStep; angle < 180; angle += AimStep)
            {
                var aim = start + new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0) * 10;
                var data = new ShootBallData();
                data.BallType = PlayerHandler.instance.ShootingBall.type;
                data.HitPoints.Add(start);
                InputHandler.instance.RayStart(aim, data);
                data.AnalyzeData();
                GameHandler.instance.CalculateBallShootData(data, true);
                if (data.closestCell == null)
                {
                    continue;
                }
                var count = CountJoined(data.closestCell, data.BallType);
                if (count > bestCount)
                {
                    bestCount = count;
                    bestAims.Clear();
                }
                if (count == bestCount)
                {
                    bestAims.Add(aim);
                }
            }
            return bestAims.Count > 0 ? bestAims[Random.Range(0, bestAims.Count)] : start + Vector3.up;
        }

        /// <summary>
        /// Balls of the type that a ball placed in the cell would link to.
        /// </summary>
        int CountJoined(GridBallCell cell, Ball.BallType type)
        {
            var joined = new List<GridBallCell>();
            joined.Add(cell);
            for (var i = 0; i < joined.Count; i++)
            {
                for (var k = 0; k < joined[i].Neighbors.Count; k++)
                {
                    var next = joined[i].Neighbors[k];
                    if (next != null && next.ContainedBall != null && next.ContainedBall.type == type && !joined.Contains(next))
                    {
                        joined.Add(next);
                    }
                }
            }
            return joined.Count - 1;
        }
    }
}
