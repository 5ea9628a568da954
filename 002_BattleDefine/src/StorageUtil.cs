/*
 * Free storage checks. The free space of the drive holding persistentDataPath is compared with a
 * needed size, and byte counts are formatted for display.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 端末の空き容量.
/// </summary>
public static class StorageUtil
{
	/// <summary>
	/// needBytes を書き込むのに足りない量 (バイト). 足りていれば 0 以下.
	/// 空き容量が分からなければ足りているものとする.
	/// </summary>
	public static long GetMinusFromFreeSize(long needBytes)
	{
		long free = mfGetFreeSize();
		// An unknown size (-1) returns 0, which callers treat as enough space.
		if (free < 0)
		{
			return 0;
		}
		// Example: needing 500 with 300 free gives 200 short; with 800 free it gives -300.
		return needBytes - free;
	}

	/// <summary>
	/// バイト数を B / KB / MB / GB の読みやすい文字列にする.
	/// </summary>
	public static string GetStringConvert(long bytes)
	{
		const double KB = 1024.0;
		const double MB = KB * 1024.0;
		const double GB = MB * 1024.0;
		if (bytes >= GB)
		{
			return (bytes / GB).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "GB";
		}
		if (bytes >= MB)
		{
			return (bytes / MB).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "MB";
		}
		if (bytes >= KB)
		{
			// Example: 1536 bytes gives "1.5KB"; 1023 bytes falls through to "1023B".
			return (bytes / KB).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "KB";
		}
		return bytes + "B";
	}

	// データの置き場所のドライブの空き容量. 分からなければ -1.
	private static long mfGetFreeSize()
	{
		try
		{
			string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
			return new DriveInfo(root).AvailableFreeSpace;
		}
		catch (System.Exception)
		{
			// Any failure, such as a root that DriveInfo cannot read, reports the size as unknown.
			return -1;
		}
	}
}
