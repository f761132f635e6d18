/*
 * Handles the pause menu buttons: opening the pause panel, restarting, leaving to the map and
 * muting. Bubble shooter games use fixed scene names, and other game types get their scene names
 * from OverRideEvents.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseGamePanel : MenuPanel
{

    #region primary
    #endregion
    #region logic
    #endregion
    #region events
    public void OnClickMenu()
    {
        // A CurrentlyIn that is set counts as true, so the menu will not open over a panel that is
        // already on screen or still moving.
        if (!OverRideEvents.instance.CanOpenPauseMenu() || PanelController.instance.CurrentlyIn)
            return;

        // Goes through PanelController, so a button on any object can open the registered pause
        // panel.
        PanelController.instance.PauseGame.Show();
        Audio.instance.playSound("Click");
    }
    public void RestartOnClick()
    {
        if (IsMoving)
            return;
        Audio.instance.playSound("Click");
        AdsManager.CheckShowGameOverAd();

        if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
        {
            SceneManager.LoadScene("GameBbl");
        }
        else
        {
            SceneManager.LoadScene(OverRideEvents.instance.GetGameSceneName());
        }
    }

    public void ExitOnClick()
    {
        if (IsMoving)
            return;
        Audio.instance.playSound("Click");
        if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
        {
            SceneManager.LoadScene("Map");
        }
        else
        {
            SceneManager.LoadScene(OverRideEvents.instance.GetMapSceneName());
        }
    }

    public void MuteOnClick()
    {
        if (IsMoving)
            return;
        Audio.instance.playSound("Click");
        Audio.instance.MuteButton();
    }
    #endregion

}
