using UnityEngine;
using System.Collections;
using SimpleJSON;

/// <summary>
/// Talks to the ads server: once the scene has started it loads the app's data (the promoted
/// apps, whether purchases are active, the newest version code) and it reports promotion clicks.
/// </summary>
public class AnalyticsHandler : MonoBehaviour
{
    public static AnalyticsHandler instance;

    public event System.Action OnDataStart;
    public event System.Action OnDataFinish;

    public bool NewVersionAvailable;
    bool iapActive;

    const string ServerUrl = "https://ads.example/data/";

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(GetAppData());
    }

    /// <summary>
    /// Waits a frame so the listeners' Start has subscribed. The data is a JSON object: "iap"
    /// (1 when purchases are active), "version" and "apps" (package, installpriority, cppriority).
    /// </summary>
    IEnumerator GetAppData()
    {
        yield return null;
        if (OnDataStart != null)
            OnDataStart();
        WWW www = new WWW(ServerUrl + "get_app_data.php", NewForm(ProjectSelector.BundleId()));
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error: 1745");
        }
        else
        {
            JSONNode data = JSONNode.Parse(www.text);
            iapActive = data["iap"] == "1";
            NewVersionAvailable = int.Parse(data["version"]) > ProjectSelector.instance.VersionCode;
            JSONArray apps = data["apps"].AsArray;
            for (int i = 0; i < apps.Count; i++)
            {
                CPdata cp = new CPdata();
                cp.package = apps[i]["package"];
                cp.installpriority = int.Parse(apps[i]["installpriority"]);
                cp.cppriority = int.Parse(apps[i]["cppriority"]);
                CrossPromotion.instance.CPdatas.Add(cp);
            }
        }
        if (OnDataFinish != null)
            OnDataFinish();
    }

    public bool IsIAPActive()
    {
        return iapActive;
    }

    /// <summary>
    /// A random id made on first use and kept in PlayerPrefs "aid".
    /// </summary>
    public string GetAndroidId()
    {
        if (!PlayerPrefs.HasKey("aid"))
            PlayerPrefs.SetString("aid", System.Guid.NewGuid().ToString("N").Substring(0, 16));
        return PlayerPrefs.GetString("aid");
    }

    public void ClickedCP(string package)
    {
        StartCoroutine(SendClick(package));
    }

    IEnumerator SendClick(string package)
    {
        WWW www = new WWW(ServerUrl + "clicked_cp.php", NewForm(package));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
            Debug.Log("Error: 1748");
    }

    WWWForm NewForm(string package)
    {
        WWWForm form = new WWWForm();
        form.AddField("AID", GetAndroidId());
        form.AddField("package", package);
        return form;
    }
}
