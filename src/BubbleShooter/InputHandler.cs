/*
 * Turns mouse input into aiming and shooting. While the button is held, it traces the shot path
 * into a ShootBallData and shows it as a preview. On release, it traces again, locks out further
 * shots and passes the data to GameHandler. Input is ignored during bot tests, before the grid's
 * intro move ends, while a panel is open, during a shot or ball switch, after game over, and when
 * the pointer is less than one ball radius above the shooter.
 */
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// This class handles the player aim and shooting.
    /// </summary>
    public class InputHandler : MonoBehaviour
    {
        /// <summary>
        /// Caps how deep CalcRay recurses; RayStart resets it before each trace.
        /// </summary>
        private int mRecrusiveMaxCount;
        public static InputHandler instance;
        /// <summary>
        /// Set when a shot is fired and cleared by GridMovement once the grid has settled. While it
        /// is set, the aim preview and shooting are blocked.
        /// </summary>
        public bool BallShooted;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (GameHandler.BotTest)
            {
                return;
            }
            if (!GridMovement.instance.BallsReady)
            {
                return;
            }

            if (PanelController.instance.CurrentlyIn)
            {
                return;
            }

            var mousePosition = Input.mousePosition;
            // The z value is the distance from the camera used by ScreenToWorldPoint. It is then
            // set to zero so the point lies in the plane of the board.
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;

            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                // The path is traced again only when the pointer has moved since the last accepted
                // aim.
                if (lastMousePosition != mousePosition)
                {
                    OnMouseMoved(mousePosition);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePosition);
            }
        }

        /// <summary>
        /// Updated only after the checks in CanShowAimAndShoot pass, so a rejected position still
        /// triggers a new trace on the next frame.
        /// </summary>
        private Vector3 lastMousePosition;

        void OnMouseDown(Vector3 mousePosition)
        {
            OnMouseMoved(mousePosition);
        }

        void OnMouseMoved(Vector3 mousePosition)
        {
            if (!CanShowAimAndShoot(mousePosition))
            {
                PlayerHandler.instance.ShowBallPath(null);
                return;
            }
            lastMousePosition = mousePosition;

            var data = new ShootBallData();
            data.BallType = PlayerHandler.instance.ShootingBall.type;
            data.HitPoints.Add(PlayerHandler.instance.ShootingBallPos.position);
            RayStart(mousePosition, data);
            data.AnalyzeData();
            PlayerHandler.instance.ShowBallPath(data);
        }

        /// <summary>
        /// Releasing the button shoots at the release point only if aiming is still allowed there.
        /// The preview is cleared in both cases.
        /// </summary>
        void OnMouseUp(Vector3 mousePosition)
        {
            if (!CanShowAimAndShoot(mousePosition))
            {
                PlayerHandler.instance.ShowBallPath(null);
                return;
            }
            ShootBall(mousePosition);
            PlayerHandler.instance.ShowBallPath(null);
        }

        private bool CanShowAimAndShoot(Vector3 mousePosition)
        {
            if (BallShooted)
            {
                return false;
            }

            if (PlayerHandler.instance.IsSwitchingBall)
            {
                return false;
            }

            if (GameEvents.instance.IsGameOver)
            {
                return false;
            }

            if (mousePosition.y < GetLowestShootY())
            {
                return false;
            }
            return true;
        }

        public float GetLowestShootY()
        {
            return PlayerHandler.instance.ShootingBallPos.position.y + GameGrid.instance.BallRadius * 1;
        }


        /// <summary>
        /// Shoot a new Ball from the player.
        /// </summary>
        /// <param name="target">The target point for the Ball.</param>
        public void ShootBall(Vector3 target)
        {
            // Set first so that no second shot can start before this one has been resolved.
            BallShooted = true;

            GameEvents.instance.OnBallShooted(PlayerHandler.instance.ShootingBall);

            // The shot is traced again from the release point rather than reusing the preview
            // data.
            var data = new ShootBallData();
            data.BallType = PlayerHandler.instance.ShootingBall.type;
            data.HitPoints.Add(PlayerHandler.instance.ShootingBallPos.position);
            RayStart(target, data);
            data.AnalyzeData();
            PlayerHandler.instance.ShowBallPath(data);

            if (GameHandler.ShowVisual())
            {
                if (PlayerHandler.instance.ShootingBall.boostType == BoostGui.BoostType.None)
                {
                    PlayerHandler.instance.BallTrail.transform.SetParent(PlayerHandler.instance.ShootingBall.transform, false);
                    // The trail sits half a radius below the ball's center and one unit further
                    // along z. It is attached only to balls without a boost.
                    PlayerHandler.instance.BallTrail.transform.position = PlayerHandler.instance.ShootingBall.transform.position + Vector3.forward * 1 - Vector3.up * (GameGrid.instance.BallRadius * 0.5f);
                    PlayerHandler.instance.BallTrail.SetActive(true);
                    Audio.instance.playSound("ShootBall");
                }
                else
                {
                    Audio.instance.playSound("ShootBoost");
                }
            }

            GameHandler.instance.CalculateBallShootData(data, false);
        }

        /// <summary>
        /// Traces the shot path from the shooter toward target and writes the contact points into
        /// data. The counter starts at 10 and is decremented before it is tested, so at most nine
        /// raycasts run, which allows up to eight bounces.
        /// </summary>
        public void RayStart(Vector3 target, ShootBallData data)
        {
            mRecrusiveMaxCount = 10;
            var direction = target - PlayerHandler.instance.ShootingBallPos.position;
            CalcRay(PlayerHandler.instance.ShootingBallPos.position, direction, null, data);
        }

        /// <summary>
        /// Casts one ray, records the contact point and follows reflections recursively. setActive
        /// holds the surface hit by the previous cast; it is hidden so the reflected ray cannot hit
        /// it again at once, and it is shown again after the next cast.
        /// </summary>
        private void CalcRay(Vector3 source, Vector3 direction, GameObject setActive, ShootBallData data)
        {
            mRecrusiveMaxCount--;

            if (mRecrusiveMaxCount == 0)
            {
                if (setActive != null)
                {
                    setActive.SetActive(true);
                }
                return;
            }

            var hit = Physics2D.Raycast(source, direction);
            if (hit.collider != null)
            {
                var reflectDirection = Vector3.Reflect(direction, hit.normal);
                if (setActive != null)
                {
                    setActive.SetActive(true);
                }
                // On layers 9 and 10 the ray reflects and the trace continues. A SuperBall shot
                // stops at the first such surface, which becomes HitPoints[1].
                if (hit.collider.gameObject.layer == 9 || hit.collider.gameObject.layer == 10)
                {
                    data.HitPoints.Add(hit.point);
                    setActive = hit.collider.gameObject;
                    setActive.SetActive(false);
                    if (PlayerHandler.instance.ShootingBall.boostType != BoostGui.BoostType.SuperBall)
                    {
                        CalcRay(hit.point, reflectDirection, setActive, data);
                    }
                }
                else if (hit.collider.gameObject.layer == 11)
                {
                    if (setActive != null)
                    {
                        setActive.SetActive(true);
                    }
                    data.HitPoints.Add(hit.point);
                }
                else if (hit.collider.gameObject.layer == 12)
                {
                    if (setActive != null)
                    {
                        setActive.SetActive(true);
                    }
                    // On layer 12 the path ends on a ball. The contact point is kept as
                    // BallHitPosition, which GameHandler uses to choose the free neighbor cell
                    // where the shot lands.
                    var ball = hit.collider.gameObject.GetComponent<Ball>();
                    data.HitPoints.Add(hit.point);

                    data.BallHitPosition = hit.point;
                    if (ball != null)
                    {
                        data.BallsHitted.Add(ball);
                    }
                }
                else if (hit.collider.gameObject.layer == 13)
                {
                    if (setActive != null)
                    {
                        setActive.SetActive(true);
                    }
                    data.HitPoints.Add(hit.point);
                    GridBallCell topCell = null;
                    var closestDistance = float.MaxValue;
                    var yIndex = GameGrid.instance.BallCellsGrid[0].Count - 1; //Index of top Y.
                    for (var i = 0; i < GameGrid.instance.BallCellsGrid.Count; i++)
                    {
                        if (GameGrid.instance.BallCellsGrid[i][yIndex] == null)
                        {
                            continue;
                        }
                        var distanceToBallHit = Vector3.Distance(hit.point, GameGrid.instance.BallCellsGrid[i][yIndex].GetWorldPosition());
                        if (distanceToBallHit < closestDistance)
                        {
                            closestDistance = distanceToBallHit;
                            topCell = GameGrid.instance.BallCellsGrid[i][yIndex];
                        }
                    }

                    data.BallHitPosition = hit.point;
                    if (topCell != null)
                    {
                        data.TopCell = topCell;
                    }
                }
            }

            if (setActive != null)
            {
                setActive.SetActive(true);
            }
        }
    }
}
