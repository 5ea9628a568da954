using System.Collections.Generic;
using System.Linq;
using Game.Tests.Adventure;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterInfoTests
	{
		/// <summary>
		/// The equip part: a locked slot (Kiyo's trust opens three) is ignored; slot 2 opens the accessory list (its order button
		/// reverses it), a Ring's tap its change dialog, whose decision posts SetSlot with the open slots; the confirm dialog shows the
		/// HP the Ring adds, the slot's detail the Ring worn by Kiyo, and back on the info board her HP has grown by it.
		/// </summary>
		[Fact]
		public void AnAccessoryPickedForASlotIsPostedAndGrowsTheBoardsStats()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, accessories: """
					{"accessory_id":"a00002","accessory_name":"Ring","accessory_desc":"","protection_desc":"","accessory_type":"equ","rarity":30,"battle_icon_id":"a00002","hp_default":100,"hp_max":200,
					 "power_growth_id":"g","critical_growth_id":"g","buff_time_growth_id":"g","revision_growth_id":"g","hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g",
					 "tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g","buff_param_growth_id":"g","buff_param2_growth_id":"g","buff_param3_growth_id":"g",
					 "chara_type_buff_param_growth_id":"g","chara_type_buff_param2_growth_id":"g","chara_type_buff_param3_growth_id":"g"}
					""");
				SQ_CharacterInfoCtrl info = Open(Kiyo());
				Assert.Equal("1", Board<Text>("m_HpText").text);
				Tap(info, "m_EquipButton", (AccessoryProxy.m_List, Accessories));
				CharacterEquipSlotCtrl[] slots = Object.FindObjectsOfType(typeof(CharacterEquipSlotCtrl)).Cast<CharacterEquipSlotCtrl>().ToArray();

				// Slot 4 is locked: no list.
				Assert.True(ScreenRun.Tap(slots[3], "m_Button"));
				Engine.RunFrames(60);
				Assert.Null(Object.FindObjectOfType<CharacterEquipAccessoryListCtrl>());

				// Slot 2's list shows only the order button of its order (the highest level first); its tap reverses it.
				Tap(info, slots[1], "m_Button");
				Assert.Equal(new long[] { 103, 102 }, EquipRows());
				Assert.Null(GameObject.Find("m_AscendingOrderButton"));
				Tap(info, "m_DescendingOrderButton");
				Assert.Equal(new long[] { 102, 103 }, EquipRows());
				Tap(info, Object.FindObjectsOfType(typeof(AccessoryCtrl)).Cast<AccessoryCtrl>().Single(a => a.gameObject.activeInHierarchy && a.Data?.AccessoryVo.accessory_uqid == 103),
					"m_LongPressButtonCtrl");
				Tap(info, Object.FindObjectOfType<CharacterEquipChangeDialogCtrl>(), "m_DecisionButton",
					(CharaProxy.m_SetSlot, "{\"chara\":" + Kiyo(",\"accessory_uqid\":103,\"accessory_id\":\"a00002\",\"level\":50") + "}"),
					(AccessoryProxy.m_List, Accessories.Replace("\"level\":50,", "\"level\":50,\"is_busy\":true,\"equip_chara_group_id\":\"g001\",")));
				Assert.Equal(new Dictionary<string, object> { ["chara_id"] = "c00001", ["accessory_uqid"] = new List<object> { 101L, 103L, null }, ["auto"] = false },
					CharaProxy.m_SetSlot.m_APIProxy.m_param);
				Assert.Equal("+200", Object.FindObjectOfType<CharacterEquipConfirmDialogCtrl>().GetComponentsInChildren<Text>().First(t => t.name == "m_ParamDiffs").text);

				Tap(info, Object.FindObjectOfType<CharacterEquipConfirmDialogCtrl>(), "m_CloseButton");
				// Slot 2's detail shows the Ring worn by Kiyo (her icon and name), and closes.
				Tap(info, slots[1], "m_InfoButton");
				AccessoryDetailCtrl detail = Object.FindObjectOfType<AccessoryDetailCtrl>();
				Assert.Equal(("c00001", "Kiyo"), (detail.GetComponentInChildren<cCharaIconCtrl>().CharaVO.chara_id,
					detail.GetComponentsInChildren<Text>().Single(t => t.name == "m_EquippedMiturugiName").text));
				Tap(info, detail, "m_CloseButton");
				Tap(info, "m_ReturnButton");
				Assert.Equal("200", Board<Text>("m_HpText").text);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The equip part's auto equip, for Kiyo with two skill slots and an equipment slot open: of the skills held, Slash (power
		/// 100) takes the first skill slot and Guard (power 0), passed over by power, the second by its rarity; the Ring takes the
		/// equipment slot. Its question answered yes, SetSlot posts the three in their slots' order, and the confirm dialog closes.
		/// </summary>
		[Fact]
		public void AutoEquipFillsEachSkillSlotAndTheEquipmentSlotInTheirOrder()
		{
			string data = ScreenRun.Start();
			try
			{
				string growth = """
					"power_growth_id":"g","critical_growth_id":"g","buff_time_growth_id":"g","revision_growth_id":"g","hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g",
					"tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g","buff_param_growth_id":"g","buff_param2_growth_id":"g","buff_param3_growth_id":"g",
					"chara_type_buff_param_growth_id":"g","chara_type_buff_param2_growth_id":"g","chara_type_buff_param3_growth_id":"g"
					""";
				ScreenRun.Player(data, accessories: $$"""
					{"accessory_id":"a00002","accessory_name":"Ring","accessory_desc":"","protection_desc":"","accessory_type":"equ","rarity":30,"battle_icon_id":"a00002","attack_default":50,"attack_max":100,{{growth}}},
					{"accessory_id":"a00010","accessory_name":"Slash","accessory_desc":"","protection_desc":"","accessory_type":"skl","rarity":20,"battle_icon_id":"a00010","power_default":100,"power_max":200,{{growth}}},
					{"accessory_id":"a00011","accessory_name":"Guard","accessory_desc":"","protection_desc":"","accessory_type":"skl","rarity":30,"battle_icon_id":"a00011",{{growth}}}
					""");
				string kiyo = """
					{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","level":10,"max_level":50,"exp_table":[0,100],"trust_level":1,"trust_exp_table":[0,100],
					 "slot":[{"no":1,"type":"skl"},{"no":2,"type":"skl"},{"no":3,"type":"equ"},{"no":4,"type":"equ"},{"no":5,"type":"equ"},{"no":6,"type":"equ"}],"chara_story":[]}
					""";
				SQ_CharacterInfoCtrl info = Open(kiyo);
				string accessories = """
					{"accessory":[{"accessory_uqid":201,"accessory_id":"a00010","level":1,"max_level":50,"exp_table":[0,100]},{"accessory_uqid":202,"accessory_id":"a00011","level":1,"max_level":50,"exp_table":[0,100]},
					 {"accessory_uqid":203,"accessory_id":"a00002","level":1,"max_level":50,"exp_table":[0,100]}]}
					""";
				Tap(info, "m_EquipButton", (AccessoryProxy.m_List, accessories));
				Assert.True(ScreenRun.Tap("m_AutoEquipButton"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, (CharaProxy.m_SetSlot, "{\"chara\":" + kiyo + "}"),
					(AccessoryProxy.m_List, accessories));
				string error = ScreenRun.Errors();
				Assert.True(info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP && error.Length == 0, info.mode + "; errors:\n" + error);
				Assert.Equal(new Dictionary<string, object> { ["chara_id"] = "c00001", ["accessory_uqid"] = new List<object> { 201L, 202L, 203L }, ["auto"] = true },
					CharaProxy.m_SetSlot.m_APIProxy.m_param);
				Tap(info, Object.FindObjectOfType<CharacterEquipConfirmDialogCtrl>(), "m_CloseButton");
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The gift part lists the gift items held (not their hidden template); the Cake, held none of, cannot be picked; a Flower
		/// asks its most (MaxGiftCnt), is given once (Gifting), and after Kiyo's reaction and her two return gifts (their boxes opened,
		/// their coins the player's) the board's trust gauge has grown and the Flower's count fallen; a second raises her trust
		/// level (its message, the new story's notice, the trust kept).
		/// </summary>
		[Fact]
		public void AGiftItemGivenRaisesTheTrustAndUsesTheItem()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"ITEM_TYPE_GIFT","param":"gift"}""", stats: "\"trust_table_type\":\"tt\",", items: """
					[{"item_id":"i10","rarity":10,"item_type":"gift","name":"Flower","description":""},{"item_id":"i11","rarity":20,"item_type":"gift","name":"Cake","description":""}]
					""");
				ServerAnswer.Master("chara_gift_mast_VOs", """
					[{"chara_id":"c00001","item_id":"i10","gift_reaction_face":"1,2,3","gift_reaction_voice":",,","gift_reaction_message":"Thanks\\Glad\\Love",
					  "return_reaction_face":"1,2,3","return_reaction_voice":",,","return_reaction_message":"For you\\Take it\\Yours"}]
					""", chara_gift_mast_Proxy.mfLoadAsync, chara_gift_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("chara_trust_level_mast_VOs", """[{"trust_level":2,"incentive_type":"msg","message":"Closer","table_type":"tt"}]""",
					chara_trust_level_mast_Proxy.mfLoadAsync, chara_trust_level_mast_Proxy.mfIsLoadFinish);
				foreach (string coin in new[] { "copper_coin", "silver_coin" })
					ServerAnswer.Bundle(data, "item_icon/" + coin, ("Assets/ExternalResources/item_icon/" + coin + "/" + coin + ".png", string.Empty));
				SQ_CharacterInfoCtrl info = Open(Kiyo(), """[{"item_id":"i10","item_type":"gift","cnt":3},{"item_id":"i11","item_type":"gift","cnt":0}]""");
				Tap(info, "m_GiftButton");
				Assert.Equal(new[] { "i10", "i11" }, Object.FindObjectsOfType(typeof(cCharacterGiftIconCtrl)).Cast<cCharacterGiftIconCtrl>()
					.Where(icon => icon.gameObject.activeInHierarchy).Select(icon => icon.m_ItemVo?.item_id));
				Assert.Equal((0f, "x3"), (Board<Image>("m_TrustExpGageImage").fillAmount, Count("i10")));

				// The Cake, held none of, is not picked.
				Assert.True(ScreenRun.Tap(Gift("i11"), "m_ButtonCtrl"));
				Engine.RunFrames(60);
				Assert.Equal(CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, info.mode);

				// One Flower given: its reaction, tapped through; her two return gifts' boxes, tapped open, and the board again.
				Tap(info, Gift("i10"), "m_ButtonCtrl", CharacterInfo_Common.MODE.DIALOG_LOOP, (CharaProxy.m_MaxGiftCnt, """{"max_gift_cnt":5}"""));
				Tap(info, Object.FindObjectOfType<CharacterGiftingDialogCtrl>(), "m_YesButton", (CharaProxy.m_Gifting, """
					{"success_degree":"great","chara":{"chara_id":"c00001","trust_level_before":1,"trust_level_after":1,"trust_exp_before":0,"trust_exp_after":50,"trust_exp_table":[0,100]},
					 "return_gift":[{"reward_type":"copper_coin","cnt":100},{"reward_type":"silver_coin","cnt":30}],"copper_coin_after":100,"silver_coin_after":30}
					"""));
				Assert.Equal(new Dictionary<string, object> { ["chara_group_id"] = "g001", ["item_id"] = "i10", ["num"] = 1 }, CharaProxy.m_Gifting.m_APIProxy.m_param);
				GiftingMessageCtrl message = Object.FindObjectOfType<GiftingMessageCtrl>();
				// Her reaction, then her return gifts' words, each shown whole on a tap and passed on the next: the boxes open.
				for (int tap = 0; tap < 4; tap++)
				{
					Tap(info, message, "m_ButtonCtrl");
					// Her reaction passed, the trust gauge waits for a tap to close.
					if (tap == 1)
						Tap(info, "m_GiftingButtonCtrl");
				}
				// Two of the board's three boxes shown, both opened; the words after them tapped through.
				Assert.Equal(new[] { true, true }, message.GetComponentsInChildren<DropItemCtrl>().Select(box => box.IsOpen()));
				Tap(info, message, "m_ButtonCtrl");
				Tap(info, message, "m_ButtonCtrl");
				Assert.Equal((0.5f, "x2", 100L, 30), (Board<Image>("m_TrustExpGageImage").fillAmount, Count("i10"), SVO.user_data.copper_coin, SVO.user_data.silver_coin));

				// A second raises her trust to 2: the level-up dialog, then the new story's notice, whose no goes back to the gift board.
				Tap(info, Gift("i10"), "m_ButtonCtrl", CharacterInfo_Common.MODE.DIALOG_LOOP, (CharaProxy.m_MaxGiftCnt, """{"max_gift_cnt":5}"""));
				Tap(info, Object.FindObjectOfType<CharacterGiftingDialogCtrl>(), "m_YesButton", (CharaProxy.m_Gifting, """
					{"success_degree":"great","chara":{"chara_id":"c00001","trust_level_before":1,"trust_level_after":2,"trust_exp_before":50,"trust_exp_after":110,"trust_exp_table":[0,100,300]},
					 "chara_story_open":[{"chara_id":"c00001","scenario_id":"c0000102"}]}
					"""));
				Tap(info, Object.FindObjectOfType<GiftingMessageCtrl>(), "m_ButtonCtrl");
				Tap(info, Object.FindObjectOfType<GiftingMessageCtrl>(), "m_ButtonCtrl");
				Tap(info, "m_GiftingButtonCtrl");
				CharacterInfoProductionDialogCtrl levelUp = Object.FindObjectsOfType(typeof(CharacterInfoProductionDialogCtrl)).Cast<CharacterInfoProductionDialogCtrl>().Single(d => d.IsOpen());
				Assert.Equal("Closer", levelUp.rewardProductionItem.GetComponentsInChildren<Text>()[0].text);
				Tap(info, levelUp, "m_NextButton", CharacterInfo_Common.MODE.DIALOG_LOOP);
				Assert.True(ScreenRun.DialogButton(yes: false));
				ScreenRun.RunUntil(() => info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP);
				Assert.Equal((2, "x1"), (SVO.on_view_chara.trust_level, Count("i10")));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The story part lists Kiyo's main stories (not the hidden row template): the locked one does not play, the open one
		/// plays through the adventure scene to its end, posts CsRead and shows read; the sub tab lists her sub story.
		/// </summary>
		[Fact]
		public void AnOpenStoryIsPlayedAndMarkedRead()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				AdventureRunTests.CacheAdventureUI();
				ServerAnswer.Master("chara_story_condition_mast_VOs", """
					[{"chara_id":"c00001","scenario_id":"c0000101","scenario_type":"main","scenario_num":1,"scenario_title":"Ep 1","scenario_name":"Meeting"},
					 {"chara_id":"c00001","scenario_id":"c0000102","scenario_type":"main","scenario_num":2,"scenario_title":"Ep 2","scenario_name":"Parting","chara_level":20},
					 {"chara_id":"c00001","scenario_id":"c0000151","scenario_type":"sub","scenario_num":1,"scenario_title":"Jin","scenario_name":"Rivals","relation_chara_id":"c00011"}]
					""", chara_story_condition_mast_Proxy.mfLoadAsync, chara_story_condition_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Bundle(data, "adventure_scriptdata/c00001", ("Assets/ExternalResources/Adventure_ScriptData/c00001/c0000101.txt", "END\n"));
				SQ_CharacterInfoCtrl info = Open(Kiyo(stories: """
					[{"scenario_id":"c0000101","open":true,"read":false},{"scenario_id":"c0000102","open":false},{"scenario_id":"c0000151","open":true,"read":true}]
					"""));
				Tap(info, "m_StoryButton");
				Assert.Equal(new[] { "c0000101", "c0000102" }, Lines().Select(line => line.GetScenarioID()));

				// Ep 2 is locked: no story.
				Assert.True(ScreenRun.Tap(Line("c0000102"), "m_SimpleButtonCtrl"));
				Engine.RunFrames(60);
				Assert.Equal(CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, info.mode);

				// Ep 1 plays through the adventure scene to its end, posts its read and is marked read.
				Tap(info, Line("c0000101"), "m_SimpleButtonCtrl", (CharaProxy.m_CsRead, "{}"));
				Assert.Equal("c0000101", CharaProxy.m_CsRead.m_APIProxy.m_param["scenario_id"]);
				Assert.Null(SQ_AdventureCtrl.Instance);
				Assert.True(Line("c0000101").IsRead());

				// The sub tab lists the sub story, the main tab the main ones again.
				Tap(info, "SecretTabButton");
				Assert.Equal(new[] { "c0000151" }, Lines().Select(line => line.GetScenarioID()));
				Tap(info, "StoryTabButton");
				Assert.Equal(new[] { "c0000101", "c0000102" }, Lines().Select(line => line.GetScenarioID()));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The expression dialog of the info board: the state above Kiyo's trust is refused, the one within is saved (SetTrustState).
		/// </summary>
		[Fact]
		public void AnExpressionWithinTheTrustIsSet()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				SQ_CharacterInfoCtrl info = Open(Kiyo());
				Tap(info, Object.FindObjectOfType<SQ_CharacterInfo_InfoBoard>(), "m_CharacterFacialExpressionAndSpeechButtonCtrl", CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP);
				CharacterFacialExpressionAndSpeechDialogCtrl dialog = Object.FindObjectOfType<CharacterFacialExpressionAndSpeechDialogCtrl>();
				ButtonCtrl[] states = dialog.GetComponentsInChildren<ButtonCtrl>().Where(button => button.name == "m_FacialExpressionAndSpeechButtonControllerList").ToArray();
				// State 1, then state 2, above her trust: refused.
				foreach (ButtonCtrl state in states.Take(2))
					Tap(info, state, state.name, CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP);
				Tap(info, dialog, "m_ConfirmButton", (CharaProxy.m_SetTrustState, "{}"));
				Assert.Equal(new Dictionary<string, object> { ["chara_group_id"] = "g001", ["trust_state"] = 1 }, CharaProxy.m_SetTrustState.m_APIProxy.m_param);
				Assert.Equal(1, SVO.on_view_chara.user_trust_state);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The costume board: Kiyo's Dress (her second costume) chosen and decided posts SetCostume. The background board: the
		/// Sea chosen and cancelled posts nothing, the Hill decided posts SetBackground and is the list's own from then on; back
		/// on the board, Kiyo, whom none burnishes, is offered no burnish.
		/// </summary>
		[Fact]
		public void ACostumeAndABackgroundDecidedArePostedAndCancelledAreNot()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"ITEM_TYPE_COSTUME","param":"costume"}""", stats: "\"costume_id\":\"c00001,c00002\",", items: """
					[{"item_id":"c00002","rarity":10,"item_type":"costume","name":"Dress","description":""},
					 {"item_id":"bg002","rarity":10,"item_type":"bg","name":"Sea","description":""},{"item_id":"bg003","rarity":20,"item_type":"bg","name":"Hill","description":""}]
					""");
				// The costumes' thumbnails and the Dress's motion; the backgrounds' pictures and thumbnails.
				ServerAnswer.Bundle(data, "character/c00001", ("Assets/ExternalResources/character/c00001/thumbnail/c00001.png", string.Empty));
				ServerAnswer.Bundle(data, "character/c00002", ("Assets/ExternalResources/character/c00002/motion_image/c00002psb.bytes", "{\"main\": {\"idle\": 1}, \"diff\": {}}"),
					("Assets/ExternalResources/character/c00002/thumbnail/c00002.png", string.Empty));
				foreach (string bg in new[] { "bg001", "bg002", "bg003" })
					ServerAnswer.Bundle(data, "bg/" + bg, ("Assets/ExternalResources/bg/" + bg + "/Adventure/" + bg + ".png", string.Empty),
						("Assets/ExternalResources/bg/" + bg + "/thumbnail/" + bg + ".png", string.Empty));
				SQ_CharacterInfoCtrl info = Open(Kiyo(), """
					[{"item_id":"c00002","item_type":"costume","cnt":1},{"item_id":"bg002","item_type":"bg","cnt":1},{"item_id":"bg003","item_type":"bg","cnt":1}]
					""");
				Tap(info, "m_CostumeButton", (CharaProxy.m_GetIdList, """{"chara_id":["c00001"]}"""));
				ChangeCostumeCtrl costumes = Object.FindObjectOfType<ChangeCostumeCtrl>();
				Tap(info, Shown<ChangeCostumeItem>()[1], "m_ButtonCtrl");
				Tap(info, costumes, "m_DecisionButtonCtrl", (CharaProxy.m_SetCostume, "{}"));
				Assert.Equal(new Dictionary<string, object> { ["chara_group_id"] = "g001", ["costume_id"] = "c00002" }, CharaProxy.m_SetCostume.m_APIProxy.m_param);

				Tap(info, "m_BGButton");
				ChangeBackgroundCtrl backgrounds = Object.FindObjectOfType<ChangeBackgroundCtrl>();
				Tap(info, Shown<ChangeBackgroundItem>()[0], "m_ButtonCtrl");
				Tap(info, backgrounds, "m_CancelButtonCtrl");
				Assert.False(CharaProxy.m_SetBackground.m_call);
				Tap(info, "m_BGButton");
				Tap(info, Shown<ChangeBackgroundItem>()[1], "m_ButtonCtrl");
				Tap(info, backgrounds, "m_DecisionButtonCtrl", (CharaProxy.m_SetBackground, "{}"));
				Assert.Equal(new Dictionary<string, object> { ["chara_group_id"] = "g001", ["background_id"] = "bg003" }, CharaProxy.m_SetBackground.m_APIProxy.m_param);
				Assert.Equal(new[] { false, true }, Shown<ChangeBackgroundItem>(true).Select(item => item.isInitialBackground));
				Assert.Null(GameObject.Find("m_BurnishButton"));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The view (the board's view button): its line button plays Kiyo's two lines in turn, its face button changes her face
		/// to the next of her two; it turns upright on its rotate button and back, and its return reaches the board.
		/// </summary>
		[Fact]
		public void TheViewPlaysLinesChangesTheFaceRotatesAndReturnsToTheBoard()
		{
			string data = ScreenRun.Start();
			try
			{
				(SQ_CharacterInfoCtrl info, CharacterViewUICtrl view, CharacterViewMessageCtrl message, Text line) = OpenView(data, "Hello");
				Tap(info, view, "m_PlayVoiceButtonCtrl");
				Assert.Equal("Hello", line.text);
				// The next line once this one has been said and its balloon closed.
				ScreenRun.RunUntil(message.IsOpen);
				ScreenRun.RunUntil(message.IsClose);
				Tap(info, view, "m_PlayVoiceButtonCtrl");
				Assert.Equal("Again?", line.text);
				Tap(info, view, "m_FaceButtonCtrl");
				Assert.StartsWith("smile", info.GetComponentInChildren<EmoteCtrl>().GetPlayingTimeLineName());
				Transform rotate = Object.FindObjectOfType<CharacterViewWindowRotateButtonCtrl>().transform;
				Tap(info, "m_WindowRotateButtonCtrl");
				Assert.Equal(90f, rotate.eulerAngles.z, 0.1f);
				Tap(info, "m_WindowRotateButtonCtrl");
				Assert.Equal(0f, rotate.eulerAngles.z, 0.1f);
				Tap(info, "m_CharaViewReturnButtonCtrl");
				Assert.Null(Object.FindObjectOfType<CharacterViewUICtrl>());
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The view's line button shows a line of four lines (three separators) in a balloon of three lines' height.
		/// </summary>
		[Fact]
		public void TheViewPlaysALineOfFourLines()
		{
			string data = ScreenRun.Start();
			try
			{
				(SQ_CharacterInfoCtrl info, CharacterViewUICtrl view, CharacterViewMessageCtrl message, Text line) = OpenView(data, "One\\nTwo\\nThree\\nFour");
				Tap(info, view, "m_PlayVoiceButtonCtrl");
				Assert.Equal("One\nTwo\nThree\nFour", line.text);
				// Its balloon is as high as three lines, the most it has.
				Assert.Equal(150f, message.GetComponentsInChildren<RectTransform>().First(t => t.name == "m_Background").sizeDelta.y);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Kiyo's view opened from her board: her two view lines (the first as given, in JSON, then "Again?") and her two faces'
		/// masters given; the board, the view, its balloon and the balloon's text.
		/// </summary>
		static (SQ_CharacterInfoCtrl, CharacterViewUICtrl, CharacterViewMessageCtrl, Text) OpenView(string data, string first)
		{
			ScreenRun.Player(data, voices: $$"""
				[{"chara_id":"c00001","voice_id":"characterViewVoiceList_1","emote_id":1,"trust_level":0,"message":"{{first}}"},
				 {"chara_id":"c00001","voice_id":"characterViewVoiceList_2","emote_id":1,"trust_level":0,"message":"Again?"}]
				""");
			ServerAnswer.Master("chara_emote_mast_VOs", """
				[{"chara_id":"c00001","face":1,"emote_type":1,"name":"Normal","face_name":"normal"},{"chara_id":"c00001","face":2,"emote_type":2,"name":"Smile","face_name":"smile"}]
				""", chara_emote_mast_Proxy.mfLoadAsync, chara_emote_mast_Proxy.mfIsLoadFinish);
			SQ_CharacterInfoCtrl info = Open(Kiyo());
			Tap(info, "m_CharacterViewButtonCtrl");
			CharacterViewMessageCtrl message = Object.FindObjectOfType<CharacterViewMessageCtrl>();
			return (info, Object.FindObjectOfType<CharacterViewUICtrl>(), message, message.GetComponentInChildren<Text>());
		}

		/// <summary>The rows of that kind of the costume or background board, in their order.</summary>
		static T[] Shown<T>(bool hidden = false) where T : Component => Object.FindObjectsOfType(typeof(T)).Cast<T>()
			.Where(row => hidden || row.gameObject.activeInHierarchy).OrderBy(row => row.transform.GetSiblingIndex()).ToArray();

		/// <summary>Taps the active object of that name and runs the screen until it waits for input again (answering the calls given).</summary>
		internal static void Tap(SQ_CharacterInfoCtrl info, string name, params (BaseProxy proxy, string data)[] answers) =>
			Waits(info, ScreenRun.Tap(name), name, CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, answers);

		/// <summary>The same for the object of that name below <paramref name="owner"/>.</summary>
		internal static void Tap(SQ_CharacterInfoCtrl info, Component owner, string name, params (BaseProxy proxy, string data)[] answers) =>
			Waits(info, ScreenRun.Tap(owner, name), name, CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, answers);

		/// <summary>The same until the screen is in mode <paramref name="until"/> (a dialog's wait).</summary>
		internal static void Tap(SQ_CharacterInfoCtrl info, Component owner, string name, CharacterInfo_Common.MODE until, params (BaseProxy proxy, string data)[] answers) =>
			Waits(info, ScreenRun.Tap(owner, name), name, until, answers);

		static void Waits(SQ_CharacterInfoCtrl info, bool tapped, string name, CharacterInfo_Common.MODE until, (BaseProxy proxy, string data)[] answers)
		{
			ScreenRun.KeepLog();
			ScreenRun.RunUntil(() => tapped && info.mode == until, answers);
			string error = ScreenRun.Errors();
			Assert.True(tapped, "no " + name + "; errors:\n" + error);
			Assert.True(info.mode == until, "no " + until + " after " + name + " (" + info.mode + "); errors:\n" + error);
			Assert.True(error.Length == 0, error);
		}

		/// <summary>The accessories the equip list shows (its skill and equipment scrolls), in its order.</summary>
		static long[] EquipRows() => Object.FindObjectsOfType(typeof(AccessoryScrollCtrl)).Cast<AccessoryScrollCtrl>().Where(list => list.gameObject.activeInHierarchy)
			.SelectMany(list => list.GetContentList()).Where(row => row.AccessoryData != null).Select(row => row.AccessoryData.AccessoryVo.accessory_uqid).ToArray();

		/// <summary>The story list's rows shown, in their order.</summary>
		static CharacterStoryLineCtrl[] Lines() => Object.FindObjectsOfType(typeof(CharacterStoryLineCtrl)).Cast<CharacterStoryLineCtrl>()
			.Where(line => line.gameObject.activeInHierarchy).OrderBy(line => line.transform.GetSiblingIndex()).ToArray();

		static CharacterStoryLineCtrl Line(string scenario) => Lines().Single(line => line.GetScenarioID() == scenario);

		static cCharacterGiftIconCtrl Gift(string item) => Object.FindObjectsOfType(typeof(cCharacterGiftIconCtrl)).Cast<cCharacterGiftIconCtrl>().Single(icon => icon.m_ItemVo?.item_id == item);

		/// <summary>The count shown on the gift board's icon of <paramref name="item"/>.</summary>
		static string Count(string item) => Gift(item).GetComponentsInChildren<Text>().Single(t => t.name == "m_ItemCount").text;

		/// <summary>The info board's part of that name.</summary>
		static T Board<T>(string name) where T : Component => Object.FindObjectOfType<CharacterInfoBoardCtrl>().transform.Find(name).GetComponent<T>();

		const string Accessories = """
			{"accessory":[{"accessory_uqid":102,"accessory_id":"a00002","level":1,"max_level":50,"exp_table":[0,100]},{"accessory_uqid":103,"accessory_id":"a00002","level":50,"max_level":50,"exp_table":[0,100]}]}
			""";

		/// <summary>Kiyo as the server answers: trust 1 (three of her six slots open), the Cut in slot 1 (a skill's) and in slot 2 what is given.</summary>
		static string Kiyo(string slot2 = "", string stories = "[]") => """
			{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","level":10,"max_level":50,"exp_table":[0,100],"trust_level":1,"trust_exp_table":[0,100],
			 "slot":[{"no":1,"type":"skl","accessory_uqid":101,"accessory_id":"a00001","level":1},{"no":2,"type":"equ"
			""" + slot2 + """},{"no":3,"type":"equ"},{"no":4,"type":"equ"},{"no":5,"type":"equ"},{"no":6,"type":"equ"}],"chara_story":""" + stories + "}";

		/// <summary>
		/// SQ_CharacterInfo opened as the game opens it, on Kiyo's row of the character list (or that of chara <paramref name="id"/>;
		/// both screens given her alone, and the items held), to its input loop.
		/// </summary>
		internal static SQ_CharacterInfoCtrl Open(string kiyo, string items = "[]", string id = "c00001")
		{
			string list = "{\"chara\":[" + kiyo + "]}";
			ScreenRun.Open(SQManager.SQ.CHARACTER_LIST);
			ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_CharacterListCtrl>()?.CurrentMode == SQ_CharacterListCtrl.MODE.INPUT_WAIT_LOOP, (CharaProxy.m_List, list));
			bool tapped = ScreenRun.TapListRow(id);
			SQ_CharacterInfoCtrl info = null;
			ScreenRun.RunUntil(() => (info = Object.FindObjectOfType<SQ_CharacterInfoCtrl>()) != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP,
				(ItemBoxProxy.m_List, "{\"item\":" + items + "}"), (CharaProxy.m_Visit, "{\"chara\":" + kiyo + "}"), (CharaProxy.m_List, list));
			string error = ScreenRun.Errors();
			Assert.True(tapped && info?.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, "no info input loop (" + tapped + " " + info?.mode + "); errors:\n" + error);
			Assert.True(error.Length == 0, error);
			return info;
		}
	}
}
