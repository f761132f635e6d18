// Stand-in for the ad network SDK the shell shows its interstitials and reward videos through:
// it prints each ad, and reports every reward video as watched.
using System;

namespace AdNetwork
{
	public static class Ads
	{
		public static void Init(string appId, string appSignature)
		{
			Console.WriteLine("Ads: init " + appId);
		}

		public static void ShowInterstitial(string location)
		{
			Console.WriteLine("Ads: interstitial at " + location);
		}

		public static void ShowRewardedVideo(string location, Action<bool> onClosed)
		{
			Console.WriteLine("Ads: reward video at " + location + ", watched");
			onClosed(true);
		}
	}
}
