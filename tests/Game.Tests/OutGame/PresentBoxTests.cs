using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class PresentBoxTests
	{
		/// <summary>The game constant that caps the presents receive all posts, above the ones the tests list.</summary>
		const string ReceiveAllCap = """{"id":"PRESENT_BOX_RECEIVE_ALL_MAX_NUM","param":"100"}""";

		/// <summary>
		/// A page of presents is listed; receive all posts both (under the cap, 100) and names what succeeded and, the ring not
		/// fitting the equipment box (50 of 100), the box's expansion is bought with gold (ShopBuy) through its result, which shows the new size, back to the box.
		/// </summary>
		[Fact]
		public void APageOfPresentsIsListedAReceiveNamesWhatSucceededAndAFullBoxIsExpandedThroughItsResult()
		{
			string data = ScreenRun.Start();
			try
			{
				ServerAnswer.Master("shop_mast_VOs", """[{"goods_id":"g09","item_info":"item:x09","goods_num":1,"name":"Box+10","desc":""}]""",
					shop_mast_Proxy.mfLoadAsync, shop_mast_Proxy.mfIsLoadFinish);
				ScreenRun.Player(data, consts: ReceiveAllCap, user: "\"gold_coin\":30,\"max_equ_accessory_cnt\":50,\"max_equ_accessory_cnt_limit\":100,",
					items: """[{"item_id":"x09","item_type":"spe","rarity":1,"icon_type":"oth","name":"Box+10","description":""}]""",
					accessories: """{"accessory_id":"e001","accessory_name":"Ring","accessory_desc":"","accessory_type":"equ","rarity":10}""");
				CharaProxy.List();
				ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);

				// Leaving my page for the present box: the loading view covers the change.
				ScreenRun.Open(SQManager.SQ.PRESENT_BOX);
				ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_PresentBoxCtrl>()?.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP,
					(PresentBoxProxy.m_GetPresentList, """
						{"total_count":12,"present":[
						{"present_id":501,"message":"login","receive_time":1700000000,"present":[{"reward_type":"gold_coin","cnt":100}]},
						{"present_id":502,"message":"event","receive_time":1700000100,"present":[{"reward_type":"accessory","accessory_id":"e001","cnt":1}]}]}
						"""));
				string error = ScreenRun.Errors();

				SQ_PresentBoxCtrl box = Object.FindObjectOfType<SQ_PresentBoxCtrl>();
				Assert.True(box?.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP, "mode " + box?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				PresentBoxUICtrl ui = Object.FindObjectOfType<PresentBoxUICtrl>();
				Assert.Equal(new long[] { 501, 502 }, ui.presentList.presents.ConvertAll(p => p.present_id));
				// a coin's title is its name in the text master (Setup's names the gold coin "Gold")
				Assert.Equal("Gold", ui.presentList.presents[0].present[0].m_RewardTitle);
				Assert.Equal(12, ui.presentList.total_count);
				Assert.Equal(12, SVO.user_data.present_cnt);

				// Receive all posts the ids of both presents shown (the cap, 100, is above them); the server names what it gave.
				ScreenRun.KeepLog();
				StandInInput.Tap(ui.receiveAllButton.gameObject);
				ScreenRun.RunUntil(() => ui.success_present_id != null, (PresentBoxProxy.m_ReceivePresent, """
					{"success_present_id":[501],"fail_present_id":[502],"message":"full","present":[{"reward_type":"gold_coin","cnt":100}],
					"accessory_got":[],"chara_got":[],"item_got":[],"chara_story_open":[]}
					"""));
				error = ScreenRun.Errors();

				Assert.True(error.Length == 0, error);
				Assert.Equal(new long[] { 501, 502 }, (List<long>)PresentBoxProxy.m_ReceivePresent.m_APIProxy.m_param["present_id"]);
				Assert.Equal(new long[] { 501 }, ui.success_present_id);
				Assert.Equal(new long[] { 502 }, ui.fail_present_id);

				// The ring did not fit: past the gold's result the box is expanded by ten for 20 gold (ShopBuy), the result shows
				// the new size, 60, and once it is closed the box waits again.
				ScreenRun.KeepLog();
				PresentResultDialogCtrl got = null;
				ScreenRun.RunUntil(() => (got = Object.FindObjectOfType<PresentResultDialogCtrl>())?.IsOpen() == true);
				Assert.True(ScreenRun.Tap(got, "m_ButtonOk"));
				Assert.True(ScreenRun.DialogButton());
				ShopItemPurchaseDialogCtrl dialog = null;
				ScreenRun.RunUntil(() => (dialog = Object.FindObjectOfType<ShopItemPurchaseDialogCtrl>())?.IsOpen() == true, new[] {
					("ShopList", """{"shop":[{"goods_id":"g09","reward_order":[],"price":{"G":20},"original_price":{"G":20},"stock_num":-1,"max_stock_num":-1}]}""") });
				Assert.True(ScreenRun.Tap(dialog, "m_ButtonPurchaseGold"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => GameObject.Find("ShopBuyAPIProxy") != null);
				APIProxy post = GameObject.Find("ShopBuyAPIProxy").GetComponent<APIProxy>();
				Assert.Equal(("g09", "G"), ((string)post.m_param["goods_id"], (string)post.m_param["currency"]));
				ServerAnswer.Send(post, """{"gold_coin_after":10,"max_equ_accessory_cnt_after":60,"max_equ_accessory_cnt_limit":100}""");
				ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.EXTENSION_RESULT_LOOP);
				ShopItemPurchaseResultDialogCtrl result = Object.FindObjectOfType<ShopItemPurchaseResultDialogCtrl>();
				Assert.Contains(result.GetComponentsInChildren<UnityEngine.UI.Text>(), text => text.text.EndsWith("\n60"));
				Assert.True(ScreenRun.Tap(result, "m_ButtonClose"));
				ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP);
				error = ScreenRun.Errors();
				Assert.True(box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP, "mode " + box.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Received, two presents of charas already held turn into souls: each soul's dialog shows it and its next goes on, the
		/// last to the result and, that closed, back to the box.
		/// </summary>
		[Fact]
		public void SoulsReceivedShowTheirDialogsInTurn()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: ReceiveAllCap);
				CharaProxy.List();
				ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);
				ScreenRun.Open(SQManager.SQ.PRESENT_BOX);
				SQ_PresentBoxCtrl box = null;
				ScreenRun.RunUntil(() => (box = Object.FindObjectOfType<SQ_PresentBoxCtrl>())?.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP,
					(PresentBoxProxy.m_GetPresentList, """
						{"total_count":2,"present":[{"present_id":701,"receive_time":1700000000,"present":[{"reward_type":"chara","chara_id":"c00011","cnt":1}]},
						{"present_id":702,"receive_time":1700000100,"present":[{"reward_type":"chara","chara_id":"c00021","cnt":1}]}]}
						"""));
				PresentBoxUICtrl ui = Object.FindObjectOfType<PresentBoxUICtrl>();
				Assert.True(ScreenRun.Tap(ui, ui.receiveAllButton.name));
				ScreenRun.RunUntil(() => PresentBoxProxy.m_ReceivePresent.m_call);
				ServerAnswer.Send(PresentBoxProxy.m_ReceivePresent, """
					{"success_present_id":[701,702],"fail_present_id":[],"present":[{"reward_type":"chara","chara_id":"c00011","got_method":"soul","chara_rank_before":3,"cnt":1},
					{"reward_type":"chara","chara_id":"c00021","got_method":"soul","chara_rank_before":3,"cnt":1}],"accessory_got":[],"chara_got":[],"item_got":[],"chara_story_open":[]}
					""");
				for (int soul = 0; soul < 2; soul++)
				{
					ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.CHARA_SOUL_DIALOG_LOOP);
					Assert.True(ScreenRun.Tap(Object.FindObjectOfType<CharaSoulDialogCtrl>(), "m_NextButton"), "soul " + soul + ", mode " + box.m_Mode);
				}
				PresentResultDialogCtrl got = null;
				ScreenRun.RunUntil(() => (got = Object.FindObjectOfType<PresentResultDialogCtrl>())?.IsOpen() == true);
				Assert.True(ScreenRun.Tap(got, "m_ButtonOk"));
				ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP);
				string error = ScreenRun.Errors();
				Assert.True(box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP, "mode " + box.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The sell tab lists the accessories among the presents (a Ring and a Crown beside gold): none chosen, its sell button
		/// posts nothing; both chosen, the dialog's yes posts their presents (DirectSale) and the copper is the answer's.
		/// </summary>
		[Fact]
		public void TheSellTabSellsTwoAccessoriesAndNoneChosenPostsNothing()
		{
			string data = ScreenRun.Start();
			try
			{
				RingAndCrown(data);
				CharaProxy.List();
				ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);
				ScreenRun.Open(SQManager.SQ.PRESENT_BOX);
				SQ_PresentBoxCtrl box = null;
				ScreenRun.RunUntil(() => (box = Object.FindObjectOfType<SQ_PresentBoxCtrl>())?.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP,
					(PresentBoxProxy.m_GetPresentList, """
						{"total_count":3,"present":[{"present_id":601,"receive_time":1700000000,"present":[{"reward_type":"accessory","accessory_id":"e001","cnt":1}]},
						{"present_id":602,"receive_time":1700000100,"present":[{"reward_type":"gold_coin","cnt":100}]},
						{"present_id":603,"receive_time":1700000200,"present":[{"reward_type":"accessory","accessory_id":"e002","cnt":1}]}]}
						"""));
				PresentBoxUICtrl ui = Object.FindObjectOfType<PresentBoxUICtrl>();
				Sell(box, ui.SellTabButton);
				Sell(box, ui.receiveAllButton);
				Assert.False(PresentBoxProxy.m_DirectSale.m_call);

				AccessoryCtrl[] rows = ui.GetComponentsInChildren<AccessoryCtrl>().Where(row => row.Data != null).OrderBy(row => row.Data.AccessoryVo.present_id).ToArray();
				Assert.Equal(new long[] { 601, 603 }, rows.Select(row => row.Data.AccessoryVo.present_id));
				foreach (AccessoryCtrl row in rows)
					Assert.True(ScreenRun.Tap(row, "m_LongPressButtonCtrl"));
				Sell(box, ui.receiveAllButton);
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<AccessorySellDialogCtrl>(), "m_YesButton"));
				ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP,
					(PresentBoxProxy.m_DirectSale, """{"copper_coin_before":1000,"copper_coin_after":1700}"""));
				Assert.Equal(new long[] { 601, 603 }, (List<long>)PresentBoxProxy.m_DirectSale.m_APIProxy.m_param["present_id"]);
				Assert.Equal(1700, SVO.user_data.copper_coin);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A sale of the Ring and the Crown refused by the server: its dialog closed, the box lists its presents again, and a sale
		/// of the Crown alone then posts the Crown's present only.
		/// </summary>
		[Fact]
		public void ASaleRefusedAndMadeAgainPostsOnlyTheNewChoice()
		{
			string data = ScreenRun.Start();
			try
			{
				RingAndCrown(data);
				ServerAnswer.InternalMaster(data, "app_error_text_mast_VOs", """[{"id":"errors.present.received","discrimination_code":"P1","text_ja":"Received"}]""");
				ExcelMasterUtil.mfLoadInternalAll();
				CharaProxy.List();
				ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);
				string presents = """
					{"total_count":2,"present":[{"present_id":601,"receive_time":1700000000,"present":[{"reward_type":"accessory","accessory_id":"e001","cnt":1}]},
					{"present_id":603,"receive_time":1700000200,"present":[{"reward_type":"accessory","accessory_id":"e002","cnt":1}]}]}
					""";
				ScreenRun.Open(SQManager.SQ.PRESENT_BOX);
				SQ_PresentBoxCtrl box = null;
				ScreenRun.RunUntil(() => (box = Object.FindObjectOfType<SQ_PresentBoxCtrl>())?.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP,
					(PresentBoxProxy.m_GetPresentList, presents));
				PresentBoxUICtrl ui = Object.FindObjectOfType<PresentBoxUICtrl>();
				Sell(box, ui.SellTabButton);
				foreach (long id in new long[] { 601, 603 })
					Assert.True(ScreenRun.Tap(Row(ui, id), "m_LongPressButtonCtrl"));
				Sell(box, ui.receiveAllButton);
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<AccessorySellDialogCtrl>(), "m_YesButton"));
				ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.ERROR_DIALOG_LOOP, (PresentBoxProxy.m_DirectSale, "errors.present.received"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP, (PresentBoxProxy.m_GetPresentList, presents));

				Sell(box, ui.SellTabButton);
				Assert.True(ScreenRun.Tap(Row(ui, 603), "m_LongPressButtonCtrl"));
				Sell(box, ui.receiveAllButton);
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<AccessorySellDialogCtrl>(), "m_YesButton"));
				ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP,
					(PresentBoxProxy.m_DirectSale, """{"copper_coin_before":1000,"copper_coin_after":1500}"""));
				Assert.Equal(new long[] { 603 }, (List<long>)PresentBoxProxy.m_DirectSale.m_APIProxy.m_param["present_id"]);
				Assert.Equal(1500, SVO.user_data.copper_coin);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>The sell tab's row of the accessory of present <paramref name="id"/>.</summary>
		static AccessoryCtrl Row(PresentBoxUICtrl ui, long id) =>
			ui.GetComponentsInChildren<AccessoryCtrl>().Single(row => row.Data != null && row.Data.AccessoryVo.present_id == id);

		/// <summary>The player with 1000 copper and two accessories' masters, a Ring (N, sold for 100) and a Crown (SR, for 500), with their icons.</summary>
		static void RingAndCrown(string data)
		{
			ScreenRun.Player(data, user: "\"copper_coin\":1000,", accessories: string.Join(",", new[] { ("e001", "Ring", 10, 100), ("e002", "Crown", 30, 500) }.Select(a => $$"""
				{"accessory_id":"{{a.Item1}}","accessory_name":"{{a.Item2}}","accessory_type":"equ","accessory_sub_type":"nor","rarity":{{a.Item3}},"sell_price":{{a.Item4}}}
				""")));
			foreach (string id in new[] { "e001", "e002" })
				ServerAnswer.Bundle(data, "accessory/" + id, ("Assets/ExternalResources/accessory/" + id + "/icon/" + id + ".png", string.Empty));
		}

		/// <summary>Taps the button a frame after the box waits and runs it until it waits again.</summary>
		static void Sell(SQ_PresentBoxCtrl box, ButtonCtrl button)
		{
			Engine.RunFrame();
			Assert.True(StandInInput.Tap(button.gameObject), button.name);
			ScreenRun.RunUntil(() => box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP);
			Assert.True(box.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP, "mode " + box.m_Mode + "; errors:\n" + ScreenRun.Errors());
		}
	}
}
