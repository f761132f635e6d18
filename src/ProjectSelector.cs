/*
 * Holds one game project's settings, read from a '^'-separated record, and starts the app. Awake
 * parses the bundled Resources config, adds the BlockBlast event overrides when that game type is
 * set, enables the waiting objects and loads the Map scene one second later, keeping this object
 * across scenes. The static helpers work on project records stored as ProjectsData/<id>.txt under
 * Application.dataPath. They save and load these records, copy the chosen one over
 * Resources/config.txt, rewrite the Android manifest package, check level files, and rename or
 * find files. SaveProjectData and LoadDataInternal share one field order, which every record must
 * follow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using SimpleJSON;

public class ProjectSelector : MonoBehaviour {
    public static ProjectSelector instance;

    public enum Acc
    {
        cp,
        brinerex, 
        blmthsgames,
        meldavel
    }

    public Acc GameAcount;

    public GameType CurrentGameType;


    /// <summary>
    /// Stored by its int value as field 12 of a project record; a record without that field loads
    /// as BubbleShooter.
    /// </summary>
    public enum GameType
    {
        NON,
        BubbleShooter,
        BlockBlast
    }
    #region input

    [HideInInspector]
    public string IconId;
    public int ProjectId;

    public int VersionCode;
    public string GuiId;
    public string BubblesId;
    
    
    public string ItemsId;
    
    public string PathId;
    public string BackgroundId;
    public int MaxLevels;

    public string ProductName;

    public string PackageIdAndroid;

    static string[] compenyName = { "bubble shooter", "blast matchs", "blast matchs games" , "match puzzle game" };

    public string ChartboostId;
    public string ChartboostSecret;

    public string GoogleIAP;
    public int compileAll = 0;
    #endregion

    public GameObject[] EnableAfterConfigLoad;


    #region initlogic

    public string PackageFind;
    #region primery



    void Awake()
    {

        instance = this;
        // Kept alive across the Map and game scenes so that the static instance stays valid.
        GameObject.DontDestroyOnLoad(gameObject);
     
        
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        TextAsset asset = Resources.Load("config") as TextAsset;
        // Resources/config.txt is the record that MoveConfig copied there; it must hold at least
        // 11 fields.
        LoadDataInternal(asset.text);
        // Runs after the config is loaded, so it sees the loaded CurrentGameType.
        AddOverideEventsByGameType();

        Debug.Log("initlogicvar " + ProductName);

        for (int i = 0; i < EnableAfterConfigLoad.Length; i++)
        {
            // Enabled only now, after the settings have been loaded.
            EnableAfterConfigLoad[i].SetActive(true);
        }
        StartCoroutine(OnFinishInit());
    }

    IEnumerator OnFinishInit()
    {
        yield return new WaitForSeconds(1);
        // Waits one second before the Map scene replaces the current one.
        SceneManager.LoadScene("Map");
    }
    public static string BundleId()
    {
        return Application.bundleIdentifier;
    }

    void AddOverideEventsByGameType()
    {
        if (CurrentGameType == GameType.BlockBlast)
        {
            gameObject.AddComponent<BlockBlast.BloackBlastOverRideEvents>();
        }
    }
    #endregion


    private void OnEnable()
    {

    }
    #endregion
    #region logic

    public void SetInstance()
    {
        // Points the static instance, which every static helper below reads, at this object.
        instance = this;

    }
    #region scense

    public static void SetScenes()
    {
    }

    #endregion
    #region initialization


    



    public static void SetUpProject()
    {
        // Stops when ProjectsData has no record for ProjectId; otherwise the loaded values feed
        // the next two steps.
        if (!LoadProjectData())
            return;
        MoveConfig(instance.ProjectId.ToString());
        ChangePackageApplovin();
    }
   
    /// <summary>
    /// Replaces the first package="..." value in Plugins/Android/AndroidManifest.xml. first keeps
    /// the text through the opening quote; second starts at the closing quote. A manifest without
    /// one is left as it is.
    /// </summary>
    private static void ChangePackageApplovin()
    {
        string fileName = "AndroidManifest.xml";
        string assetsAndroid = Application.dataPath + "/Plugins/Android/";
        string path = assetsAndroid + fileName;

        string old = File.ReadAllText(path);
        string first = string.Empty, second = string.Empty;

        for (int i = 9; i <= old.Length - 9; i++)
        {
            if (old.Substring(i, 9).Equals("package=\""))
            {
                // Example: with PackageIdAndroid "x.y", package="a.b" becomes package="x.y", and
                // second begins at the quote after a.b.
                first = old.Substring(0, i + 9);
                i += 9;
                for (; old[i] != '"'; i++) ;
                second = old.Substring(i, old.Length - i);
                break;
            }
        }
        if (first.Length == 0)
            return;
        string manifest = first + instance.PackageIdAndroid + second;
        File.WriteAllText(path, manifest);
    }

    #endregion


    private static void MoveConfig(string projectId)
    {
        try
        {

            string fileName = projectId + ".txt";
            string projectsFolder = Application.dataPath + "/ProjectsData/";
            string configFileName = "config.txt";
            string resourcesFolder = Application.dataPath + "/Resources/";
            string sourceFile = projectsFolder + fileName;
            string destFile = resourcesFolder + configFileName;
            // Overwrites any existing config; a missing source is only logged, and the old config
            // stays in place.
            File.Copy(sourceFile, destFile, true);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    public static void CopyLevels()
    {
        

    }
    /// <summary>
    /// Removes the target's top-level files, then the folder itself with its subfolders.
    /// </summary>
    static void CopyAll(DirectoryInfo source, DirectoryInfo target)
    {

        if (Directory.Exists(target.FullName))
        {
            Debug.Log(target.FullName);
            string[] files = Directory.GetFiles(target.FullName);
            foreach (string file in files)
            {
                File.Delete(file);
            }
            Directory.Delete(target.FullName, true);
        }
        // Recreated empty, then filled with the source's files and, recursively, its subfolders.
        Directory.CreateDirectory(target.FullName);
        foreach (FileInfo fi in source.GetFiles())
        {
            Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
            fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
        }

        foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
        {
            DirectoryInfo nextTargetSubDir =
                target.CreateSubdirectory(diSourceSubDir.Name);
            CopyAll(diSourceSubDir, nextTargetSubDir);
        }
    }
    private static void EditorUpdate()
    {
    }

    private static void LevelCheck()
    {
        bool valid = true;
        if (instance.CurrentGameType == GameType.BubbleShooter)
        {
            for (int i = 1; i <= MapPositioner.MaxLevelAvialable(); i++)
            {
                try
                {
                    // Each level file must parse as JSON with integer "s3" and "mmax" values; a
                    // failure logs its level and the loop goes on.
                    JSONClass data = JSONNode.Parse(SaveAndReadFromFile.ReadFile(i, Application.dataPath + "/Resources/Json/")).AsObject;
                    int s3 = int.Parse(data["s3"]);
                    int mmax = int.Parse(data["mmax"]);
                }
                catch
                {
                    valid = false;
                    Debug.LogError("error at level" + i);
                }
            }
        }
        // For other game types nothing is checked, and the success line is still logged.
        if (valid)
            Debug.Log("all levels are valid");
    }

    private static void MoveFiles(string sourceFileName, string sourceFolderName, string destenationFileName)
    {
        try
        {

            string fileName = sourceFileName + ".png";
            // Paths are joined as plain strings, so the folder argument needs its slashes and the
            // destination name must begin with one; ".png" is added to both names.
            string sourceFolder = Application.dataPath + sourceFolderName;
            string destFileName = destenationFileName + ".png";
            string sourceFile = sourceFolder + fileName;
            string destFile = Application.dataPath + destFileName;
            File.Copy(sourceFile, destFile, true);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }



    public static void SaveProjectData()
    {
        // An empty or "0" icon id is replaced with a new one from IconCreator before saving.
        if (string.IsNullOrEmpty(instance.IconId) || instance.IconId == "0")
        {
            instance.IconId = IconCreator.GetIcon();
        }
        // Field order: 0 ProjectId, 1 GuiId, 2 BubblesId, 3 BackgroundId, 4 ProductName, 5
        // PackageIdAndroid, 6 and 7 Chartboost id and secret, 8 GoogleIAP, 9 IconId, 10
        // VersionCode, 11 account, 12 game type, 13 ItemsId, 14 PathId, 15 MaxLevels. Each string
        // field must be non-null and free of '^'.
        string data = instance.ProjectId.ToString() + "^" +
            instance.GuiId.ToString() + "^" + instance.BubblesId.ToString() + "^" +
            instance.BackgroundId.ToString() + "^" +
            instance.ProductName.ToString() + "^" + instance.PackageIdAndroid.ToString() + "^" +
            instance.ChartboostId.ToString() + "^" + instance.ChartboostSecret.ToString() + "^" +
            instance.GoogleIAP.ToString() + "^" + instance.IconId.ToString() + "^" +
            instance.VersionCode.ToString() + "^" + ((int)instance.GameAcount).ToString() + "^" +
            ((int)instance.CurrentGameType).ToString() + "^" + instance.ItemsId.ToString() + "^" +
            instance.PathId.ToString() + "^" + instance.MaxLevels.ToString();

        instance.WritingToFile(instance.ProjectId, data);
        
    }

    public static bool LoadProjectData()
    {
        string data = instance.ReadFile(instance.ProjectId);
        // ReadFile returns "null" for a missing, empty or unreadable file.
        if (data.Equals("null"))
        {
            return false; 
        }
        LoadDataInternal(data);
        return true;
    }

    static void LoadDataInternal(string data)
    {
        string[] split = data.Split('^');
        // Field 0 is not read; ProjectId stays as it is set on this object.
        instance.GuiId = split[1];
        instance.BubblesId = split[2];
        instance.BackgroundId = split[3];
        instance.ProductName = split[4];
        instance.PackageIdAndroid = split[5];
        instance.ChartboostId = split[6];
        instance.ChartboostSecret = split[7];
        instance.GoogleIAP = split[8];
        instance.IconId = split[9];
        instance.VersionCode = int.Parse(split[10]);
        // Fields 11 to 15 are optional. A 12-field record takes its account from field 11, loads
        // as BubbleShooter with PathId "1" and MaxLevels 900, and keeps the current ItemsId. A
        // record with fewer than 11 fields throws at field 10.
        instance.GameAcount = (Acc)(split.Length > 11 ? int.Parse(split[11]) : 0);
        instance.CurrentGameType = (GameType)(split.Length > 12 ? int.Parse(split[12]) : 1);
        instance.ItemsId = split.Length > 13 ? split[13] : instance.ItemsId;
        instance.PathId = split.Length > 14 ? split[14] : "1";
        instance.MaxLevels = split.Length > 15 ? int.Parse(split[15]) : 900;
    }

    #endregion

    static string GetPath()
    {
        return Application.dataPath + "/ProjectsData/";
    }
    string GetFile(int id)
    {

        return id.ToString() + ".txt";
    }
    public string ReadFile(int projectId)
    {
        string fullJson = "null";
        try
        {
            if (File.Exists(GetPath() + GetFile(projectId)))
            {
                StreamReader sr = File.OpenText(GetPath() + GetFile(projectId));
                // Only the first line is read, so a record must stay on one line.
                string json = sr.ReadLine();
                sr.Close();
                if (json != null)
                {
                    return json;
                }
            }
            else
            {
                Debug.Log("Could not Open the file: " + GetFile(projectId) + " for reading.");
            }
            return fullJson;
        }
        catch
        {
            return fullJson;
        }
    }

    public void WritingToFile(int projectId, string json)
    {
        // Both branches write the same text; only the log line differs.
        if (File.Exists(GetPath() + GetFile(projectId)))
        {
            File.WriteAllText(GetPath() + GetFile(projectId), json);
            Debug.Log("override new file: " + GetFile(projectId));
        }
        else
        {
            Debug.Log("creating new file: " + GetFile(projectId));
            File.WriteAllText(GetPath() + GetFile(projectId), json);
            return;
        }

    }

    public static void CreateDescription()
    {
        Debug.Log(BubbleDescriptions.GetDiscription(instance.ProductName));
    }


    public static void RenameFiles()
    {
        int toAdd = 83;
        string mainDir = "/Users/peldenor/Desktop/guis/bgs/ScriptFolder/";
        string[] paths = Directory.GetFiles(mainDir);
        // Renumbers the folder's files as consecutive .png names starting at 83 and skips DS_Store
        // entries. Example: [a, .DS_Store, b] gives a → 83, then toAdd drops to 82 so that b → 84.
        for (int i = 0; i < paths.Length; i++)
        {
            if (paths[i].Contains("DS_Store"))
            {
                toAdd--;
                continue;
            }

            try
            {
                string sourceFile = paths[i];
                string destFile = mainDir + (toAdd + i).ToString() + ".png";
                File.Move(sourceFile, destFile);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
        
    }
    public static void AndroidBuildArm()
    {
        // Stops with an error when no game type is set.
        if (instance.CurrentGameType == GameType.NON)
        {
            Debug.LogError("GAME TYPE IS NON!!!!");
            return;
        }
    }

    public static void AndroidBuildx86()
    {
        if (instance.CurrentGameType == GameType.NON)
        {
            Debug.LogError("GAME TYPE IS NON!!!!");
            return;
        }
    }

    public static void AndroidBuildBoth()
    {
        if (instance.CurrentGameType == GameType.NON)
        {
            Debug.LogError("GAME TYPE IS NON!!!!");
            return;
        }
    }
    static string GetPathApk(string finish)
    {
        string rootPath = "/Users/peldenor/Desktop/builds/Android/" + instance.ProjectId.ToString() + "/";
        // Example: product "Bubble Pop", version 7 and finish ".apk" give Bubble_Pop_V7.apk inside
        // a folder named after the project id.
        return rootPath + instance.ProductName.Replace(" ", "_") + "_V" + instance.VersionCode.ToString() + finish;
    }
    public static void PackageFindM()
    {
        // Checks records 1 to 199 in order and stops at the first missing number. Logs the first
        // record whose field 5, the Android package, equals PackageFind; a read error skips that
        // record.
        for (int i = 1; i < 200; i++)
        {
            try
            {
                if (File.Exists(GetPath() + instance.GetFile(i)))
                {
                    StreamReader sr = File.OpenText(GetPath() + instance.GetFile(i));
                    string json = sr.ReadLine();
                    sr.Close();
                    if (json != null)
                    {
                        string[] data = json.Split('^');
                        if (data[5] == instance.PackageFind)
                        {
                            Debug.Log(json);
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            catch
            {
            }
        }
    }
}
