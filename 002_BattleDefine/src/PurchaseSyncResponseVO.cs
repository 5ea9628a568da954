/*
 * Carries gold coin counts before and after, a purchase count, and an IapGetItemVO with an item id
 * and that item's count before and after. The fullest constructor fills the item from the
 * dictionary keys "item_id", "cnt_before" and "cnt_after" through DictionaryUtil.
 */
using System.Collections.Generic;

public class PurchaseSyncResponseVO
{
	public class IapGetItemVO
	{
		public IapGetItemVO()
		{
		}

		public string item_id { get; set; }

		public int cnt_before { get; set; }

		public int cnt_after { get; set; }
	}

	public PurchaseSyncResponseVO.IapGetItemVO iapGetItem;

	public PurchaseSyncResponseVO()
	{
		this.gold_coin_before = 0;
		this.gold_coin_after = 0;
		this.iapGetItem = new PurchaseSyncResponseVO.IapGetItemVO();
		this.purchase_count = 0;
	}

	/// <summary>
	/// Sets only the coin counts: no IapGetItemVO is created, so iapGetItem stays null and
	/// purchase_count stays 0.
	/// </summary>
	public PurchaseSyncResponseVO(int before, int after)
	{
		this.gold_coin_before = before;
		this.gold_coin_after = after;
	}

	public PurchaseSyncResponseVO(int before, int after, Dictionary<string, object> dict, int purchase_cnt)
	{
		this.gold_coin_before = before;
		this.gold_coin_after = after;
		this.iapGetItem = new PurchaseSyncResponseVO.IapGetItemVO();
		// With a null dictionary the item object still exists, but its id and counts keep their
		// defaults.
		if (dict != null)
		{
			this.iapGetItem.item_id = DictionaryUtil.GetString(dict, "item_id");
			this.iapGetItem.cnt_before = DictionaryUtil.GetInt(dict, "cnt_before");
			this.iapGetItem.cnt_after = DictionaryUtil.GetInt(dict, "cnt_after");
		}
		this.purchase_count = purchase_cnt;
	}

	public int gold_coin_before { get; set; }

	public int gold_coin_after { get; set; }

	public int purchase_count { get; set; }
}
