using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace BubbleShooter
{
    /// <summary>
    /// Builds and holds the ball cells. The level's "balls" entry lists the rows from the top, one
    /// letter a ball (R Y G B P for the colours, lowercase for cream, S for spike, any other sign
    /// for none). Every second row from the top is shifted by one radius and has one cell less.
    /// </summary>
    public class GameGrid : MonoBehaviour
    {
        public static GameGrid instance;
        public float BallRadius = 0.25f;
        public int Columns = 10;
        // Empty rows kept below the level's balls, where shots can land.
        public int SpareRows = 12;
        public int DefaultRows = 6;
        public Transform TopBar;
        public Transform BallsParent;
        public Ball BallPrefab;

        public List<List<GridBallCell>> BallCellsGrid = new List<List<GridBallCell>>();

        const string BallCodes = "RYGBPS";
        int height;

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            var rows = new List<string>();
            if (GameHandler.CurrentJsonObject != null)
            {
                var balls = GameHandler.CurrentJsonObject["balls"].AsArray;
                for (var i = 0; i < balls.Count; i++)
                {
                    rows.Add(balls[i]);
                }
            }
            else
            {
                for (var i = 0; i < DefaultRows; i++)
                {
                    var row = "";
                    for (var c = 0; c < Columns; c++)
                    {
                        row += BallCodes[Random.Range(0, (int)Ball.BallType.Spike)];
                    }
                    rows.Add(row);
                }
            }

            height = rows.Count + SpareRows;
            var rowHeight = BallRadius * Mathf.Sqrt(3);
            for (var c = 0; c < Columns; c++)
            {
                BallCellsGrid.Add(new List<GridBallCell>());
                for (var r = 0; r < height; r++)
                {
                    var shift = IsShifted(r) ? 1 : 0;
                    var cell = (GridBallCell)null;
                    if (c + shift < Columns)
                    {
                        cell = new GridBallCell(new Vector3((c - (Columns - 1) * 0.5f) * 2 * BallRadius + shift * BallRadius, r * rowHeight, 0));
                        cell.BallSearchNode.isTop = r == height - 1;
                    }
                    BallCellsGrid[c].Add(cell);
                }
            }
            // The top bar (layer 13) sits just above the top row and moves with it.
            TopBar.localPosition = new Vector3(0, (height - 1) * rowHeight + BallRadius * 2, 0);

            for (var c = 0; c < Columns; c++)
            {
                for (var r = 0; r < height; r++)
                {
                    var cell = BallCellsGrid[c][r];
                    if (cell == null)
                    {
                        continue;
                    }
                    var s = IsShifted(r) ? 1 : 0;
                    cell.Neighbors.Add(GetCell(c - 1, r));
                    cell.Neighbors.Add(GetCell(c + 1, r));
                    cell.Neighbors.Add(GetCell(c - 1 + s, r + 1));
                    cell.Neighbors.Add(GetCell(c + s, r + 1));
                    cell.Neighbors.Add(GetCell(c - 1 + s, r - 1));
                    cell.Neighbors.Add(GetCell(c + s, r - 1));
                    for (var i = 0; i < cell.Neighbors.Count; i++)
                    {
                        if (cell.Neighbors[i] != null)
                        {
                            cell.BallSearchNode.neighbours.Add(cell.Neighbors[i].BallSearchNode);
                        }
                    }

                    var row = rows.Count - 1 - (r - SpareRows);
                    if (r < SpareRows || c >= rows[row].Length)
                    {
                        continue;
                    }
                    var type = BallCodes.IndexOf(char.ToUpper(rows[row][c]));
                    if (type < 0)
                    {
                        continue;
                    }
                    // Placed as a landed shot is: in the cell, its collider on, its node active.
                    GameHandler.instance.PositionBallAfterShot(NewBall((Ball.BallType)type, char.IsLower(rows[row][c]) ? Ball.BallSubType.Cream : Ball.BallSubType.None), cell);
                }
            }
        }

        bool IsShifted(int row)
        {
            return (height - 1 - row) % 2 == 1;
        }

        GridBallCell GetCell(int column, int row)
        {
            if (column < 0 || column >= Columns || row < 0 || row >= height)
            {
                return null;
            }
            return BallCellsGrid[column][row];
        }

        /// <summary>
        /// An active copy of the prefab, its collider still off.
        /// </summary>
        public Ball NewBall(Ball.BallType type, Ball.BallSubType subType)
        {
            var ball = Instantiate(BallPrefab);
            ball.SetType(type, subType);
            ball.gameObject.SetActive(true);
            return ball;
        }

        public Ball GetHighestBall()
        {
            return FindBall(height - 1, -1);
        }

        public Ball GetLowsetBall()
        {
            return FindBall(0, 1);
        }

        /// <summary>
        /// The first ball met walking the rows from startRow in steps of step; null when empty.
        /// </summary>
        Ball FindBall(int startRow, int step)
        {
            for (var r = startRow; r >= 0 && r < height; r += step)
            {
                for (var c = 0; c < Columns; c++)
                {
                    if (BallCellsGrid[c][r] != null && BallCellsGrid[c][r].ContainedBall != null)
                    {
                        return BallCellsGrid[c][r].ContainedBall;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Ends the turn: the grid scrolls into place, and the scroll hands the shot back.
        /// </summary>
        public void OnNewBall(Ball ball)
        {
            GridMovement.instance.CalculateMovementDown();
        }
    }
}
