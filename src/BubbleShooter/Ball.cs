using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// A bubble. Its prefab's CircleCollider2D (layer 12) stays off until the ball is placed in a
    /// grid cell, so aim rays never hit the ball being shot.
    /// </summary>
    public class Ball : MonoBehaviour
    {
        public enum BallType
        {
            Red,
            Yellow,
            Green,
            Blue,
            Purple,
            Spike
        }

        public enum BallSubType
        {
            None,
            Cream
        }

        static readonly Color[] TypeColors = { Color.red, Color.yellow, Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), Color.gray };

        public BallType type;
        public BallSubType subType;
        public BoostGui.BoostType boostType;
        [HideInInspector]
        public GridBallCell GridCell;

        /// <summary>
        /// Cream balls show their colour washed towards white. The name tells the type.
        /// </summary>
        public void SetType(BallType newType, BallSubType newSubType)
        {
            type = newType;
            subType = newSubType;
            name = type + (subType == BallSubType.Cream ? "Cream" : "");
            GetComponent<SpriteRenderer>().color = Color.Lerp(TypeColors[(int)type], Color.white, subType == BallSubType.Cream ? 0.6f : 0f);
        }

        public void ForceDestroy()
        {
            if (GridCell != null && GridCell.ContainedBall == this)
            {
                GridCell.ForceDestroy();
            }
            Destroy(gameObject);
        }
    }
}
