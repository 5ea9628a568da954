/*
 * Holds the fixed names, path formats and helpers for the external sound data: where downloaded
 * files live on the device, the list file the installer fetches and parses, and which top-level
 * folders are held back from the first download.
 */
using UnityEngine;

/// <summary>
/// ADXで用いる定数クラス
/// </summary>
public class Adx2Const {

    /** 外部Soundフォルダの名称 */
    public static readonly string EXTERNAL_SOUND_FOLDER_NAME = "ExternalSounds";

    /** アプリ内での、外部Soundフォルダへのパス */
    public static readonly string EXTERNAL_SOUND_ASSET_PATH = "Assets/" + EXTERNAL_SOUND_FOLDER_NAME;

    /// <summary>
    /// This is the name of the comma-separated list that the installer downloads first. Each line
    /// gives a relative path, a hash and optionally a size, separated by
    /// EXTERNAL_SOUND_LIST_SEPARATOR.
    /// </summary>
    public static readonly string EXTERNAL_SOUND_LIST_NAME = "external_sound.list";
    public static readonly string EXTERNAL_SOUND_LIST_SEPARATOR = ",";

    /// <summary>
    /// MAX follows the last real category, so its value of 3 equals the number of categories.
    /// </summary>
    public enum CATEGORY {
        BGM = 0,	// BGM
		SE,			// SE
		VOICE,		// ボイス
		MAX
	};
    /// <summary>
    /// Filled with a base URL and the list name: for base B and name L it yields B/L/.
    /// </summary>
    public static readonly string ADX2_DEFAULT_REMOTE_URL_FORMAT = "{0}/{1}/";

    /// <summary>
    /// {0} is filled by the caller, and the ACB and AWB formats take the same value so that a pair
    /// of files sits side by side in one folder.
    /// </summary>
    public static readonly string OUTGAME_VOICE_ACB_FORMAT = "Outgame/outgame_voice_{0}.acb";
    public static readonly string OUTGAME_VOICE_AWB_FORMAT = "Outgame/outgame_voice_{0}.awb";
    public static readonly string BATTLE_VOICE_ACB_FORMAT = "Battle/battle_voice_{0}.acb";
    public static readonly string BATTLE_VOICE_AWB_FORMAT = "Battle/battle_voice_{0}.awb";

    /* 追加 ストリーミングアセットから読み込む場合のパス */
    public static readonly string STREAMING_ASSET_COMMON_SE_ACB_PATH = "Tutorial/ExternalSounds/external_se_common.acb";
    public static readonly string STREAMING_ASSET_BATTLE_SE_ACB_PATH = "Tutorial/ExternalSounds/external_se_battle.acb";
    public static readonly string STREAMING_ASSET_BATTLE_SE_AWB_PATH = "Tutorial/ExternalSounds/external_se_battle.awb";
    public static readonly string STREAMING_ASSET_BATTLE_VOICE_ACB_FORMAT = "Tutorial/ExternalSounds/Battle/battle_voice_{0}.acb";
    /* 追加 ストリーミングアセットから読み込む場合のパス ここまで */

    public static readonly string EXTENSION_ACB = ".acb";
    public static readonly string EXTENSION_AWB = ".awb";

    /* 追加 UT-11004 1次DLから除外するファイルのディレクトリ名を追加 */
    public static readonly string ADV_SOUND_FOLDER_NAME = "Adv";

    /// <summary>
    /// Entries are matched as substrings of a relative path, not as whole folder names.
    /// </summary>
    private static readonly string[] EXCEPT_FIRST_DOWNLOAD_DIRECTORIES = {ADV_SOUND_FOLDER_NAME, "Outgame"};
    /* 追加 UT-11004 1次DLから除外するファイルのディレクトリ名を追加 ここまで */

    /// <summary>
    /// ローカルのインストール先Pathを取得
    /// </summary>
    public static string GetLocalInstallPath() {
        // Backslashes become forward slashes, so this path joins the same way as the installer's
        // slash-joined paths.
        string local = System.IO.Path.Combine(Application.persistentDataPath, EXTERNAL_SOUND_FOLDER_NAME);
        return local.Replace("\\", "/");
    }

    /* 追加 UT-11004 1次DLから除外するファイルのディレクトリかどうか返却 */
    public static bool IsExceptDownLoadDirectory(string path) {
        // Returns true on the first entry found anywhere in the path. Both "Adv/x.acb" and
        // "Outgame/y.awb" match, as would any path that contains "Adv" inside a longer name.
        for (int i = 0; i < EXCEPT_FIRST_DOWNLOAD_DIRECTORIES.Length; i++) {
            if (path.Contains(EXCEPT_FIRST_DOWNLOAD_DIRECTORIES[i])) {
                return true;
            }
        }
        return false;
    }
    /* 追加 UT-11004 1次DLから除外するファイルのディレクトリかどうか返却 ここまで */
}
