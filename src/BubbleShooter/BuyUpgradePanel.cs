/*
 * Panel that sells the Super Aim upgrade for SuperAimPrice (4) saved currency. It opens only while
 * the game is not over, no other panel is active and Super Aim is not yet owned. A purchase sets
 * PlayerHandler.instance.IsSuperAim and hides PlusIcon. Short funds forward to the purchase panel,
 * with ShowAfterClose set to this panel.
 */
using UnityEngine;

namespace BubbleShooter
{
	public class BuyUpgradePanel : MenuPanel {

		const int SuperAimPrice = 4;
		public GameObject PlusIcon;

		public void ShowOnClick () {
			if (GameEvents.instance.IsGameOver)
				return;

			if (PanelController.instance.CurrentlyIn != null)
				return;

			if (PlayerHandler.instance.IsSuperAim)
				return;

			this.gameObject.SetActive(true);
			Show();

			Audio.instance.playSound("Click");
		}

		public void BuyOnClick () {
			if (IsMoving)
				return;

			// Checking IsSuperAim again here stops a second charge for an upgrade that is already
			// owned.
			if (PlayerHandler.instance.IsSuperAim)
				return;

			Audio.instance.playSound("Click");

			int currency = PlayerPrefs.GetInt("cur");

			if (SuperAimPrice > currency) {
				if (IAPPanel.CanShow()) {
					IAPPanel.instance.ShowAfterClose = this;
					Hide();
					IAPPanel.instance.Show();
				}
			} else {
				currency = currency - SuperAimPrice;
				PlayerPrefs.SetInt("cur", currency);

				PlayerHandler.instance.IsSuperAim = true;
				PlusIcon.SetActive(false);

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
