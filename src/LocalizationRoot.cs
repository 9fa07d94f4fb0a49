using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// A text table loaded from a Resources JSON file holding one object {"key": "text", ...}.
/// </summary>
public abstract class LocalizationRoot
{
	private Dictionary<string, string> __table = new Dictionary<string, string>();

	/// <summary>
	/// Resources path of the table.
	/// </summary>
	public abstract string GetResourceFileName();

	public void Load()
	{
		string json = Resources.Load<TextAsset>(GetResourceFileName()).text;
		__table = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
	}

	/// <summary>
	/// The text for key, or the key itself when the table has none.
	/// </summary>
	public string Get(string key)
	{
		string text;
		if (key != null && __table.TryGetValue(key, out text))
			return text;
		return key;
	}
}
