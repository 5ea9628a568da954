/*
 * Wraps an account restriction record read from a response dictionary. It answers two checks:
 * whether the current server time falls outside the allowed play window, and whether play is
 * barred outright. Both checks compare status against the private STATUS codes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アカウントBANデータ
/// </summary>
public class AccountBanVO {

	/// <summary>
	/// Each field is read by key through DictionaryUtil; title and message also pass through
	/// StringExtension.ToCorrectLine.
	/// </summary>
	public AccountBanVO(Dictionary<string, object> response){
		memid			= DictionaryUtil.GetLong(response,		"memid");
		status			= DictionaryUtil.GetInt(response,		"status");
		play_time_restriction_start = DictionaryUtil.GetString(response, "play_time_restriction_start");
		play_time_restriction_end = DictionaryUtil.GetString(response, "play_time_restriction_end");
		play_function_restriction = DictionaryUtil.GetInt(response, "play_function_restriction");
		reason			= DictionaryUtil.GetString(response,	"reason");
		regdt			= DictionaryUtil.GetLong(response,		"regdt");
		moddt			= DictionaryUtil.GetLong(response,		"moddt");
		title			= StringExtension.ToCorrectLine(DictionaryUtil.GetString(response,	"title"));
		message			= StringExtension.ToCorrectLine(DictionaryUtil.GetString(response,	"message"));
	}

	/// <summary>
	/// ユーザーID
	/// </summary>
	public long memid{ get; private set; }

	/// <summary>
	/// ステータス
	/// 1：規約違反
	/// 2：時間制限
	/// 3：機能制限
	/// 4：プレイ不能
	/// </summary>
	public int status{ get; private set; }

	/// <summary>
	/// 開始プレイ可能時間
	/// 時:分:秒
	/// </summary>
	public string play_time_restriction_start{ get; private set; }

	/// <summary>
	/// 終了プレイ可能時間
	/// 時:分:秒
	/// </summary>
	public string play_time_restriction_end{ get; private set; }

	/// <summary>
	/// 機能制限のビットフラグ
	/// </summary>
	public int play_function_restriction{ get; private set; }

	/// <summary>
	/// アカウント制限理由
	/// </summary>
	public string reason{ get; private set; }

	/// <summary>
	/// 制限登録日
	/// </summary>
	public long regdt{ get; private set; }

	/// <summary>
	/// 制限更新日
	/// </summary>
	public long moddt{ get; private set; }

	/// <summary>
	/// House-Ad！のタイトル
	/// </summary>
	public string title{ get; private set; }
	
	/// <summary>
	/// House-Ad！のメッセージ
	/// </summary>
	public string message { get; private set; }

	/// <summary>
	/// 時間制限かどうか
	/// </summary>
	/// <returns>true=時間制限</returns>
	public bool IsTimeRestriction(){
		// ゲーム開始シーンではチェックしない
		if (SA.m_SQManager.IsSameScene (SQManager.SQ.GAME_START)) {
			return false;
		}
		// 時間制限ではない
		if(status != (int)STATUS.TIME_RESTRICTION){
			return false;
		}
		// 時間形式が不正
		TimeSpan startTime;
		// A start or end string that TimeSpan cannot parse, such as null, makes the check report
		// no restriction.
		if (!TimeSpan.TryParse (play_time_restriction_start, out startTime)) {
			return false;
		}
		TimeSpan endTime;
		if (!TimeSpan.TryParse (play_time_restriction_end, out endTime)) {
			return false;
		}
		// 現在時刻
		DateTime nowDate = TimeUtil.GetNowDateTimeForSv ();
		// Seconds are dropped, so 21:59:59 compares as 21:59:00.
		TimeSpan nowTime = new TimeSpan (nowDate.Hour, nowDate.Minute, 0);
		// プレイできる時間外なら
		if (nowTime < startTime) {
			return true;
		}
		if (nowTime >= endTime) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// プレイできないかどうか
	/// </summary>
	/// <returns>true = プレイできない</returns>
	public bool IsCannotPlay(){
		// Only status 4 counts; a time-restricted account (status 2) is handled by
		// IsTimeRestriction instead.
		return status == (int)STATUS.PLAY_NOT_POSSIBLE;
	}

	// ユーザーステータス
	private enum STATUS{
		/// <summary>
		/// Values match the status codes listed on the status property.
		/// </summary>
		INJUSTICE = 1,
		TIME_RESTRICTION = 2,
		FUNCTION_RESTRICTION = 3,
		PLAY_NOT_POSSIBLE = 4,
	}

}
