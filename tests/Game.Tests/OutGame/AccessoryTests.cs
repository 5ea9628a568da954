using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class AccessoryTests
	{
		/// <summary>The accessory screen <see cref="Open"/> opened, whose input loop <see cref="Step"/> waits for.</summary>
		SQ_AccessoryCtrl m_Screen;

		/// <summary>The drop exchange's goods: souls A and B for two and three drops.</summary>
		const string Goods = """
			{"events":[],"goods":[{"exchange_id":"x01","consume_item_info":"I:d01:2","goods_info":"s01","goods_type":"sol"},{"exchange_id":"x02","consume_item_info":"I:d01:3","goods_info":"s02","goods_type":"sol"}]}
			""";

		/// <summary>Levels 1 to 20 of the accessories, a hundred exp each.</summary>
		static readonly string Table = "[" + string.Join(",", Enumerable.Range(0, 20).Select(level => level * 100)) + "]";

		/// <summary>The power-up's check: a hundred copper a material and the accessories' exp table.</summary>
		static readonly string PowerUpCheck = """{"consume_copper_coin_par_material":100,"exp_element_bonus_rate":1,"exp_table":""" + Table + "}";

		/// <summary>
		/// The equipment's list, opened from the top menu: it lists the player's eight accessories, sorts them by rarity and reverses
		/// the order; the equipped one's detail shows its chara and refuses its sale; the Ns are filtered out; an accessory is
		/// locked from its detail; the sell list refuses the locked and the equipped ones and sells two;
		/// one is levelled up with two others through its movie and result back to the material list.
		/// </summary>
		[Fact]
		public void TheAccessoryScreenListsSortsLocksSellsAndLevelsUp()
		{
			string data = ScreenRun.Start();
			try
			{
				Open(data);
				// The equipment's list: its eight rows, the newest first.
				Step(ScreenRun.Tap("m_EquipButton"));
				Step(ScreenRun.Tap("m_EquipListButton"));
				Assert.Equal(new long[] { 8, 7, 6, 5, 4, 3, 2, 1 }, Rows().Select(row => row.AccessoryVo.accessory_uqid));

				// Sorted by rarity in the sort dialog, then the order reversed.
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessoryListCtrl>(), "m_SortButton"));
				Assert.True(ScreenRun.Tap(GameObject.Find("m_EquipRarityCheckBox").transform, "m_Button"));
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessorySortDialogCtrl>(), "m_DecisionButton"));
				Assert.Equal(new long[] { 8, 6, 4, 2, 7, 5, 3, 1 }, Rows().Select(row => row.AccessoryVo.accessory_uqid));
				Step(ScreenRun.Tap("m_DescendingOrderButton"));
				Assert.Equal(new long[] { 1, 3, 5, 7, 2, 4, 6, 8 }, Rows().Select(row => row.AccessoryVo.accessory_uqid));

				// Accessory 5's detail shows Kiyo, who wears it, and refuses its sale.
				Step(TapRow(5));
				AccessoryDetailCtrl detail = Object.FindObjectOfType<AccessoryDetailCtrl>();
				Assert.Equal(("c00001", "Kiyo"), (detail.GetComponentInChildren<cCharaIconCtrl>().CharaVO.chara_id, Texts(detail, "m_EquippedMiturugiName").Single()));
				Step(ScreenRun.Tap(detail, "m_SellButton"));
				Assert.True(detail.IsOpen());
				Step(ScreenRun.Tap(detail, "m_CloseButton"));

				// The Ns switched off in the sort dialog: the SRs are left, then the row that tells of the ones filtered out.
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessoryListCtrl>(), "m_SortButton"));
				Assert.True(ScreenRun.Tap(GameObject.Find("m_EquipNCheckBox").transform, "m_Button"));
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessorySortDialogCtrl>(), "m_DecisionButton"));
				Assert.Equal(new long[] { 2, 4, 6, 8 }, Rows().Select(row => row.AccessoryVo.accessory_uqid));
				Assert.Contains(List().GetComponentsInChildren<Transform>(), row => row.name == "NoDispIcon");

				// Accessory 2 locked from its detail.
				Step(TapRow(2));
				Step(ScreenRun.Tap(detail, "m_ProtectionButton"), (AccessoryProxy.m_Protect, "{}"));
				Assert.Equal((2L, true), ((long)AccessoryProxy.m_Protect.m_APIProxy.m_param["accessory_uqid"], (bool)AccessoryProxy.m_Protect.m_APIProxy.m_param["protect"]));
				Assert.True(SVO.accessory_list.GetAccessoryVOByUqid(2).is_protect);
				Step(ScreenRun.Tap(detail, "m_CloseButton"));

				// The sell list: the locked ones (2 and 3) and the equipped one (5) are refused, 1 and 7 are sold for the
				// server's copper.
				Step(ScreenRun.Tap(SA.m_HeaderCtrl, "m_ReturnButton"));
				Step(ScreenRun.Tap("m_EquipSellButton"));
				foreach (long id in new long[] { 2, 3, 5, 1, 7 })
					Step(TapRow(id));
				Assert.Equal(new long[] { 1, 7 }, Rows().Where(row => row.SelectNumber > 0).OrderBy(row => row.SelectNumber).Select(row => row.AccessoryVo.accessory_uqid));
				Step(StandInInput.Tap(Bar().DecideButton.gameObject));
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessorySellDialogCtrl>(), "m_YesButton"),
					(AccessoryProxy.m_Sale, """{"copper_coin_before":1000,"copper_coin_after":1200}"""));
				Assert.Equal(new long[] { 1, 7 }, (List<long>)AccessoryProxy.m_Sale.m_APIProxy.m_param["accessory_uqid"]);
				Assert.Equal(1200, SVO.user_data.copper_coin);
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessoryResultSellCtrl>(), "m_CloseButton"));
				Assert.Equal(new long[] { 2, 3, 4, 5, 6, 8 }, Rows().Select(row => row.AccessoryVo.accessory_uqid).OrderBy(id => id));

				// Accessory 8 levelled up with 4 and 6 (their levels and rarity asked about first), through its movie and result back to the
				// material list.
				Step(ScreenRun.Tap(SA.m_HeaderCtrl, "m_ReturnButton"));
				Step(ScreenRun.Tap("m_EquipPowerUpButton"));
				PowerUp8With4And6($$$"""
					{"success_degree":"success","copper_coin_before":1200,"copper_coin_after":1000,
					 "accessory":{"accessory_uqid":8,"accessory_id":"e002","level_before":8,"level_after":10,"exp_before":700,"exp_after":900,"max_level":20,"exp_table":[700,800,900,1000]}}
					""");
				Dictionary<string, object> posted = AccessoryProxy.m_PowerUp.m_APIProxy.m_param;
				Assert.Equal((8L, 200L), ((long)posted["base_accessory_uqid"], (long)posted["consume_copper_coin"]));
				Assert.Equal(new long[] { 4, 6 }, (List<long>)posted["material_accessory_uqid"]);
				Assert.True(Object.FindObjectOfType<AccessoryResultCtrl>().IsOpen());
				Assert.False(m_Screen.GetComponentsInChildren<ButtonCtrl>(true).Single(button => button.name == "m_SkipButton").gameObject.activeSelf);
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessoryResultCtrl>(), "m_CloseButton"), (AccessoryProxy.m_PowerUpCheck, PowerUpCheck));
				Assert.Equal((10, 1000L), (SVO.accessory_list.GetAccessoryVOByUqid(8).level, SVO.user_data.copper_coin));
				Assert.Equal(new long[] { 2, 3, 5 }, Rows().Select(row => row.AccessoryVo.accessory_uqid).OrderBy(id => id));

				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The limit over: accessory 1 (N) lists the others of its kind (3, 5, 7) as materials and takes 7; then the drop exchange
		/// lists its two souls, shows the quests that drop a material and exchanges one for drops (ExchangerExecute) through its
		/// result back to the list.
		/// </summary>
		[Fact]
		public void AnAccessoryIsLimitOveredAndASoulExchangedForDrops()
		{
			string data = ScreenRun.Start();
			try
			{
				Open(data);
				ServerAnswer.Master("battle_chapter_mast_VOs", """[{"chapter_id":"c1","chapter_name":"Dawn"},{"chapter_id":"c2","chapter_name":"Dusk"}]""",
					battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("battle_quest_mast_VOs", """[{"chapter_id":"c1","quest_id":"q1","quest_name":"Gate"},{"chapter_id":"c2","quest_id":"q2","quest_name":"Sea"}]""",
					battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("event_control_mast_VOs", "[]", event_control_mast_Proxy.mfLoadAsync, event_control_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("accessory_rebirth_cost_mast_VOs", """[{"rarity":10,"limit_over_count":0,"rebirth_cost":300}]""",
					accessory_rebirth_cost_mast_Proxy.mfLoadAsync, accessory_rebirth_cost_mast_Proxy.mfIsLoadFinish);
				Step(ScreenRun.Tap("m_EquipButton"));
				Step(ScreenRun.Tap("m_EquipLimitOverButton"));
				Step(TapRow(1), (AccessoryProxy.m_LimitOverCheck, """{"limit_over":0,"max_limit_over":3}"""));
				Assert.Equal(new long[] { 7, 5, 3 }, Rows().Select(row => row.AccessoryVo.accessory_uqid));
				Step(TapRow(7));
				// The limit-over bar's cost: the rebirth cost of an N at limit over 0 for the one material.
				Assert.Equal("300", Texts(Bar(), "m_CopperNumber").Single());
				Step(StandInInput.Tap(Bar().DecideButton.gameObject));
				AccessoryConsumeMaterialDialogCtrl consume = Object.FindObjectOfType<AccessoryConsumeMaterialDialogCtrl>();
				Step(ScreenRun.Tap(consume, "m_YesButton"), (AccessoryProxy.m_LimitOver, $$$"""
					{"copper_coin_before":1000,"copper_coin_after":700,
					 "accessory":{"accessory_uqid":1,"accessory_id":"e001","max_level_before":20,"max_level_after":25,"limit_over_before":0,"limit_over_after":1,"exp_table":{{{Table}}}}}
					"""));
				Assert.Equal(new long[] { 7 }, (List<long>)AccessoryProxy.m_LimitOver.m_APIProxy.m_param["material_accessory_uqid"]);
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessoryResultCtrl>(), "m_CloseButton"));
				Assert.Equal((1u, 25, 700L), (SVO.accessory_list.GetAccessoryVOByUqid(1).limit_over, SVO.accessory_list.GetAccessoryVOByUqid(1).max_level, SVO.user_data.copper_coin));

				// Back on the top menu, soul B (the second row) exchanged for three of the five drops.
				Step(ScreenRun.Tap(SA.m_HeaderCtrl, "m_ReturnButton"));
				Step(ScreenRun.Tap(SA.m_HeaderCtrl, "m_ReturnButton"));
				Step(ScreenRun.Tap("m_DropButton"));
				// Its row shows its one material (the drop) in the first of the three material slots.
				Component soulB = Object.FindObjectsOfType(typeof(AccessoryDropExchangeContentCtrl)).Cast<Component>().ElementAt(1);
				Assert.Single(soulB.GetComponentsInChildren<cItemIconController>(), icon => icon.transform.parent.name == "m_MaterialIconsParent");
				Step(ScreenRun.Tap(soulB, "m_ButtonCtrl"));
				// The drop's slot, its item dialog's drop locations: the two quests that drop it; closed back to the exchange dialog.
				Step(ScreenRun.Tap(Object.FindObjectOfType<Shop_ExchangeDialogCtrl>().GetComponentInChildren<ExchangerMaterialItem>(), "m_ButtonCtrl"));
				Step(ScreenRun.Tap(Object.FindObjectOfType<ItemBoxDialog>(), "m_RightButton"), (DropProxy.m_DropLocation, """
					{"quest":[{"chapter_id":"c1","quest_id":"q1","dificality":1},{"chapter_id":"c2","quest_id":"q2","dificality":2}],"request":[]}
					"""));
				DropLocationListDialog drops = Object.FindObjectOfType<DropLocationListDialog>();
				Assert.Equal("d01", (string)DropProxy.m_DropLocation.m_APIProxy.m_param["drop_id"]);
				Assert.Equal(new[] { "Dawn", "Dusk" }, Texts(drops, "m_TitleText").Order());
				Assert.Empty(Texts(drops, "m_NoDropLocationText"));
				Step(ScreenRun.Tap(drops, "m_CloseButton"));
				Step(ScreenRun.Tap(Object.FindObjectOfType<ItemBoxDialog>(), "m_LeftButton"));
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<Shop_ExchangeDialogCtrl>(), "m_ExchangeButtonOn"));
				ScreenRun.RunUntil(SA.m_CommonDialogCtrl.IsOpen, (ExchangerProxy.m_ExchangerExecute, """
					{"item":[{"item_id":"d01","cnt_after":2}],"reward_order":["exchange"],"exchange":[{"reward_type":"item","item_id":"s02","cnt":1}],"accessory_got":[],"chara_got":[],"item_got":[],"chara_story_open":[]}
					"""));
				Assert.Equal(("x02", 1), ((string)ExchangerProxy.m_ExchangerExecute.m_APIProxy.m_param["exchange_id"], (int)ExchangerProxy.m_ExchangerExecute.m_APIProxy.m_param["num"]));
				Step(ScreenRun.DialogButton(), (ItemBoxProxy.m_List, """{"item":[{"item_id":"d01","item_type":"I","cnt":2}]}"""), (ExchangerProxy.m_ExchangerList, Goods));
				Assert.Equal(2, SVO.item_list.GetItemVoFromId("d01").cnt);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Accessory 8 levelled up with 4 and 6 to its max level (the answer's exp table down to its last entry): its movie ends by
		/// itself, untapped, on the result, and the result closed goes back to the material list with 8 at level 20.
		/// </summary>
		[Fact]
		public void AnAccessoryLevelledUpToItsMaxLevelEndsItsMovieOnTheResult()
		{
			string data = ScreenRun.Start();
			try
			{
				Open(data);
				Step(ScreenRun.Tap("m_EquipButton"));
				Step(ScreenRun.Tap("m_EquipPowerUpButton"));
				PowerUp8With4And6("""
					{"success_degree":"success","copper_coin_before":1000,"copper_coin_after":800,
					 "accessory":{"accessory_uqid":8,"accessory_id":"e002","level_before":8,"level_after":20,"exp_before":700,"exp_after":1900,"max_level":20,"exp_table":[1900]}}
					""");
				Assert.True(Object.FindObjectOfType<AccessoryResultCtrl>().IsOpen());
				Step(ScreenRun.Tap(Object.FindObjectOfType<AccessoryResultCtrl>(), "m_CloseButton"), (AccessoryProxy.m_PowerUpCheck, PowerUpCheck));
				Assert.Equal((20, 800L), (SVO.accessory_list.GetAccessoryVOByUqid(8).level, SVO.user_data.copper_coin));

				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The drop exchange whose answer gives no rewards (its exchange list empty): soul A exchanged for two of the five drops
		/// still shows its receive dialog and goes back to the list with the drops left.
		/// </summary>
		[Fact]
		public void AnExchangeWithoutRewardsShowsItsReceiveDialog()
		{
			string data = ScreenRun.Start();
			try
			{
				Open(data);
				Step(ScreenRun.Tap("m_DropButton"));
				Component soulA = Object.FindObjectsOfType(typeof(AccessoryDropExchangeContentCtrl)).Cast<Component>().ElementAt(0);
				Step(ScreenRun.Tap(soulA, "m_ButtonCtrl"));
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<Shop_ExchangeDialogCtrl>(), "m_ExchangeButtonOn"));
				ScreenRun.RunUntil(SA.m_CommonDialogCtrl.IsOpen, (ExchangerProxy.m_ExchangerExecute, """
					{"item":[{"item_id":"d01","cnt_after":3}],"reward_order":["exchange"],"exchange":[],"accessory_got":[],"chara_got":[],"item_got":[],"chara_story_open":[]}
					"""));
				Assert.True(SA.m_CommonDialogCtrl.IsOpen(), "mode " + m_Screen.m_Mode + "; errors:\n" + ScreenRun.Errors());
				Step(ScreenRun.DialogButton(), (ItemBoxProxy.m_List, """{"item":[{"item_id":"d01","item_type":"I","cnt":3}]}"""), (ExchangerProxy.m_ExchangerList, Goods));
				Assert.Equal(3, SVO.item_list.GetItemVoFromId("d01").cnt);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// SQ_Accessory opened as my page opens it, on a player with eight equipment accessories (1 to 8, e001 N and e002 SR in
		/// turn, level as the id; 3 locked, 5 equipped by Kiyo) and five drops, their masters (sell prices, growth; the drop and two
		/// souls, the souls' exchanges), the navigator chara, the background and the icons and the movie's bundles; it waits on its top menu.
		/// </summary>
		void Open(string data)
		{
			// Two equipment accessories (N and SR, their sell prices), each stat growing by "g".
			string growth = string.Join(",", "hp attack defense tech speed luck power critical buff_time revision".Split(' ').Select(s => $"\"{s}_growth_id\":\"g\""));
			ScreenRun.Player(data, consts: """{"id":"ACCESSORY_NAVI_CHARA_ID","param":"c00001"}""", user: "\"copper_coin\":1000,", items: """
				[{"item_id":"s01","name":"Soul A","item_type":"sol","icon_type":"sol","rarity":10},{"item_id":"s02","name":"Soul B","item_type":"sol","icon_type":"sol","rarity":30},
				 {"item_id":"d01","name":"Drop","item_type":"mat","icon_type":"oth","rarity":10}]
				""", accessories: string.Join(",", new[] { ("e001", "Ring", 10, 100), ("e002", "Crown", 30, 500) }
				.Select(a => $$"""{"accessory_id":"{{a.Item1}}","accessory_name":"{{a.Item2}}","accessory_desc":"","protection_desc":"","accessory_type":"equ","accessory_sub_type":"nor","rarity":{{a.Item3}},"sell_price":{{a.Item4}},"max_limit_over":3,{{growth}}}""")));
			// The screen's background and the accessories' icons.
			ServerAnswer.Bundle(data, "bg/bg_accname", ("Assets/ExternalResources/bg/bg_AccName/Adventure/bg_AccName.png", string.Empty));
			foreach (string id in new[] { "e001", "e002" })
				ServerAnswer.Bundle(data, "accessory/" + id, ("Assets/ExternalResources/accessory/" + id + "/icon/" + id + ".png", string.Empty));
			MovieBundles(data);
			ServerAnswer.Master("exchange_mast_VOs", """
				[{"id":"x01","goods_info":"s01","icon":"s01","name":"Soul A","goods_type":"sol"},{"id":"x02","goods_info":"s02","icon":"s02","name":"Soul B","goods_type":"sol"}]
				""", ExchangerProxy.mfLoadAsync, ExchangerProxy.mfIsLoadFinish);
			string accessories = "{\"accessory\":[" + string.Join(",", Enumerable.Range(1, 8).Select(i => $$"""
				{"accessory_uqid":{{i}},"accessory_id":"{{(i % 2 == 0 ? "e002" : "e001")}}","level":{{i}},"max_level":20,"exp":{{(i - 1) * 100}},"exp_table":{{Table}},"sale_price":{{i * 100}},"max_limit_over":3,
				 "is_protect":{{(i == 3 ? "true" : "false")}},{{(i == 5 ? "\"is_busy\":true,\"equip_chara_group_id\":\"g001\"" : "\"is_busy\":false")}}}
				""")) + "]}";
			(BaseProxy, string)[] answers =
			{
				(CharaProxy.m_List, ScreenRun.Charas),
				(AccessoryProxy.m_List, accessories),
				(ItemBoxProxy.m_List, """{"item":[{"item_id":"d01","item_type":"I","cnt":5}]}"""),
				(ExchangerProxy.m_ExchangerList, Goods),
			};
			ScreenRun.Open(SQManager.SQ.ACCESSORY);
			ScreenRun.RunUntil(() => (m_Screen = Object.FindObjectOfType<SQ_AccessoryCtrl>())?.m_Mode == SQ_AccessoryCtrl.MODE.CLICK_LOOP, answers);
			string opened = ScreenRun.Errors();
			Assert.True(m_Screen?.m_Mode == SQ_AccessoryCtrl.MODE.CLICK_LOOP, "mode " + m_Screen?.m_Mode + "; errors:\n" + opened);
			Assert.True(opened.Length == 0, opened);
			// the log kept from here
			ScreenRun.KeepLog();
		}

		/// <summary>
		/// A tap made once the screen waits for input (whether it was), the run followed to its next wait, answering as given
		/// (the level-up movie plays longer than one run's frames).
		/// </summary>
		void Step(bool tapped, params (BaseProxy, string)[] answers)
		{
			Assert.True(tapped, "not tapped in mode " + m_Screen.m_Mode);
			for (int i = 0; i < 3 && m_Screen.m_Mode != SQ_AccessoryCtrl.MODE.CLICK_LOOP; i++)
				ScreenRun.RunUntil(() => m_Screen.m_Mode == SQ_AccessoryCtrl.MODE.CLICK_LOOP, answers);
			if (m_Screen.m_Mode != SQ_AccessoryCtrl.MODE.CLICK_LOOP)
				Assert.Fail("mode " + m_Screen.m_Mode + "; errors:\n" + ScreenRun.Errors());
		}

		/// <summary>
		/// The level-up movie's bundles: the rendition's gold field with its images, its circle (Spine) and the movie's effects
		/// (the power-up's Spine, particles, the light ball and ring).
		/// </summary>
		static void MovieBundles(string data)
		{
			const string field = "Assets/ExternalResources/gacha/field/gold/", effect = "Assets/ExternalResources/accessory_movie/Effect/";
			const string particles = "{\"components\":[\"UnityEngine.ParticleSystem\"]}";
			ServerAnswer.Bundle(data, "gacha/field", ("Assets/ExternalResources/gacha/field/GachaField.prefab", "{\"components\":[\"GachaField\"]}"),
				(field + "bg1.png", ""), (field + "bg6.png", ""), (field + "texture_01.png", ""), (field + "tourou_texture.png", ""));
			ServerAnswer.Bundle(data, "gacha/gacha_mahojin", ServerAnswer.Spine("Assets/ExternalResources/gacha/gacha_mahojin/", "GachaMahojinPrefab", null, "mahojin_keep_NR"));
			ServerAnswer.Bundle(data, "accessory_movie/effect", ServerAnswer.Spine(effect, "PowerUp", null, "Delay", "success", "perfect").Concat(new[]
			{
				(effect + "lightball.prefab", ""), (effect + "GoldParticles.prefab", ""), (effect + "LightRing.prefab", ""),
				(effect + "Eff_mahojin_center.prefab", particles), (effect + "Eff_mahojin_center_light.prefab", particles),
			}).ToArray());
		}

		/// <summary>The accessories of the list shown, in its order.</summary>
		static IEnumerable<AccessoryData> Rows() => List().GetContentList().Where(row => row.AccessoryData != null).Select(row => row.AccessoryData);

		static AccessoryScrollCtrl List() => Object.FindObjectsOfType(typeof(AccessoryScrollCtrl)).Cast<AccessoryScrollCtrl>().Single(list => list.gameObject.activeInHierarchy);

		/// <summary>The texts shown below <paramref name="owner"/> of the field <paramref name="name"/>.</summary>
		static IEnumerable<string> Texts(Component owner, string name) =>
			owner.GetComponentsInChildren<UnityEngine.UI.Text>().Where(text => text.name == name).Select(text => text.text);

		/// <summary>The bar shown under the list (the sell, power-up or limit-over bar).</summary>
		static AccessoryUnderInfoCtrl Bar() => Object.FindObjectsOfType(typeof(AccessoryUnderInfoCtrl)).Cast<AccessoryUnderInfoCtrl>().Single(bar => bar.gameObject.activeInHierarchy);

		/// <summary>
		/// On the power-up list, accessory 8 chosen (its check answered) with 4 and 6 as its materials, decided and confirmed twice,
		/// the power-up answered as given.
		/// </summary>
		void PowerUp8With4And6(string answer)
		{
			Step(TapRow(8), (AccessoryProxy.m_PowerUpCheck, PowerUpCheck));
			Step(TapRow(4));
			Step(TapRow(6));
			Step(StandInInput.Tap(Bar().DecideButton.gameObject));
			AccessoryConsumeMaterialDialogCtrl consume = Object.FindObjectOfType<AccessoryConsumeMaterialDialogCtrl>();
			Step(ScreenRun.Tap(consume, "m_YesButton"));
			Step(ScreenRun.Tap(consume, "m_YesButton"), (AccessoryProxy.m_PowerUp, answer));
		}

		/// <summary>Taps the row of the list shown for accessory <paramref name="id"/>.</summary>
		static bool TapRow(long id) =>
			ScreenRun.Tap(List().GetComponentsInChildren<AccessoryCtrl>().Single(row => row.Data?.AccessoryVo.accessory_uqid == id), "m_LongPressButtonCtrl");
	}
}
