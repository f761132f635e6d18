using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGamePanel : MenuPanel
{
    /// <summary>
    /// Hands the level and its file's text (null when it has none; BubbleShooter then plays its
    /// defaults) to the current game, then loads its scene.
    /// </summary>
    public static void PlayLevel(int level)
    {
        if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BlockBlast)
        {
            BlockBlast.GameHandler.CurrentLevel = level;
            BlockBlast.GameHandler.CurrentLevelData = LevelText("BlockBlast/" + level);
            SceneManager.LoadScene(OverRideEvents.instance.GetGameSceneName());
        }
        else
        {
            BubbleShooter.GameHandler.CurrentLevel = level;
            BubbleShooter.GameHandler.CurrentLevelData = LevelText("Json/" + level);
            SceneManager.LoadScene("GameBbl");
        }
    }

    static string LevelText(string path)
    {
        TextAsset asset = Resources.Load(path) as TextAsset;
        return asset != null ? asset.text : null;
    }
}
