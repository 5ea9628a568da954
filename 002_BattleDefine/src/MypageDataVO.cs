/*
 * Holds the data shown on the my page screen: banners, marquee messages, unread opening events and
 * campaigns. Each is kept in a list that the constructor creates empty. The four item classes are
 * property holders with empty constructors, so their strings start null. Only CampaignData adds
 * logic, turning its raw value and type into usable forms.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// マイページ表示用データ格納
/// </summary>
public class MypageDataVO
{
	public MypageDataVO()
	{
		this.bannerDatas = new List<BannerData>();
		this.marqueeDatas = new List<MarqueeData>();
		this.UnReadOpeningEventDatas = new List<UnReadOpeningEventData>();
		this.campaignData = new List<CampaignData>();
	}

	public List<BannerData> bannerDatas { get; set; }

	public List<MarqueeData> marqueeDatas { get; set; }

	public List<UnReadOpeningEventData> UnReadOpeningEventDatas { get; set; }

	public List<CampaignData> campaignData { get; set; }
}

public class BannerData
{

	public BannerData()
	{

	}


	public int banner_id { get; set; }

	public string banner_type { get; set; }

	public string image_path { get; set; }

	public string chapter_id { get; set; }

	public string chapter_type { get; set; }

	public int difficulty { get; set; }

	public string gacha_control_id { get; set; }

	public string url { get; set; }

	public int priority { get; set; }

	// 以下は直接URL指定の為に新設
	public string server_url { get; set; }

	public string fileName { get; set; }

	/// <summary>
	/// 日付の保存さえあれば良い為、秒で保存
	/// </summary>
	/// <value>The update time.</value>
	public long updateTime { get; set; }
}

public class MarqueeData
{

	public MarqueeData ()
	{

	}

	public int marquee_id { get; set; }

	public string marqueetype { get; set; }

	public string message { get; set; }

	public string achievement_id { get; set; }

	public int priority { get; set; }
}


public class UnReadOpeningEventData
{
	public UnReadOpeningEventData()
	{

	}

	public string event_id { get; set; }
	public string opening_scenario_id { get; set; }
}

public class CampaignData
{

	public CampaignData ()
	{

	}

	public int campaign_type { get; set; }

	public double value { get; set; }

	/// <summary>
	/// 少数第一位で切り捨てた値を、キャンペーン値として取得
	/// </summary>
	/// <returns>The campaign value.</returns>
	public float GetCampaignValue ()
	{
		// Truncates toward zero at one decimal place: 1.57 becomes 15.7, then 15, then 1.5, and
		// -1.57 becomes -1.5, not -1.6.
		return (float)System.Math.Truncate (this.value * 10) / 10.0f;
	}

	/// <summary>
	/// EUMのキャンペーンタイプに変換して取得
	/// </summary>
	/// <returns>The campaign type.</returns>
	public CampaignType GetCampaignType ()
	{
		// This is a plain cast, so an integer with no matching CampaignType name still comes back
		// as that number.
		return (CampaignType)this.campaign_type;
	}
}
