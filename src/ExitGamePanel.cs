/*
 * Exit dialog whose buttons either show an interstitial ad or quit the application.
 */
using UnityEngine;
using BubbleShooter;

public class ExitGamePanel : MenuPanel {

	public void MoreGames () {
		AdsManager.ShowInterstetial ();
	}

	public void ExitGame () {
		Application.Quit ();
	}
}
