using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ShopPurchaseTests
	{
		/// <summary>
		/// The player with 10 gold (and the shop's navigator Kiyo), the shop's backgrounds, and the shop opened as my page opens it
		/// to its input loop: its item list's answer (<paramref name="items"/>), the gold shop's, and the limited packages' six
		/// look-ups, each answered "not bought" (the server's refusal).
		/// </summary>
		static SQ_ShopCtrl Open(string data, string items = "[]")
		{
			ScreenRun.Player(data, consts: """{"id":"NAVI_CHARA_ID","param":"c00001"}""");
			SVO.user_data.gold_coin = 10;
			ServerAnswer.Bundle(data, "bg/bg_shopname", ("Assets/ExternalResources/bg/bg_ShopName/Adventure/bg_ShopName.png", string.Empty));
			ServerAnswer.Bundle(data, "bg/bg_shopfrontname", ("Assets/ExternalResources/bg/bg_ShopFrontName/Adventure/bg_ShopFrontName.png", string.Empty));
			CharaProxy.List();
			ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);

			ScreenRun.Open(SQManager.SQ.SHOP);
			ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_ShopCtrl>()?.m_Mode == SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP, new[] {
				("ShopList", "{\"shop\":" + items + "}"),
				("GoldShopList", """{"goldshop":[{"category":"gold","gold_coin":10,"silver_coin":5,"apply_num":1}]}""") }
				.Concat(new[] { "HalfMonthBoost", "MonthLimitProduct", "Mitama", "OnceLimitProduct", "OnceGoldLimit", "StartPackage" }
					.Select(package => (package + "Select", "errors.package.none"))).ToArray());
			string error = ScreenRun.Errors();
			SQ_ShopCtrl shop = Object.FindObjectOfType<SQ_ShopCtrl>();
			Assert.True(shop?.m_Mode == SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP, "mode " + shop?.m_Mode + "; errors:\n" + error);
			Assert.True(error.Length == 0, error);
			Assert.Equal("c00001", SVO.on_view_chara.chara_id);
			return shop;
		}

		/// <summary>
		/// The half-month boost's button asks, and its yes goes to the store: unpaid (as the store stand-in answers), nothing is
		/// synced and the button stays; paid (the test's own store answer), the purchase is synced, the gold is the server's, the
		/// package is recorded (and no other) and its button locked.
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
				Assert.NotNull(sync);
				ServerAnswer.Send(sync.GetComponent<APIProxy>(), """{"gold_coin":{"gold_coin_before":10,"gold_coin_after":410},"item_got":[]}""");
				Assert.Equal(410, SVO.user_data.gold_coin);
				Assert.False(button.Interactive);
				Assert.NotNull(GameObject.Find("HalfMonthBoostInsertAPIProxy"));
				foreach (string other in new[] { "MonthLimitProduct", "OnceLimitProduct", "Mitama", "OnceGoldLimit", "StartPackage" })
					Assert.Null(GameObject.Find(other + "InsertAPIProxy"));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}
	}
}
