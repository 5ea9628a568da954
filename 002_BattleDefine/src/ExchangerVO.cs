/*
 * Holds one exchange offer: its id, the consume and goods info strings, a raw goods type code, the
 * per-term exchange limits with their reset time, and a validity window. goods_type turns the raw
 * code into a GoodsType on each read. goods_type_string keeps the code exactly as received.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExchangerVO {

	public enum GoodsType
	{
		cha,  //character mast_VO
		ski,  //skill mast_VO
		acc,  //accessory mast_VO
		gft,  //gift mast_VO
		eve,  //event mast_VO
		bg,   //background mast_VO
		oth,  //others 
		sol
	}

	string				m_goods_type;

	/// <summary>
	/// Unlike the other values, this is a public field and stays writable after construction.
	/// </summary>
	public long			term_reset_time;

	static Dictionary<string, int> dkm = new Dictionary<string, int>() 
	{
		{"cha", (int)GoodsType.cha},
		{"skl", (int)GoodsType.ski},
		{"acc", (int)GoodsType.acc},
		{"gft", (int)GoodsType.gft},
		{"eve", (int)GoodsType.eve},
		{"bg",  (int)GoodsType.bg},
		{"oth", (int)GoodsType.oth},
		{"sol", (int)GoodsType.sol},
	};

	public ExchangerVO( string _exchange_id, string _consume_item_info, string _goods_info, string _goods_type,
					   int _term_times, int _stock_num_per_term, long _term_reset_time, long _validation_fron_time, long _validation_to_time, string _event_achievement_control_id)
	{
		this.exchange_id = _exchange_id;
		this.consume_item_info = _consume_item_info;
		this.goods_info = _goods_info;
		this.m_goods_type = _goods_type;
		this.term_times = _term_times;
		this.stock_num_per_term = _stock_num_per_term;
		this.term_reset_time = _term_reset_time;
		this.validation_from_time = _validation_fron_time;
		this.validation_to_time = _validation_to_time;
		this.event_achievement_control_id = _event_achievement_control_id;
	}

	public string exchange_id{ get; private set; }
	
	public string consume_item_info{ get; private set; }
	
	public string goods_info{ get; private set; }
	
	/// <summary>
	/// Use this when the exact code matters, because goods_type turns unknown codes into cha.
	/// </summary>
	public string goods_type_string
	{
		get { return m_goods_type; }
	}
	public GoodsType goods_type { 
		get{
			// The raw code "skl" maps to GoodsType.ski. An unknown code such as "xyz", or null,
			// falls to the default and reads as cha, so it cannot be told apart from a real
			// character offer here.
			switch( m_goods_type ) {
			case "cha":	return GoodsType.cha;
			case "skl": return GoodsType.ski;
			case "acc": return GoodsType.acc;
			case "gft": return GoodsType.gft;
			case "eve": return GoodsType.eve;
			case "bg" : return GoodsType.bg;
			case "oth": return GoodsType.oth;
			case "sol": return GoodsType.sol;
			default:	return GoodsType.cha;
			}
		}
	}
	public int term_times{ get; private set; }
	
	public int stock_num_per_term{ get; private set; }

	/// <summary>
	/// Together with validation_to_time, this holds the constructor's two window times as given;
	/// nothing here checks that from comes before to.
	/// </summary>
	public long validation_from_time{ get; private set; }
	
	public long validation_to_time{ get; private set; }

	public string event_achievement_control_id{ get; private set; }
}
