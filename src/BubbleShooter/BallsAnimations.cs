using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BubbleShooter
{
    /// <summary>
    /// The shot's flight, the nudge of the balls around where it lands and the fall of cut-off
    /// balls. Without visuals each ends at once.
    /// </summary>
    public class BallsAnimations : MonoBehaviour
    {
        public static BallsAnimations instance;
        public bool BallShootAnimating;
        public float ShootSpeed = 15f;
        public float HitPush = 0.08f;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Flies the ball through data.HitPoints (the first is the shooter) and on to the cell.
        /// </summary>
        public void AnimateBallShoot(Ball ball, ShootBallData data, GridBallCell cell)
        {
            if (!GameHandler.ShowVisual())
            {
                BallShootAnimating = false;
                return;
            }
            StartCoroutine(ShootC(ball, data, cell));
        }

        IEnumerator ShootC(Ball ball, ShootBallData data, GridBallCell cell)
        {
            for (var i = 1; i <= data.HitPoints.Count; i++)
            {
                var target = i < data.HitPoints.Count ? data.HitPoints[i] : cell != null ? cell.GetWorldPosition() : ball.transform.position;
                while (ball.transform.position != target)
                {
                    ball.transform.position = Vector3.MoveTowards(ball.transform.position, target, ShootSpeed * Time.deltaTime);
                    yield return null;
                }
            }
            BallShootAnimating = false;
        }

        /// <summary>
        /// Pushes each ball away from centre (BallsParent space) and back to its cell.
        /// </summary>
        public void AnimateBallHit(List<Ball> balls, Vector3 centre)
        {
            if (GameHandler.ShowVisual() && balls.Count > 0)
            {
                StartCoroutine(HitC(balls, centre));
            }
        }

        IEnumerator HitC(List<Ball> balls, Vector3 centre)
        {
            var done = false;
            for (var t = 0f; !done; t += Time.deltaTime)
            {
                done = t >= 0.2f;
                var push = done ? 0 : HitPush * Mathf.Sin(t / 0.2f * Mathf.PI);
                for (var i = 0; i < balls.Count; i++)
                {
                    // A ball that popped or fell meanwhile is left alone.
                    if (balls[i] != null && balls[i].GridCell.ContainedBall == balls[i])
                    {
                        var home = balls[i].GridCell.LocalPositionInParent;
                        balls[i].transform.localPosition = home + (home - centre).normalized * push;
                    }
                }
                yield return null;
            }
        }

        public void AnimateBallFall(Ball ball)
        {
            if (!GameHandler.ShowVisual())
            {
                Destroy(ball.gameObject);
                return;
            }
            StartCoroutine(FallC(ball));
        }

        IEnumerator FallC(Ball ball)
        {
            var speed = 0f;
            ball.transform.SetParent(null, true);
            for (var t = 0f; t < 1f; t += Time.deltaTime)
            {
                speed += 20f * Time.deltaTime;
                ball.transform.position += Vector3.down * speed * Time.deltaTime;
                yield return null;
            }
            Destroy(ball.gameObject);
        }
    }
}
