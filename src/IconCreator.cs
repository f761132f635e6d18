/// <summary>
/// A project's icon is made from its gui, bubbles and background art, so its id names the three.
/// </summary>
public class IconCreator
{
    public static string GetIcon()
    {
        ProjectSelector project = ProjectSelector.instance;
        return project.GuiId + "_" + project.BubblesId + "_" + project.BackgroundId;
    }
}
