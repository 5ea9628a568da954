/*
 * Holds gacha draw history. Each GachaHistoryVO records one draw's time, cost info, gacha name and
 * ids, step number, weight ids, draw count and prize list. Each GachaHistoryPrizeVO reads one
 * prize from a response dictionary. The setters are private, so every value stays fixed after
 * construction.
 */
using System.Collections.Generic;

public class GachaHistoryPrizeVO
{
	/// <summary>
	/// Reads five keys named like the properties through DictionaryUtil's typed getters. What a
	/// missing key yields depends on those getters.
	/// </summary>
	public GachaHistoryPrizeVO( Dictionary<string, object> a_response )
	{
		prize_item_info		= DictionaryUtil.GetString( a_response, "prize_item_info" );
		prize_id			= DictionaryUtil.GetLong( a_response, "prize_id" );
		prize_item_name		= DictionaryUtil.GetString( a_response, "prize_item_name" );
		is_convert_soul		= DictionaryUtil.GetBool( a_response, "is_convert_soul" );
		seq					= DictionaryUtil.GetLong( a_response, "seq" );
	}

	public string prize_item_info			{ get; private set; }//対象アイテムの情報
	public long prize_id					{ get; private set; }
	public string prize_item_name			{ get; private set; }//入手したアイテムの名称
	public bool is_convert_soul				{ get; private set; }
	public long seq { get; private set; }

	public bool IsBonus
	{
		get
		{
			// A prize_id of 0 marks a bonus prize, and any other id marks a regular prize.
			return ( prize_id == 0 );
		}
	}
}
public class GachaHistoryVO
{
	/// <summary>
	/// The prize list reference is stored as given rather than copied, so later changes to the
	/// caller's list show up here.
	/// </summary>
	public GachaHistoryVO( long a_regdt, string a_consume_item_info, string a_gacha_name, string a_gacha_id, long a_id, string a_gacha_control_id,uint a_step_no,string a_gacha_weight_id_1,string a_gacha_weight_id_n,int a_gacha_times,List<GachaHistoryPrizeVO> a_prize_list)
	{
		regdt					= a_regdt;
		consume_item_info		= a_consume_item_info;
		gacha_name				= a_gacha_name;
		gacha_id				= a_gacha_id;
		id						= a_id;
		gacha_control_id		= a_gacha_control_id;
		step_no					= a_step_no;
		gacha_weight_id_1		= a_gacha_weight_id_1;
		gacha_weight_id_n		= a_gacha_weight_id_n;
		gacha_times				= a_gacha_times;
		prize_list				= a_prize_list;
	}

	public long regdt					{ get; private set; }
	public string consume_item_info		{ get; private set; }
	public string gacha_name			{ get; private set; }
	public string gacha_id				{ get; private set; }
	public long id						{ get; private set; }
	public string gacha_control_id		{ get; private set; }
	public uint step_no					{ get; private set; }
	public string gacha_weight_id_1		{ get; private set; }
	public string gacha_weight_id_n		{ get; private set; }
	public int gacha_times				{ get; private set; }
	public List<GachaHistoryPrizeVO> prize_list { get; private set; }
}
