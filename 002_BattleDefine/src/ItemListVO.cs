/*
 * Wraps the list of owned items and answers two queries over it by linear scan. One looks up an
 * item by id and returns the first match or null. The other collects the ids of items of the
 * ITEM_TYPE_SCT type that are held and not expired, reading that type string from
 * game_const_mast_Proxy on each call.
 */
using System;
using System.Collections.Generic;


public class ItemListVO
{
	public ItemListVO ()
	{
		this.items = new List<ItemVO> ();
	}
	
	public List<ItemVO> items { get; set; }
	
	/// <summary>
	/// アイテムIDに該当するアイテムを返す
	/// </summary>
	/// <returns>The item VO, or null if not found.</returns>
	public ItemVO GetItemVoFromId (string a_ItemId)
	{
		for (int i = 0; i < this.items.Count; i++) {
			if (this.items [i].item_id == a_ItemId) {
				return this.items [i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// 所持しているサプライズ回復チケットアイテムIDのリストを取得する
	/// </summary>
	/// <returns>所持しているサプライズ回復チケットアイテムIDのリスト.</returns>
	public List<string> GetSupriseTicketIdList() {
		List<string> id_list = new List<string>();
		string ITEM_TYPE_SCT = game_const_mast_Proxy.Get_string("ITEM_TYPE_SCT");
		for (int i = 0; i < items.Count; i++) {
			if (items[i].item_type != ITEM_TYPE_SCT) {
				continue;
			}
			if (items[i].cnt <= 0) {
				continue;
			}
			
			// A validation_to_time of 0 or less means no expiry check; otherwise an item whose
			// expiry is at or before now is skipped.
			if (items[i].validation_to_time > 0) {
				DateTime dt = TimeUtil.UnixTimeToDateTime(items[i].validation_to_time).ToLocalTime();
				if ((dt - TimeUtil.GetNowDateTimeForSv()).TotalSeconds <= 0) {
					continue;
				}
			}
			id_list.Add(items[i].item_id);
		}
		return id_list;
	}
}
