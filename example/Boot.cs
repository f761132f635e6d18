using UnityEngine;

/// <summary>The boot scene: the ProjectSelector object that loads the config and opens the Map.</summary>
public static class Boot
{
    /// <summary>
    /// projectId, when given, is set up first as the editor command does (ProjectSelector.SetUpProject).
    /// </summary>
    public static void Build(int projectId = 0)
    {
        GameObject boot = Art.Make("ProjectSelector", null);
        boot.AddComponent<OverRideEvents>();
        ProjectSelector selector = boot.AddComponent<ProjectSelector>();
        GameObject analytics = Service("AnalyticsHandler", boot, typeof(AnalyticsHandler));
        GameObject audio = Service("Audio", boot, typeof(Audio), typeof(AudioSource));
        Audio sounds = audio.GetComponent<Audio>();
        sounds.Source = audio.GetComponent<AudioSource>();
        string[] clips = { "Click", "ShootBall", "ShootBoost", "BlockBlast-Bomb", "BlockBlast-Rocket", "BlockBlast-Match", "BlockBlast-ChangeType", "BlockBlast-Drop" };
        sounds.Clips = new AudioClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
            sounds.Clips[i] = new AudioClip { name = clips[i] };
        selector.EnableAfterConfigLoad = new GameObject[] { analytics, audio, Service("CrossPromotion", boot, typeof(CrossPromotion)), Service("NotificationHandler", boot, typeof(NotificationHandler)) };
        if (projectId > 0)
        {
            selector.SetInstance();
            selector.ProjectId = projectId;
            ProjectSelector.SetUpProject();
        }
    }

    /// <summary>A child of the boot object, off until the config has loaded.</summary>
    static GameObject Service(string name, GameObject boot, params System.Type[] components)
    {
        GameObject service = Art.Make(name, boot.transform, components);
        service.SetActive(false);
        return service;
    }
}
