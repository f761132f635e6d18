using System.IO;

public class SaveAndReadFromFile
{
    /// <summary>
    /// folder must end with '/'. Gives null when the level has no file.
    /// </summary>
    public static string ReadFile(int level, string folder)
    {
        string path = folder + level.ToString() + ".txt";
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }
}
