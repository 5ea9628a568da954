using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ShopTests
	{
		[Fact]
		public void TheShopReadsItsListsShowsItsNavigatorAndWaitsForATap()
		{
			string data = ScreenRun.Start();
			ScreenRun.Player(data, consts: """{"id":"NAVI_CHARA_ID","param":"c00001"}""");
			// The shop's back and front backgrounds.
			ServerAnswer.Bundle(data, "bg/bg_shopname", ("Assets/ExternalResources/bg/bg_ShopName/Adventure/bg_ShopName.png", string.Empty));
			ServerAnswer.Bundle(data, "bg/bg_shopfrontname", ("Assets/ExternalResources/bg/bg_ShopFrontName/Adventure/bg_ShopFrontName.png", string.Empty));
			CharaProxy.List();
			ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);

			// Leaving my page for the shop: the loading view covers the change.
			ScreenRun.Open(SQManager.SQ.SHOP);
			ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_ShopCtrl>()?.m_Mode == SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP, new[] {
				("ShopList", """{"shop":[]}"""),
				("GoldShopList", """{"goldshop":[{"category":"gold","gold_coin":10,"silver_coin":5,"apply_num":1}]}""") });
			string error = ScreenRun.Errors();

			SQ_ShopCtrl shop = Object.FindObjectOfType<SQ_ShopCtrl>();
			Assert.True(shop?.m_Mode == SQ_ShopCtrl.MODE.INPUT_WAIT_LOOP, "mode " + shop?.m_Mode + "; errors:\n" + error);
			Assert.True(error.Length == 0, error);
			Assert.Empty(SVO.shop_item_list.List);
			Assert.Equal(10, SVO.gold_shop.gold_shop_list[0].gold_coin);
			Assert.Equal("c00001", SVO.on_view_chara.chara_id);
			ScreenRun.Finish(data);
		}
	}
}
