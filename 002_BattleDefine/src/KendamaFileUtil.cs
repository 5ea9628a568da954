/*
 * Reads, writes and deletes whole text files, treating a missing file as empty text on read and as
 * nothing to do on delete.
 */
using System.IO;

/// <summary>
/// 端末に置く小さなテキストファイルの読み書き. 無いファイルを読むと空文字, 無いファイルを消しても何もしない.
/// </summary>
public static class KendamaFileUtil
{
	public static string ReadAllText(string path)
	{
		if (!File.Exists(path))
		{
			return string.Empty;
		}
		return File.ReadAllText(path);
	}

	/// <summary>置き場所のフォルダが無ければ作ってから書く.</summary>
	public static void WriteAllText(string path, string text)
	{
		string dir = Path.GetDirectoryName(path);
		// A bare file name has an empty directory part, so no folder is created for it.
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllText(path, text);
	}

	public static void Delete(string path)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}
}
