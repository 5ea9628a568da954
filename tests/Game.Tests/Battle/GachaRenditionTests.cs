using System.Collections.Generic;
using System.IO;
using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Battle
{
	[Collection("Unity frame loop")]
	public class GachaRenditionTests
	{
		/// <summary>
		/// SQ_Gacha opened through SQManager with its masters, its draw button and confirm dialog tapped, the draw answered:
		/// the rendition loaded beside it is skipped to its result list, which shows each reward of the answer, in two grids
		/// (up to eleven) or in the scrolling list (more).
		/// </summary>
		[Theory]
		[InlineData(10)]
		[InlineData(12)]
		public void ADrawsRewardsReachTheResultList(int rewards)
		{
			string data = ScreenRun.Start();
			try
			{
				GiveMasters();
				GiveBundles(data);
				// The player: on the platform and the game's server's user data.
				ScreenRun.SakashoPlayer();
				MemberProxy.GetUserData();
				ServerAnswer.Send(MemberProxy.m_GetUserData, """{"user":{"user_name":"Kiyo","copper_coin":5000,"tutorial_progress":{"8001":99}}}""");

				ScreenRun.Open(SQManager.SQ.GACHA);
				SQ_GachaCtrl gacha = null;
				string errors;
				try
				{
					ScreenRun.RunUntil(() => GachaProxy.m_GachaList.m_call);
					ServerAnswer.Send(GachaProxy.m_GachaList, List);
					ScreenRun.RunUntil(() => ItemBoxProxy.m_List.m_call);
					ServerAnswer.Send(ItemBoxProxy.m_List, """{"item":[]}""");
					gacha = UnityEngine.Object.FindObjectOfType<SQ_GachaCtrl>();
					ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);

					// The draw button, then the confirm dialog's yes once it is open.
					Assert.True(Launcher.Tap("m_GachaButtonPrefab"));
					ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
					GachaConfirmDialogCtrl confirm = UnityEngine.Object.FindObjectOfType<GachaConfirmDialogCtrl>();
					Assert.True(StandInInput.Tap(confirm.GetComponentsInChildren<ButtonCtrl>().First(b => b.name == "m_DecisionButton").gameObject));
					ScreenRun.RunUntil(() => GachaProxy.m_GachaSpin.m_call);
					ServerAnswer.Send(GachaProxy.m_GachaSpin, "{\"chara_got\":[],\"accessory_got\":[],\"item_got\":[],\"chara_story_open\":[],\"gacha\":["
						+ string.Join(",", Enumerable.Range(101, rewards).Select(n => "{\"reward_type\":\"copper_coin\",\"copper_coin\":\"" + n + "\"}")) + "]}");

					// The rendition: its start, then its skip, as a player taps them.
					ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance != null && SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.CLICK_WAIT_LOOP);
					GachaRenditionCtrl rendition = UnityEngine.Object.FindObjectOfType<GachaRenditionCtrl>();
					Assert.True(StandInInput.Tap(rendition.GetGachaRenditionNextButton().gameObject));
					ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.OPEN_RENDITION_LOOP);
					Assert.True(StandInInput.Tap(rendition.GetGachaRenditionSkipButton().gameObject));
					ScreenRun.RunUntil(() => GachaRenditionResultCtrl.Instance.IsOpen() && gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				}
				finally
				{
					errors = ScreenRun.Errors();
				}

				Assert.True(errors.Length == 0, errors);
				Assert.True(GachaRenditionResultCtrl.Instance.IsOpen(), "mode " + gacha.m_Mode + ", rendition " + SQ_GachaRenditionCtrl.Instance?.m_Mode);
				Assert.Equal(rewards > 11, GachaRenditionResultCtrl.Instance.IsUseScrollList);
				// The item icons shown, in the list's order, each with its reward's count.
				Assert.Equal(Enumerable.Range(101, rewards).Select(n => "x" + n),
					GachaRenditionResultCtrl.Instance.GetComponentsInChildren<Text>().Where(t => t.name == "m_ItemCount").Select(t => t.text));

				// The gacha's scenes go (the start's resident objects below), so that the next test's start is the only one.
				SA.m_SQManager.Unload(SQManager.SQ.GACHA_RENDITION);
				SA.m_SQManager.Unload(SQManager.SQ.GACHA);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The gacha screen's own buttons once its click lock opens: its help, opened by itself the first time, shows a marker a
		/// page of its two and closes from its last; its history lists the first page of draws, a prize a row, and its next button
		/// the second page; its info shows the step's chara, whose voice button plays its voice.
		/// </summary>
		[Fact]
		public void TheGachaHelpMarksItsPagesItsHistoryPagesAndItsInfoShowsItsCharaAndPlaysItsVoice()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"GACHA_COPPER_DEFAULT_CONSUME","param":"100"}""", user: "\"copper_coin\":5000,");
				GiveMasters(false, "H:c00011", 1);
				ScreenRun.SakashoPlayer();
				File.WriteAllText(Path.Combine(data, "h1.png"), string.Empty);
				File.WriteAllText(Path.Combine(data, "h2.png"), string.Empty);
				ScreenRun.Open(SQManager.SQ.GACHA);
				SQ_GachaCtrl gacha = null;
				GachaHelpViewCtrl help = null;
				ScreenRun.RunUntil(() => (gacha = Object.FindObjectOfType<SQ_GachaCtrl>())?.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP && (help = Object.FindObjectOfType<GachaHelpViewCtrl>()) != null && help.IsOpen(),
					(GachaProxy.m_GachaList, List.Replace("\"max_time\"", "\"detail_image_url\":\"" + data + "/h1.png:" + data + "/h2.png\",\"max_time\"")), (ItemBoxProxy.m_List, """{"item":[]}"""));
				Assert.True(ScreenRun.Tap(help, "m_ButtonNext"));
				Engine.RunFrames(30);
				Assert.Equal(new[] { "m_InActiveSprite", "m_ActiveSprite" }, help.GetComponentsInChildren<Pointer>().Select(p => p.GetComponentInChildren<Image>().sprite.name));
				Assert.True(ScreenRun.Tap(help, "m_CloseButton"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP && !help.gameObject.activeSelf);
				GachaCarouselScroll top = Object.FindObjectOfType<GachaCarouselScroll>();
				Assert.True(ScreenRun.Tap(top, "m_GachaHistoryButton"));
				ScreenRun.RunUntil(() => GachaProxy.m_GachaHistory.m_call);
				ServerAnswer.Send(GachaProxy.m_GachaHistory, History(12, "c00001", "c00021"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				GachaHistoryCtrl history = Object.FindObjectsOfType(typeof(GachaHistoryCtrl)).Cast<GachaHistoryCtrl>().Single(h => h.IsOpen());
				Assert.Equal(new[] { "Kiyo", "Rei" }, Rows(history));
				Assert.True(ScreenRun.Tap(history, "m_NextButton"));
				ScreenRun.RunUntil(() => GachaProxy.m_GachaHistory.m_call);
				Assert.Equal(2, GachaProxy.m_GachaHistory.m_APIProxy.m_param["page"]);
				ServerAnswer.Send(GachaProxy.m_GachaHistory, History(12, "c00011"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.Equal(new[] { "Jin" }, Rows(history));
				Assert.Equal("2/2", history.GetComponentsInChildren<Text>().First(t => t.name == "m_PageText").text);

				// The history closed, the info shows the chara of the step's image id; its voice button plays the voice.
				Assert.True(ScreenRun.Tap(history, "m_CloseButton"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(ScreenRun.Tap(top, "m_GachaInfoButton"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				GachaCharaContentCtrl[] charas = Object.FindObjectsOfType(typeof(GachaCharaContentCtrl)).Cast<GachaCharaContentCtrl>().Where(c => c.gameObject.activeInHierarchy).ToArray();
				Assert.Equal(new[] { "Jin" }, charas.Select(c => c.GetComponentsInChildren<Text>().First(t => t.name == "m_CharaName").text));
				Assert.True(ScreenRun.Tap(charas[0], "m_VoiceButton"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				string errors = ScreenRun.Errors();
				Assert.True(errors.Length == 0, errors);
				Assert.Contains(Object.FindObjectsOfType(typeof(Adx2Player)).Cast<Adx2Player>(), p => p.LastSoundName is OutGameConst.infoBoardVoiceButtonVoiceKey or OutGameConst.infoBoardVoiceButtonVoiceKey2);
				SA.m_SQManager.Unload(SQManager.SQ.GACHA);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A silver gacha whose one draw's discount (of a variation gacha) and ten draws' fixed price each list a ticket's price
		/// first: its two buttons show the silver prices listed (10, 200), not the full ones (25, 250).
		/// </summary>
		[Fact]
		public void ADiscountAndAFixedPriceListedAfterATicketsShowOnTheButtons()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"GACHA_SILVER_DEFAULT_CONSUME","param":"25"}""", user: "\"silver_coin\":5000,");
				GiveMasters(false);
				ScreenRun.SakashoPlayer();
				ScreenRun.Open(SQManager.SQ.GACHA);
				ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_GachaCtrl>()?.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, (ItemBoxProxy.m_List, """{"item":[]}"""),
					(GachaProxy.m_GachaList, List.Replace("\"count_n\":1,\"consume_item_info_n\":\"C:100\"", """
						"count_1":1,"consume_item_info_1":"S:25","gacha_weight_id_1":"ax1","count_n":1,"consume_item_info_n":"S:250",
						"discount":{"consume_item_info_1":"I:t01:1;S:10"},"fixed":{"k_gacha_max_time":-1,"k_consume_item_info_n":"I:t01:3;S:200"}
						""")));
				string errors = ScreenRun.Errors();
				Assert.True(errors.Length == 0, errors);
				Assert.Equal(new[] { "10", "200" }, Object.FindObjectsOfType(typeof(GachaButtonCtrl)).Cast<GachaButtonCtrl>().Where(b => b.gameObject.activeInHierarchy)
					.Select(b => b.GetComponentsInChildren<Text>().First(t => t.name == "m_PriceText").text));
				SA.m_SQManager.Unload(SQManager.SQ.GACHA);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A draw of a new chara, a rank-up and a coin, watched prize by prize or skipped: the new chara's dialog and the rank-up's
		/// each open and one tap of their next goes on, and the last prize closes back to the gacha with its result list.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ANewCharaAndARankUpOfADrawShowTheirDialogs(bool skip)
		{
			string data = ScreenRun.Start();
			try
			{
				// The new chara's greeting, which its dialog shows before its next goes on.
				ScreenRun.Player(data, consts: """{"id":"GACHA_COPPER_DEFAULT_CONSUME","param":"100"}""", user: "\"copper_coin\":5000,",
					voices: """[{"chara_id":"c00011","voice_id":"newCharaEntryVoiceKey","emote_id":1,"apple_flg":1,"trust_level":0,"message":"Hello"}]""");
				GiveMasters(false);
				GiveBundles(data);
				ScreenRun.SakashoPlayer();
				ScreenRun.Open(SQManager.SQ.GACHA);
				SQ_GachaCtrl gacha = null;
				ScreenRun.RunUntil(() => (gacha = Object.FindObjectOfType<SQ_GachaCtrl>())?.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, (GachaProxy.m_GachaList, List), (ItemBoxProxy.m_List, """{"item":[]}"""));
				Assert.True(ScreenRun.Tap("m_GachaButtonPrefab"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<GachaConfirmDialogCtrl>(), "m_DecisionButton"));
				ScreenRun.RunUntil(() => GachaProxy.m_GachaSpin.m_call);
				ServerAnswer.Send(GachaProxy.m_GachaSpin, """
					{"chara_got":[],"accessory_got":[],"item_got":[],"chara_story_open":[],"gacha":[
					{"reward_type":"chara","chara_id":"c00011","got_method":"new","chara_rank_before":1},
					{"reward_type":"chara","chara_id":"c00021","got_method":"rank_up","chara_rank_before":1,"chara_rank_after":2},
					{"reward_type":"copper_coin","copper_coin":"100"}]}
					""");
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance != null && SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.CLICK_WAIT_LOOP);
				GachaRenditionCtrl rendition = Object.FindObjectOfType<GachaRenditionCtrl>();
				Assert.True(StandInInput.Tap(rendition.GetGachaRenditionNextButton().gameObject));
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.OPEN_RENDITION_LOOP);
				if (skip)
					Assert.True(StandInInput.Tap(rendition.GetGachaRenditionSkipButton().gameObject));
				List<string> shown = new List<string>();
				for (int i = 0; i < 12 && !(GachaRenditionResultCtrl.Instance.IsOpen() && gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP); i++)
				{
					// Each dialog's next once it is open, else the rendition's next once it shows and the camera has zoomed out.
					ScreenRun.RunUntil(() => GachaRenditionResultCtrl.Instance.IsOpen() || Dialog() != null
						|| rendition.GetGachaRenditionNextButton().gameObject.activeInHierarchy && rendition.renditionAnimator.GetCurrentAnimatorStateInfo(0).IsName("SummonZoomOutLoop"));
					BaseUI dialog = Dialog();
					if (dialog != null)
						shown.Add(dialog.GetType().Name);
					if (!GachaRenditionResultCtrl.Instance.IsOpen())
						Assert.True(dialog != null ? ScreenRun.Tap(dialog, "m_NextButton") : ScreenRun.Tap(rendition, "m_RenditionNextButton"));
					ScreenRun.RunUntil(() => Dialog() == null && SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.CLICK_WAIT_LOOP);
				}
				string errors = ScreenRun.Errors();
				Assert.True(errors.Length == 0, errors);
				Assert.Equal(new[] { "NewCharaEntryDialogCtrl", "CharaRankUpDialogCtrl" }, shown);
				Assert.True(GachaRenditionResultCtrl.Instance.IsOpen() && gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, "rendition " + SQ_GachaRenditionCtrl.Instance.m_Mode);
				// The result list shows each prize: the two charas and the coin.
				Assert.Equal(new[] { "Jin", "Rei" }, GachaRenditionResultCtrl.Instance.GetComponentsInChildren<GachaRenditionResultCharaIconCtrl>().Select(c => c.CharaMastVO?.chara_name));
				Assert.Contains("x100", GachaRenditionResultCtrl.Instance.GetComponentsInChildren<Text>().Where(t => t.name == "m_ItemCount").Select(t => t.text));
				SA.m_SQManager.Unload(SQManager.SQ.GACHA_RENDITION);
				SA.m_SQManager.Unload(SQManager.SQ.GACHA);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>The new chara's or the rank-up's dialog while it is open.</summary>
		static BaseUI Dialog() => Object.FindObjectsOfType(typeof(BaseUI)).Cast<BaseUI>()
			.FirstOrDefault(d => d is NewCharaEntryDialogCtrl n ? n.IsOpen() || n.IsGachaOpen() : d is CharaRankUpDialogCtrl && d.IsOpen());

		/// <summary>
		/// A box gacha, seen the first time (its help opens by itself and closes from its one page): its item list button shows a
		/// row for each prize of the box's answer, and the box's reset, asked and answered, closes the list and reloads the gacha
		/// on its next box.
		/// </summary>
		[Fact]
		public void ABoxGachasListShowsItsPrizesAndItsResetReloadsTheNextBox()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"GACHA_COPPER_DEFAULT_CONSUME","param":"100"}""", user: "\"copper_coin\":5000,",
					items: """[{"item_id":"i001","name":"Tea","item_type":"mat","icon_type":"oth","rarity":10}]""");
				GiveMasters(false);
				ScreenRun.SakashoPlayer();
				File.WriteAllText(Path.Combine(data, "help.png"), string.Empty);
				const string prizes = """
					{"gacha_control_id":"p1721","item":[{"reward_type":"chara","chara_id":"c00001","include_cnt":1,"remain_cnt":1},{"reward_type":"item","item_info":"I:i001:2","include_cnt":5,"remain_cnt":0}],
					 "rarity":[{"reward_type":"accessory_rarity","accessory_rarity":10,"include_cnt":6,"remain_cnt":1}]}
					""";
				(BaseProxy, string)[] answers = { (GachaProxy.m_GachaList, Box(data, 0)), (GachaProxy.m_GachaBoxCheck, prizes), (ItemBoxProxy.m_List, """{"item":[]}""") };
				ScreenRun.Open(SQManager.SQ.GACHA);
				SQ_GachaCtrl gacha = null;
				ScreenRun.RunUntil(() => (gacha = Object.FindObjectOfType<SQ_GachaCtrl>())?.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP && Object.FindObjectOfType<GachaHelpViewCtrl>()?.IsOpen() == true, answers);
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<GachaHelpViewCtrl>(), "m_CloseButton"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				GachaCarouselScroll top = Object.FindObjectOfType<GachaCarouselScroll>();
				Assert.True(ScreenRun.Tap(top, "m_BoxItemListButton"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.Equal(new[] { "Kiyo", "Tea" }, Object.FindObjectsOfType(typeof(GachaBoxContentCtrl)).Cast<GachaBoxContentCtrl>()
					.Select(row => row.GetComponentsInChildren<Text>().First(t => t.name == "m_ItemText").text));

				// The reset asked and answered: the list closes and the gacha's list, asked again, is on its second box.
				answers[0].Item2 = Box(data, 1);
				Assert.True(ScreenRun.Tap(top, "m_BoxGachaResetButton"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => GachaProxy.m_GachaBoxReset.m_call);
				Assert.Equal("p1721", GachaProxy.m_GachaBoxReset.m_APIProxy.m_param["gacha_control_id"]);
				ServerAnswer.Send(GachaProxy.m_GachaBoxReset, "{}");
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, answers);
				string errors = ScreenRun.Errors();
				Assert.True(errors.Length == 0, errors);
				Assert.Empty(Object.FindObjectsOfType(typeof(GachaBoxContentCtrl)));
				SA.m_SQManager.Unload(SQManager.SQ.GACHA);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A draw of a step gacha, skipped to its result list and tapped through (the rendition's finish button beside the two
		/// grids, the list's own tap with the scrolling list): the gacha, its list asked again, is back in its input loop on its
		/// next step, whose number its step info shows.
		/// </summary>
		[Theory]
		[InlineData(1)]
		[InlineData(12)]
		public void AStepGachasDrawGoesBackToItsInputLoopOnItsNextStep(int rewards)
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"GACHA_COPPER_DEFAULT_CONSUME","param":"100"}""", user: "\"copper_coin\":5000,");
				GiveMasters(false, steps: 2);
				GiveBundles(data);
				ScreenRun.SakashoPlayer();
				(BaseProxy, string)[] answers = { (GachaProxy.m_GachaList, Step(1)), (ItemBoxProxy.m_List, """{"item":[]}""") };
				ScreenRun.Open(SQManager.SQ.GACHA);
				SQ_GachaCtrl gacha = null;
				ScreenRun.RunUntil(() => (gacha = Object.FindObjectOfType<SQ_GachaCtrl>())?.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, answers);
				// The step info's digit images: its number (the first step's digit) and its effect's.
				Image[] digits = Object.FindObjectOfType<GachaStepInfoCtrl>().GetComponentsInChildren<Image>(true);
				Sprite first = digits.First(i => i.name == "m_OneDigitImage").sprite;
				Assert.True(ScreenRun.Tap("m_GachaButtonPrefab"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<GachaConfirmDialogCtrl>(), "m_DecisionButton"));
				ScreenRun.RunUntil(() => GachaProxy.m_GachaSpin.m_call);
				Assert.Equal("1", GachaProxy.m_GachaSpin.m_APIProxy.m_param["step_no"]);
				ServerAnswer.Send(GachaProxy.m_GachaSpin, "{\"chara_got\":[],\"accessory_got\":[],\"item_got\":[],\"chara_story_open\":[],\"gacha\":["
					+ string.Join(",", Enumerable.Range(101, rewards).Select(n => "{\"reward_type\":\"copper_coin\",\"copper_coin\":\"" + n + "\"}")) + "]}");
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance != null && SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.CLICK_WAIT_LOOP);
				GachaRenditionCtrl rendition = Object.FindObjectOfType<GachaRenditionCtrl>();
				Assert.True(ScreenRun.Tap(rendition, "m_RenditionNextButton"));
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.OPEN_RENDITION_LOOP);
				Assert.True(StandInInput.Tap(rendition.GetGachaRenditionSkipButton().gameObject));
				ScreenRun.RunUntil(() => GachaRenditionResultCtrl.Instance.IsOpen() && rendition.GetGachaRenditionFinishButton().gameObject.activeSelf);

				// The result tapped through: the rendition closes and the list, asked again, is on the second step, whose number the
				// step info shows once its zoom has played.
				answers[0].Item2 = Step(2);
				Assert.True(rewards > 11 ? ScreenRun.Tap(GachaRenditionResultCtrl.Instance, "m_TapNextButton") : ScreenRun.Tap(rendition, "m_RenditionFinishButton"));
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance == null && gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, answers);
				Engine.RunFrames(60);
				string errors = ScreenRun.Errors();
				Assert.True(errors.Length == 0, errors);
				Assert.True(SQ_GachaRenditionCtrl.Instance == null && gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, "mode " + gacha.m_Mode);
				Sprite next = digits.First(i => i.name == "m_OneDigitImage").sprite;
				Assert.True(first != null && next != first && next == digits.First(i => i.name == "m_EffectOneDigitImage").sprite);
				Assert.False(digits.First(i => i.name == "m_TenDigitImage").gameObject.activeSelf);
				SA.m_SQManager.Unload(SQManager.SQ.GACHA);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A draw of twelve coins with a bonus of two, skipped to its scrolling result list: the list's tap brings the bonus,
		/// whose two coins the upper grid shows, and the rendition's finish button goes back to the gacha's input loop.
		/// </summary>
		[Fact]
		public void ABonusAfterAScrollingListShowsItsCoins()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"GACHA_COPPER_DEFAULT_CONSUME","param":"100"}""", user: "\"copper_coin\":5000,");
				GiveMasters(false);
				GiveBundles(data);
				ScreenRun.SakashoPlayer();
				(BaseProxy, string)[] answers = { (GachaProxy.m_GachaList, List), (ItemBoxProxy.m_List, """{"item":[]}""") };
				ScreenRun.Open(SQManager.SQ.GACHA);
				SQ_GachaCtrl gacha = null;
				ScreenRun.RunUntil(() => (gacha = Object.FindObjectOfType<SQ_GachaCtrl>())?.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, answers);
				Assert.True(ScreenRun.Tap("m_GachaButtonPrefab"));
				ScreenRun.RunUntil(() => gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(ScreenRun.Tap(Object.FindObjectOfType<GachaConfirmDialogCtrl>(), "m_DecisionButton"));
				ScreenRun.RunUntil(() => GachaProxy.m_GachaSpin.m_call);
				ServerAnswer.Send(GachaProxy.m_GachaSpin, "{\"chara_got\":[],\"accessory_got\":[],\"item_got\":[],\"chara_story_open\":[],\"gacha\":["
					+ string.Join(",", Enumerable.Range(101, 12).Select(n => "{\"reward_type\":\"copper_coin\",\"copper_coin\":\"" + n + "\"}"))
					+ "],\"bonus\":[{\"reward_type\":\"copper_coin\",\"copper_coin\":\"7\"},{\"reward_type\":\"copper_coin\",\"copper_coin\":\"8\"}]}");
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance != null && SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.CLICK_WAIT_LOOP);
				GachaRenditionCtrl rendition = Object.FindObjectOfType<GachaRenditionCtrl>();
				Assert.True(ScreenRun.Tap(rendition, "m_RenditionNextButton"));
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.OPEN_RENDITION_LOOP);
				Assert.True(StandInInput.Tap(rendition.GetGachaRenditionSkipButton().gameObject));
				ScreenRun.RunUntil(() => GachaRenditionResultCtrl.Instance.IsOpen() && gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(GachaRenditionResultCtrl.Instance.IsUseScrollList);

				// The list's tap: the bonus in place of the twelve coins.
				Assert.True(ScreenRun.Tap(GachaRenditionResultCtrl.Instance, "m_TapNextButton"));
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance.m_Mode == SQ_GachaRenditionCtrl.MODE.CLICK_WAIT_LOOP && GachaRenditionResultCtrl.Instance.IsFadeInToIconList());
				string errors = ScreenRun.Errors();
				Assert.True(errors.Length == 0, errors);
				Assert.Equal(new[] { "x7", "x8" }, GachaRenditionResultCtrl.Instance.GetComponentsInChildren<Text>().Where(t => t.name == "m_ItemCount").Select(t => t.text));

				// The finish button: back to the gacha, its list asked again.
				Assert.True(ScreenRun.Tap(rendition, "m_RenditionFinishButton"));
				ScreenRun.RunUntil(() => SQ_GachaRenditionCtrl.Instance == null && gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, answers);
				errors = ScreenRun.Errors();
				Assert.True(errors.Length == 0, errors);
				Assert.True(SQ_GachaRenditionCtrl.Instance == null && gacha.m_Mode == SQ_GachaCtrl.MODE.INPUT_WAIT_LOOP, "mode " + gacha.m_Mode);
				SA.m_SQManager.Unload(SQManager.SQ.GACHA);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>A step gacha's list answer on step <paramref name="step"/> of its two.</summary>
		static string Step(int step) => $$"""
			{"gacha_control":[{"gacha_control_id":"p1721","gacha_type":"normal","current_step_no":{{step}},"max_time":30,"term_times":0,
				"publish_fromdt":1499687799000,"publish_todt":4102444800000,"gacha":[
				{"step_no":1,"step_type":"Return","count_n":1,"consume_item_info_n":"C:100","gacha_weight_id_n":"ax10","discount_type":"normal"},
				{"step_no":2,"step_type":"Return","count_n":1,"consume_item_info_n":"C:100","gacha_weight_id_n":"ax10","discount_type":"normal"}]}]}
			""";

		/// <summary>The box gacha's list answer after <paramref name="resets"/> resets, its help a picture of the data folder.</summary>
		static string Box(string data, int resets) => $$"""
			{"gacha_control":[{"gacha_control_id":"p1721","gacha_type":"box","current_step_no":1,"can_reset_box":true,"current_reset_box_count":{{resets}},
				"detail_image_url":"{{data}}/help.png","publish_fromdt":1499687799000,"publish_todt":4102444800000,
				"gacha":[{"step_no":1,"step_type":"Return","count_n":1,"consume_item_info_n":"C:100","gacha_weight_id_n":"ax10","discount_type":"normal"}]}]}
			""";

		const string List = """
			{"gacha_control":[{"gacha_control_id":"p1721","gacha_type":"normal","current_step_no":1,"max_time":30,"term_times":0,
				"publish_fromdt":1499687799000,"publish_todt":4102444800000,
				"gacha":[{"step_no":1,"step_type":"Return","count_n":1,"consume_item_info_n":"C:100","gacha_weight_id_n":"ax10","discount_type":"normal"}]}]}
			""";

		/// <summary>A page of the history answer: one draw of the charas given, of <paramref name="total"/> draws.</summary>
		static string History(int total, params string[] charas) => "{\"total_count\":" + total + ",\"gacha_history\":[{\"regdt\":1700000000000,\"consume_item_info\":\"C:100\",\"prize_list\":["
			+ string.Join(",", charas.Select((c, i) => "{\"prize_item_info\":\"H:" + c + "\",\"prize_id\":" + (i + 1) + ",\"seq\":" + (i + 1) + "}")) + "]}]}";

		/// <summary>The chara names of the history's rows shown.</summary>
		static string[] Rows(GachaHistoryCtrl history) =>
			history.GetComponentsInChildren<GachaHistoryContentCtrl>().Select(r => r.GetComponentsInChildren<Text>().First(t => t.name == "m_Item").text).ToArray();

		/// <summary>The master tables the gacha screen reads, as the bundled assets hold them.</summary>
		internal static void GiveMasters(bool consts = true, string image = "", int help = 0, int steps = 1)
		{
			if (consts)
			{
				ServerAnswer.Master("game_const_mast_VOs", """
					[{"id":"GACHA_COPPER_DEFAULT_CONSUME","param":"100"},{"id":"GACHA_SILVER_DEFAULT_CONSUME","param":"25"},{"id":"GACHA_GOLD_DEFAULT_CONSUME","param":"300"}]
					""", game_const_mast_Proxy.mfLoadAsync, game_const_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("chara_sort_mast_VOs", "[]", chara_sort_mast_Proxy.mfLoadAsync, chara_sort_mast_Proxy.mfIsLoadFinish);
			}
			ServerAnswer.Master("gacha_step_mast_VOs", "[" + string.Join(",", Enumerable.Range(1, steps).Select(n => "{\"gacha_control_id\":\"p1721\",\"step_no\":" + n
				+ ",\"image_id\":\"" + image + "\",\"rate_type\":0,\"step_disp\":" + (steps - 1) + "}")) + "]",
				gacha_step_mast_Proxy.mfLoadAsync, gacha_step_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("gacha_group_mast_VOs", """[{"gacha_group_id":"g1","name":"Copper draw","desc":"Coins"}]""",
				gacha_group_mast_proxy.mfLoadAsync, gacha_group_mast_proxy.mfIsLoadFinish);
			ServerAnswer.Master("gacha_control_mast_VOs", """[{"gacha_control_id":"p1721","name":"Copper draw","gacha_group_id":"g1","gacha_help":""" + help + "}]",
				gacha_control_mast_Proxy.mfLoadAsync, gacha_control_mast_Proxy.mfIsLoadFinish);
		}

		/// <summary>The bundles the server serves: the copper coin's icon, the rendition's copper field with its images and effects
		/// (a tornado of each rarity), its door and its circle.</summary>
		internal static void GiveBundles(string data)
		{
			ServerAnswer.Bundle(data, "item_icon/copper_coin", ("Assets/ExternalResources/item_icon/copper_coin/copper_coin.png", ""));
			const string field = "Assets/ExternalResources/gacha/field/";
			const string particles = "{\"components\":[\"UnityEngine.ParticleSystem\"]}";
			ServerAnswer.Bundle(data, "gacha/field", (field + "GachaField.prefab", "{\"components\":[\"GachaField\"]}"),
				(field + "copper/bg1.png", ""), (field + "copper/bg6.png", ""), (field + "copper/texture_01.png", ""), (field + "copper/tourou_texture.png", ""),
				(field + "effect/CopperParticles.prefab", particles), (field + "effect/mahojin_Tornado_NR.prefab", particles), (field + "effect/mahojin_Tornado_SR.prefab", particles),
				(field + "effect/mahojin_Tornado_UR.prefab", particles), (field + "effect/sakura.prefab", particles));
			foreach (var (bundle, prefab, animations) in new[]
			{
				("gacha_tobira", "GachaTobiraPrefab", new[] { "tobira_C_df", "tobira_C", "tobira_CH" }),
				("gacha_mahojin", "GachaMahojinPrefab", new[] { "mahojin_stop", "mahojin_start", "mahojin_default" }
					.Concat(new[] { "NR", "SR", "UR" }.SelectMany(r => new[] { "mahojin_back_" + r, "mahojin_change_" + r, "mahojin_keep_" + r })).ToArray()),
			})
			{
				// A Spine object: its skeleton data with the animations the rendition plays.
				ServerAnswer.Bundle(data, "gacha/" + bundle, ServerAnswer.Spine("Assets/ExternalResources/gacha/" + bundle + "/", prefab, null, animations));
			}
		}
	}
}
