/*
 * Offers more moves when a level runs out: a purchase paid from the saved "cur" balance, or a free
 * reward that is either a video ad or a cross-promotion install. OnEnable picks the reward each
 * time the panel is enabled and relabels its button. The click handlers then either grant moves
 * through AddMoves or hand control to the shop. AddMoves and OnClickHide close the panel and
 * report the outcome to GameEvents for bubble shooter games or to OverRideEvents for other game
 * types.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace BubbleShooter
{
    public class NoMovesPanel : MenuPanel
    {
        public static NoMovesPanel instance;

        public Text PriceText;

        public Text RewardBtnText;
        public RectTransform RewardBtnRext;

        private const int BuyMovesCost = 9;
        private const int BuyMovesAmount = 10;
        /// <summary>
        /// Overwritten by OnEnable whenever the panel is enabled, with 8 or BuyMovesAmount.
        /// </summary>
        int RewardMovesAmount = 3;
        CPdata cpdata;


        #region primery
        public void Awake()
        {
            instance = this;
            gameObject.SetActive(false);
        }

        void Start()
        {
            

            PriceText.text = BuyMovesCost.ToString();
        }

        private void OnEnable()
        {
            // When CrossPromotion has no instance, cpdata keeps whatever it held before.
            if (CrossPromotion.instance != null)
            {
                cpdata = CrossPromotion.instance.GetInstallReward();
            }
            // With no install offer the button offers 8 moves for a video and is 90 wide; an offer
            // widens it to 130 and gives BuyMovesAmount moves.
            if (cpdata == null)
            {
                RewardMovesAmount = 8;
                RewardBtnText.text = "watch video\n" + RewardMovesAmount.ToString() + " moves";
                RewardBtnRext.sizeDelta = new Vector2(90, RewardBtnRext.sizeDelta.y);
            }
            else
            {
                RewardMovesAmount = BuyMovesAmount;
                RewardBtnText.text = "install new game\n" + RewardMovesAmount.ToString() + " moves";
                RewardBtnRext.sizeDelta = new Vector2(130, RewardBtnRext.sizeDelta.y);
            }
        }
        /// <summary>
        /// Runs once the slide-in has finished, so the currency display appears only when the panel
        /// is at rest.
        /// </summary>
        public override void OnFinishEnter()
        {
            if (PanelController.instance.GameCurrencyPanel != null)
            {
                PanelController.instance.GameCurrencyPanel.Show();
            }
        }
        #endregion
        #region logic

        #endregion

        #region uievent
        public void OnClickBuy()
        {
            if (IsMoving)
                return;
            Audio.instance.playSound("Click");
            int cur = PlayerPrefs.GetInt("cur");
            // Example: with 12 in "cur" the purchase leaves 3 and adds 10 moves; with 8 the shop
            // opens instead, or nothing happens when IAPPanel.CanShow is false.
            if (BuyMovesCost > cur)
            {
                if (IAPPanel.CanShow())
                {
                    // Asks the shop to bring this panel back once the shop closes.
                    IAPPanel.instance.ShowAfterClose = this;
                    Hide();
                    IAPPanel.instance.Show();
                }
            }
            else
            {
                cur -= BuyMovesCost;
                PlayerPrefs.SetInt("cur", cur);
                AddMoves(BuyMovesAmount);
            }
        }

        public void OnClickWAtch()
        {
            if (IsMoving)
                return;

            if (cpdata == null)
            {
                Audio.instance.playSound("Click");
                // The callback reads RewardMovesAmount when AdsManager invokes it, not when the
                // button is clicked.
                Action action = delegate (){
                    AddMoves(RewardMovesAmount);
                };

                AdsManager.ShowRewardVideo(action);
            }
            else
            {
                // For an install offer the moves are granted at once, before the store page opens,
                // and the offer is then cleared.
                AddMoves(RewardMovesAmount);
                cpdata.OnClickedRewardInstall();
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + cpdata.package);
                cpdata = null;
                // Re-running OnEnable asks CrossPromotion for a new offer and relabels the button.
                OnEnable();
            }
        }


        public void AddMoves(int amount)
        {
            // Refreshes the shown balance, which matters after OnClickBuy has lowered "cur".
            if (PanelController.instance.GameCurrencyPanel != null)
            {
                PanelController.instance.GameCurrencyPanel.UpdateAmount();
                PanelController.instance.GameCurrencyPanel.Hide();
            }
            Hide();
           
            if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
            {
                GameEvents.instance.OnMoreMoves(amount);
            }
            else
            {
                OverRideEvents.instance.OnMoreMoves(amount);
            }
        }

        public void OnClickHide()
        {
            if (IsMoving)
                return;
            Audio.instance.playSound("Click");


            if (PanelController.instance.GameCurrencyPanel != null)
            {
                PanelController.instance.GameCurrencyPanel.Hide();
            }
            OnClickClosePanel();
            // Tells the game that the player declined, routed by game type in the same way as
            // AddMoves.
            if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
            {
                GameEvents.instance.OnDidntGetMoreMoves();
            }
            else
            {
                OverRideEvents.instance.OnDidntGetMoreMoves();
            }
        }
        #endregion
    }
}
