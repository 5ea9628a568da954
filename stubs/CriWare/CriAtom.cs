// Stand-in for CriAtom, CriAtomEx, CriAtomCueSheet and CriAtomExAcb (CRIWARE ADX2 sound): holds the ACF, cue sheets and category volumes; nothing sounds.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	static readonly Dictionary<string, CriAtomCueSheet> s_cueSheets = new Dictionary<string, CriAtomCueSheet>();
	static readonly Dictionary<int, float> s_categoryVolumes = new Dictionary<int, float>();

	// A relative path is read against the streaming assets folder, as the plugin does.
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder)
	{
		string path = acbFile;
		if (!string.IsNullOrEmpty(path) && !Path.IsPathRooted(path)) path = Path.Combine(CriWare.streamingAssetsPath, path);
		CriAtomCueSheet cueSheet = new CriAtomCueSheet(name, !string.IsNullOrEmpty(path) && File.Exists(path) ? new CriAtomExAcb() : null);
		s_cueSheets[name] = cueSheet;
		return cueSheet;
	}

	public static CriAtomCueSheet AddCueSheet(string name, byte[] acbData, string awbFile, CriFsBinder awbBinder)
	{
		CriAtomCueSheet cueSheet = new CriAtomCueSheet(name, acbData != null ? new CriAtomExAcb() : null);
		s_cueSheets[name] = cueSheet;
		return cueSheet;
	}

	public static void RemoveCueSheet(string name)
	{
		s_cueSheets.Remove(name);
	}

	public static void SetCategoryVolume(int id, float volume)
	{
		s_categoryVolumes[id] = volume;
	}

	public static float GetCategoryVolume(int id)
	{
		float volume;
		return s_categoryVolumes.TryGetValue(id, out volume) ? volume : 1f;
	}
}

public class CriAtomCueSheet
{
	public readonly string name;
	public readonly CriAtomExAcb acb;

	internal CriAtomCueSheet(string name, CriAtomExAcb acb)
	{
		this.name = name;
		this.acb = acb;
	}
}

// A loaded ACB. Its cue table is not read, so every cue name is answered as present.
public class CriAtomExAcb
{
	public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
	{
		info = new CriAtomEx.CueInfo();
		return true;
	}
}

public static class CriAtomEx
{
	static string s_acfPath;

	public struct CueInfo { }

	public static void RegisterAcf(CriFsBinder binder, string acfPath)
	{
		s_acfPath = acfPath;
	}
}
