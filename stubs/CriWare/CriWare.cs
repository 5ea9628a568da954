// Stand-in for CriWare and CriWareInitializer (CRIWARE Unity plugin): paths and the library's start; nothing is loaded.
using UnityEngine;

public static class CriWare
{
	public static string streamingAssetsPath { get { return Application.streamingAssetsPath; } }
}

// The scene holds one; the library counts as started once it has woken.
public class CriWareInitializer : MonoBehaviour
{
	static bool s_initialized;

	void Awake()
	{
		s_initialized = true;
	}

	public static bool IsInitialized()
	{
		return s_initialized;
	}
}
