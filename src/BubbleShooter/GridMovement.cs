/*
 * Slides the ball grid up or down so the board fits between the top edge and the shooter. Create
 * drops the grid well below its place and then animates it back as an intro. CalculateMovementDown
 * works out and animates the later shifts. Input waits on BallsReady, which turns true after the
 * first move completes, and InputHandler.BallShooted is cleared when a move ends or when none is
 * needed.
 */
using UnityEngine;
using System.Collections;

namespace BubbleShooter
{
    public class GridMovement : MonoBehaviour
    {
        public static GridMovement instance;
        public Transform TopEdge;
        public Transform LowestEdge;

        /// <summary>
        /// Set once, when MoveGridC finishes for the first time; InputHandler ignores the mouse
        /// until then.
        /// </summary>
        public bool BallsReady;

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            // Moves the grid so its highest ball sits three ball radii below LowestEdge. The call
            // below then animates the grid back into place. GameGrid must already contain balls,
            // because GetHighestBall is used without a null check here.
            var highestBallY = GameGrid.instance.GetHighestBall().transform.position.y;
            var lowestEdgeY = LowestEdge.transform.position.y;
            var difference = highestBallY - lowestEdgeY;

            transform.position -= new Vector3(0, difference + GameGrid.instance.BallRadius * 3, 0);
            CalculateMovementDown();

            // Invoke finds the method by name, so the string must match ShowPopBubbles exactly.
            Invoke("ShowPopBubbles", 1f);
        }

        void ShowPopBubbles()
        {
            if (!GameHandler.BotTest)
            {
                PanelController.instance.StartPlayPop.Show();
            }
        }

        /// <summary>
        /// Computes two signed offsets and moves by the smaller one. One brings the highest ball to
        /// just under TopEdge, and the other keeps the lowest ball five radii above the shooter.
        /// Example: highest 6, down limit 4, lowest 0, shooter -5 and radius 0.5 give 2 and 2.5.
        /// The code picks 2, and since 6 is above the shooter it becomes -2, moving the grid down 2
        /// so the highest ball lands at 4.
        /// </summary>
        public void CalculateMovementDown()
        {
            var shootingBallY = PlayerHandler.instance.ShootingBallPos.position.y;
            var lowestBallY = GameGrid.instance.GetLowsetBall() == null ? GameGrid.instance.TopBar.transform.position.y : GameGrid.instance.GetLowsetBall().transform.position.y;
            var highestBallY = GameGrid.instance.GetHighestBall() != null ? GameGrid.instance.GetHighestBall().transform.position.y : GameGrid.instance.TopBar.position.y;
            var downLimit = TopEdge.transform.position.y - GameGrid.instance.BallRadius * 0.425f;

            var amountBallNeedsToMove = highestBallY - downLimit;
            var amountPlayerBallNeedsToMove = lowestBallY - (shootingBallY + GameGrid.instance.BallRadius * 5);

            var amountToMove = 0f;
            if (amountBallNeedsToMove < amountPlayerBallNeedsToMove)
            {
                amountToMove = amountBallNeedsToMove;
                if (highestBallY < shootingBallY)
                {
                    amountToMove = Mathf.Abs(amountToMove);
                }
                else
                {
                    amountToMove = -amountToMove;
                }
            }
            else
            {
                amountToMove = amountPlayerBallNeedsToMove;
                if (lowestBallY < shootingBallY)
                {
                    amountToMove = Mathf.Abs(amountToMove);
                }
                else
                {
                    amountToMove = -amountToMove;
                }
            }

            // Shifts of 0.1 or less are skipped, but the shot lock is still released.
            if (Mathf.Abs(amountToMove) > 0.1f)
            {
                StartCoroutine(MoveGridC(amountToMove));
            }
            else
            {
                InputHandler.instance.BallShooted = false;
            }
        }

        IEnumerator MoveGridC(float amount)
        {
            float startTime = Time.time;                            
            float normalize = 0f;
            // The grid moves at a fixed speed of 6 units per second, so a shift of 3 takes 0.5 s.
            // The 0.1 threshold in the caller keeps this duration above zero.
            float overTime = Mathf.Abs(amount) / 6;
			Vector3 startPosition = transform.position;
			Vector3 targetPosition = startPosition;
            targetPosition.y += amount;

            // With visuals off, the loop is skipped and the grid jumps straight to the target.
            while (normalize < 1 && GameHandler.ShowVisual())
            {
                normalize = (Time.time - startTime) / overTime;
                normalize = normalize > 1 ? 1 : normalize;
                transform.position = Vector3.Lerp(startPosition, targetPosition, normalize);
                yield return null;
            }
            transform.position = targetPosition;
            InputHandler.instance.BallShooted = false;
            if (!BallsReady)
            {
                BallsReady = true;
                if (!GameHandler.BotTest)
                {
                    PanelController.instance.StartPlayPop.Hide();
                }
            }
        }
    }
}
