/*
 * Runs one turn of the game after a shot has been traced. It first loads the level limits and
 * builds the scene objects in a set order, then picks the grid cell where the shot ball will land.
 * A coroutine then waits for the flight animation, seats the ball and finds matches or boost
 * targets. It scores and pops those balls, drops balls cut off from the rest, and hands control to
 * the next shot. The static level fields are read in Start, and instance is set in Awake for
 * ShowVisual and other scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utils;
using A_pathfinding;
using SimpleJSON;

namespace BubbleShooter
{
    public class GameHandler : MonoBehaviour
    {
        /// <summary>
        /// Static level settings read by Start and Create. CurrentLevelData is JSON text; when it
        /// is null or empty, Start uses default limits and CurrentJsonObject stays null.
        /// </summary>
        public static int CurrentLevel;
        public static string CurrentLevelData;
        public static JSONClass CurrentJsonObject;
        /// <summary>
        /// When true, Create turns visual effects off and starts BotHandler, and InputHandler
        /// ignores the mouse.
        /// </summary>
        public static bool BotTest;
        /// <summary>
        /// Only controls whether the back-to-editor button is shown.
        /// </summary>
        public static bool Editor;

        /// <summary>
        /// Overwritten in Create with the opposite of BotTest, so the inspector value matters only
        /// until Create runs.
        /// </summary>
        public bool ShowVisualEffects = true;
        public static GameHandler instance;
        /// <summary>
        /// Receives the number of balls about to pop, including any cream balls added in the second
        /// search. It is raised only for a match of three or more or for a Bomb or SuperBall shot.
        /// </summary>
        public event System.Action<int> OnMatchedBalls;

        /// <summary>
        /// Raised after every landing; the argument is true when more than two same-type balls are
        /// connected.
        /// </summary>
        public event System.Action<bool> OnMatchMade;
        public event System.Action OnMoveMade;

        void Awake()
        {
            // ShowVisual and the other scripts reach this object through instance, so a second
            // GameHandler would replace it.
            instance = this;
        }

        void Start()
        {
            if (!string.IsNullOrEmpty(CurrentLevelData))
            {
                CurrentJsonObject = JSONNode.Parse(CurrentLevelData).AsObject;
                // int.Parse throws on text that is not a whole number, which stops Start before
                // Create runs.
                GameEvents.instance.MaxScore = int.Parse(CurrentJsonObject["s3"]);
                GameEvents.instance.MaxMoves = int.Parse(CurrentJsonObject["mmax"]);
            }
            else
            {
                GameEvents.instance.MaxScore = 1000;
                GameEvents.instance.MaxMoves = 10;
                CurrentJsonObject = null;
            }
            // Create runs only after MaxScore and MaxMoves are set, so the GUI built there sees
            // the level limits.
            Create();
        }

        void Create()
        {
            ShowVisualEffects = !BotTest;

            // GameGrid is built first because GridMovement.Create reads its highest ball, and its
            // CalculateMovementDown reads PlayerHandler's shooting position.
            GameGrid.instance.Create();
            PlayerHandler.instance.Create();
            GridMovement.instance.Create();

            GameGui.instance.Create();
            BotHandler.instance.BackToEditorButton.SetActive(Editor);
      
            if(BotTest)
            {
                BotHandler.instance.Create();
            }
        }

        /// <summary>
        /// Fills data.closestCell with the cell where the ball will rest, using the top-row cell or
        /// the first ball hit that InputHandler found while raycasting. Bot shots stop after this,
        /// and player shots continue in LogicRoutine.
        /// </summary>
        public void CalculateBallShootData(ShootBallData data, bool isBot)
        {
            PlayerHandler.instance.ShowBallPath(data);

            // A shot that ends on the top boundary lands in the nearest top-row cell. If that cell
            // is already occupied, its ball counts as the ball hit and a free neighbor is searched
            // for instead.
            data.closestCell = data.TopCell;

            if (data.closestCell != null && data.TopCell.ContainedBall != null)
            {
                data.BallsHitted.Add(data.TopCell.ContainedBall);
                data.DidHitBall = true;
                data.closestCell = null;
            }
            if (data.DidHitBall && data.closestCell == null)
            {
                // Picks the empty neighbor of the first ball hit that lies closest to the contact
                // point. If every neighbor is missing or occupied, closestCell stays null and the
                // shot ball is destroyed after its flight.
                var closestDistance = float.MaxValue;
                for (var i = 0; i < data.BallsHitted[0].GridCell.Neighbors.Count; i++)
                {
                    if (data.BallsHitted[0].GridCell.Neighbors[i] == null)
                    {
                        continue;
                    }
                    if (data.BallsHitted[0].GridCell.Neighbors[i].ContainedBall != null)
                    {
                        continue;
                    }
                    var distanceToBallHit = Vector3.Distance(data.BallHitPosition, data.BallsHitted[0].GridCell.Neighbors[i].GetWorldPosition());
                    if (distanceToBallHit < closestDistance)
                    {
                        closestDistance = distanceToBallHit;
                        data.closestCell = data.BallsHitted[0].GridCell.Neighbors[i];
                    }
                }
            }

            // Bots only need the landing cell computed. Only player shots start the animated turn
            // logic.
            if (!isBot)
            {
                StartCoroutine(LogicRoutine(data));
            }
        }

        /// <summary>
        /// Runs the turn in this order: flight animation, seating, match search, hit animation,
        /// popping and scoring, dropping cut-off balls, turn end, and then the next shooting ball.
        /// Each step reads the grid state left by the one before, so the order cannot be swapped.
        /// </summary>
        IEnumerator LogicRoutine(ShootBallData data)
        {
            // Captured before CreateShootingBall replaces PlayerHandler.ShootingBall at the end of
            // the turn.
            var ballShooted = PlayerHandler.instance.ShootingBall;
            // Set before the animation starts so that the loop below holds until BallsAnimations
            // clears the flag.
            BallsAnimations.instance.BallShootAnimating = true;

            BallsAnimations.instance.AnimateBallShoot(ballShooted, data, data.closestCell);

            while (BallsAnimations.instance.BallShootAnimating)
            {
                yield return null;
            }

            PositionBallAfterShot(ballShooted, data.closestCell);
            // With no landing cell, the ball is destroyed, and the later GridCell checks guard the
            // steps that need a seated ball.
            if (data.closestCell == null)
            {
                ballShooted.ForceDestroy();
            }

            // The first search does not cross links that touch a cream ball; it only records that
            // one was seen. Cream balls join the group only if the rest still makes a match.
            var cream = false;
            var matchingBalls = new List<Ball>();
            SearchMatchingBalls(ballShooted, matchingBalls, data, false, ref cream);
            var animateHitBalls = new List<Ball>();
            // Collected before any ball pops, so the nearby balls that get the hit animation are
            // still on the grid.
            GetNeighborsForHitAnimation(ballShooted, animateHitBalls, matchingBalls);
            if (ballShooted.GridCell != null)
            {
                BallsAnimations.instance.AnimateBallHit(animateHitBalls, ballShooted.GridCell.LocalPositionInParent);
            }

            if (OnMatchMade != null)
            {
                OnMatchMade(matchingBalls.Count > 2);
            }


            // Pops happen for three or more connected same-type balls, or always for Bomb and
            // SuperBall, whose search gathers targets rather than same-type neighbors.
            if (matchingBalls.Count > 2 || ballShooted.boostType == BoostGui.BoostType.Bomb || ballShooted.boostType == BoostGui.BoostType.SuperBall)
            {
                if (cream)
                {
                    var matchingBallsWithCream = new List<Ball>();
                    // The second pass sets addCream, so the search crosses cream links. Balls
                    // already found are kept once because Contains filters duplicates.
                    SearchMatchingBalls(ballShooted, matchingBallsWithCream, data, true, ref cream);
                    for (var i = 0; i < matchingBallsWithCream.Count; i++)
                    {
                        if (!matchingBalls.Contains(matchingBallsWithCream[i]))
                        {
                            matchingBalls.Add(matchingBallsWithCream[i]);
                        }
                    }
                }
                if (OnMatchedBalls != null)
                {
                    OnMatchedBalls(matchingBalls.Count);
                }

                // Score grows with each scoring ball in the pop. The first gives 1*5+10=15, the
                // second 20 and the third 25, so a pop of three scoring balls earns 60. Balls
                // where OnBallHit reports no score do not advance the counter.
                var addScoreCount = 0;
                {
                    for (var i = 0; i < matchingBalls.Count; i++)
                    {
                        // For SuperBall, each pop waits 0.01 s, so the balls along the ray burst
                        // one after another.
                        if (ballShooted.boostType == BoostGui.BoostType.SuperBall)
                        {
                            yield return new WaitForSeconds(0.01f);
                        }
                        bool addScore;
                        matchingBalls[i].GridCell.OnBallHit(ballShooted, out addScore);
                        if (addScore)
                        {
                            addScoreCount++;
                            GameEvents.instance.AddScore(addScoreCount * 5 + 10, matchingBalls[i].GridCell.LocalPositionInParent, false);
                        }
                    }
                }
                // After a pop, GameGrid.OnNewBall receives null; after a miss, it receives the
                // shot ball.
                ballShooted = null;
            }
            else
            {
                // A ball that lands without a match next to a Spike-type ball has its own cell
                // destroyed. Only the first Spike neighbor is acted on.
                if (ballShooted.GridCell != null)
                {
                    for (var i = 0; i < ballShooted.GridCell.Neighbors.Count; i++)
                    {
                        if (ballShooted.GridCell.Neighbors[i] == null)
                        {
                            continue;
                        }
                        if (ballShooted.GridCell.Neighbors[i].ContainedBall == null)
                        {
                            continue;
                        }
                        if (ballShooted.GridCell.Neighbors[i].ContainedBall.type == Ball.BallType.Spike)
                        {
                            ballShooted.GridCell.ForceDestroy();
                            break;
                        }
                    }
                }
            }

            // Balls left hanging by the pop fall. SearchUnconnectedBalls returns nothing when
            // fewer than three balls matched.
            var unconnectedBalls = new List<Ball>();
            SearchUnconnectedBalls(ref unconnectedBalls, matchingBalls);
            for (var i = 0; i < unconnectedBalls.Count; i++)
            {
                unconnectedBalls[i].GridCell.OnBallFall();
            }

            // On game over, the coroutine ends here, so no new shooting ball is made and
            // OnMoveMade is not raised.
            GameEvents.instance.OnFinishTurn();
            if (GameEvents.instance.IsGameOver)
            {
                yield break;
            }

            if (OnMoveMade != null)
            {
                OnMoveMade();
            }

            // The new shooting ball is created before the grid is told about the landed ball, and
            // an active boost is consumed only after that.
            PlayerHandler.instance.CreateShootingBall();
            GameGrid.instance.OnNewBall(ballShooted);

            if (PlayerHandler.instance.IsBoostActive)
            {
                PlayerHandler.instance.OnBoostFired();
            }

            yield break;
        }

        /// <summary>
        /// Seats the shot ball in the chosen cell and registers it with the grid, the physics and
        /// the path search.
        /// </summary>
        public void PositionBallAfterShot(Ball shootingBall, GridBallCell cell)
        {
            // The trail is detached and hidden even when there is no cell, so it never stays on a
            // ball that is destroyed.
            PlayerHandler.instance.BallTrail.transform.SetParent(null, false);
            PlayerHandler.instance.BallTrail.SetActive(false);
            if (cell == null)
            {
                return;
            }
            // Clears any earlier cell that still points at this ball before it is given its new
            // cell.
            if (shootingBall.GridCell != null)
            {
                shootingBall.GridCell.ContainedBall = null;
            }

            // A SuperBall is never seated. It stays off the grid with no GridCell, so the later
            // checks skip the hit animation and spike test for it.
            if (shootingBall.boostType != BoostGui.BoostType.SuperBall)
            {
                shootingBall.transform.SetParent(GameGrid.instance.BallsParent, false);
                shootingBall.transform.position = cell.GetWorldPosition();
                shootingBall.GridCell = cell;
                // The collider and search node are turned on so that later raycasts can hit the
                // ball and pathfinding counts it as part of the grid.
                shootingBall.GetComponent<CircleCollider2D>().enabled = true;
                cell.ContainedBall = shootingBall;
                cell.BallSearchNode.isActive = true;
            }
        }

        /// <summary>
        /// Gathers the balls within two neighbor steps of the landing cell for the hit animation.
        /// Cells with an inactive search node are passed over, as are the shot ball and repeats.
        /// </summary>
        private void GetNeighborsForHitAnimation(Ball ballShooted, List<Ball> animateHitBalls, List<Ball> matchingBalls)
        {
            // With visuals off, the list stays empty, so AnimateBallHit gets nothing to animate.
            if (!ShowVisual())
            {
                return;
            }
            if (ballShooted.GridCell == null)
            {
                return;
            }
            for (var i = 0; i < ballShooted.GridCell.Neighbors.Count; i++)
            {
                if (ballShooted.GridCell.Neighbors[i] == null)
                {
                    continue;
                }

                if (!ballShooted.GridCell.Neighbors[i].BallSearchNode.isActive)
                {
                    continue;
                }

                for (var k = 0; k < ballShooted.GridCell.Neighbors[i].Neighbors.Count; k++)
                {
                    if (ballShooted.GridCell.Neighbors[i].Neighbors[k] == null)
                    {
                        continue;
                    }

                    if (!ballShooted.GridCell.Neighbors[i].Neighbors[k].BallSearchNode.isActive)
                    {
                        continue;
                    }

                    if (ballShooted.GridCell.Neighbors[i].Neighbors[k].ContainedBall == null)
                    {
                        continue;
                    }

                    if (ballShooted.GridCell.Neighbors[i].Neighbors[k].ContainedBall == ballShooted)
                    {
                        continue;
                    }
                    if (animateHitBalls.Contains(ballShooted.GridCell.Neighbors[i].Neighbors[k].ContainedBall))
                    {
                        continue;
                    }

                    // Matched balls are left out only when the match will pop them; in a failed
                    // match of one or two they still wobble.
                    if(matchingBalls.Contains(ballShooted.GridCell.Neighbors[i].Neighbors[k].ContainedBall) && matchingBalls.Count > 2)
                    {
                        continue;
                    }

                    animateHitBalls.Add(ballShooted.GridCell.Neighbors[i].Neighbors[k].ContainedBall);
                }
            }
        }

        /// <summary>
        /// Fills matchingBalls with what the landed ball affects, based on its boost type: a
        /// same-type flood fill, a two-step area or a straight ray. foundCream is only ever set to
        /// true here, never reset.
        /// </summary>
        public void SearchMatchingBalls(Ball searchBall, List<Ball> matchingBalls, ShootBallData data, bool addCream, ref bool foundCream)
        {
            // Recursive depth-first fill over occupied neighbors of the same type. The Contains
            // check on entry stops cycles, and the recursion goes as deep as the group is large.
            if (searchBall.boostType == BoostGui.BoostType.None)
            {
                if (matchingBalls.Contains(searchBall))
                {
                    return;
                }
                if (searchBall.GridCell == null)
                {
                    return;
                }
                matchingBalls.Add(searchBall);

                for (var i = 0; i < searchBall.GridCell.Neighbors.Count; i++)
                {
                    if (searchBall.GridCell.Neighbors[i] == null)
                    {
                        continue;
                    }
                    if (searchBall.GridCell.Neighbors[i].ContainedBall == null)
                    {
                        continue;
                    }
                    if (searchBall.type != searchBall.GridCell.Neighbors[i].ContainedBall.type)
                    {
                        continue;
                    }

                    // When cream links are not allowed, the neighbor is skipped and foundCream
                    // marks that a larger group may exist.
                    if (searchBall.subType == Ball.BallSubType.Cream || searchBall.GridCell.Neighbors[i].ContainedBall.subType == Ball.BallSubType.Cream)
                    {
                        if (!addCream)
                        {
                            foundCream = true;
                            continue;
                        }
                    }

                    SearchMatchingBalls(searchBall.GridCell.Neighbors[i].ContainedBall, matchingBalls, data, addCream, ref foundCream);
                }
            }
            else if (searchBall.boostType == BoostGui.BoostType.Bomb)
            {
                // Collects every ball in the neighbors of the landing cell's neighbors, whatever
                // their type. A Bomb with no GridCell collects nothing.
                if (searchBall.GridCell != null)
                {
                    for (var i = 0; i < searchBall.GridCell.Neighbors.Count; i++)
                    {
                        if (searchBall.GridCell.Neighbors[i] == null)
                        {
                            continue;
                        }
                        for (var k = 0; k < searchBall.GridCell.Neighbors[i].Neighbors.Count; k++)
                        {
                            if (searchBall.GridCell.Neighbors[i].Neighbors[k] == null)
                            {
                                continue;
                            }
                            if (searchBall.GridCell.Neighbors[i].Neighbors[k].ContainedBall == null)
                            {
                                continue;
                            }
                            if (matchingBalls.Contains(searchBall.GridCell.Neighbors[i].Neighbors[k].ContainedBall))
                            {
                                continue;
                            }
                            matchingBalls.Add(searchBall.GridCell.Neighbors[i].Neighbors[k].ContainedBall);
                        }
                    }
                }
            }
            else if (searchBall.boostType == BoostGui.BoostType.SuperBall)
            {
                // Casts a ray from the shooter toward HitPoints[1], the first point the traced
                // path reached, so the data must hold at least two hit points.
                var startPoint = PlayerHandler.instance.ShootingBallPos.position;
                var endPoint = data.HitPoints[1];
                var direction = endPoint - startPoint;
                var hit = Physics2D.Raycast(startPoint, direction);
                // Each ball hit has its collider disabled, so the next identical cast goes through
                // it to the ball behind. The loop stops when the ray hits something outside layer
                // 12 or nothing.
                while (hit.collider != null && hit.collider.gameObject.layer == 12)
                {
                    hit = Physics2D.Raycast(startPoint, direction);
                    if (hit.collider.gameObject.layer == 12)
                    {
                        var ball = hit.collider.gameObject.GetComponent<Ball>();
                        if (ball != null)
                        {
                            if (ball != searchBall)
                            {
                                if (!matchingBalls.Contains(ball))
                                {
                                    matchingBalls.Add(ball);
                                }
                            }
                        }
                        ball.GetComponent<CircleCollider2D>().enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the balls that must fall after a pop. It starts from the unmatched balls next to
        /// the matched set, groups them into connected clusters and checks each cluster with
        /// Pathfinding.
        /// </summary>
        private void SearchUnconnectedBalls(ref List<Ball> unconnectedBalls, List<Ball> matchingBalls)
        {
            // With fewer than three matches, nothing is searched. A Bomb or SuperBall shot that
            // gathered fewer than three balls therefore drops nothing.
            if (matchingBalls.Count < 3)
            {
                return;
            }
            var groups = new List<List<Ball>>();
            for (var i = 0; i < matchingBalls.Count; i++)
            {
                for (var k = 0; k < matchingBalls[i].GridCell.Neighbors.Count; k++)
                {
                    if (matchingBalls[i].GridCell.Neighbors[k] == null)
                    {
                        continue;
                    }
                    if (matchingBalls[i].GridCell.Neighbors[k].ContainedBall == null)
                    {
                        continue;
                    }
                    if (matchingBalls.Contains(matchingBalls[i].GridCell.Neighbors[k].ContainedBall))
                    {
                        continue;
                    }
                    AddToGroups(matchingBalls[i].GridCell.Neighbors[k].ContainedBall, groups);
                }
            }
            CombineGroups(groups);
            unconnectedBalls = GetUnconnectedBalls(groups);
        }

        /// <summary>
        /// Puts a ball into the first group that has a member in a neighboring cell, or starts a
        /// new group of one. A ball already in a group is left where it is.
        /// </summary>
        private void AddToGroups(Ball ball, List<List<Ball>> groups)
        {
            List<Ball> foundGroup = null;
            for (var i = 0; i < groups.Count; i++)
            {
                for (var j = 0; j < groups[i].Count; j++)
                {
                    // Checked inside the inner loop, so it only runs for groups that are not
                    // empty. Every group starts with one ball, so all groups qualify.
                    if (groups[i].Contains(ball))
                    {
                        return;
                    }
                    if (ball.GridCell.Neighbors.Contains(groups[i][j].GridCell))
                    {
                        foundGroup = groups[i];
                        break;
                    }
                }

                if (foundGroup != null)
                {
                    break;
                }
            }

            if (foundGroup != null)
            {
                foundGroup.Add(ball);
            }
            else
            {
                var list = new List<Ball>();
                list.Add(ball);
                groups.Add(list);
            }
        }

        /// <summary>
        /// Merges groups until no two share a ball or touch through neighboring cells. After each
        /// merge, it restarts from the beginning by recursion. For example, groups {A}, {C}, {B},
        /// where B neighbors both A and C, first become {A,B} and {C}, and then one group {A,B,C}.
        /// </summary>
        private void CombineGroups(List<List<Ball>> groups)
        {
            for (var i = 0; i < groups.Count; i++)
            {
                for (var j = 0; j < groups[i].Count; j++)
                {
                    var ball = groups[i][j];
                    for (var k = 0; k < groups.Count; k++)
                    {
                        if (i == k)
                        {
                            continue;
                        }
                        for (var l = 0; l < groups[k].Count; l++)
                        {
                            var ball2 = groups[k][l];
                            if (ball.GridCell.Neighbors.Contains(ball2.GridCell) || ball == ball2)
                            {
                                for (var n = 0; n < groups[k].Count; n++)
                                {
                                    if (!groups[i].Contains(groups[k][n]))
                                    {
                                        groups[i].Add(groups[k][n]);
                                    }
                                }
                                groups.RemoveAt(k);
                                CombineGroups(groups);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks every group for which Pathfinding.FindBallPath fails from its first ball, then
        /// widens the result to every ball reachable from the marked ones through occupied cells.
        /// </summary>
        private List<Ball> GetUnconnectedBalls(List<List<Ball>> groups)
        {
            var unconnectedBalls = new List<Ball>();
            for (var i = 0; i < groups.Count; i++)
            {
                // groups[i][0] always exists, because AddToGroups creates each group with one ball
                // and CombineGroups only adds to groups.
                if (!Pathfinding.FindBallPath(groups[i][0].GridCell.BallSearchNode))
                {
                    for (var j = 0; j < groups[i].Count; j++)
                    {
                        if (!unconnectedBalls.Contains(groups[i][j]))
                        {
                            unconnectedBalls.Add(groups[i][j]);
                        }
                    }
                }
            }
            // Count is read again on each pass, so the balls added by the recursive search are
            // also expanded.
            for (var i = 0; i < unconnectedBalls.Count; i++)
            {
                SearchAllNeighborsRecrusive(unconnectedBalls[i], unconnectedBalls);
            }
            return unconnectedBalls;
        }

        /// <summary>
        /// Recursive flood fill over occupied neighbor cells that adds every ball it reaches. The
        /// Contains check stops it from revisiting a ball, and the recursion goes as deep as the
        /// chain is long.
        /// </summary>
        private void SearchAllNeighborsRecrusive(Ball center, List<Ball> unconnectedBalls)
        {
            for (var i = 0; i < center.GridCell.Neighbors.Count; i++)
            {
                if (center.GridCell.Neighbors[i] == null)
                {
                    continue;
                }
                if (center.GridCell.Neighbors[i].ContainedBall == null)
                {
                    continue;
                }
                if (!unconnectedBalls.Contains(center.GridCell.Neighbors[i].ContainedBall))
                {
                    unconnectedBalls.Add(center.GridCell.Neighbors[i].ContainedBall);
                    SearchAllNeighborsRecrusive(center.GridCell.Neighbors[i].ContainedBall, unconnectedBalls);
                }
            }
        }

        /// <summary>
        /// Reads instance, so it is valid only after this object's Awake has run.
        /// </summary>
        public static bool ShowVisual()
        {
            return instance.ShowVisualEffects;
        }
    }
}
