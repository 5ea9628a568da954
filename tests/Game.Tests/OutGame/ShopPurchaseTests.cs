using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ShopPurchaseTests
	{
		/// <summary>The limited packages, by their proxies' names (the half-month boost first).</summary>
		static readonly string[] Packages = { "HalfMonthBoost", "MonthLimitProduct", "Mitama", "OnceLimitProduct", "OnceGoldLimit", "StartPackage" };

		/// <summary>
		/// The player with 10 gold (and the shop's navigator Kiyo), the shop's backgrounds, and the shop opened as my page opens it
		/// to its input loop: its item list's answer (<paramref name="items"/>), the gold shop's, and the limited packages' six
		/// look-ups, each answered "not bought" (the server's refusal).
		/// </summary>
		static SQ_ShopCtrl Open(string data, string items = "[]")
		{
			ScreenRun.Player(data, consts: """{"id":"NAVI_CHARA_ID","param":"c00001"}""", user: "\"gold_coin\":10,");
			Backgrounds(data);
			CharaProxy.List();
			ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);

			ScreenRun.Open(SQManager.SQ.SHOP);
			ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_ShopCtrl>()?.m_Mode == SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP, Answers(items));
			string error = ScreenRun.Errors();
			SQ_ShopCtrl shop = Object.FindObjectOfType<SQ_ShopCtrl>();
			Assert.True(shop?.m_Mode == SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP, "mode " + shop?.m_Mode + "; errors:\n" + error);
			Assert.True(error.Length == 0, error);
			Assert.Equal("c00001", SVO.on_view_chara.chara_id);
			return shop;
		}

		/// <summary>The shop's backgrounds.</summary>
		internal static void Backgrounds(string data)
		{
			ServerAnswer.Bundle(data, "bg/bg_shopname", ("Assets/ExternalResources/bg/bg_ShopName/Adventure/bg_ShopName.png", string.Empty));
			ServerAnswer.Bundle(data, "bg/bg_shopfrontname", ("Assets/ExternalResources/bg/bg_ShopFrontName/Adventure/bg_ShopFrontName.png", string.Empty));
		}

		/// <summary>The shop's posts until its top waits: its item list (<paramref name="items"/>), the gold shop's, the packages' look-ups.</summary>
		internal static (string api, string data)[] Answers(string items = "[]") => new[] {
			("ShopList", "{\"shop\":" + items + "}"),
			("GoldShopList", """{"goldshop":[{"category":"gold","gold_coin":10,"silver_coin":5,"apply_num":1}]}""") }
			.Concat(Packages.Select(package => (package + "Select", "errors.package.none"))).ToArray();

		/// <summary>
		/// The item list, opened from the shop's top, lists two goods bought with gold (the player has 10): a potion for 5
		/// (three of five in stock) and an elixir for 50. The potion's gold button posts the purchase (ShopBuy: the goods, gold,
		/// one), whose result shows the potion, and once closed the stock is one less; the elixir, dearer than the gold left,
		/// is refused with the shop's question whether to buy gold, and nothing is posted.
		/// </summary>
		[Fact]
		public void AGoldItemIsBoughtFromTheItemListAndADearerOneRefused()
		{
			string data = ScreenRun.Start();
			try
			{
				ServerAnswer.Master("shop_mast_VOs", """
					[{"goods_id":"g01","item_info":"item:i01","goods_num":1,"name":"Potion","desc":""},{"goods_id":"g02","item_info":"item:i02","goods_num":1,"name":"Elixir","desc":""}]
					""", shop_mast_Proxy.mfLoadAsync, shop_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("item_mast_VOs", """
					[{"item_id":"i01","rarity":2,"icon_type":"oth","name":"Potion","description":""},{"item_id":"i02","rarity":3,"icon_type":"oth","name":"Elixir","description":""}]
					""", item_mast_Proxy.mfLoadAsync, item_mast_Proxy.mfIsLoadFinish);
				SQ_ShopCtrl shop = Open(data, """
					[{"goods_id":"g01","reward_order":[],"price":{"G":5},"original_price":{"G":5},"stock_num":3,"max_stock_num":5},
					 {"goods_id":"g02","reward_order":[],"price":{"G":50},"original_price":{"G":50},"stock_num":1,"max_stock_num":1}]
					""");
				ScreenRun.KeepLog();
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<ShopTopCtrl>(), "m_ItemButton"));
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.ITEM_LIST_LOOP);
				ShopItemContentCtrl[] rows = Object.FindObjectsOfType(typeof(ShopItemContentCtrl)).Cast<ShopItemContentCtrl>()
					.Where(row => row.gameObject.activeInHierarchy).OrderBy(row => row.GetShopItemVO().goods_id).ToArray();
				Assert.Equal(new[] { "g01", "g02" }, rows.Select(row => row.GetShopItemVO().goods_id));

				ShopItemPurchaseDialogCtrl dialog = Buy(rows[0]);
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => GameObject.Find("ShopBuyAPIProxy") != null);
				APIProxy post = GameObject.Find("ShopBuyAPIProxy").GetComponent<APIProxy>();
				Assert.Equal(("g01", "G", 1), ((string)post.m_param["goods_id"], (string)post.m_param["currency"], (int)post.m_param["num"]));
				ServerAnswer.Send(post, """{"gold_coin_after":5}""");
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.ITEM_PURCHASE_RESULT_LOOP);
				ShopItemPurchaseResultDialogCtrl result = Object.FindObjectOfType<ShopItemPurchaseResultDialogCtrl>();
				Assert.Contains(result.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.StartsWith("Potion"));
				Assert.True(ScreenRun.Tap(result, "m_ButtonClose"));
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.ITEM_LIST_LOOP);
				Assert.Equal((5, 2), (SVO.user_data.gold_coin, rows[0].GetShopItemVO().stock_num));

				Assert.True(ScreenRun.Tap(dialog, "m_ButtonClose"));
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.ITEM_LIST_LOOP && dialog.IsClose());
				Buy(rows[1]);
				ScreenRun.RunUntil(() => SA.m_CommonDialogCtrl.IsOpen());
				Assert.Contains(SA.m_CommonDialogCtrl.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "SHOP_PURCHASE_GOLD_BUY_TITLE");
				Assert.Null(GameObject.Find("ShopBuyAPIProxy"));
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>Taps the row and, once the purchase dialog is open, its gold button.</summary>
		static ShopItemPurchaseDialogCtrl Buy(ShopItemContentCtrl row)
		{
			Assert.True(ScreenRun.Tap(row, "m_ButtonCtrl"));
			ShopItemPurchaseDialogCtrl dialog = null;
			ScreenRun.RunUntil(() => (dialog = Object.FindObjectOfType<ShopItemPurchaseDialogCtrl>())?.IsOpen() == true);
			Assert.True(ScreenRun.Tap(dialog, "m_ButtonPurchaseGold"));
			return dialog;
		}

		/// <summary>
		/// The half-month boost's button asks, and its yes goes to the store: unpaid (as the store stand-in answers), nothing is
		/// synced and the button stays; paid (the test's own store answer), the purchase of product 7 is synced, the gold is the
		/// server's, the package is recorded (and no other) and its button locked.
		/// </summary>
		[Fact]
		public void APackageIsBoughtFromItsButtonOnlyWhenTheStorePays()
		{
			string data = ScreenRun.Start();
			try
			{
				Open(data);
				Transform boost = Object.FindObjectOfType<CaltavexShopLimitCtrl>().transform.Find("m_HalfMonthBoostButton");
				ButtonCtrl button = boost.GetComponentInChildren<ButtonCtrl>();
				Assert.True(button.Interactive);

				Assert.True(ScreenRun.Tap(boost, "m_Button"));
				Assert.True(ScreenRun.DialogButton());
				Engine.RunFrames(10);
				Assert.Null(GameObject.Find("PurchaseSyncAPIProxy"));
				Assert.Equal(10, SVO.user_data.gold_coin);
				Assert.True(button.Interactive);

				SakashoPayment.Paid = true;
				try
				{
					Assert.True(ScreenRun.Tap(boost, "m_Button"));
					Assert.True(ScreenRun.DialogButton());
					Engine.RunFrames(10);
				}
				finally
				{
					SakashoPayment.Paid = false;
				}
				GameObject sync = GameObject.Find("PurchaseSyncAPIProxy");
				Assert.Equal("7", sync.GetComponent<APIProxy>().m_param["sakasho_item_id"]);
				ServerAnswer.Send(sync.GetComponent<APIProxy>(), """{"gold_coin":{"gold_coin_before":10,"gold_coin_after":410},"item_got":[]}""");
				Assert.Equal(410, SVO.user_data.gold_coin);
				Assert.False(button.Interactive);
				Assert.NotNull(GameObject.Find("HalfMonthBoostInsertAPIProxy"));
				foreach (string other in Packages.Skip(1))
					Assert.Null(GameObject.Find(other + "InsertAPIProxy"));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}
	}
}
