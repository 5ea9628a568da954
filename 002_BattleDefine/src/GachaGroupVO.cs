/*
 * Holds one gacha group: its control id and type, its draw limits and reset timing, its publish
 * window, the current step and box-reset state, its image URLs with their update times, and its
 * GachaVO steps. After copying the values, the constructor turns a step number of 0 into 1. It
 * then picks the step whose step_no matches as nowStepGacha and takes that step's single-draw
 * currency. Finally it reads the term_display and gacha_help flags from the gacha control master
 * for this id.
 */
using System.Collections.Generic;

/// <summary>
/// ガチャグループ情報を持つクラス
/// </summary>
public class GachaGroupVO
{
	public GachaGroupVO( string a_gacha_control_id, string a_gacha_type, int a_max_time,int a_term_times, long a_term_reset_time, long a_publish_fromdt, long a_publish_todt,
		int a_current_step_no, long a_current_step_reset_timing,int a_current_reset_box_count,bool a_can_reset_box,string a_banner_image_url,string a_top_image_url,string a_detail_image_url,
		long a_data_update_time, long a_banner_last_data_update_time,long a_top_last_data_update_time,long a_detail_last_data_update_time,
		List<GachaVO> a_gacha )
	{
		gacha_control_id		= a_gacha_control_id;
		gacha_type				= a_gacha_type;
		max_time				= a_max_time;
		term_times				= a_term_times;
		term_reset_time			= a_term_reset_time;
		publish_fromdt			= a_publish_fromdt;
		publish_todt			= a_publish_todt;
		current_step_reset_timing = a_current_step_reset_timing;
		current_reset_box_count = a_current_reset_box_count;
		can_reset_box			= a_can_reset_box;
		banner_image_url		= a_banner_image_url;
		top_image_url			= a_top_image_url;
		detail_image_url		= a_detail_image_url;
		data_update_time		= a_data_update_time;
		banner_last_data_update_time = a_banner_last_data_update_time;
		top_last_data_update_time = a_top_last_data_update_time;
		detail_last_data_update_time = a_detail_last_data_update_time;
		gacha					= a_gacha;

		new BaseDebug().LogFormat( "id:{0}", gacha_control_id );
		new BaseDebug().LogFormat( "fromdt{0}, todt{1}", publish_fromdt, publish_todt);
		new BaseDebug().LogFormat( "max{0}, reset{1}, term{2}", max_time, term_reset_time, term_times );
		new BaseDebug().LogFormat( "current_step{0}, current_step_reset_timing{1}", current_step_no, current_step_reset_timing);


		//この情報が飛んでこない時は１固定
		current_step_no = a_current_step_no;
		// For example, a_current_step_no 0 becomes step 1, while 3 stays 3. After this line
		// current_step_no is never 0.
		if( current_step_no == 0 ) current_step_no = 1;


		// gacha must not be null. The first step with a matching step_no wins. If none matches,
		// nowStepGacha stays null and m_CurrencyType keeps its default.
		for( int i = 0; i < gacha.Count; i++ )
		{
			if( gacha[i].step_no == current_step_no )
			{
				nowStepGacha = gacha[i];
				m_CurrencyType = gacha[i].GetGachaCurrencyType( 0 /* 0は最小ガチャ回数(単発ガチャを引く) */);
				break;
			}
		}

		

		//完全に設定ミスやデバッグ不足で、バージョン上げる前に設定してはならないパターンは存在するので
		//その辺のケアも含めてマスターは用意。
		gacha_control_mast_VO wGachaControlMasterVo = gacha_control_mast_Proxy.GetGachaControlMasterFromID( gacha_control_id );
		// Without a master, both flags are false and an error is logged. With a master, any
		// nonzero value turns a flag on, so term_display 2 reads as true.
		if( wGachaControlMasterVo == null )
		{
			new BaseDebug().LogErrorFormat( "指定IDのGachaControlMastが見つかりません id:{0}", gacha_control_id );
			term_display = false;
			gacha_help = false;
		}
		else
		{
			term_display = ( wGachaControlMasterVo.term_display == 0 ) ? false : true;
			gacha_help = ( wGachaControlMasterVo.gacha_help == 0 ) ? false : true;
		}
	}

	public string gacha_control_id
	{
		get;
		private set;
	}
	public string gacha_type
	{
		get;
		private set;
	}
	public int max_time
	{
		get;
		private set;
	}
	public int term_times
	{
		get;
		private set;
	}
	public long term_reset_time
	{
		get;
		private set;
	}
	public long publish_fromdt
	{
		get;
		private set;
	}
	public long publish_todt
	{
		get;
		private set;
	}
	public int current_step_no
	{
		get;
		private set;
	}
	public long current_step_reset_timing
	{
		get;
		private set;
	}
	public List<GachaVO> gacha
	{
		get;
		private set;
	}
	/// <summary>
	/// Null when no GachaVO in gacha matches current_step_no, so callers need to check it.
	/// </summary>
	public GachaVO nowStepGacha
	{
		get;
		private set;
	}
	/// <summary>
	/// Comes from the matched step only. If no step matched, this holds CurrencyType's default
	/// value.
	/// </summary>
	public CurrencyType m_CurrencyType
	{
		get;
		private set;
	}
	/// <summary>
	/// Set from the gacha control master rather than from a constructor argument, and false when
	/// that master is missing.
	/// </summary>
	public bool term_display
	{
		get;
		private set;
	}
	public int current_reset_box_count
	{
		get;
		private set;
	}
	public bool can_reset_box
	{
		get;
		private set;
	}
	public string banner_image_url
	{
		get;
		private set;
	}
	public string top_image_url
	{
		get;
		private set;
	}
	public string detail_image_url
	{
		get;
		private set;
	}
	public long data_update_time
	{
		get;
		private set;
	}
	public long banner_last_data_update_time
	{
		get;
		private set;
	}
	public long top_last_data_update_time
	{
		get;
		private set;
	}
	public long detail_last_data_update_time
	{
		get;
		private set;
	}
	/// <summary>
	/// Like term_display, this comes from the gacha control master and is false when the master is
	/// missing.
	/// </summary>
	public bool gacha_help
	{
		get;
		private set;
	}
}
