/*
 * Describes another player shown as a helper. Both constructors set the identity fields to empty
 * or zero values. One builds the favorites from an empty CharaVO; the other builds them from a
 * tutorial party record, whose fourth character also supplies user_name. The last-login properties
 * recompute the gap to last_login_dt on every read. m_HelperChara selects the displayed character
 * through m_HelperFavoriteCharaIndex, which both constructors set to MAIN.
 */
using UnityEngine;
using System;

public class HelperVO
{
	public HelperVO ()
	{
		this.helper_token = string.Empty;
		this.relation = 0;
		this.user_id = 0;
		this.user_name = "test_user";
		this.user_profile = string.Empty;
		this.user_base = string.Empty;
		this.last_login_dt = 0;
		this.rank = 0;
		this.m_HelperFavoriteCharaIndex = FavoriteCharaIndex.MAIN;
		this.favorite = new FavoriteVO(new CharaVO());
	}
	
	public HelperVO(tutorial_party_mast_VO	tutorial_party_mast_vo)
	{
		this.helper_token = string.Empty;
		this.relation = 0;
		this.user_id = 0;
		this.user_profile = string.Empty;
		this.user_base = string.Empty;
		this.last_login_dt = 0;
		this.rank = 0;
		
		CharaVO charaVo = new CharaVO ();
		charaVo.SetupForTutorial (tutorial_party_mast_vo.chara4_id, tutorial_party_mast_vo.chara4_lv, tutorial_party_mast_vo.CreateChara4Slots ());
		this.user_name = charaVo.m_chara_mast_VO.chara_name;
		
		this.m_HelperFavoriteCharaIndex = FavoriteCharaIndex.MAIN;
		this.favorite = new FavoriteVO(charaVo);
	}

	public string helper_token { get; set; }

	public int relation { get; set; }

	public long user_id { get; set; }

	public string user_name { get; set; }

	public string user_profile { get; set; }

	public string user_base { get; set; }

	public long last_login_dt { get; set; }
	
	//off daysが並ぶだけで 有用性低いのでPropertyにしておく
	public int m_LastLoginDay {
		get {
			DateTime nowDateTime = TimeUtil.GetNowDateTimeForSv ();
			DateTime lastDateTime = TimeUtil.UnixTimeToDateTime (this.last_login_dt).ToLocalTime ();
			TimeSpan timeSpan = nowDateTime - lastDateTime;
			// Days is only the whole-day part of the gap: for 1 day 5 hours 30 minutes this gives
			// 1, the hours property gives 5 and the minutes property gives 30.
			return timeSpan.Days;
		}
	}
	
	//off hoursが並ぶだけで 有用性低いのでPropertyにしておく
	public int m_LastLoginHours {
		get {
			DateTime nowDateTime = TimeUtil.GetNowDateTimeForSv ();
			DateTime lastDateTime = TimeUtil.UnixTimeToDateTime (this.last_login_dt).ToLocalTime ();
			TimeSpan timeSpan = nowDateTime - lastDateTime;
			// Hours is the 0 to 23 remainder after whole days, so a 29-hour gap returns 5 here,
			// not 29.
			return timeSpan.Hours;
		}
	}
	
	//off minutesが並ぶだけで 有用性低いのでPropertyにしておく
	public int m_LastLoginMinutes {
		get {
			DateTime nowDateTime = TimeUtil.GetNowDateTimeForSv ();
			DateTime lastDateTime = TimeUtil.UnixTimeToDateTime (this.last_login_dt).ToLocalTime ();
			TimeSpan timeSpan = nowDateTime - lastDateTime;
			return timeSpan.Minutes;
		}
	}

	public int rank { get; set; }

	public FavoriteVO favorite { get; set; }

	public FavoriteCharaIndex m_HelperFavoriteCharaIndex { get; set; }

	public CharaVO m_HelperChara {	// 見た目用アタッカー
		get {
			return this.favorite.GetCharaVO (this.m_HelperFavoriteCharaIndex, true);
		}
	}

	/// <summary>
	/// Neither constructor assigns award_id, so it stays null until set from outside.
	/// </summary>
	public string award_id { get; set; }
}
