/*
 * Shows one cross-promotion icon as a clickable image. Show builds a sprite from the package's
 * texture in CrossPromotion.CPTextures and activates the object. A click reports the package to
 * analytics and opens its store page, and exit hides the object again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionAd : MonoBehaviour {

	public static CrossPromotionAd instance;
	public Image img;

	public bool inGame;

	public string currentPackage;

	public void Awake () {
		instance = this;
		this.gameObject.SetActive (false);
		if (!inGame)
			AdsManager.CheckShowAdMap ();
	}

	public void Show (CPdata data) {
		currentPackage = data.package;

		// The package must already have a texture in CPTextures, which CanUseForCP ensures for
		// entries returned by GetCP. If the key is missing, the dictionary indexer throws.
		Texture2D texture = CrossPromotion.instance.CPTextures [data.package]; 

		var rect = new Rect (0, 0, texture.width, texture.height);
		var pivot = Vector2.zero;

		var sprite = Sprite.Create (texture, rect, pivot);
		img.sprite = sprite;
		this.gameObject.SetActive (true);
	}

	public void OnClick () {
		AnalyticsHandler.instance.ClickedCP (currentPackage);
		Application.OpenURL (CrossPromotion.instance.GetLinkToOpen (currentPackage));
	}

	public void OnClickExit () {
		this.gameObject.SetActive (false);
	}
}
