/*
 * Holds cross-promotion candidates, their downloaded icons and the packages a server reports as
 * installed, and picks one candidate for an ad or for a reward install. When AnalyticsHandler
 * starts a data load, the candidate and installed lists are reset. When the load finishes, icons
 * are requested for promoted entries that lack one, and the installed list is fetched. Selection
 * takes the highest priority among usable entries and breaks ties at random.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BubbleShooter;
using SimpleJSON;

public class CrossPromotion : MonoBehaviour {

	public static CrossPromotion instance;
	public List<CPdata> CPdatas = new List<CPdata>();
	public Dictionary<string, Texture2D> CPTextures = new Dictionary<string, Texture2D>();
	public List<string> installedPackages = new List<string> ();

	void Awake () {
		instance = this;
		Init ();
	}

	void Start () {
		AnalyticsHandler.instance.OnDataStart += Init;
		AnalyticsHandler.instance.OnDataFinish += OnDataRecived;
	}

	/// <summary>
	/// Both lists are replaced with new ones. CPTextures is kept, so icons that were already loaded
	/// survive a reload.
	/// </summary>
	void Init () {
		CPdatas = new List<CPdata> ();
		installedPackages = new List<string> ();
	}

	void OnDataRecived () {
		for (int i = 0; i < CPdatas.Count; i++) {
			// Only entries with cppriority above zero get icons. This matches CanUseForCP, which
			// rejects entries without an image.
			if (CPdatas [i].cppriority > 0 && !ImageExist (CPdatas [i].package)) {
				StartCoroutine (GetGraphic (CPdatas [i].package));
			}
		}

		if (CPdatas.Count > 0) {
			StartCoroutine (GetInstalled ());
		}
	}

	public static bool ImageExist (string package) {
		// A key that holds null, left by a failed download, counts as missing.
		return (instance.CPTextures.ContainsKey (package) && instance.CPTextures [package] != null);
	}

	IEnumerator GetInstalled () {
		string fileName = "get_installed.php";
		string url = "https://ads.example/data/" + fileName;
		WWWForm form = new WWWForm ();

		form.AddField ("AID", AnalyticsHandler.instance.GetAndroidId ());
		WWW www = new WWW (url, form);
		yield return www;

		if (!string.IsNullOrEmpty (www.error)) {
			Debug.Log ("Error: 1749");
		} else {
			try {
				// Each row is turned back into text and stripped of spaces, quotes and brackets,
				// then split on commas, and the third field is taken as the package. For example,
				// ["7","x","com.a.b"] becomes 7,x,com.a.b and yields com.a.b. Any exception,
				// including a row with fewer than three fields, ends parsing silently and keeps
				// the rows added so far.
				JSONArray jsonar = JSONNode.Parse (www.text).AsArray;
				for (int j = 0; j < jsonar.Count; j++) {
					string rawRow = jsonar [j].ToString ().Replace (" ", string.Empty);
					rawRow = rawRow.Replace ("\"", string.Empty);
					rawRow = rawRow.Replace ("[", string.Empty);
					rawRow = rawRow.Replace ("]", string.Empty);
					string[] row = rawRow.Split (',');
					installedPackages.Add (row [2].Replace ("\"", string.Empty));
				}
			} catch {
			}
		}
	}

	IEnumerator GetGraphic (string package) {
		WWW www = new WWW ("https://ads.example/icon/" + package + ".png");
		yield return www;

		if (!string.IsNullOrEmpty (www.error)) {
			// On a download error an existing entry is set to null. No entry is added for a new
			// package, so ImageExist is false in either case.
			if (CPTextures.ContainsKey (package)) {
				CPTextures [package] = null;
			}
			Debug.Log ("Error: 1746");
		} else {
			try {
				ProssecImageData (www.texture, package);
			} catch {
			}
		}
	}

	void ProssecImageData (Texture2D texture, string package) {
		// A texture whose width or height is 8 is treated as a failed load and stored as null, the
		// same as a download error.
		if (texture.height == 8 || texture.width == 8) {
			if (CPTextures.ContainsKey (package)) {
				CPTextures [package] = null;
			}
			Debug.LogError ("Error: 1747");
		} else {
			if (!CPTextures.ContainsKey (package)) {
				CPTextures.Add (package, null);
			}
			CPTextures [package] = texture;
		}
	}

	public string GetLinkToOpen(string package) {
		return "https://play.google.com/store/apps/details?id=" + package;
	}

	public CPdata GetInstallReward() {
		CPdata best = null;
		// The first pass finds the highest installpriority among usable entries. Only a strictly
		// greater value replaces best, so on ties the earliest entry is kept.
		for (int i = 0; i < CPdatas.Count; i++) {
			if (CPdatas[i].CanUseForRewardInstall()) {
				best = (best != null) ? best : CPdatas[i];
				best = (CPdatas[i].installpriority > best.installpriority) ? CPdatas[i] : best;
			}
		}
		if (best == null) {
			return null;
		}
		// The second pass collects every usable entry with that priority and picks one of them
		// uniformly. For example, usable priorities 3, 5, 5 give two candidates at 5, each picked
		// half the time.
		List<CPdata> candidates = new List<CPdata>();
		for (int j = 0; j < CPdatas.Count; j++) {
			if (best.installpriority == CPdatas[j].installpriority && CPdatas[j].CanUseForRewardInstall()) {
				candidates.Add(CPdatas[j]);
			}
		}
		if (candidates.Count == 0) {
			return null;
		}
		return candidates[Random.Range(0, candidates.Count)];
	}

	/// <summary>
	/// Same selection as GetInstallReward but using cppriority and CanUseForCP, so a returned entry
	/// has a loaded icon at the moment of the call.
	/// </summary>
	public CPdata GetCP () {
		CPdata best = null;
		for (int i = 0; i < CPdatas.Count; i++) {
			if (CPdatas[i].CanUseForCP()) {
				best = (best != null) ? best : CPdatas[i];
				best = (CPdatas[i].cppriority > best.cppriority) ? CPdatas[i] : best;
			}
		}
		if (best == null) {
			return null;
		}
		List<CPdata> candidates = new List<CPdata>();
		for (int j = 0; j < CPdatas.Count; j++) {
			if (best.cppriority == CPdatas[j].cppriority && CPdatas[j].CanUseForCP()) {
				candidates.Add(CPdatas[j]);
			}
		}
		if (candidates.Count == 0) {
			return null;
		}
		return candidates[Random.Range(0, candidates.Count)];
	}
}
