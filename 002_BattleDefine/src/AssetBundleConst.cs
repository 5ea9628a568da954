/*
 * Builds asset locations and list save names for the bundle update. The zip location joins the
 * base address, the server's file-list name, "Zip" and the platform name with '/'. The other
 * helpers classify paths against fixed folder prefixes, give a save-name prefix for each list
 * generation, and turn a JSON array into hashtables.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アセットバンドルとその一覧の置き場所の定数.
/// </summary>
public static class AssetBundleConst
{
	/// <summary>一覧ファイルの世代.</summary>
	public enum enUpdateType
	{
		NOW = 0,	// 使っている一覧
		NEW,		// 取得した最新の一覧
		TEMP,		// 差分を取り込む途中の一覧
	}

	public const char _CHAR_PATH_SEPARATOR = '/';
	public const char _CHAR_URL_SEPARATOR = '/';

	/// <summary>アセットの置き場所 (サーバー). 起動時に別の置き場所を与えられることがある.</summary>
	public static string _URL_S3BASE_PATH = "https://asset.game-server.example";

	// 本体とは別に取り込むサブ一覧のフォルダ.
	private static readonly string[] SUB_LIST_DIRS = { Adx2Const.EXTERNAL_SOUND_FOLDER_NAME + "/" };

	// サブ一覧から取り込まないパス.
	private static readonly string[] EXCEPT_LIST_FROM_SUB = { Adx2Const.EXTERNAL_SOUND_FOLDER_NAME + "/Common/" };

	/// <summary>
	/// アセットを取り出すプラットフォーム名.
	/// </summary>
	public static string GetPlatformName()
	{
		return "Android";
	}

	/// <summary>
	/// サーバーが示すアセットのバージョン名.
	/// </summary>
	public static string GetServerAssetVersionName()
	{
		return SVO.fileListName;
	}

	/// <summary>
	/// zip 一式の置き場所.
	/// </summary>
	public static string GetAssetZipBaseUrl()
	{
		// For example, with a list name of v1 the result is the base address followed by
		// /v1/Zip/Android.
		return _URL_S3BASE_PATH + _CHAR_URL_SEPARATOR + GetServerAssetVersionName() + _CHAR_URL_SEPARATOR + "Zip" + _CHAR_URL_SEPARATOR + GetPlatformName();
	}

	/// <summary>
	/// 一覧の世代ごとの保存名の頭.
	/// </summary>
	public static string GetStrAssetUpdateType(enUpdateType eUpdateType)
	{
		switch (eUpdateType)
		{
			case enUpdateType.NEW:	return "new_";
			case enUpdateType.TEMP:	return "temp_";
			// NOW, and any other value, gets no prefix, so the list in use keeps its plain name.
			default:				return string.Empty;
		}
	}

	/// <summary>
	/// Windows の区切り '\' を '/' にする.
	/// </summary>
	public static string ChangePathSeparator(string path)
	{
		if (path == null)
		{
			// A null path is returned as null rather than throwing.
			return null;
		}
		return path.Replace('\\', _CHAR_PATH_SEPARATOR);
	}

	/// <summary>
	/// フォルダ (末尾に '/' 付き) がサブ一覧の中か.
	/// </summary>
	public static bool IsSubList(string dir)
	{
		for (int i = 0; i < SUB_LIST_DIRS.Length; i++)
		{
			// The prefix match ignores case. The listed folders end in '/', so a folder passed
			// without its trailing '/' does not match.
			if (dir.StartsWith(SUB_LIST_DIRS[i], System.StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// サブ一覧から取り込まないパスか.
	/// </summary>
	public static bool IsExceptListFromSub(string path)
	{
		for (int i = 0; i < EXCEPT_LIST_FROM_SUB.Length; i++)
		{
			if (path.StartsWith(EXCEPT_LIST_FROM_SUB[i], System.StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// zip 一覧の JSON (オブジェクトの配列) を Hashtable のリストにする. 読めなければ空.
	/// </summary>
	public static List<Hashtable> GetAssetListHashTable(string json)
	{
		List<Hashtable> list = new List<Hashtable>();
		ArrayList array = JSONUtil.Parse(json) as ArrayList;
		// Whenever JSONUtil.Parse does not give an ArrayList, the result is an empty list rather
		// than an error.
		if (array == null)
		{
			return list;
		}
		for (int i = 0; i < array.Count; i++)
		{
			Hashtable table = array[i] as Hashtable;
			// Elements that are not objects are skipped, and the rest of the list is kept.
			if (table != null)
			{
				list.Add(table);
			}
		}
		return list;
	}
}
