using UnityEngine;
using System.Collections.Generic;
using A_pathfinding;

namespace BubbleShooter
{
    /// <summary>
    /// One place in GameGrid.BallCellsGrid. Neighbors always has six entries (same row left and
    /// right, two above, two below), null past the grid's edge. BallSearchNode is active while the
    /// cell holds a ball.
    /// </summary>
    public class GridBallCell
    {
        public Ball ContainedBall;
        public List<GridBallCell> Neighbors = new List<GridBallCell>();
        public node BallSearchNode = new node();
        public Vector3 LocalPositionInParent;

        public GridBallCell(Vector3 localPosition)
        {
            LocalPositionInParent = localPosition;
        }

        public Vector3 GetWorldPosition()
        {
            return GameGrid.instance.BallsParent.TransformPoint(LocalPositionInParent);
        }

        public override string ToString()
        {
            return ContainedBall != null ? ContainedBall.name : "-";
        }

        Ball Remove()
        {
            var ball = ContainedBall;
            ContainedBall = null;
            BallSearchNode.isActive = false;
            return ball;
        }

        /// <summary>
        /// The boosted ball that was shot pops with the rest but scores nothing.
        /// </summary>
        public void OnBallHit(Ball hitter, out bool addScore)
        {
            addScore = ContainedBall != null && (ContainedBall != hitter || hitter.boostType == BoostGui.BoostType.None);
            ForceDestroy();
        }

        public void ForceDestroy()
        {
            if (ContainedBall != null)
            {
                Object.Destroy(Remove().gameObject);
            }
        }

        public void OnBallFall()
        {
            var ball = Remove();
            ball.GetComponent<CircleCollider2D>().enabled = false;
            BallsAnimations.instance.AnimateBallFall(ball);
        }
    }
}
