/*
 * Builds a list of shop entries from a server dictionary and offers lookups over that list. The
 * dictionary constructor reads each element of the "shop" array into a ShopItemVO, including price
 * maps keyed "G", "S" and "C", and the stock, discount and validity fields. Each goods_id is
 * resolved through shop_mast_Proxy, and entries with no master record are dropped. GetEquipItem
 * and GetSkillItem repeat that master lookup to classify the kept entries. Both depend on List
 * having been filled by the dictionary constructor.
 */
using System;
using System.Collections.Generic;

public class ShopItemListVO
{
	public List<ShopItemListVO.ShopItemVO> List;

	/// <summary>
	/// Used only to log each goods_id as it is parsed.
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Leaves List null, so GetEquipItem and GetSkillItem must not be called on an instance built
	/// this way.
	/// </summary>
	public ShopItemListVO()
	{
		this.List = null;
	}

	public ShopItemListVO(Dictionary<string, object> dict)
	{
		this.List = new List<ShopItemListVO.ShopItemVO>();
		List<Dictionary<string, object>> listDictionary = DictionaryUtil.GetListDictionary(dict, "shop");
		for (int i = 0; i < listDictionary.Count; i++)
		{
			Dictionary<string, object> dictionary = listDictionary[i];
			string goodsId = DictionaryUtil.GetString(dictionary, "goods_id");
			this.m_BaseDebug.Log(string.Format("goods_id[{0}]", goodsId));
			ShopItemListVO.ShopItemVO shopItemVO = new ShopItemListVO.ShopItemVO();
			shopItemVO.goods_id = goodsId;
			// reward_order keeps the order of the source list, copied into an array.
			shopItemVO.reward_order = DictionaryUtil.GetListString(dictionary, "reward_order").ToArray();
			Dictionary<string, object> priceDictionary = DictionaryUtil.GetDictionary(dictionary, "price");
			// A currency missing from the map leaves its price at the int default of 0.
			if (priceDictionary.ContainsKey("G"))
			{
				shopItemVO.gold_price = this.GetPrice(priceDictionary, "G");
			}
			if (priceDictionary.ContainsKey("S"))
			{
				shopItemVO.silver_price = this.GetPrice(priceDictionary, "S");
			}
			if (priceDictionary.ContainsKey("C"))
			{
				shopItemVO.copper_price = this.GetPrice(priceDictionary, "C");
			}
			// priceDictionary is reused for the original prices, read with the same three currency
			// keys as the current price.
			priceDictionary = DictionaryUtil.GetDictionary(dictionary, "original_price");
			if (priceDictionary.ContainsKey("G"))
			{
				shopItemVO.gold_original_price = this.GetPrice(priceDictionary, "G");
			}
			if (priceDictionary.ContainsKey("S"))
			{
				shopItemVO.silver_original_price = this.GetPrice(priceDictionary, "S");
			}
			if (priceDictionary.ContainsKey("C"))
			{
				shopItemVO.copper_original_price = this.GetPrice(priceDictionary, "C");
			}
			shopItemVO.stock_num = DictionaryUtil.GetInt(dictionary, "stock_num");
			shopItemVO.max_stock_num = DictionaryUtil.GetInt(dictionary, "max_stock_num");
			shopItemVO.is_discount = DictionaryUtil.GetBool(dictionary, "discount");
			shopItemVO.discount_rate = DictionaryUtil.GetInt(dictionary, "discount_rate");
			shopItemVO.discount_from = DictionaryUtil.GetLong(dictionary, "discount_from");
			shopItemVO.discount_to = DictionaryUtil.GetLong(dictionary, "discount_to");
			// The flag only checks that validation_to_time reads as a non-empty string; the next
			// lines read the same key again as a long for the actual times.
			shopItemVO.is_validation = !string.IsNullOrEmpty(DictionaryUtil.GetString(dictionary, "validation_to_time"));
			shopItemVO.validation_from_time = DictionaryUtil.GetLong(dictionary, "validation_from_time");
			shopItemVO.validation_to_time = DictionaryUtil.GetLong(dictionary, "validation_to_time");
			string goods_id = shopItemVO.goods_id;
			// Entries with no master record are skipped, so List holds only goods that the master
			// table knows, and the later lookups in GetEquipItem and GetSkillItem can rely on
			// this.
			shop_mast_VO itemMasterFromGoodsId = shop_mast_Proxy.GetItemMasterFromGoodsId(goods_id);
			if (itemMasterFromGoodsId != null)
			{
				string item_info = shop_mast_Proxy.GetItemMasterFromGoodsId(goods_id).item_info;
				// Expects item_info to contain ':' and takes the segment after the first one; for
				// example, "x:123:y" yields "123".
				string itemId = item_info.Split(new char[]
				{
					':'
				})[1];
				shopItemVO.item_id = itemId;
				this.List.Add(shopItemVO);
			}
		}
	}

	/// <summary>
	/// The key check repeats the callers' own check, so in this class the fallback of 0 is not
	/// reached.
	/// </summary>
	private int GetPrice(Dictionary<string, object> prices, string currency)
	{
		if (prices.ContainsKey(currency))
		{
			return DictionaryUtil.GetInt(prices, currency);
		}
		return 0;
	}

	/// <summary>
	/// Returns the first entry in List order whose item is an equip extension item, or null if none
	/// is.
	/// </summary>
	public ShopItemListVO.ShopItemVO GetEquipItem()
	{
		for (int i = 0; i < this.List.Count; i++)
		{
			string goods_id = this.List[i].goods_id;
			string item_info = shop_mast_Proxy.GetItemMasterFromGoodsId(goods_id).item_info;
			string id = item_info.Split(new char[]
			{
				':'
			})[1];
			if (item_mast_Proxy.IsEquipExtensionItem(id))
			{
				return this.List[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Mirrors GetEquipItem but tests item_mast_Proxy.IsSkillExtensionItem, again returning the
	/// first match or null.
	/// </summary>
	public ShopItemListVO.ShopItemVO GetSkillItem()
	{
		for (int i = 0; i < this.List.Count; i++)
		{
			string goods_id = this.List[i].goods_id;
			string item_info = shop_mast_Proxy.GetItemMasterFromGoodsId(goods_id).item_info;
			string id = item_info.Split(new char[]
			{
				':'
			})[1];
			if (item_mast_Proxy.IsSkillExtensionItem(id))
			{
				return this.List[i];
			}
		}
		return null;
	}

	public class ShopItemVO
	{
		public string goods_id { get; set; }

		public string[] reward_order { get; set; }

		public string item_id { get; set; }

		public int gold_price { get; set; }

		public int silver_price { get; set; }

		public int copper_price { get; set; }

		public int gold_original_price { get; set; }

		public int silver_original_price { get; set; }

		public int copper_original_price { get; set; }

		public int stock_num { get; set; }

		public int max_stock_num { get; set; }

		public bool is_discount { get; set; }

		public int discount_rate { get; set; }

		public long discount_from { get; set; }

		public long discount_to { get; set; }

		public bool is_validation { get; set; }

		public long validation_from_time { get; set; }

		public long validation_to_time { get; set; }
	}
}
