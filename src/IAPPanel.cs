using UnityEngine;

/// <summary>
/// The shop. It opens only when the server reports purchases as active.
/// </summary>
public class IAPPanel : MenuPanel
{
    public static IAPPanel instance;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public static bool CanShow()
    {
        return AnalyticsHandler.instance.IsIAPActive();
    }
}
