/*
 * Holds one traced shot. InputHandler fills HitPoints, BallsHitted, BallHitPosition and TopCell
 * while raycasting. AnalyzeData then derives DidHitBall and the dotted preview PathPoints, and
 * GameHandler adds the landing cell in closestCell.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BubbleShooter
{
    public class ShootBallData
    {
        public Ball.BallType BallType;
        public bool DidHitBall;
        public Vector3 BallHitPosition;
        /// <summary>
        /// Set only when the trace ended on the top boundary, to the nearest top-row cell.
        /// </summary>
        public GridBallCell TopCell;
        /// <summary>
        /// The cell where the ball will rest, filled by GameHandler.CalculateBallShootData; it
        /// stays null when no free cell was found.
        /// </summary>
        public GridBallCell closestCell;

        /// <summary>
        /// Starts with the shooter's position, followed by each point the ray touched, in order.
        /// </summary>
        public List<Vector3> HitPoints = new List<Vector3>();
        public List<Ball> BallsHitted = new List<Ball>();
        public List<Vector3> PathPoints = new List<Vector3>();

        public void AnalyzeData()
        {
            // A top-boundary stop counts as a hit even when no ball was touched.
            DidHitBall = BallsHitted.Count > 0 || TopCell != null;
            PathPoints = CreatePathPoints();
        }

        private List<Vector3> CreatePathPoints()
        {
            var pathPoints = new List<Vector3>();
            // Dots are placed every 0.4 units along the whole polyline, not restarted at each
            // bounce.
            var dotSpacing = 0.4f;
            // Carried from one segment into the next.
            var distanceSinceDot = 0f;
            for (var i = 0; i < HitPoints.Count - 1; i++)
            {
                var distance = Vector3.Distance(HitPoints[i], HitPoints[i + 1]);
                var x = 0f;
                var dotsDone = 0;
                while (x < distance)
                {
                    var pointInBetween = HitPoints[i] + (HitPoints[i + 1] - HitPoints[i]) * (x / distance);
                    var next = pointInBetween + (HitPoints[i + 1] - HitPoints[i]) * (dotSpacing - distanceSinceDot) / distance;
                    // A dot is placed only if the rest of this segment can reach it. Otherwise the
                    // unused length is carried forward. Example: on a first segment of length 1.0,
                    // dots fall at 0.4 and 0.8, and the leftover 0.2 puts the next dot 0.2 into
                    // the second segment.
                    if (distance - x >= dotSpacing - distanceSinceDot)
                    {
                        x += dotSpacing - distanceSinceDot;
                        distanceSinceDot = 0;
                        pathPoints.Add(next);
                        dotsDone++;
                        // Without super aim, the preview stops after three dots on any segment
                        // after the first, showing only the start of each bounce.
                        if(!PlayerHandler.instance.IsSuperAim)
                        {
                            if (i >= 1)
                            {
                                if (dotsDone >= 3)
                                {
                                    return pathPoints;
                                }
                            }
                        }
                    }
                    else
                    {
                        distanceSinceDot += distance - x;
                        break;
                    }
                }
            }
            return pathPoints;
        }
    }
}
