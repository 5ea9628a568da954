// Stand-in for CriAtom, CriAtomEx, CriAtomCueSheet and CriAtomExAcb (CRIWARE ADX2 sound): takes the ACF and cue sheets, holds category volumes; nothing sounds.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	static readonly Dictionary<int, float> s_categoryVolumes = new Dictionary<int, float>();

	// A relative path is read against the streaming assets folder, as the plugin does.
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder)
	{
		string path = acbFile;
		if (!string.IsNullOrEmpty(path) && !Path.IsPathRooted(path)) path = Path.Combine(CriWare.streamingAssetsPath, path);
		return new CriAtomCueSheet(name, !string.IsNullOrEmpty(path) && File.Exists(path) ? new CriAtomExAcb() : null);
	}

	public static CriAtomCueSheet AddCueSheet(string name, byte[] acbData, string awbFile, CriFsBinder awbBinder)
	{
		return new CriAtomCueSheet(name, acbData != null ? new CriAtomExAcb() : null);
	}

	public static void RemoveCueSheet(string name)
	{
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
	public struct CueInfo { }

	public static void RegisterAcf(CriFsBinder binder, string acfPath)
	{
	}
}
