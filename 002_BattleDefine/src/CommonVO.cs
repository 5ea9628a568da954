/*
 * Turns the server's common response dictionary into settings: flags, strings for the opening
 * movie, review server, store and campaign shop, and a list of time-limited title events. The
 * dictionary constructor also refills the shared SVO.codeSignatures list from the "signature"
 * entries. Only on Live or Live_A servers does it derive apple_flag, by comparing
 * SVO.latestAppVersion with a version written in the code. The parameterless constructor gives an
 * instance with an empty event list and leaves the signatures alone.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// 共通データクラス
/// サーバーから受け取るデータ
/// </summary>
public class CommonVO
{
	public bool is_obt_progress { get; private set; }
    public bool is_show_opening_movie { get; private set; }
    public bool is_force_delete_assetbundles { get; private set; }
    public bool is_show_review { get; private set; }
    public string review_server_subdomain { get; private set; }
    public string store_url { get; private set; }
	/// <summary>
	/// The only property with a public setter; the dictionary constructor overwrites it, and other
	/// code may change it afterwards.
	/// </summary>
	public bool apple_flag { get; set; }
    public string opening_movie_file_name { get; private set; }

	public List<TitleEventVO> title_event_list { get; private set; }

	public HomeNewsVO news { get; private set; }

    public string campaign_shop_web_skey { get; private set; }
    public string campaign_shop_banner_url { get; private set; }
    public string campaign_shop_banner_fileName { get; private set; }
    public string campaign_shop_item_icon { get; private set; }

	public CommonVO()
	{
		is_force_delete_assetbundles = false;
		apple_flag = false;
		title_event_list = new List<TitleEventVO>();
	}

	public CommonVO(Dictionary<string, object> dict)
    {
        is_obt_progress = DictionaryUtil.GetBool(dict, "is_obt_progress");
        is_show_opening_movie = DictionaryUtil.GetBool(dict, "is_show_opening_movie");
        is_force_delete_assetbundles = DictionaryUtil.GetBool(dict, "is_force_delete_assetbundles");
		is_show_review = DictionaryUtil.GetBool(dict, "is_show_review");
		opening_movie_file_name = DictionaryUtil.GetString(dict, "opening_movie_file_name");
		review_server_subdomain = DictionaryUtil.GetString(dict, "review_server_subdomain");
        store_url = DictionaryUtil.GetString(dict, "store_url");
        campaign_shop_web_skey = DictionaryUtil.GetString(dict, "campaign_shop_web_skey");
        campaign_shop_banner_url = DictionaryUtil.GetString(dict, "campaign_shop_banner_url");
        campaign_shop_banner_fileName = DictionaryUtil.GetString(dict, "campaign_shop_banner_fileName");
        campaign_shop_item_icon = DictionaryUtil.GetString(dict, "campaign_shop_item_icon");


        // SVO.codeSignatures is static shared state: each construction clears it and refills it,
        // in order, with the "code" value of every "signature" entry, so the latest response wins.
        SVO.codeSignatures.Clear();
        List<System.Collections.Generic.Dictionary<string, object>> sign_list = DictionaryUtil.GetListDictionary(dict, "signature");
        for ( int i = 0; i < sign_list.Count; i++ ) {
			string sign = DictionaryUtil.GetString( sign_list[i], "code" );
			SVO.codeSignatures.Add( sign );
		}

		// Appleチェック用
		apple_flag = false;
		// On every other server type apple_flag stays false, so the version check runs only
		// against live servers.
		if( SVO.server_define_type == ServerDefineType.Live || 
			SVO.server_define_type == ServerDefineType.Live_A ) {
			apple_flag = IsReviewServerMode();
		}

		// タイトルイベント（期間限定タイトル）リストを生成
		title_event_list = new List<TitleEventVO>();
		// Each entry becomes one TitleEventVO with chara_id and start and end times read as longs,
		// appended to the list recreated just above.
		DeserializeTitleEventList( DictionaryUtil.GetListDictionary( dict, "title_events" ) );

    }

	/// <summary>
	/// タイトルイベントリストのデシリアライズ
	/// </summary>
	/// <param name="l_titleEventList">タイトルイベントリスト</param>
	private void DeserializeTitleEventList(List<Dictionary<string, object>> l_titleEventList)
	{
		for (int i = 0; i < l_titleEventList.Count; ++i)
		{

			TitleEventVO vo = new TitleEventVO();
			vo.chara_id		= DictionaryUtil.GetString(l_titleEventList[i], "chara_id");
	        vo.start_time	= DictionaryUtil.GetLong(l_titleEventList[i], "start_time");
	        vo.end_time		= DictionaryUtil.GetLong(l_titleEventList[i], "end_time");

			title_event_list.Add(vo);
		}
	}

	/// <summary>
	/// レビューサーバー開催中かどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is review server mode; otherwise, <c>false</c>.</returns>
	private bool IsReviewServerMode() {

		// Gives true only when a dot-separated part decides for the code's version; a missing or
		// empty latest version, an equal one, or one with a different part count gives false.
		if(SVO.latestAppVersion.IsNullOrNullStringOrEmpty()) {
			return false;
		}

		// 本番サーバーのバージョンと一緒なら審査前
		if( SVO.latestAppVersion == "2.13.8"){
			return false;
		}

		// サーバーから返ってきたバージョン文字列がコード中に定義されたバージョン文字列未満ならレビュー中、それ以上なら審査前
		string[] code_version_arr = "2.13.8".Split( '.' );

		// "2.13.8" splits into three parts, so a server value such as "2.14" has two and fails the
		// length check below.
		string[] server_version_arr = SVO.latestAppVersion.Split( '.' );

		// バージョン文字列が違うパターンなら判定しない
		if( code_version_arr.Length != server_version_arr.Length ) {
			return false;
		}

		// バージョン分ループ
		for( int i = 0, j = code_version_arr.Length; i < j; i++ ) {

			// Parts are compared left to right and skipped when either is empty; the first part
			// where IsMoreThanVersion holds returns true, and the first where IsLessThanVersion
			// holds returns false.
			if(	!code_version_arr[i].IsNullOrNullStringOrEmpty() &&
				!server_version_arr[i].IsNullOrNullStringOrEmpty()   ) {

				// コード中のバージョンのほうが大きい場合はレビュー中
				if( SVO.IsMoreThanVersion( code_version_arr[i], server_version_arr[i] ) ) {

					return true;
				}
				// サーバーから返ってきたバージョンのほうが大きい場合は審査前
				else if( SVO.IsLessThanVersion( code_version_arr[i], server_version_arr[i] ) ) {

					return false;
				}
			}
		}

		//普通ならここに来る事はない
		return false;
	}
}
