// Stand-in for NGUI's Localization and UILocalize (NGUI is not on this machine). Setting language loads the
// text asset of that name (lines "KEY = Value"); without such a file the current table stays.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	private static string mLanguage;
	private static Dictionary<string, string> mTable = new Dictionary<string, string>();

	public static string language
	{
		get { return mLanguage; }
		set
		{
			TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load(value) as TextAsset;
			if (asset == null) return;
			Dictionary<string, string> table = new Dictionary<string, string>();
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq <= 0 || line.StartsWith("//")) continue;
				table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
			mTable = table;
			mLanguage = value;
		}
	}

	public static string Get(string key)
	{
		string value;
		return key != null && mTable.TryGetValue(key, out value) ? value : key;
	}
}

// Sets its label's text to the key's value when enabled.
public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
