using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class RequestTests
	{
		/// <summary>
		/// SQ_Request opened from my page with a finished request, two running ones and an empty slot: the finished one is
		/// received (its result tapped through to its buttons), a running one shortened (gold refused by the server for want of
		/// coins, which the screen answers with its shop question, then silver), a chara sent on a request of a type (a
		/// chara still out on a request is not taken), that request aborted after its question, and its help paged through.
		/// </summary>
		[Fact]
		public void AFinishedRequestIsReceivedARunningOneShortenedAndACharaSent()
		{
			string data = ScreenRun.Start();
			try
			{
				// Kiyo (c00001) is the navi, with a line for each state of the slots.
				ScreenRun.Player(data, consts: """{"id":"NAVI_CHARA_ID","param":"c00001"}""", voices: """
					[{"chara_id":"c00001","voice_id":"requestNaviCompletedSlotVoiceKey","message":"Done"},{"chara_id":"c00001","voice_id":"requestNaviCheerEventVoiceKey","message":"Cheer"},
					 {"chara_id":"c00001","voice_id":"requestNaviAllSlotBusyVoiceKey","message":"Busy"},{"chara_id":"c00001","voice_id":"requestNaviAllSlotFreeVoiceKey","message":"Free"},
					 {"chara_id":"c00001","voice_id":"requestNaviNormalVoiceKeys_1","message":"Hi"},{"chara_id":"c00001","voice_id":"requestNaviNormalVoiceKeys_2","message":"Hello"},
					 {"chara_id":"c00001","voice_id":"requestNaviNormalVoiceKeys_3","message":"Hey"}]
					""");
				// The app's own text for the local notice of a request's end, read as SQ_Intro reads the app's masters.
				ServerAnswer.InternalMaster(data, "internal_text_mast_VOs", """[{"id":"LOCAL_PUSH_REQUEST_MESSAGE","text_ja":"{0} is back"}]""");
				ExcelMasterUtil.mfLoadInternalAll();
				ServerAnswer.Master("request_type_mast_VOs", """[{"request_type_id":"rt01","request_type_name":"Forest"},{"request_type_id":"rt02","request_type_name":"Sea"}]""",
					request_type_mast_Proxy.mfLoadAsync, request_type_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("request_mast_VOs", """
					[{"request_type_id":"rt01","request_id":"r1","request_name":"Herbs","duration_minute":60},{"request_type_id":"rt01","request_id":"r2","request_name":"Wood","duration_minute":30},
					 {"request_type_id":"rt02","request_id":"r3","request_name":"Fish","duration_minute":90}]
					""", request_mast_Proxy.mfLoadAsync, request_mast_Proxy.mfIsLoadFinish);
				// Each type's pictures, the charas' full mini charas in the poses a slot and the start rendition play, their
				// bust-ups, and the rewards' icons.
				foreach (string image in new[] { "slot_type_image", "quest_type_image" })
					ServerAnswer.Bundle(data, "request/" + image, ("Assets/ExternalResources/request/" + image + "/rt01.png", string.Empty),
						("Assets/ExternalResources/request/" + image + "/rt02.png", string.Empty));
				foreach (string chara in new[] { "c00001", "c00011", "c00021" })
				{
					string assets = "Assets/ExternalResources/character/" + chara + "/";
					ServerAnswer.Bundle(data, "character/" + chara,
						(assets + "MiniChar/" + chara + ".prefab", "{\"components\":[\"SkeletonAnimation\"],\"assets\":{\"skeletonDataAsset\":\"" + chara + "_SkeletonData.asset\"}}"),
						(assets + "MiniChar/" + chara + ".json", "{\"bones\":[{\"name\":\"root\"}],\"skins\":{\"default\":{}},\"animations\":{\"stand\":{},\"move\":{},\"ui_clear\":{},\"skill_magic\":{}}}"),
						(assets + "Bustup/" + chara + ".png", string.Empty));
				}
				foreach (string coin in new[] { "gold_coin", "silver_coin" })
					ServerAnswer.Bundle(data, "item_icon/" + coin, ("Assets/ExternalResources/item_icon/" + coin + "/" + coin + ".png", string.Empty));

				ServerAnswer.Master("tutorial_outgame_mast_VOs", """
					[{"category":1001,"image":"rq1"},{"category":1001,"image":"rq2"}]
					""", tutorial_outgame_mast_Proxy.mfLoadAsync, tutorial_outgame_mast_Proxy.mfIsLoadFinish);
				foreach (string page in new[] { "rq1", "rq2" })
					ServerAnswer.Bundle(data, "tutorial/" + page, ("Assets/ExternalResources/tutorial/" + page + ".png", string.Empty));
				ScreenRun.Open(SQManager.SQ.REQUEST);
				SQ_RequestCtrl request = null;
				ScreenRun.RunUntil(() => (request = Object.FindObjectOfType<SQ_RequestCtrl>()) != null && request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP,
					(CharaProxy.m_List, ScreenRun.Charas.Replace("\"max_level\"", "\"is_salvage\":true,\"max_level\"")),
					(RequestProxy.m_List, """
						{"slots":[{"slot_no":1,"status":"completed","request_no":7,"request_type_id":"rt02","request_id":"r3","chara":{"chara_id":"c00011","chara_group_id":"g002"},"to_time":1700000000},
						{"slot_no":2,"status":"requesting","request_no":8,"request_type_id":"rt01","request_id":"r1","chara":{"chara_id":"c00001","chara_group_id":"g001"},
						 "to_time":4102444800000,"return_fee":{"G":5,"S":300}},
						{"slot_no":3,"status":"requesting","request_no":6,"request_type_id":"rt02","request_id":"r3","chara":{"chara_id":"c00021","chara_group_id":"g003"},"to_time":4102444800000},
						{"slot_no":4,"status":"empty"},{"slot_no":5,"status":"unreleased","release_rank":20}],
						"ready_list":[{"request_type_id":"rt01","request_id":"r1","flag":"cleared"},{"request_type_id":"rt01","request_id":"r2","flag":"new"},{"request_type_id":"rt02","request_id":"r3"}]}
						"""));
				if (request?.m_Mode != SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP)
					Assert.Fail("mode " + request?.m_Mode + "; errors:\n" + ScreenRun.Errors());

				// Receive: the finished slot (first, as completed slots sort) posts its request number; the result is tapped through.
				RequestSlotCtrl[] slots = request.GetComponentsInChildren<RequestSlotCtrl>();
				StandInInput.Tap(slots[0].transform.Find("m_UnlockedSlotButton").gameObject);
				Assert.Equal(7L, Posted(RequestProxy.m_Pickup, """
					{"chara":{"chara_id":"c00011","chara_group_id":"g002","trust_level_before":1,"trust_level_after":1,"trust_exp_before":10,"trust_exp_after":40,"trust_exp_table":[0,100]},
					"success_degree":"success","reward_order":["pickup_reward"],"silver_coin_after":300,
					"pickup_reward":[{"reward_type":"gold_coin","present":false,"box_rarity":1,"cnt":10},{"reward_type":"silver_coin","present":false,"box_rarity":3,"cnt":300}],
					"chara_got":[],"accessory_got":[],"item_got":[],"chara_story_open":[]}
					""")["request_no"]);
				ToTheResultButtons(request);
				Assert.Equal(300, SVO.user_data.silver_coin);
				Assert.False(SVO.chara_list.GetCharaVOByCharaId("c00011").is_salvage);
				Tap(request, request.GetComponentInChildren<RequestResultButtonCtrl>().m_CloseButton.gameObject, (RequestProxy.m_List, """
					{"slots":[{"slot_no":1,"status":"empty"}],"ready_list":[{"request_type_id":"rt01","request_id":"r1","flag":"cleared"},
					{"request_type_id":"rt01","request_id":"r2","flag":"new"},{"request_type_id":"rt02","request_id":"r3","flag":"cleared"}]}
					"""));

				// Shorten the running slot (now first) with gold: the server finds too few coins, and the screen asks to buy some.
				slots = request.GetComponentsInChildren<RequestSlotCtrl>();
				Tap(request, slots[0].m_TimeRedctionButton.gameObject);
				RequestTimeReductionDialogCtrl reduction = request.GetComponentInChildren<RequestTimeReductionDialogCtrl>();
				StandInInput.Tap(reduction.RunTimeRedctionByGoldButton.gameObject);
				Assert.True(ScreenRun.DialogButton(yes: true));
				Assert.Equal("G", Posted(RequestProxy.m_TimeReduction, "errors.member.shortgoldcoin")["currency"]);
				ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.SHOP_DIALOG_LOOP);
				Assert.Equal(SQ_RequestCtrl.MODE.SHOP_DIALOG_LOOP, request.m_Mode);
				Assert.True(ScreenRun.DialogButton(yes: false));
				ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP);
				// Then with silver, which the result coins paid for.
				Tap(request, slots[0].m_TimeRedctionButton.gameObject);
				StandInInput.Tap(reduction.RunTimeRedctionBySilverButton.gameObject);
				Assert.True(ScreenRun.DialogButton(yes: true));
				Dictionary<string, object> posted = Posted(RequestProxy.m_TimeReduction, """
					{"chara":{"chara_id":"c00001","chara_group_id":"g001","trust_level_before":1,"trust_level_after":1,"trust_exp_before":0,"trust_exp_after":0,"trust_exp_table":[0,100]},
					"success_degree":"excellent","reward_order":["pickup_reward"],"silver_coin_after":0,
					"pickup_reward":[{"reward_type":"gold_coin","present":false,"box_rarity":1,"cnt":20}],"chara_got":[],"accessory_got":[],"item_got":[],"chara_story_open":[]}
					""");
				Assert.Equal((8L, "S"), ((long)posted["request_no"], (string)posted["currency"]));
				ToTheResultButtons(request);
				Assert.Equal(0, SVO.user_data.silver_coin);
				Tap(request, request.GetComponentInChildren<RequestResultButtonCtrl>().m_CloseButton.gameObject, (RequestProxy.m_List, """
					{"slots":[{"slot_no":2,"status":"empty"}],"ready_list":[{"request_type_id":"rt01","request_id":"r1","flag":"cleared"},
					{"request_type_id":"rt01","request_id":"r2","flag":"new"},{"request_type_id":"rt02","request_id":"r3","flag":"cleared"}]}
					"""));

				// Send: an empty slot, the Forest type, its second request (Wood), then a chara: Rei, still out on a request, is
				// not taken; Jin is, and departs.
				slots = request.GetComponentsInChildren<RequestSlotCtrl>();
				Tap(request, slots[1].transform.Find("m_UnlockedSlotButton").gameObject);
				RequestTypeCtrl[] types = request.GetComponentsInChildren<RequestTypeCtrl>();
				Assert.Equal(new[] { "rt01", "rt02" }, System.Array.ConvertAll(types, type => type.m_TypeId));
				Tap(request, types[0].transform.Find("m_TypeButton").gameObject);
				RequestQuestCtrl[] quests = request.GetComponentsInChildren<RequestQuestCtrl>();
				Assert.Equal(2, quests.Length);
				Tap(request, quests[1].transform.Find("m_QuestButton").gameObject);
				Assert.Equal(new[] { "c00011", "c00021", "c00001" }, ScreenRun.ListRows());
				Assert.True(ScreenRun.TapListRow("c00021"));
				Assert.Equal(SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP, request.m_Mode);
				Assert.True(ScreenRun.TapListRow("c00011"));
				ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP);
				StandInInput.Tap(request.GetComponentInChildren<RequestQuestInfoCtrl>().m_SortieButton.gameObject);
				Assert.Equal(new Dictionary<string, object> { ["slot_no"] = 1, ["request_type_id"] = "rt01", ["request_id"] = "r2", ["chara_group_id"] = "g002" },
					Posted(RequestProxy.m_Start, """
					{"slot":{"slot_no":1,"status":"requesting","request_no":9,"request_type_id":"rt01","request_id":"r2","chara":{"chara_id":"c00011","chara_group_id":"g002"},
					 "to_time":4102444800000,"return_fee":{"G":5,"S":300}}}
					"""));
				ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(SVO.chara_list.GetCharaVOByCharaId("c00011").is_salvage);
				Assert.Equal(new[] { (1, "requesting"), (3, "requesting"), (2, "empty"), (4, "empty"), (5, "unreleased") },
					SVO.request_slots.ConvertAll(slot => (slot.slot_no, slot.status)));

				// Abort Jin's request: its question answered no keeps it, yes posts its number and frees him.
				slots = request.GetComponentsInChildren<RequestSlotCtrl>();
				Assert.True(StandInInput.Tap(slots[0].m_AbortButton.gameObject));
				Assert.True(ScreenRun.DialogButton(yes: false));
				ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.False(RequestProxy.m_Abort.m_call);
				Assert.True(StandInInput.Tap(slots[0].m_AbortButton.gameObject));
				Assert.True(ScreenRun.DialogButton(yes: true));
				Assert.Equal(9L, Posted(RequestProxy.m_Abort, "{}")["request_no"]);
				Assert.False(SVO.chara_list.GetCharaVOByCharaId("c00011").is_salvage);
				Assert.Equal("empty", SVO.request_slots.Find(slot => slot.slot_no == 1).status);
				ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP, (RequestProxy.m_List, """{"slots":[{"slot_no":1,"status":"empty"}],"ready_list":[]}"""));

				// The help: the request tutorial's two pages, paged and closed.
				Assert.True(ScreenRun.Tap("m_HelpButtonCtrl"));
				ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.TUTORIAL_HELP_IMAGE_WAIT_LOOP);
				TutorialScrollCtrl help = Object.FindObjectOfType<TutorialScrollCtrl>();
				Assert.True(help.IsOpen() && ScreenRun.Tap(help, "m_ButtonNext"));
				Assert.Equal(new[] { "m_InActiveSprite", "m_ActiveSprite" }, help.GetComponentsInChildren<Pointer>().Select(p => p.GetComponentInChildren<Image>().sprite.name));
				Assert.True(ScreenRun.Tap(help, "m_CloseButton"));
				ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(help.IsClose());
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>Runs the screen until it makes the call, answers it (or refuses it, ServerAnswer.Send) and gives what it posted.</summary>
		static Dictionary<string, object> Posted(BaseProxy call, string answer)
		{
			ScreenRun.RunUntil(() => call.m_call);
			Assert.True(call.m_call, "no call");
			Dictionary<string, object> posted = call.m_APIProxy.m_param;
			ServerAnswer.Send(call, answer);
			return posted;
		}

		/// <summary>
		/// Runs the result screen to its buttons, tapping it once whenever it waits (its text's end is an animation event, for
		/// which a tap stands in).
		/// </summary>
		static void ToTheResultButtons(SQ_RequestCtrl request)
		{
			GameObject screen = request.transform.Find("m_RequestScreenInput").gameObject;
			SQ_RequestCtrl.MODE tapped = SQ_RequestCtrl.MODE.NONE;
			ScreenRun.RunUntil(() =>
			{
				if (screen.activeInHierarchy && request.m_Mode != tapped)
					StandInInput.Tap(screen);
				tapped = request.m_Mode;
				return request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP && !screen.activeInHierarchy;
			});
			if (request.m_Mode != SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP)
				Assert.Fail("mode " + request.m_Mode + " on the result; errors:\n" + ScreenRun.Errors());
		}

		/// <summary>Taps the object and runs the screen until it waits for input again (answering the calls given).</summary>
		static void Tap(SQ_RequestCtrl request, GameObject button, params (BaseProxy proxy, string data)[] answers)
		{
			Assert.True(StandInInput.Tap(button), button.name);
			Assert.NotEqual(SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP, request.m_Mode);
			ScreenRun.RunUntil(() => request.m_Mode == SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP, answers);
			if (request.m_Mode != SQ_RequestCtrl.MODE.INPUT_WAIT_LOOP)
				Assert.Fail("mode " + request.m_Mode + " after " + button.name + "; errors:\n" + ScreenRun.Errors());
		}
	}
}
