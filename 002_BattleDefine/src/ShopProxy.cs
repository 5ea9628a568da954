/*
 * Wrappers for the shop server calls. Each builds a fresh BaseProxy, starts the request and
 * returns it. The success and failure handlers both set m_callback_task_finish, so callers can
 * wait on that flag either way. Only a success updates SVO state.
 */
using System.Collections.Generic;

/// <summary>
/// ショップ(コインで買う商品)のAPI。呼ぶたびに新しいBaseProxyを返し、呼び出し側がその状態を見る。
/// </summary>
public class ShopProxy
{
	/// <summary>
	/// 商品一覧をSVO.shop_item_listに入れる
	/// </summary>
	public static BaseProxy List()
	{
		BaseProxy proxy = new BaseProxy();
		proxy.Call("ShopList", new Dictionary<string, object>(),
			(Dictionary<string, object> response) =>
			{
				// The whole item list is replaced with one built from the response.
				SVO.shop_item_list = new ShopItemListVO(response);
				proxy.m_callback_task_finish = true;
			},
			(Dictionary<string, object> response) =>
			{
				proxy.m_callback_task_finish = true;
			});
		return proxy;
	}

	/// <summary>
	/// 商品をa_currencyでa_num個買う。通貨・アイテム・装備枠をユーザー情報に写す。
	/// </summary>
	public static BaseProxy Buy(string a_goods_id, string a_currency, int a_num)
	{
		BaseProxy proxy = new BaseProxy();
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("goods_id", a_goods_id);
		parameters.Add("currency", a_currency);
		parameters.Add("num", a_num);
		proxy.Call("ShopBuy", parameters,
			(Dictionary<string, object> response) =>
			{
				// Reward sync runs first; the slot fields are then overwritten only when the
				// response carries them, so purchases that expand no slots leave both caps as they
				// were.
				ItemBoxProxy.SyncUserdataFromReward(response);
				if (response.ContainsKey("max_skl_accessory_cnt_after"))
				{
					SVO.user_data.max_skl_accessory_cnt = DictionaryUtil.GetInt(response, "max_skl_accessory_cnt_after");
					SVO.user_data.max_skl_accessory_cnt_limit = DictionaryUtil.GetInt(response, "max_skl_accessory_cnt_limit");
				}
				if (response.ContainsKey("max_equ_accessory_cnt_after"))
				{
					SVO.user_data.max_equ_accessory_cnt = DictionaryUtil.GetInt(response, "max_equ_accessory_cnt_after");
					SVO.user_data.max_equ_accessory_cnt_limit = DictionaryUtil.GetInt(response, "max_equ_accessory_cnt_limit");
				}
				proxy.m_callback_task_finish = true;
			},
			(Dictionary<string, object> response) =>
			{
				proxy.m_callback_task_finish = true;
			});
		return proxy;
	}
}
