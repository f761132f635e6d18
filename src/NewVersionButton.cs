/*
 * Shows the button only when AnalyticsHandler reports a new version; clicking it opens the Google
 * Play store page for this app's bundle identifier.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewVersionButton : MonoBehaviour {
	
	#region primery
	// Use this for initialization
	void Start () {
        gameObject.SetActive(AnalyticsHandler.instance.NewVersionAvailable);
	}
	#endregion
    #region ui

    public void UpdateOnClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + ProjectSelector.BundleId());
    }
    #endregion
}
