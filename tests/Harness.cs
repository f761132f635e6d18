using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs each test on a fresh engine and a fresh copy of Assets/, so no test changes a tracked file.</summary>
public static class Harness
{
    public static readonly string Repo = FindRepo();
    static string dataCopy;

    static string FindRepo()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Program.sln"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static void Reset()
    {
        Engine.Reset();
        if (dataCopy != null && Directory.Exists(dataCopy)) Directory.Delete(dataCopy, true);
        dataCopy = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
        Copy(Path.Combine(Repo, "Assets"), dataCopy);
        Engine.DataPath = dataCopy;
        Engine.ServerPath = Path.Combine(Repo, "stubs", "server");
        Scenes.RegisterAll();
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    /// <summary>Sets the project up as the editor command does, boots, and runs until the Map is loaded.</summary>
    public static void Boot(int projectId = 1)
    {
        Reset();
        Engine.Build(() => global::Boot.Build(projectId));
        Engine.Wait(1.1f);
    }
}
