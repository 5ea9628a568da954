using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ShopPurchaseTests
	{
		/// <summary>The limited packages, by their proxies' names (the half-month boost first).</summary>
		static readonly string[] Packages = { "HalfMonthBoost", "MonthLimitProduct", "Mitama", "OnceLimitProduct", "OnceGoldLimit", "StartPackage" };

		/// <summary>The exchange's goods: two gifts (a potion for two medals, an elixir for nine and a shell) and a background for three.</summary>
		const string Goods = """
			{"events":[],"goods":[{"exchange_id":"x01","consume_item_info":"I:m01:2","goods_info":"i01","goods_type":"gft"},{"exchange_id":"x02","consume_item_info":"I:m01:9;I:m02:1","goods_info":"i02","goods_type":"gft"},
			 {"exchange_id":"x03","consume_item_info":"I:m01:3","goods_info":"b01","goods_type":"bg"}]}
			""";

		/// <summary>
		/// The player with 10 gold (and the shop's navigator Kiyo), the shop's backgrounds, and the shop opened as my page opens it
		/// to its input loop: its item list's answer (<paramref name="items"/>), the gold shop's, and the limited packages' six
		/// look-ups, each answered "not bought" (the server's refusal); the item master <paramref name="masters"/>. Given the
		/// exchange's answers, it opens the exchange view instead, as the common menu's exchange button does, to its list; the voice
		/// master <paramref name="voices"/>.
		/// </summary>
		static SQ_ShopCtrl Open(string data, string items = "[]", string masters = "[]", (string api, string data)[] exchange = null, string voices = "[]", string consts = "")
		{
			exchange ??= new (string, string)[0];
			ScreenRun.Player(data, voices, consts: """{"id":"NAVI_CHARA_ID","param":"c00001"}""" + consts, user: "\"gold_coin\":10,", items: masters);
			Backgrounds(data);
			CharaProxy.List();
			ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);

			SVO.m_TransformShopToExchange = exchange.Length > 0;
			SQ_ShopCtrl.MODE loop = exchange.Length > 0 ? SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP : SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP;
			ScreenRun.Open(SQManager.SQ.SHOP);
			ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_ShopCtrl>()?.m_Mode == loop, Answers(items).Concat(exchange).ToArray());
			string error = ScreenRun.Errors();
			SQ_ShopCtrl shop = Object.FindObjectOfType<SQ_ShopCtrl>();
			Assert.True(shop?.m_Mode == loop, "mode " + shop?.m_Mode + "; errors:\n" + error);
			Assert.True(error.Length == 0, error);
			Assert.Equal("c00001", SVO.on_view_chara.chara_id);
			return shop;
		}

		/// <summary>The exchange's master (its three goods, two charas, two events' goods and two tickets') and background.</summary>
		internal static void Exchange(string data)
		{
			ServerAnswer.Master("exchange_mast_VOs", """
				[{"id":"x01","goods_info":"i01","icon":"i01","name":"Potion","description":"","goods_type":"gft","item_info":"I:m01:2"},
				 {"id":"x02","goods_info":"i02","icon":"i02","name":"Elixir","description":"","goods_type":"gft","item_info":"I:m01:9;I:m02:1"},
				 {"id":"x03","goods_info":"b01","icon":"b01","name":"Beach","description":"","goods_type":"bg","item_info":"I:m01:3"},
				 {"id":"x04","goods_info":"c00011","icon":"c00011","name":"Jin","description":"","goods_type":"cha","item_info":"I:m01:3"},
				 {"id":"x05","goods_info":"c00021","icon":"c00021","name":"Rei","description":"","goods_type":"cha","item_info":"I:m01:4"},
				 {"id":"x06","goods_info":"i01","icon":"i01","name":"Potion","description":"","goods_type":"gft","item_info":"I:m01:1","event_flg":true},
				 {"id":"x07","goods_info":"i02","icon":"i02","name":"Elixir","description":"","goods_type":"gft","item_info":"I:m01:1","event_flg":true},
				 {"id":"x08","goods_info":"i01","icon":"i01","name":"Potion","description":"","goods_type":"gft","item_info":"I:t01:1"},
				 {"id":"x09","goods_info":"i02","icon":"i02","name":"Elixir","description":"","goods_type":"gft","item_info":"I:t02:1"}]
				""", ExchangerProxy.mfLoadAsync, ExchangerProxy.mfIsLoadFinish);
			ServerAnswer.Bundle(data, "bg/bg_exchangename", ("Assets/ExternalResources/bg/bg_ExchangeName/Adventure/bg_ExchangeName.png", string.Empty));
		}

		/// <summary>The exchange view's posts until its list waits: five medals held, and its goods.</summary>
		internal static readonly (string api, string data)[] ExchangeAnswers = { ("ItemList", """{"item":[{"item_id":"m01","item_type":"I","cnt":5}]}"""), ("ExchangerList", Goods) };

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
				SQ_ShopCtrl shop = Open(data, """
					[{"goods_id":"g01","reward_order":[],"price":{"G":5},"original_price":{"G":5},"stock_num":3,"max_stock_num":5},
					 {"goods_id":"g02","reward_order":[],"price":{"G":50},"original_price":{"G":50},"stock_num":1,"max_stock_num":1}]
					""", """
					[{"item_id":"i01","rarity":2,"icon_type":"oth","name":"Potion","description":""},{"item_id":"i02","rarity":3,"icon_type":"oth","name":"Elixir","description":""}]
					""");
				ScreenRun.KeepLog();
				ShopItemContentCtrl[] rows = ItemList(shop);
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

		/// <summary>
		/// The purchase dialog shows only its goods' currencies' buttons (the player has gold alone): a happybox (its id past the
		/// two-letter prefix, 1001, in OutGameConst's range), sold for gold only, offers its item info, whose button opens its web
		/// page; one in the range with a silver price too (1002) its gold and silver buttons and no item info nor copper, and a
		/// shell sold for copper only its copper button.
		/// </summary>
		[Fact]
		public void ThePurchaseDialogShowsItsPricesCurrenciesAndAHappyboxItsItemInfo()
		{
			string data = ScreenRun.Start();
			try
			{
				ServerAnswer.Master("shop_mast_VOs", """
					[{"goods_id":"hb1001","item_info":"item:i01","goods_num":1,"name":"Lucky box","desc":""},{"goods_id":"hb1002","item_info":"item:i01","goods_num":1,"name":"Silver box","desc":""},
					 {"goods_id":"hc01","item_info":"item:i01","goods_num":1,"name":"Shell","desc":""}]
					""", shop_mast_Proxy.mfLoadAsync, shop_mast_Proxy.mfIsLoadFinish);
				SQ_ShopCtrl shop = Open(data, """
					[{"goods_id":"hb1001","reward_order":[],"price":{"G":5},"original_price":{"G":5},"stock_num":1,"max_stock_num":1},
					 {"goods_id":"hb1002","reward_order":[],"price":{"G":5,"S":5},"original_price":{"G":5,"S":5},"stock_num":1,"max_stock_num":1},
					 {"goods_id":"hc01","reward_order":[],"price":{"C":5},"original_price":{"C":5},"stock_num":1,"max_stock_num":1}]
					""", """[{"item_id":"i01","rarity":2,"icon_type":"oth","name":"Potion","description":""}]""");
				ScreenRun.KeepLog();
				ShopItemContentCtrl[] rows = ItemList(shop);
				ShopItemPurchaseDialogCtrl dialog = Dialog(rows[1]);
				Assert.Equal(new[] { "m_ButtonPurchaseGold", "m_ButtonPurchaseSilverOff" }, Buttons(dialog));
				Assert.True(ScreenRun.Tap(dialog, "m_ButtonClose"));
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.ITEM_LIST_LOOP && dialog.IsClose());
				Assert.Equal(new[] { "m_ButtonPurchaseCopperOff" }, Buttons(dialog = Dialog(rows[2])));
				Assert.True(ScreenRun.Tap(dialog, "m_ButtonCloseWithCopper"));
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.ITEM_LIST_LOOP && dialog.IsClose());

				Assert.True(ScreenRun.Tap(Dialog(rows[0]), "m_ButtonIteminfo"));
				ScreenRun.RunUntil(SA.m_WebViewCtrl.IsOpen);
				string error = ScreenRun.Errors();
				Assert.True(SA.m_WebViewCtrl.IsOpen());
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The exchange view (five medals held) lists its goods by tab: none for the events, the potion and the elixir for
		/// the gifts, the background for the backgrounds. The elixir, short of medals, shows its two materials and can only be closed;
		/// the potion's dialog then shows its one, and two potions, counted up in the dialog, are exchanged (ExchangerExecute) and, the receive dialog closed, the list is back with one medal.
		/// </summary>
		[Fact]
		public void TheExchangeListsItsGoodsByTabAndExchangesOne()
		{
			string data = ScreenRun.Start();
			try
			{
				Exchange(data);
				SQ_ShopCtrl shop = Open(data, "[]", """
					[{"item_id":"m01","rarity":1,"icon_type":"oth","name":"Medal","description":""},{"item_id":"m02","rarity":1,"icon_type":"oth","name":"Shell","description":""},{"item_id":"i01","rarity":2,"icon_type":"gft","name":"Potion","description":""},
					 {"item_id":"i02","rarity":3,"icon_type":"gft","name":"Elixir","description":""},{"item_id":"b01","rarity":2,"icon_type":"bg","name":"Beach","description":""}]
					""", ExchangeAnswers);
				ScreenRun.KeepLog();
				Assert.Empty(Exchanges());
				Assert.Equal(new[] { "x01", "x02" }, Tab(shop, ExchangerType.Gift));
				Assert.Equal(new[] { "x03" }, Tab(shop, ExchangerType.Background));
				Tab(shop, ExchangerType.Gift);

				// The elixir, short of materials, shows only its off button.
				Shop_ExchangeDialogCtrl dialog = Exchange(shop, "x02");
				Assert.Equal(new[] { "9", "1" }, Materials(dialog));
				Assert.Equal((false, true), (dialog.transform.Find("m_ExchangeButtonOn").gameObject.activeSelf, dialog.transform.Find("m_ExchangeButtonOff").gameObject.activeSelf));
				Assert.True(ScreenRun.Tap(dialog, "m_CloseButton"));
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP);

				// Two potions for four of the five medals.
				dialog = Exchange(shop, "x01");
				Assert.Equal(new[] { "2" }, Materials(dialog));
				Assert.True(ScreenRun.Tap(dialog, "m_PlusButton"));
				Assert.True(ScreenRun.Tap(dialog, "m_ExchangeButtonOn"));
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_RECEIVE_DIALOG_OPNE_LOOP, (ExchangerProxy.m_ExchangerExecute, """
					{"item":[{"item_id":"m01","cnt_after":1}],"reward_order":["exchange"],"exchange":[{"reward_type":"item","item_id":"i01","cnt":2}],"accessory_got":[],"chara_got":[],"item_got":[],"chara_story_open":[]}
					"""));
				Assert.Equal(("x01", 2), ((string)ExchangerProxy.m_ExchangerExecute.m_APIProxy.m_param["exchange_id"], (int)ExchangerProxy.m_ExchangerExecute.m_APIProxy.m_param["num"]));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP, new[] { ("ItemList", """{"item":[{"item_id":"m01","item_type":"I","cnt":1}]}"""), ("ExchangerList", Goods) });
				Assert.Equal(1, SVO.item_list.GetItemVoFromId("m01").cnt);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				SVO.m_TransformShopToExchange = false;
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A chara among the exchange's goods (Jin for three medals, Rei for four), exchanged, is new: its dialog opens with its
		/// greeting, one tap of its next closes it and, the receive dialog closed, the list is back.
		/// </summary>
		[Fact]
		public void ANewCharaOfTheExchangeShowsItsDialog()
		{
			string data = ScreenRun.Start();
			try
			{
				Exchange(data);
				SQ_ShopCtrl shop = Open(data, "[]", """[{"item_id":"m01","rarity":1,"icon_type":"oth","name":"Medal","description":""}]""", new[] { ExchangeAnswers[0], ("ExchangerList", Charas) },
					"""[{"chara_id":"c00011","voice_id":"newCharaEntryVoiceKey","emote_id":1,"apple_flg":1,"trust_level":0,"message":"Hello"}]""");
				ScreenRun.KeepLog();
				Assert.Equal(new[] { "x04", "x05" }, Tab(shop, ExchangerType.Character));
				Shop_ExchangeDialogCtrl dialog = Exchange(shop, "x04");
				Assert.True(ScreenRun.Tap(dialog, "m_ExchangeButtonOn"));
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.NEW_CHARA_ENTRY_WAIT, (ExchangerProxy.m_ExchangerExecute, """
					{"item":[{"item_id":"m01","cnt_after":2}],"reward_order":["exchange"],"exchange":[{"reward_type":"chara","chara_id":"c00011","got_method":"new","chara_rank_before":1}],
					 "accessory_got":[],"chara_got":[],"item_got":[],"chara_story_open":[]}
					"""));
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<NewCharaEntryDialogCtrl>(), "m_NextButton"), "mode " + shop.m_Mode);
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_RECEIVE_DIALOG_OPNE_LOOP);
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP, new[] { ("ItemList", """{"item":[{"item_id":"m01","item_type":"I","cnt":2}]}"""), ("ExchangerList", Charas) });
				string error = ScreenRun.Errors();
				Assert.True(shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP, "mode " + shop.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				SVO.m_TransformShopToExchange = false;
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The exchange's banners, a page each, flicked to their next: the events' (all of them, then each of its two events) from
		/// all the events' goods to the first event's, and, the special tab tapped, the tickets' (one each of the two held) from the
		/// first ticket's goods to the second's.
		/// </summary>
		[Fact]
		public void TheExchangesEventAndTicketBannersFlickToTheirNextPagesGoods()
		{
			string data = ScreenRun.Start();
			try
			{
				Exchange(data);
				ServerAnswer.Master("exchange_ticket_mast_VOs", """[{"item_id":"t01","group_name":"Spring"},{"item_id":"t02","group_name":"Summer"}]""",
					exchange_ticket_mast_Proxy.mfLoadAsync, exchange_ticket_mast_Proxy.mfIsLoadFinish);
				SQ_ShopCtrl shop = Open(data, "[]", """
					[{"item_id":"m01","rarity":1,"icon_type":"oth","name":"Medal","description":""},{"item_id":"t01","rarity":1,"icon_type":"oth","name":"Spring ticket","description":""},
					 {"item_id":"t02","rarity":1,"icon_type":"oth","name":"Summer ticket","description":""},{"item_id":"i01","rarity":2,"icon_type":"gft","name":"Potion","description":""},
					 {"item_id":"i02","rarity":3,"icon_type":"gft","name":"Elixir","description":""}]
					""", new[] { ("ItemList", """{"item":[{"item_id":"m01","item_type":"I","cnt":5},{"item_id":"t01","item_type":"sct","cnt":1},{"item_id":"t02","item_type":"sct","cnt":1}]}"""), ("ExchangerList", """
					{"events":[{"event_achievement_control_id":"e01","image_url":"e01.png"},{"event_achievement_control_id":"e02","image_url":"e02.png"}],"goods":[
					 {"exchange_id":"x06","consume_item_info":"I:m01:1","goods_info":"i01","goods_type":"gft","event_achievement_control_id":"e01"},
					 {"exchange_id":"x07","consume_item_info":"I:m01:1","goods_info":"i02","goods_type":"gft","event_achievement_control_id":"e02"},
					 {"exchange_id":"x08","consume_item_info":"I:t01:1","goods_info":"i01","goods_type":"gft"},{"exchange_id":"x09","consume_item_info":"I:t02:1","goods_info":"i02","goods_type":"gft"}]}
					""") }, consts: """,{"id":"ITEM_TYPE_SCT","param":"sct"}""");
				ScreenRun.KeepLog();
				Assert.Equal(new[] { "x06", "x07" }, Exchanges());
				Assert.Equal(new[] { "x06" }, Flick(shop, "m_ExchangeBannerCtrl"));
				Assert.Equal(new[] { "x08" }, Tab(shop, ExchangerType.Special));
				Assert.Equal(new[] { "x09" }, Flick(shop, "m_ExchangeSummonBannerCtrl"));
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				SVO.m_TransformShopToExchange = false;
				ScreenRun.Finish(data);
			}
		}

		/// <summary>Flicks the banner of that name to its next page (a drag to the left) and, once the list is back, gives the goods shown.</summary>
		static string[] Flick(SQ_ShopCtrl shop, string banner)
		{
			Engine.RunFrame();
			Assert.True(StandInInput.Drag(GameObject.Find(banner).GetComponentsInChildren<ExchangerBannerContent>().First(page => page.gameObject.activeInHierarchy).gameObject, new Vector2(-200, 0)));
			Engine.RunFrame();
			StandInInput.Release();
			ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP);
			return Exchanges();
		}

		/// <summary>The exchange's charas: Jin for three medals, Rei for four.</summary>
		const string Charas = """
			{"events":[],"goods":[{"exchange_id":"x04","consume_item_info":"I:m01:3","goods_info":"c00011","goods_type":"cha"},{"exchange_id":"x05","consume_item_info":"I:m01:4","goods_info":"c00021","goods_type":"cha"}]}
			""";

		/// <summary>The exchange's goods shown, by their ids.</summary>
		static string[] Exchanges() => Object.FindObjectsOfType(typeof(Shop_ExchangerItem)).Cast<Shop_ExchangerItem>()
			.Where(row => row.gameObject.activeInHierarchy && row.exchangerVO != null).Select(row => row.exchangerVO.exchange_id).OrderBy(id => id).ToArray();

		/// <summary>The need of each material the dialog shows.</summary>
		static string[] Materials(Shop_ExchangeDialogCtrl dialog) =>
			dialog.GetComponentsInChildren<ExchangerMaterialItem>().Select(m => m.transform.Find("m_NecessaryText").GetComponent<UnityEngine.UI.Text>().text).ToArray();

		/// <summary>Taps the exchange's tab of that type and, once its list is back, gives the goods shown.</summary>
		static string[] Tab(SQ_ShopCtrl shop, ExchangerType type)
		{
			Engine.RunFrame();
			Assert.True(StandInInput.Tap(Object.FindObjectsOfType(typeof(ExchangerButtonCtrl)).Cast<ExchangerButtonCtrl>().Single(tab => tab.ExchangerType == type).gameObject));
			ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_LIST_LOOP);
			return Exchanges();
		}

		/// <summary>Taps the row of that exchange and waits for its dialog.</summary>
		static Shop_ExchangeDialogCtrl Exchange(SQ_ShopCtrl shop, string id)
		{
			Assert.True(ScreenRun.Tap(Object.FindObjectsOfType(typeof(Shop_ExchangerItem)).Cast<Shop_ExchangerItem>().First(row => row.gameObject.activeInHierarchy && row.exchangerVO?.exchange_id == id), "m_ButtonCtrl"));
			ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.EXCHANGE_DIALOG_LOOP);
			return Object.FindObjectOfType<Shop_ExchangeDialogCtrl>();
		}

		/// <summary>Taps the shop top's item button and, once the list waits, gives its rows shown, by their goods' ids.</summary>
		static ShopItemContentCtrl[] ItemList(SQ_ShopCtrl shop)
		{
			Assert.True(ScreenRun.Tap(Object.FindObjectOfType<ShopTopCtrl>(), "m_ItemButton"));
			ScreenRun.RunUntil(() => shop.m_Mode == SQ_ShopCtrl.MODE.ITEM_LIST_LOOP);
			return Object.FindObjectsOfType(typeof(ShopItemContentCtrl)).Cast<ShopItemContentCtrl>()
				.Where(row => row.gameObject.activeInHierarchy).OrderBy(row => row.GetShopItemVO().goods_id).ToArray();
		}

		/// <summary>Taps the row and waits for the purchase dialog to be open.</summary>
		static ShopItemPurchaseDialogCtrl Dialog(ShopItemContentCtrl row)
		{
			Assert.True(ScreenRun.Tap(row, "m_ButtonCtrl"));
			ShopItemPurchaseDialogCtrl dialog = null;
			ScreenRun.RunUntil(() => (dialog = Object.FindObjectOfType<ShopItemPurchaseDialogCtrl>())?.IsOpen() == true);
			return dialog;
		}

		/// <summary>The purchase and item-info buttons the dialog shows, by name.</summary>
		static string[] Buttons(ShopItemPurchaseDialogCtrl dialog) => dialog.GetComponentsInChildren<ButtonCtrl>()
			.Select(button => button.name).Where(name => name.StartsWith("m_ButtonPurchase") || name == "m_ButtonIteminfo").OrderBy(name => name).ToArray();

		/// <summary>Taps the row and, once the purchase dialog is open, its gold button.</summary>
		static ShopItemPurchaseDialogCtrl Buy(ShopItemContentCtrl row)
		{
			ShopItemPurchaseDialogCtrl dialog = Dialog(row);
			Assert.True(ScreenRun.Tap(dialog, "m_ButtonPurchaseGold"));
			return dialog;
		}

		/// <summary>
		/// The half-month boost's button asks, and its yes goes to the store: unpaid (as the store stand-in answers), nothing is
		/// synced and the button stays; paid (the test's own store answer), the purchase of product 7 is synced, the gold is the
		/// server's (and the header shows it), the package is recorded (and no other) and its button locked.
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
				Assert.Equal((410, "410"), (SVO.user_data.gold_coin, SA.m_HeaderCtrl.GetComponentsInChildren<UnityEngine.UI.Text>().Single(text => text.name == "m_GoldCoin").text));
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
