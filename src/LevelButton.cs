using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level on the map: its number, its lock and the stars kept for it in MapPositioner.AllStars.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public Text LevelText;
    public GameObject LockImage;
    public GameObject[] Stars;
    public int Level;
    public bool IsLocked;

    /// <summary>
    /// Levels past the next one are locked. Numbers outside 1..MaxLevelAvialable (pieces wrapped
    /// below the start or past the coming-soon sign) hide the button.
    /// </summary>
    public void SetLevel(int level)
    {
        Level = level;
        name = "Level" + level.ToString();
        LevelText.text = level.ToString();
        IsLocked = level > MapPositioner.instance.MaxLevel + 1;
        LockImage.SetActive(IsLocked);
        string allStars = MapPositioner.instance.AllStars;
        int stars = level > 0 && level <= allStars.Length ? allStars[level - 1] - '0' : 0;
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].SetActive(i < stars);
        }
        gameObject.SetActive(level > 0 && level <= MapPositioner.MaxLevelAvialable());
    }

    public void OnClick()
    {
        // A panel over the map takes the touch.
        if (IsLocked || PanelController.instance.CurrentlyIn != null)
            return;
        Audio.instance.playSound("Click");
        StartGamePanel.PlayLevel(Level);
    }
}
