/*
 * Passes every call straight to Unity PlayerPrefs. The Set methods only change the values held in
 * memory, and Save writes them to disk.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefs の窓口. 値は PlayerPrefs に入る.
/// </summary>
public static class PlayerPrefsEx
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	public static void Save()
	{
		// Without this call, values set earlier reach disk only when Unity saves them itself on a
		// normal quit.
		PlayerPrefs.Save();
	}
}
