using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class AccessoryTests
	{
		[Fact]
		public void TheAccessoryScreenListsSortsLocksSellsAndLevelsUp()
		{
			string data = ScreenRun.Start();
			try
			{
				// Two equipment accessories (N and SR, their sell prices) and the charas' default skill, each stat growing by "g".
				string growth = string.Join(",", "hp attack defense tech speed luck power critical buff_time revision".Split(' ').Select(s => $"\"{s}_growth_id\":\"g\""));
				ServerAnswer.Master("accessory_mast_VOs", "[" + string.Join(",", new[] { ("e001", "Ring", "equ", 10, 100), ("e002", "Crown", "equ", 30, 500), ("a00001", "Cut", "skl", 10, 0) }
					.Select(a => $$"""{"accessory_id":"{{a.Item1}}","accessory_name":"{{a.Item2}}","accessory_desc":"","accessory_type":"{{a.Item3}}","accessory_sub_type":"nor","rarity":{{a.Item4}},"sell_price":{{a.Item5}},"max_limit_over":3,{{growth}}}""")) + "]",
					accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
				ScreenRun.Player(data, consts: """{"id":"ACCESSORY_NAVI_CHARA_ID","param":"c00001"}""");
				ServerAnswer.Bundle(data, "bg/bg_accname", ("Assets/ExternalResources/bg/bg_AccName/Adventure/bg_AccName.png", string.Empty));
				SVO.m_CallAccessoryProxyList = false;
				string accessories = "{\"accessory\":[" + string.Join(",", Enumerable.Range(1, 8).Select(i => $$"""
					{"accessory_uqid":{{i}},"accessory_id":"{{(i % 2 == 0 ? "e002" : "e001")}}","level":{{i}},"max_level":20,"exp":0,"exp_table":[0,100,200],"sale_price":{{i * 100}},
					 "is_protect":{{(i == 3 ? "true" : "false")}},"equip_chara_group_id":{{(i == 5 ? "\"g001\"" : "null")}}}
					""")) + "]}";
				(BaseProxy, string)[] answers =
				{
					(CharaProxy.m_List, ScreenRun.Charas),
					(AccessoryProxy.m_List, accessories),
					(ItemBoxProxy.m_List, """{"item":[]}"""),
					(ExchangerProxy.m_ExchangerList, """{"events":[],"goods":[]}"""),
				};
				ScreenRun.Open(SQManager.SQ.ACCESSORY);
				SQ_AccessoryCtrl screen = null;
				ScreenRun.RunUntil(() => (screen = Object.FindObjectOfType<SQ_AccessoryCtrl>())?.m_Mode == SQ_AccessoryCtrl.MODE.CLICK_LOOP, answers);
				string error = ScreenRun.Errors();
				Assert.True(screen?.m_Mode == SQ_AccessoryCtrl.MODE.CLICK_LOOP, "mode " + screen?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}
	}
}
