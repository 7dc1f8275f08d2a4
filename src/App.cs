using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide settings, logging and UI texts.
/// </summary>
public class App
{
	public static SlotSettings param;

	public static void log(object message)
	{
		Debug.Log(message);
	}

	public static void logError(string message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// The text of the key in TEXT_DEFAULT, or the key itself when there is none, so an already
	/// filled text can be passed back in.
	/// </summary>
	public static string text(string key)
	{
		string res;
		return TEXT_DEFAULT.text.TryGetValue(key, out res) ? res : key;
	}

	/// <summary>
	/// The text with "{name}" replaced by value.
	/// </summary>
	public static string text(string key, string name, string value)
	{
		return text(key).Replace("{" + name + "}", value);
	}

	public static string text(string key, Dictionary<string,string> values)
	{
		string res = text(key);
		foreach (KeyValuePair<string,string> kvp in values) {
			res = res.Replace("{" + kvp.Key + "}", kvp.Value);
		}
		return res;
	}
}
