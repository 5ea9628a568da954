/*
 * Holds the shop price list and answers lookups by category. Each GoldShopVO entry carries a
 * category string, gold and silver prices and an apply_num. The CATEGORY enum is mapped to one of
 * three private string keys, so callers never handle the raw strings. GetCost, GetCostSilver and
 * the two extension-count methods each scan gold_shop_list with Find and read one field from the
 * first entry whose category matches. The list comes only through the constructor, so it must be
 * supplied before any lookup.
 */
using System.Collections.Generic;

public class GoldShopListVO
{
		public enum CATEGORY
		{
				ADD_EQUIP_ACCESSORY_BOX = 0,
				ADD_SKILL_ACCESSORY_BOX = 1,
				CONTINUE_GAME = 2
		}

		/// <summary>
		/// These keys must equal the entries' category strings exactly, since == on strings
		/// compares ordinally; a difference in case or spelling means no entry matches.
		/// </summary>
		private const string CATEGORY_ADD_EQUIP_ACCESSORY_BOX = "addequaccessorybox";
		private const string CATEGORY_ADD_SKILL_ACCESSORY_BOX = "addsklaccessorybox";
		private const string CATEGORY_CONTINUE_GAME = "continuegame";

		public class GoldShopVO
		{
				public GoldShopVO ()
				{
				}

				public string category { get; set; }

				public int gold_coin { get; set; }

				public int silver_coin { get; set; }

				public int apply_num { get; set; }
		}

		public List<GoldShopVO> gold_shop_list;

		public GoldShopListVO (List<GoldShopVO> a_gold_shop_list = null)
		{
				this.gold_shop_list = a_gold_shop_list;
		}
	
		/// <summary>
		/// Expects an entry for the requested category to exist, because gold_coin is read straight
		/// from the Find result.
		/// </summary>
		public int GetCost (CATEGORY gategory)
		{
				switch (gategory) {
				case CATEGORY.ADD_EQUIP_ACCESSORY_BOX:
						return this.gold_shop_list.Find (x => x.category == CATEGORY_ADD_EQUIP_ACCESSORY_BOX).gold_coin;
				case CATEGORY.ADD_SKILL_ACCESSORY_BOX:
						return this.gold_shop_list.Find (x => x.category == CATEGORY_ADD_SKILL_ACCESSORY_BOX).gold_coin;
				case CATEGORY.CONTINUE_GAME:
						return this.gold_shop_list.Find (x => x.category == CATEGORY_CONTINUE_GAME).gold_coin;
				// Reached only when a value outside 0 to 2 is cast to CATEGORY; it logs the value
				// and returns -1.
				default:
						new BaseDebug ().LogError ("不明な商品:" + gategory);
						return -1;
				}
		}

		public int GetCostSilver (CATEGORY gategory)
		{
				switch (gategory) {
				case CATEGORY.ADD_EQUIP_ACCESSORY_BOX:
						return this.gold_shop_list.Find (x => x.category == CATEGORY_ADD_EQUIP_ACCESSORY_BOX).silver_coin;
				case CATEGORY.ADD_SKILL_ACCESSORY_BOX:
						return this.gold_shop_list.Find (x => x.category == CATEGORY_ADD_SKILL_ACCESSORY_BOX).silver_coin;
				case CATEGORY.CONTINUE_GAME:
						return this.gold_shop_list.Find (x => x.category == CATEGORY_CONTINUE_GAME).silver_coin;
				default:
						new BaseDebug ().LogError ("不明な商品:" + gategory);
						return -1;
				}
		}

		/// <summary>
		/// apply_num comes from the skill box entry here and from the equip box entry in the method
		/// below, so each needs its entry present.
		/// </summary>
		public int GetSkillExtensionCount ()
		{
				return gold_shop_list.Find (x => x.category == CATEGORY_ADD_SKILL_ACCESSORY_BOX).apply_num;
		}

		public int GetEquipExtensionCount ()
		{
				return gold_shop_list.Find (x => x.category == CATEGORY_ADD_EQUIP_ACCESSORY_BOX).apply_num;
		}
}
