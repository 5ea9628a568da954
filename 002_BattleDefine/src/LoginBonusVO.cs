/*
 * Holds the login bonus state: the current and next bonus sheets, plus the regular, additional and
 * comeback reward lists. The constructor creates all five, so none starts null. Each
 * LoginBonusSheetVO carries a sheet id, a progress string and seven per-day reward lists. Each
 * loginBonusRewardItemVO names one reward with its count.
 */
using System.Collections.Generic;
public class LoginBonusVO
{
	
	public LoginBonusVO ()
	{
		this.loginBonusSheet = new LoginBonusSheetVO ();
		this.nextLoginBonusSheet = new LoginBonusSheetVO ();
		this.loginBonusReward = new List<loginBonusRewardItemVO>();
		this.loginBonusAddReward = new List<loginBonusRewardItemVO> ();
		this.comebackBonusReward = new List<RewardBase> ();
	}
	
	/// <summary>
	/// 現在のログインボーナス
	/// </summary>
	/// <value>The login bonus sheet vo.</value>
	public LoginBonusSheetVO loginBonusSheet { get; set; }
	
	/// <summary>
	/// 次回のログインボーナス
	/// </summary>
	/// <value>The next login bonus sheet.</value>
	public LoginBonusSheetVO nextLoginBonusSheet { get; set; }

	/// <summary>
	/// 通常ログインボーナス報酬アイテム
	/// </summary>
	public List<loginBonusRewardItemVO> loginBonusReward { get; set; }

	/// <summary>
	/// 追加入換ボーナス報酬アイテム
	/// </summary>
	public List<loginBonusRewardItemVO> loginBonusAddReward { get; set; }

	/// <summary>
	/// カムバックボーナス報酬アイテム
	/// </summary>
	public List<RewardBase> comebackBonusReward { get; set; }
}
public class LoginBonusSheetVO
{
	/// <summary>
	/// This is a readonly instance field, not a const, so it is read through a sheet object rather
	/// than through the type.
	/// </summary>
	public readonly string LOGIN_BONUS_DEFAULT_GROUP_ID = "default";

	/// <summary>
	/// 初期化
	/// </summary>
	public LoginBonusSheetVO ()
	{
		this.sheet_id = string.Empty;
		this.progress = string.Empty;
		this.item_info_day1 = new List<loginBonusRewardItemVO>();
		this.item_info_day2 = new List<loginBonusRewardItemVO>();
		this.item_info_day3 = new List<loginBonusRewardItemVO>();
		this.item_info_day4 = new List<loginBonusRewardItemVO>();
		this.item_info_day5 = new List<loginBonusRewardItemVO>();
		this.item_info_day6 = new List<loginBonusRewardItemVO>();
		this.item_info_day7 = new List<loginBonusRewardItemVO>();
	}
	/// <summary>
	/// 以下 サーバーからの取得情報
	/// </summary>
	public string sheet_id { get; set; }
	/// <summary>
	/// sheet_group_id, image_url and text are not set by the constructor, so they stay null until
	/// filled; sheet_id and progress start empty instead.
	/// </summary>
	public string sheet_group_id { get; set; }
	public string progress { get; set; }
	public string image_url { get; set; }
	public string text { get; set; }
	/// <summary>
	/// The days are seven separate properties, not a collection, so code that walks every day must
	/// name all seven.
	/// </summary>
	public List<loginBonusRewardItemVO> item_info_day1 { get; set; }
	public List<loginBonusRewardItemVO> item_info_day2 { get; set; }
	public List<loginBonusRewardItemVO> item_info_day3 { get; set; }
	public List<loginBonusRewardItemVO> item_info_day4 { get; set; }
	public List<loginBonusRewardItemVO> item_info_day5 { get; set; }
	public List<loginBonusRewardItemVO> item_info_day6 { get; set; }
	public List<loginBonusRewardItemVO> item_info_day7 { get; set; }
}

public class loginBonusRewardItemVO
{
	/// <summary>
	/// 初期化
	/// </summary>
	public loginBonusRewardItemVO ()
	{
		reward_type = string.Empty;
		id = string.Empty;
		type = string.Empty;
		// The count starts at 1, so a reward whose count is never filled reads as a single unit.
		cnt = 1;
	}

	/// <summary>
	/// 以下 サーバーからの取得情報
	/// </summary>
	/// <value>The reward_type.</value>
	public string reward_type { get; set; }
	public string id { get; set; }
	public string type { get; set; }
	public int cnt { get; set; }
}
