/*
 * Purchase dialog for a boost, paid from the coin balance stored under the PlayerPrefs key "cur".
 * SetUp fills in the sprite, name and price, keeps the purchase callback and shows the panel.
 * OnClickBuy either charges the price and runs that callback, or, when the balance is short, swaps
 * to the in-app purchase panel and asks it to reopen this one after it closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast {
    public class BuyBoostPanel : MenuPanel {
        public static BuyBoostPanel instance;

        public Text BoostName;
        public Text BoostPrice;
        public Image BoostImage;
        private System.Action OnBuy;
        private int BoostPriceCost = 5;
        public void SetInstance() {
            instance = this;
        }

        public void SetUp(Sprite boostSprite, string boostName, int boostPrice, System.Action onBuy) {
            // Ignored while IsIn is true, so a second request cannot replace the pending callback
            // or price.
            if(IsIn) return;
            OnBuy = onBuy;
            BoostPriceCost = boostPrice;
            BoostImage.sprite = boostSprite;
            BoostName.text = "Buy " + boostName;
            BoostPrice.text = "Only " + BoostPriceCost;
            Show();
        }

        public void OnClickBuy() {
            if(IsMoving) return;
            Audio.instance.playSound("Click");
            int cur = PlayerPrefs.GetInt("cur");
            // A price equal to the balance is allowed: price 5 with 5 coins leaves 0. If
            // IAPPanel.CanShow is false, nothing happens and the panel stays open.
            if(BoostPriceCost > cur) {
                if(IAPPanel.CanShow()) {
                    IAPPanel.instance.ShowAfterClose = this;
                    Hide();
                    IAPPanel.instance.Show();
                }
            } else {
                cur -= BoostPriceCost;
                PlayerPrefs.SetInt("cur", cur);
                OnBuy();
                if(PanelController.instance.GameCurrencyPanel != null) {
                    PanelController.instance.GameCurrencyPanel.UpdateAmount();
                    PanelController.instance.GameCurrencyPanel.Hide();
                }
                Hide();
            }
        }

        public void OnClickClose() {
            Audio.instance.playSound("Click");
            if(PanelController.instance.GameCurrencyPanel != null) {
                PanelController.instance.GameCurrencyPanel.Hide();
            }
            OnClickClosePanel();
        }

        public override void OnFinishEnter() {
            if(PanelController.instance.GameCurrencyPanel != null) {
                PanelController.instance.GameCurrencyPanel.Show();
            }
        }
    }
}
