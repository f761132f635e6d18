/*
 * Confirmation panel for buying one boost with saved currency. SetUp receives a BoostGui and shows
 * its sprite and name. Buy takes a fixed price of 5 from the "cur" PlayerPrefs value, then readies
 * and fires the boost; if funds are short it hands off to the purchase panel. The shared currency
 * panel is shown once this panel has entered and is hidden on buy or close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
	public class BuyBoostPanel : MenuPanel {

		public static BuyBoostPanel instance;

		public Text BoostName;
		public Text BoostPrice;
		public Image BoostImage;

		BoostGui currentBoost;

		/// <summary>
		/// The panel registers itself and starts hidden. It becomes visible only when SetUp calls
		/// Show.
		/// </summary>
		void Awake () {
			instance = this;
			this.gameObject.SetActive(false);
		}

		void Start () {
			// The displayed price is a literal, and it must stay equal to the 5 that OnClickBuy
			// checks and subtracts.
			BoostPrice.text = "Only " + (5).ToString();
		}

		public void SetUp (BoostGui boost) {
			currentBoost = boost;

			BoostImage.sprite = boost.Fill.sprite;
			BoostName.text = "Buy " + boost.boostType.ToString();

			Show();
		}

		public void OnClickBuy () {
			if (IsMoving)
				return;

			Audio.instance.playSound("Click");

			int currency = PlayerPrefs.GetInt("cur");

			if (5 > currency) {
				// If the purchase panel cannot be shown, nothing happens beyond the click sound
				// and this panel stays open.
				if (IAPPanel.CanShow()) {
					IAPPanel.instance.ShowAfterClose = this;
					Hide();
					IAPPanel.instance.Show();
				}
			} else {
				currency = currency - 5;
				PlayerPrefs.SetInt("cur", currency);

				currentBoost.OnReady();
				currentBoost.BoostOnClick();

				if (PanelController.instance.GameCurrencyPanel != null) {
					PanelController.instance.GameCurrencyPanel.UpdateAmount();
					PanelController.instance.GameCurrencyPanel.Hide();
				}
				Hide();
			}
		}

		public void OnClickClose () { 
			Audio.instance.playSound("Click");

			if (PanelController.instance.GameCurrencyPanel != null) {
				PanelController.instance.GameCurrencyPanel.Hide();
			}

			OnClickClosePanel();
		}

		public override void OnFinishEnter () {
			if (PanelController.instance.GameCurrencyPanel != null) {
				PanelController.instance.GameCurrencyPanel.Show();
			}
		}
	}
}
