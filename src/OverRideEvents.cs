using UnityEngine;
using BubbleShooter;

/// <summary>
/// Game-specific answers the shared panels ask for. This base answers for BubbleShooter; other
/// game types add a subclass that replaces instance.
/// </summary>
public class OverRideEvents : MonoBehaviour
{
    public static OverRideEvents instance;

    protected virtual void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// No pause while a shot ball is still on its way.
    /// </summary>
    public virtual bool CanOpenPauseMenu()
    {
        return !InputHandler.instance.BallShooted;
    }

    public virtual string GetGameSceneName()
    {
        return "GameBbl";
    }

    public virtual string GetMapSceneName()
    {
        return "Map";
    }

    public virtual void OnMoreMoves(int amount)
    {
        GameEvents.instance.OnMoreMoves(amount);
    }

    public virtual void OnDidntGetMoreMoves()
    {
        GameEvents.instance.OnDidntGetMoreMoves();
    }
}
