using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// A boost button. Popped balls fill it; full, a click arms the shooting ball with the boost,
    /// otherwise the click offers the boost for coins.
    /// </summary>
    public class BoostGui : MonoBehaviour
    {
        public enum BoostType
        {
            None,
            Bomb,
            SuperBall
        }

        public BoostType boostType;
        public Image Fill;
        public int BallsToCharge = 30;

        void Start()
        {
            Fill.fillAmount = 0;
            GameHandler.instance.OnMatchedBalls += OnMatchedBalls;
        }

        void OnMatchedBalls(int count)
        {
            Fill.fillAmount = Mathf.Min(1, Fill.fillAmount + count / (float)BallsToCharge);
        }

        /// <summary>
        /// Refused after the game, while a shot flies or while another boost is armed. The buy
        /// offer opens only when no other panel is in.
        /// </summary>
        public void BoostOnClick()
        {
            if (GameEvents.instance.IsGameOver || InputHandler.instance.BallShooted || PlayerHandler.instance.IsBoostActive)
            {
                return;
            }
            if (Fill.fillAmount < 1)
            {
                if (PanelController.instance.CurrentlyIn == null)
                {
                    BuyBoostPanel.instance.SetUp(this);
                }
                return;
            }
            Fill.fillAmount = 0;
            PlayerHandler.instance.IsBoostActive = true;
            PlayerHandler.instance.ShootingBall.boostType = boostType;
            PlayerHandler.instance.ShootingBall.GetComponent<SpriteRenderer>().sprite = Fill.sprite;
            Audio.instance.playSound("Click");
        }

        public void OnReady()
        {
            Fill.fillAmount = 1;
        }
    }
}
