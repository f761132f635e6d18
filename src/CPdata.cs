/*
 * Serializable record of one cross-promoted app: its package id and two priorities. Both filters
 * reject the entry when it is this app, when it is already installed, or when its priority is 0 or
 * less. The ad filter also requires a loaded icon. The reward filter also requires that the reward
 * install was never clicked, which is stored in PlayerPrefs for each package.
 */
using UnityEngine;
using SimpleJSON;
using BubbleShooter;

[System.Serializable]
public class CPdata
{
	public CPdata (){}

	public string package;
	public int installpriority;
	public int cppriority;

	public bool CanUseForCP() {
		if (package.Equals(ProjectSelector.BundleId()))
			return false;
		if (!CrossPromotion.ImageExist(this.package))
		{
			return false;
		}
		for (int i = 0; i < CrossPromotion.instance.installedPackages.Count; i++)
		{
			if (this.package.Equals(CrossPromotion.instance.installedPackages[i]))
			{
				return false;
			}
		}
		return this.cppriority > 0;
	}

	public bool CanUseForRewardInstall() {
		if (this.package.Equals(ProjectSelector.BundleId()))
			return false;

		for (int i = 0; i < CrossPromotion.instance.installedPackages.Count; i++)
		{
			if (this.package.Equals(CrossPromotion.instance.installedPackages[i]))
			{
				return false;
			}
		}
		return !this.DidClickRewardInstall() && this.installpriority > 0;
	}
	private bool DidClickRewardInstall() {
		// The key is "rwrdinst" plus the package, so each package is tracked on its own. A missing
		// key reads as 0, which means not clicked.
		return PlayerPrefs.GetInt("rwrdinst" + this.package) == 1;
	}

	public void OnClickedRewardInstall() {
		PlayerPrefs.SetInt("rwrdinst" + this.package, 1);
		AnalyticsHandler.instance.ClickedCP(this.package);
	}

}
