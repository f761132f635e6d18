/*
 * Scene singleton that shows the "cur" currency from PlayerPrefs and opens the shop when no panel
 * is active and IAP is on. The text is read only at Start, so RefreshCurrency has to be called
 * again after the value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using BubbleShooter;

public class Common : MonoBehaviour {

	public static Common instance;
	public Text CurrencyText;

	void Awake () {
		instance = this;
	}

	void Start () {
		RefreshCurrency ();
	}

	public void RefreshCurrency () {
		if (CurrencyText != null)
			CurrencyText.text = PlayerPrefs.GetInt ("cur").ToString ();
	}

	public void OnClickOpenShop () {
		if (PanelController.instance.CurrentlyIn != null)
			return;

		if (!AnalyticsHandler.instance.IsIAPActive ())
			return;

		Audio.instance.playSound ("Click");
		PanelController.instance.IAPShop.Show ();
	}

	public void PrivacyPolicyOnClick () {
		Application.OpenURL("https://ads.example/privacy/doc.html");
	}
}
