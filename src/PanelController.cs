/*
 * Holds the scene's menu panels and the currency display behind a static instance. Awake sets that
 * instance before anything else, because each panel's OnCreate writes itself into these fields
 * through it.
 */
using UnityEngine;

public class PanelController : MonoBehaviour
{
    public static PanelController instance;
    #region panels
    public MenuPanel StartGame, IAPShop, StartPlayPop, PauseGame, BuyBoost, NoMoreMoves, GameOver, ExitGame, GiftPanel, InstructionsPanel;
    public MenuPanel CurrentlyIn;
    public MenuPanel[] Panels;
    #endregion
    #region utils

    public GameCurrency GameCurrencyPanel;

	#endregion

	#region primery
	void Awake () {
        instance = this;
        for (int i = 0; i < Panels.Length; i++)
            Panels[i].OnCreate();
    }
	#endregion 
	#region logic
	// Update is called once per frame
	void Update () {
	}
	#endregion
}
