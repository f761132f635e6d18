using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BubbleShooter
{
    /// <summary>
    /// The shooter: the ball waiting at ShootingBallPos, its aim dots, its trail and the boost and
    /// super aim it carries.
    /// </summary>
    public class PlayerHandler : MonoBehaviour
    {
        public static PlayerHandler instance;
        public Transform ShootingBallPos;
        public Ball ShootingBall;
        public GameObject BallTrail;
        public GameObject DotPrefab;

        public bool IsSwitchingBall;
        public bool IsSuperAim;
        public bool IsBoostActive;

        private List<GameObject> mDots = new List<GameObject>();

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            CreateShootingBall();
        }

        /// <summary>
        /// The new ball takes a colour still on the grid (any colour when only spikes are left).
        /// A shot ball that never got a cell (a SuperBall, or one with nowhere to land) goes now.
        /// The new ball grows in while IsSwitchingBall holds the next aim back.
        /// </summary>
        public void CreateShootingBall()
        {
            if (ShootingBall != null && ShootingBall.GridCell == null)
            {
                Destroy(ShootingBall.gameObject);
            }
            var types = new List<Ball.BallType>();
            for (var c = 0; c < GameGrid.instance.BallCellsGrid.Count; c++)
            {
                for (var r = 0; r < GameGrid.instance.BallCellsGrid[c].Count; r++)
                {
                    var cell = GameGrid.instance.BallCellsGrid[c][r];
                    if (cell != null && cell.ContainedBall != null && cell.ContainedBall.type != Ball.BallType.Spike && !types.Contains(cell.ContainedBall.type))
                    {
                        types.Add(cell.ContainedBall.type);
                    }
                }
            }
            var type = types.Count > 0 ? types[Random.Range(0, types.Count)] : (Ball.BallType)Random.Range(0, (int)Ball.BallType.Spike);
            ShootingBall = GameGrid.instance.NewBall(type, Ball.BallSubType.None);
            ShootingBall.transform.SetParent(ShootingBallPos, false);
            ShootingBall.transform.position = ShootingBallPos.position;
            StartCoroutine(SwitchBall());
        }

        IEnumerator SwitchBall()
        {
            IsSwitchingBall = true;
            var ball = ShootingBall.transform;
            for (var t = 0f; t < 0.2f && GameHandler.ShowVisual(); t += Time.deltaTime)
            {
                ball.localScale = Vector3.one * (t / 0.2f);
                yield return null;
            }
            ball.localScale = Vector3.one;
            IsSwitchingBall = false;
        }

        /// <summary>
        /// One dot at each of data.PathPoints; null hides them all.
        /// </summary>
        public void ShowBallPath(ShootBallData data)
        {
            var count = data == null ? 0 : data.PathPoints.Count;
            for (var i = 0; i < Mathf.Max(count, mDots.Count); i++)
            {
                if (i == mDots.Count)
                {
                    mDots.Add(Instantiate(DotPrefab, transform));
                }
                if (i < count)
                {
                    mDots[i].transform.position = data.PathPoints[i];
                }
                mDots[i].SetActive(i < count);
            }
        }

        public void OnBoostFired()
        {
            IsBoostActive = false;
        }
    }
}
