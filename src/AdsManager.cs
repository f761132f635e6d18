using System;
using AdNetwork;

/// <summary>
/// Ad calls of the shell. The map shows a cross-promotion when one is ready; interstitials and
/// reward videos go to the ad network.
/// </summary>
public static class AdsManager
{
    static bool inited;

    static void Init()
    {
        if (inited)
            return;
        inited = true;
        Ads.Init(ProjectSelector.instance.ChartboostId, ProjectSelector.instance.ChartboostSecret);
    }

    public static void ShowInterstetial()
    {
        Init();
        Ads.ShowInterstitial("Default");
    }

    public static void CheckShowAdMap()
    {
        CPdata cp = CrossPromotion.instance.GetCP();
        if (cp != null)
            CrossPromotionAd.instance.Show(cp);
    }

    public static void CheckShowGameOverAd()
    {
        ShowInterstetial();
    }

    /// <summary>
    /// onWatched runs only when the video was watched to its end.
    /// </summary>
    public static void ShowRewardVideo(Action onWatched)
    {
        Init();
        Ads.ShowRewardedVideo("Default", delegate (bool watched)
        {
            if (watched)
                onWatched();
        });
    }
}
