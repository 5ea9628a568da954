using System;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Battle
{
	[Collection("Unity frame loop")]
	public class BattleResultTests
	{
		/// <summary>
		/// The quest page by taps only: its chapter, its first quest (a story quest), a helper out of three (the helper tabs list
		/// each helper whose favourite for that slot is set, with its total power; an empty tab none) and the sortie. QuestStart is posted with the
		/// quest, the party and the helper's token; the story before the battle plays, the attack button's taps bring the wave's
		/// two enemies' HP down (Goblin at level 1, Orc at 50, Kiyo's attack 100 a hit) and the battle is cleared, SQ_QuestResult
		/// posts QuestResult with the party's HP maps and forms, the stage's enemies and the Goblin's drop, shows the exp, the leader's and Jin's level-ups
		/// (each dialog tapped) and the drops (a coin and a new item, whose dialog opens and closes; both boxes opened) and plays the story after; Next brings the page back with the chapter's quests open.
		/// </summary>
		[Fact]
		public void AQuestPickedOnThePageWithAHelperIsClearedRegisteredAndThePageComesBack()
		{
			Battle(null, helpers: () =>
			{
				// The first tab (the main favourite) lists all three helpers, the tab of Rei's slot none (no row shown, none to tap),
				// the tab of Jin's slot only t1's favourite there.
				Assert.Equal(new[] { "900", "800", "500" }, HelperPowers());
				TapTab(FavoriteCharaIndex.SUB_REI);
				ScreenRun.RunUntil(PageLoop, s_Answers);
				Assert.Empty(Active<QuestHelperCtrl>());
				TapTab(FavoriteCharaIndex.SUB_JIN);
				ScreenRun.RunUntil(PageLoop, s_Answers);
				Assert.Equal(new[] { "700" }, HelperPowers());
				TapTab(FavoriteCharaIndex.MAIN);
				ScreenRun.RunUntil(PageLoop, s_Answers);
			}, play: () =>
			{
				// The wave's two enemies stand at their places with the HP of their levels (Goblin at 1 its hp_default, Orc at 50 its
				// hp_max); each tap of the attack button hits the nearest for the leader's attack (100, power 1, no defence).
				BattleEnemy[] enemies = SQ_BattleCtrl.Instance.Map.Enemies.ToArray();
				Assert.Equal(new[] { (300f, 1f), (600f, 2f) }, enemies.Select(e => (e.MaxHp, e.transform.position.x)));
				Assert.True(ScreenRun.Tap("m_AttackButton"));
				ScreenRun.RunUntil(() => enemies[0].Hp < 300);
				Assert.Equal(new[] { 200f, 600f }, enemies.Select(e => e.Hp));
				Attack(() => enemies.All(e => e.IsDead));

				// The battle runs to its end (FINALIZE_WAIT). Its change to FINISH calls its own OnDestroy (SQ_BattleCtrl.ModeChangeAndUpdate.cs:71),
				// whose teardown leaves its UI and players, still updating that frame, without the battle: null references in an
				// Update are the only errors let through until the result scene is in.
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT, s_Answers);
				string error = ScreenRun.Errors();
				Assert.True(SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT, "battle " + SQ_BattleCtrl.Instance?.m_Mode + "; errors:\n" + error);
				Assert.Equal(1, SVO._AdventureSelectorReturnValue);
				// The Goblin carried the drop: its box flew into the UI's count.
				Assert.Equal("01", GameObject.Find("m_NomalDropNum").GetComponent<Text>().text);
				JsonElement start = JsonSerializer.SerializeToElement(QuestProxy.m_QuestStart.m_APIProxy.m_param);
				Assert.Equal(("ch001", "q001", 1, "t2"), (start.GetProperty("chapter_id").GetString(), start.GetProperty("quest_id").GetString(),
					start.GetProperty("party_no").GetInt32(), start.GetProperty("helper_token").GetString()));
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestResult");
				LastFrameErrorsOnly();

				// The result registers the battle and shows it; a level-up dialog opens for the leader, then for Jin, each staying
				// open until its button is tapped.
				ScreenRun.KeepLog();
				foreach (string chara in new[] { "c00001", "c00011" })
				{
					CharaLevelUpDialogCtrl levelUp = null;
					ScreenRun.RunUntil(() => (levelUp = UnityEngine.Object.FindObjectOfType<CharaLevelUpDialogCtrl>()) != null && levelUp.IsOpen(), s_Answers);
					Engine.RunFrames(60);
					Assert.Equal((chara, true), (levelUp?.character_Id, levelUp?.IsOpen() == true));
					Assert.True(ScreenRun.Tap(levelUp, "m_DecisionButton"));
					ScreenRun.RunUntil(() => !levelUp.gameObject.activeSelf);
				}
				// The item is new (its box rare): the new-item dialog opens, keeps it as got and closes on its button.
				NewItemDialogCtrl newItem = null;
				ScreenRun.RunUntil(() => (newItem = UnityEngine.Object.FindObjectOfType<NewItemDialogCtrl>()) != null && newItem.IsOpen(), s_Answers);
				if (newItem == null || !newItem.IsOpen())
					Assert.Fail("no new-item dialog; errors:\n" + ScreenRun.Errors());
				Assert.Equal(new[] { false, true }, SVO.m_IsNewRewardItems);
				Assert.True(LocalDataManager.IsGotUserReward("i01"));
				Assert.True(ScreenRun.Tap(newItem, "m_DecisionButton"));
				ScreenRun.RunUntil(() => GameObject.Find("nextButton") != null, s_Answers);
				Assert.True(newItem.IsClose());
				JsonElement register = JsonSerializer.SerializeToElement(QuestProxy.m_QuestRegister.m_APIProxy.m_param);
				Assert.Equal("clear", register.GetProperty("result").GetString());
				foreach (string map in new[] { "party_rest_hp", "party_max_hp", "party_chara_form" })
					Assert.Equal(new[] { "c00001", "c00011" }, register.GetProperty(map).EnumerateObject().Select(p => p.Name).OrderBy(k => k));
				Assert.True(register.GetProperty("score").GetInt32() > 0);
				// The stage's enemies, each counted once as it loaded (BattleMap.cs:600), not as it fell.
				Assert.Equal("""[{"enemy_id":"e00101","kill_cnt":1},{"enemy_id":"e00102","kill_cnt":1}]""", register.GetProperty("enemy").GetRawText());
				Assert.Equal("""["d1"]""", register.GetProperty("drop_token").GetRawText());
				Assert.Equal(("11", "+100"), (GameObject.Find("m_LevelText").GetComponent<Text>().text, GameObject.Find("m_ExpText").GetComponent<Text>().text));
				Assert.Equal(new[] { "gold_coin", "item" }, Active<DropItemCtrl>().Where(d => d.IsOpen()).Select(d => d.DisplayRewardBase.reward_type).OrderBy(t => t));

				Assert.True(ScreenRun.Tap("nextButton"));
				ScreenRun.RunUntil(PageLoop, s_Answers);
				error += ScreenRun.Errors();
				Assert.True(PageLoop(), "scene " + Launcher.ActiveScene + "; errors:\n" + error);
				Assert.Equal(2, SVO._AdventureSelectorReturnValue);
				Assert.Equal(new[] { "0", "1" }, Active<QuestLineCtrl>().Select(l => l.name));
				Assert.True(error.Length == 0, error);
			});
		}

		/// <summary>
		/// A lost battle: the Ogre's hits (its attack 600 against the party's 1000 HP) bring the leader down and the sub chara
		/// switches in; when it falls too, the continue dialog (the gold shop's prices, GoldShopList) refuses a gold continue for
		/// want of gold (its shop question answered no, then yes: the shop's dialog opens over the battle and its close brings the
		/// continue dialog back) and posts a silver one (GoldShopContinueGame); the revived party falls
		/// again, the quest's one continue spent, and after the mission-failed notice QuestResult posts the failure.
		/// </summary>
		[Fact]
		public void APartyThatFallsSwitchesInItsNextCharaContinuesForSilverAndFailsTheQuest()
		{
			Battle(Stage(("e00103", 1, 1f)), () =>
			{
				BattlePlayer leader = SQ_BattleCtrl.Instance.Player;
				ScreenRun.RunUntil(() => leader.Hp < 1000);
				Assert.Equal(400f, leader.Hp);
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.Player != leader && SQ_BattleCtrl.Instance.Player.Mode == BattleDefine.CHARA_MODE.WAIT);
				Assert.Equal(("c00011", 0f), (SQ_BattleCtrl.Instance.Player.CharacterVo.chara_id, leader.Hp));

				var shop = new[] { ("GoldShopList", """{"goldshop":[{"category":"continuegame","gold_coin":10,"silver_coin":100}]}"""),
					("GoldShopContinueGame", """{"gold_coin_after":5,"silver_coin_after":200}""") };
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_LOOP, shop);
				// Gold (5) short of the price (10): the shop's question, not the continue's.
				Assert.True(ScreenRun.Tap("m_GameOverContinueGold"));
				ScreenRun.RunUntil(SA.m_CommonDialogCtrl.IsOpen);
				Assert.Equal(SQ_BattleCtrl.DIALOG_MODE.SHOP_DIALOG_LOOP, SQ_BattleCtrl.Instance.m_Dmode);
				Assert.True(ScreenRun.DialogButton(false));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_LOOP, shop);
				// Yes: the shop's dialog (SQ_ShopDialog) opens over the battle; its close brings the continue dialog back.
				Assert.True(ScreenRun.Tap("m_GameOverContinueGold"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => SQ_ShopDialogCtrl.Instance?.m_Mode == SQ_ShopDialogCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(ScreenRun.Tap(SQ_ShopDialogCtrl.Instance, "m_ButtonClose"));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_LOOP, shop);
				Assert.Null(SQ_ShopDialogCtrl.Instance);
				Assert.True(ScreenRun.Tap("m_GameOverContinueSilver"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => GameObject.Find("GoldShopContinueGameAPIProxy") != null);
				Assert.Equal("silver_coin", JsonSerializer.SerializeToElement(GameObject.Find("GoldShopContinueGameAPIProxy").GetComponent<APIProxy>().m_param).GetProperty("coin_type").GetString());
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.CONTINUE_LOOP, shop);
				Assert.Equal((1000f, 1000f, 200), (leader.Hp, SQ_BattleCtrl.Instance.BackGroundPlayers.Single(p => p != null).Hp, SVO.user_data.silver_coin));

				Assert.Equal("failure", FailedQuestResult(shop));
			});
		}

		/// <summary>
		/// A quest of unlimited continues (continue_limit 0): when the Ogre has brought the party down, the continue dialog offers
		/// both coins on this first defeat, the silver button (100, of the player's 300) shown; its return button, confirmed,
		/// gives up the continue and, after the mission-failed notice, QuestResult posts the failure.
		/// </summary>
		[Fact]
		public void AQuestOfUnlimitedContinuesOffersSilverOnItsFirstDefeat()
		{
			(BaseProxy, string)[] answers = s_Answers.Select(a => a.Item1 == QuestProxy.m_List
				? (a.Item1, a.Item2.Replace("\"continue_limit\":1", "\"continue_limit\":0,\"unlimited_continue\":true")) : a).ToArray();
			Battle(Stage(("e00103", 1, 1f)), () =>
			{
				Assert.Equal((true, 0), (SVO.battle_quest.UnlimitedContinue, SVO.battle_quest.ContinueLimitNum));

				var shop = new[] { ("GoldShopList", """{"goldshop":[{"category":"continuegame","gold_coin":10,"silver_coin":100}]}""") };
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_LOOP, shop);
				Engine.RunFrames(60);
				Assert.NotNull(GameObject.Find("m_GameOverContinueSilver"));
				// The return's question offers No, Yes and Retry: Yes gives the quest up.
				Assert.True(ScreenRun.Tap("m_GameOverReturnButton"));
				ScreenRun.RunUntil(() => SA.m_CommonDialogCtrl.IsOpen() && !SA.m_CommonDialogCtrl.IsOpenRq());
				Engine.RunFrame();
				ButtonCtrl[] shown = Array.FindAll(SA.m_CommonDialogCtrl.GetComponentsInChildren<ButtonCtrl>(), button => button.name == "button");
				Assert.Equal(3, shown.Length);
				Assert.True(StandInInput.Tap(shown[1].gameObject));
				Assert.Equal("failure", FailedQuestResult(shop));
			}, answers: answers);
		}

		/// <summary>
		/// The battle's own buttons, with a Goblin (level 50, 3000 HP) placed away from the party: the stick dragged runs the
		/// leader towards it; the special skill's button is refused with an empty gauge and, two hits later (50 each), fires;
		/// the switch button brings the sub chara in, which plays its switch-in to its wait and hits the Goblin; the pause menu
		/// (the quest's info dialog) retries, the battle loaded again to its loop with no error logged, then retires: No goes
		/// back to it, Yes ends the battle and, after
		/// the mission-failed notice, QuestResult posts the abort.
		/// </summary>
		[Fact]
		public void TheBattlesOwnButtonsMoveTheLeaderFireItsSpecialSkillSwitchItAndRetire()
		{
			Battle(Stage(("e00101", 50, 6f)), () =>
			{
				BattlePlayer leader = SQ_BattleCtrl.Instance.Player;
				float x = leader.transform.position.x;
				Assert.True(StandInInput.Drag(GameObject.Find("m_StickController"), new Vector2(100f, 0f)));
				Engine.RunFrames(30);
				Assert.Equal(BattleDefine.CHARA_MODE.RUN, leader.Mode);
				StandInInput.Release();
				ScreenRun.RunUntil(() => leader.Mode == BattleDefine.CHARA_MODE.WAIT);
				Assert.InRange(leader.transform.position.x, x + 1f, 6f);

				Assert.True(ScreenRun.Tap("m_SuperSkilllButton"));
				Engine.RunFrames(5);
				Assert.Equal(BattleDefine.CHARA_MODE.WAIT, leader.Mode);
				Attack(() => leader.SuperSkillGaugeRate >= 1f);
				ScreenRun.RunUntil(() => leader.Mode == BattleDefine.CHARA_MODE.WAIT);
				Assert.True(ScreenRun.Tap("m_SuperSkilllButton"));
				ScreenRun.RunUntil(() => leader.Mode == BattleDefine.CHARA_MODE.SUPER_SKILL);
				Assert.Equal(0f, leader.SuperSkillGaugeRate);
				ScreenRun.RunUntil(() => leader.Mode == BattleDefine.CHARA_MODE.WAIT);

				Assert.True(StandInInput.Tap(BattleUI.Instance.CharacterSwitchButtons[0].gameObject));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.Player != leader && SQ_BattleCtrl.Instance.Player.Mode == BattleDefine.CHARA_MODE.WAIT);
				BattleEnemy goblin = SQ_BattleCtrl.Instance.Map.Enemies.Single();
				Attack(() => goblin.Hp < 2800f);
				Assert.Equal(("c00011", 2700f), (SQ_BattleCtrl.Instance.Player.CharacterVo.chara_id, goblin.Hp));
				ScreenRun.RunUntil(() => goblin.Mode == BattleDefine.CHARA_MODE.WAIT);

				Func<bool> paused = () => SQ_BattleCtrl.Instance.m_PauseMode == SQ_BattleCtrl.PAUSE_MODE.PAUSE_LOOP && UnityEngine.Object.FindObjectOfType<QuestInfoDialogCtrl>().IsOpen();
				Assert.True(ScreenRun.Tap("m_PauseButton"));
				ScreenRun.RunUntil(paused);
				SQ_BattleCtrl battle = SQ_BattleCtrl.Instance;
				Assert.True(ScreenRun.Tap("m_ReTryButton"));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance != battle && SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP, s_Answers);
				string error = ScreenRun.Errors();
				Assert.True(SQ_BattleCtrl.Instance != battle && error.Length == 0, error);
				ScreenRun.KeepLog();
				Assert.True(ScreenRun.Tap("m_PauseButton"));
				ScreenRun.RunUntil(paused);
				Assert.True(ScreenRun.Tap("m_RetireButton"));
				Assert.True(ScreenRun.DialogButton(false));
				ScreenRun.RunUntil(paused);
				Assert.True(paused());
				Assert.True(ScreenRun.Tap("m_RetireButton"));
				Assert.True(ScreenRun.DialogButton());
				Assert.Equal("abort", FailedQuestResult());
			});
		}

		/// <summary>
		/// A boss map: the Wolf (level 50, 3000 HP, the stage's boss) loads with its HP shown under its name and level as the map
		/// starts; each of the leader's hits (fire, 100) lands on its weakness (beast, +50%) and its damage number shows one label.
		/// </summary>
		[Fact]
		public void ABossMapShowsTheBossHpAndAHitOnItsWeaknessItsLabel()
		{
			Battle(Stage(("e00104", 50, 2f)).Replace("\"/e0.m_Lv\"", "\"/e0.m_BossFlag\":true,\"/e0.m_Lv\""), () =>
			{
				BattleEnemy wolf = SQ_BattleCtrl.Instance.Map.BossEnemies.Single();
				Assert.Equal((true, "Wolf", "50"), (GameObject.Find("m_EnemyDataGroup") != null, GameObject.Find("m_EnemyName").GetComponent<Text>().text,
					GameObject.Find("m_EnemyLv").GetComponent<Text>().text));
				Assert.True(ScreenRun.Tap("m_AttackButton"));
				ScreenRun.RunUntil(() => wolf.Hp < 3000);
				Assert.Equal(2850f, wolf.Hp);
				BattleUIDamageNumber number = Active<BattleUIDamageNumber>().Single();
				Assert.Single(number.GetComponentsInChildren<Image>().Where(i => i.name == "m_ResultDispList" && i.enabled));
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			});
		}

		/// <summary>
		/// On a device whose locale writes decimals with a comma (de-DE), the battle's constants still read as the master writes
		/// them (BATTLE_PINCH_HP_RATE 0.3): the leader at full HP is not in a pinch, her face shows her own icon, not the break icon.
		/// </summary>
		[Fact]
		public void OnACommaDecimalDeviceTheLeaderAtFullHpShowsNoPinch()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Battle(null, () =>
				{
					BattlePlayer leader = SQ_BattleCtrl.Instance.Player;
					BattleUICharacterFace face = Active<BattleUICharacterFace>().Single();
					Engine.RunFrame();
					Assert.Equal((1000f, leader.CutInParam.m_CharacterIcon), (leader.Hp, face.m_Icon.sprite));
				});
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		/// <summary>
		/// A healing skill: the leader's own skill (a00001, ready from the start) heals her by a constant 300 (its attack's HEAL_HP on
		/// herself), and the gauge-up plays its HP burst: three particles, at 100 a particle.
		/// </summary>
		[Fact]
		public void AHealingSkillPlaysTheGaugeUpOfTheHpItHeals()
		{
			Battle(Stage(("e00101", 1, 6f)), () =>
			{
				BattlePlayer leader = SQ_BattleCtrl.Instance.Player;
				Assert.True(StandInInput.Tap(BattleUI.Instance.SkillButtons[0].gameObject));
				ScreenRun.RunUntil(() => leader.Mode == BattleDefine.CHARA_MODE.SKILL1);
				ScreenRun.RunUntil(() => leader.Mode == BattleDefine.CHARA_MODE.WAIT);
				// The gauge-up's particle systems, by UP_TYPE: HP's alone plays, its burst one particle a 100 healed.
				ParticleSystem[] particles = BattleUI.Instance.BattleUIGaugeUp.GetComponentsInChildren<ParticleSystem>();
				var bursts = new ParticleSystem.Burst[1];
				Assert.Equal(new[] { true, false, false, false }, particles.Select(p => p.isPlaying));
				Assert.Equal((1, 3), (particles[0].emission.GetBursts(bursts), (int)bursts[0].maxCount));
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			});
		}

		/// <summary>
		/// A stage of two maps, map 2 ten to the right of map 1, each with its one enemy (a Goblin, then an Orc, both at level 1):
		/// once the Goblin falls, the go arrow shows and the leader stays where it stood until the stick walks it into map 2,
		/// whose Orc then stands; its fall clears the battle and QuestResult posts the clear.
		/// </summary>
		[Fact]
		public void ASecondMapStartsOnlyWhenTheLeaderWalksToItPastTheGoArrow()
		{
			string stage = "{\"components\":[\"BattleStageParam\"],\"children\":{\"/m0\":[\"BattleMapParam\",\"BattleWave\"],\"/m1\":[\"BattleMapParam\",\"BattleWave\"],"
				+ "\"/m0./e0\":[\"BattleMapEnemyParam\"],\"/m1./e0\":[\"BattleMapEnemyParam\"]},\"values\":{" + string.Join(",", new[] { ("/m0", 0, "e00101", 1), ("/m1", 10, "e00102", 2) }.Select(m => $$"""
					"{{m.Item1}}.m_LocalPosition":{"x":{{m.Item2}},"y":0,"z":0},"{{m.Item1}}.m_ClearConditionWaveParam":null,"{{m.Item1}}.m_PrevWave":null,"{{m.Item1}}.m_NextWave":null,
					"{{m.Item1}}./e0.m_EnemyId":"{{m.Item3}}","{{m.Item1}}./e0.m_Lv":1,"{{m.Item1}}./e0.m_WallChain":null,"{{m.Item1}}./e0.m_LocalPosition":{"x":1,"y":0,"z":0},"{{m.Item1}}./e0.m_DropRarity":{{m.Item4}}
					""")) + "}}";
			Battle(stage, () =>
			{
				BattlePlayer leader = SQ_BattleCtrl.Instance.Player;
				Attack(() => SQ_BattleCtrl.Instance.Map.Enemies.All(e => e.IsDead));
				ScreenRun.RunUntil(() => BattleUI.Instance.CurrentGuidGoType == BattleUI.GuidGoType.Open);
				float x = leader.transform.position.x;
				Engine.RunFrames(60);
				Assert.Equal((SQ_BattleCtrl.MODE.NEXT_MAP_GUID_LOOP, BattleUI.GuidGoType.Open, x),
					(SQ_BattleCtrl.Instance.m_Mode, BattleUI.Instance.CurrentGuidGoType, leader.transform.position.x));

				Assert.True(StandInInput.Drag(GameObject.Find("m_StickController"), new Vector2(100f, 0f)));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.Map.CurrentMapIndex == 1);
				StandInInput.Release();
				Assert.InRange(leader.transform.position.x, 6f, 7f);
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.Map.Enemies.Count == 1);
				BattleEnemy orc = SQ_BattleCtrl.Instance.Map.Enemies.Single();
				Assert.Equal(("e00102", 11f, BattleUI.GuidGoType.Close), (orc.EnemyMastVo.enemy_id, orc.transform.position.x, BattleUI.Instance.CurrentGuidGoType));
				Attack(() => orc.IsDead);
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT, s_Answers);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestResult" && QuestProxy.m_QuestRegister.m_call);
				LastFrameErrorsOnly();
				Assert.Equal("clear", JsonSerializer.SerializeToElement(QuestProxy.m_QuestRegister.m_APIProxy.m_param).GetProperty("result").GetString());
			});
		}

		/// <summary>
		/// A tutorial battle: q001 with guide 1052 (the touch guide, at its first map's battle start). The guide pauses the battle
		/// and holds each of its two messages until a finger touches the screen (the stick held for a frame); the pause then
		/// ends and the leader's attacks bring the wave's two enemies down to the clear.
		/// </summary>
		[Fact]
		public void TheTutorialsTouchGuidePassesEachMessageByAFingerHeldAndTheBattleGoesOn()
		{
			Battle(null, tutorials: """{"stage_id":"ch001-q001","wave":1,"timing":2,"tutorial_id":1052,"text1":"Touch the screen to go on.","text2":"Now defeat the enemies!"}""", play: () =>
			{
				TutorialGuideWindowCtrl guide = SA.m_TutorialManager.GuideWindow;
				Text text = guide.transform.Find("m_GuideText").GetComponent<Text>();
				foreach (string message in new[] { "Touch the screen to go on.", "Now defeat the enemies!" })
				{
					ScreenRun.RunUntil(() => guide.IsOpened && text.text == message);
					Engine.RunFrames(60);
					Assert.True(SQ_BattleCtrl.Instance.IsTutorialPause && guide.IsOpened && text.text == message, text.text);
					Assert.True(StandInInput.Drag(GameObject.Find("m_StickController"), new Vector2(0f, 100f)));
					Engine.RunFrame();
					StandInInput.Release();
					ScreenRun.RunUntil(() => !guide.IsOpened);
				}
				Assert.False(SQ_BattleCtrl.Instance.IsTutorialPause);
				ClearTheWave();
			});
		}

		/// <summary>
		/// The auto guide: q001 with guide 1032 (at its first map's battle start). The battle pauses with the guide open and its tap
		/// icon on the auto button; the auto button's tap ends the pause in auto mode, and the guide stays open while auto plays,
		/// until the battle leaves its loop: the pause menu's retire ends it, the guide closes and QuestResult posts the abort.
		/// </summary>
		[Fact]
		public void TheAutoGuideStaysOpenWhileAutoPlaysUntilTheBattleEnds()
		{
			Battle(null, tutorials: """{"stage_id":"ch001-q001","wave":1,"timing":2,"tutorial_id":1032,"text1":"Tap auto to let her fight."}""", play: () =>
			{
				TutorialGuideWindowCtrl guide = SA.m_TutorialManager.GuideWindow;
				ScreenRun.RunUntil(() => guide.IsOpened);
				Engine.RunFrames(60);
				Assert.True(SQ_BattleCtrl.Instance.IsTutorialPause && guide.IsOpened);
				Assert.True(ScreenRun.Tap("m_AutoButton"));
				ScreenRun.RunUntil(() => !SQ_BattleCtrl.Instance.IsTutorialPause);
				Engine.RunFrames(120);
				Assert.Equal((SQ_BattleCtrl.AUTO_MODE.SPEED_1, true), (SQ_BattleCtrl.Instance.AutoMode, guide.IsOpened));

				Assert.True(ScreenRun.Tap("m_PauseButton"));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.m_PauseMode == SQ_BattleCtrl.PAUSE_MODE.PAUSE_LOOP);
				Assert.True(ScreenRun.Tap("m_RetireButton"));
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => !guide.IsOpened);
				Assert.NotEqual(SQ_BattleCtrl.MODE.BATTLE_LOOP, SQ_BattleCtrl.Instance.m_Mode);
				Assert.Equal("abort", FailedQuestResult());
			});
		}

		/// <summary>
		/// The new player's tutorial battle (battle tutorial step 23): the quest page goes straight to the tutorial quest past that
		/// step with its tutorial party (SetParty, SetDefault), and as the battle starts guide 1012 shows Navi speaking beside the
		/// attack button's picture with its caption; the attack taps clear the wave's two enemies and the result posts 8001/25.
		/// </summary>
		[Fact]
		public void TheNewPlayersTutorialBattleGuidesItsAttackButtonAndItsResultPostsTheNextStep()
		{
			string data = ScreenRun.Start();
			try
			{
				Give(data);
				MemberProxy.GetUserData();
				ServerAnswer.Send(MemberProxy.m_GetUserData, """
					{"user":{"user_id":1,"user_name":"Me","rank":1,"favorite_chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":10}],"tutorial_progress":{"8001":23}}}
					""");
				ScreenRun.Open(SQManager.SQ.QUEST_PAGE);
				(BaseProxy, string)[] answers = [.. s_Answers, (PartyProxy.m_SetParty, "{}"), (PartyProxy.m_SetDefault, "{}"), (MemberProxy.m_TutorialProgress, "{}")];
				TutorialGuideWindowCtrl guide = null;
				ScreenRun.RunUntil(() => (guide = SA.m_TutorialManager?.GuideWindow) != null && guide.IsOpened, answers);
				string error = ScreenRun.Errors();
				Assert.True(guide != null && guide.IsOpened, "no guide; errors:\n" + error);
				Transform[] parts = guide.GetComponentsInChildren<Transform>(true);
				Assert.Equal(new[] { true, false, false, false, false }, parts.Where(t => t.name == "m_CharaList").Select(t => t.gameObject.activeSelf));
				Assert.Equal(new[] { false, true }, parts.Where(t => t.name == "m_AddImageList").Select(t => t.gameObject.activeSelf));
				Assert.Equal(new[] { "Tap to attack", "Attack" }, guide.GetComponentsInChildren<Text>().Where(t => t.name is "m_GuideText" or "m_GuideAddText").Select(t => t.text));
				Assert.Equal(("t00001", "t001", "c00001"), (SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, SQ_BattleCtrl.Instance.Player.CharacterVo.chara_id));

				BattleEnemy[] enemies = SQ_BattleCtrl.Instance.Map.Enemies.ToArray();
				Attack(() => enemies.All(e => e.IsDead));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT, answers);
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestResult", answers);
				LastFrameErrorsOnly();
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => SVO.user_data.tutorial_progress[8001] == 25, answers);
				error = ScreenRun.Errors();
				Assert.Equal(("clear", 25), (JsonSerializer.SerializeToElement(QuestProxy.m_QuestRegister.m_APIProxy.m_param).GetProperty("result").GetString(), SVO.user_data.tutorial_progress[8001]));
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The leader's cut-in picture (its bundle's Cutin png) taken away before the sortie: the battle's load logs its failure and
		/// goes on to its loop, and the leader's attacks bring the wave's two enemies down to the clear.
		/// </summary>
		[Fact]
		public void ALeaderWithoutItsCutInPictureStillLoadsTheBattleAndClearsIt()
		{
			Battle(null, helpers: () => System.IO.File.Delete(System.IO.Path.Combine(Engine.DataPath, "StreamingAssets/Android/Tutorial/Archive/character/c00001",
				"Assets/ExternalResources/character/c00001/Cutin/c00001.png")), play: () =>
			{
				Assert.Equal(SQ_BattleCtrl.MODE.BATTLE_LOOP, SQ_BattleCtrl.Instance?.m_Mode);
				ClearTheWave();
			});
		}

		/// <summary>
		/// The new player's tutorial battle whose quest has its story after it (m0002) and its step (26) past the one the result
		/// posts (8001/25), so the battle tutorials are not all done: the story plays with no loading screen over the view and,
		/// over, the result closes to the quest page.
		/// </summary>
		[Fact]
		public void ATutorialBattlesStoryAfterItPlaysAndTheResultClosesToTheQuestPage()
		{
			string data = ScreenRun.Start();
			try
			{
				Give(data, tutorialQuest: "\"tutorial_progress\":26,\"scenario_id\":[\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"m0002\"]");
				MemberProxy.GetUserData();
				ServerAnswer.Send(MemberProxy.m_GetUserData, """
					{"user":{"user_id":1,"user_name":"Me","rank":1,"favorite_chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":10}],"tutorial_progress":{"8001":23}}}
					""");
				ScreenRun.Open(SQManager.SQ.QUEST_PAGE);
				(BaseProxy, string)[] answers = [.. s_Answers, (PartyProxy.m_SetParty, "{}"), (PartyProxy.m_SetDefault, "{}"), (MemberProxy.m_TutorialProgress, "{}")];
				ScreenRun.RunUntil(() => SA.m_TutorialManager?.GuideWindow?.IsOpened == true, answers);
				BattleEnemy[] enemies = SQ_BattleCtrl.Instance.Map.Enemies.ToArray();
				Attack(() => enemies.All(e => e.IsDead));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT, answers);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestResult", answers);
				LastFrameErrorsOnly();
				ScreenRun.KeepLog();
				ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestPage", answers);
				error = ScreenRun.Errors();

				Assert.True(Launcher.ActiveScene == "SQ_QuestPage", "scene " + Launcher.ActiveScene + "; errors:\n" + error);
				Assert.Equal((25, 2), (SVO.user_data.tutorial_progress[8001], SVO._AdventureSelectorReturnValue));
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A battle on the stage given, opened from the quest page as the game opens it (the chapter, its first quest, the second
		/// helper and the sortie; <paramref name="helpers"/>, if given, before the helper is picked) and played by
		/// <paramref name="play"/> from its loop; <paramref name="tutorials"/>, more rows of the battle tutorial master;
		/// <paramref name="answers"/>, if given, the server's answers instead of <see cref="s_Answers"/>.
		/// </summary>
		static void Battle(string stage, Action play, Action helpers = null, string tutorials = "", (BaseProxy, string)[] answers = null)
		{
			answers ??= s_Answers;
			string data = ScreenRun.Start();
			try
			{
				Give(data, stage, tutorials);
				OpenQuest("0", answers);
				helpers?.Invoke();
				Tap<QuestHelperCtrl>("1");
				ScreenRun.RunUntil(PageLoop, answers);
				Assert.True(ScreenRun.Tap("m_SortieButton"));
				ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP, answers);
				play();
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// The quest page opened, its chapter tapped and in it the quest line named <paramref name="line"/>, each step run to the
		/// page's input loop on <paramref name="answers"/>.
		/// </summary>
		internal static void OpenQuest(string line, (BaseProxy, string)[] answers)
		{
			ScreenRun.Open(SQManager.SQ.QUEST_PAGE);
			ScreenRun.RunUntil(PageLoop, answers);
			Assert.True(ScreenRun.Tap("m_ChapterButton"));
			ScreenRun.RunUntil(PageLoop, answers);
			Tap<QuestLineCtrl>(line);
			ScreenRun.RunUntil(PageLoop, answers);
		}

		/// <summary>The quest page waits for a tap.</summary>
		static bool PageLoop() => UnityEngine.Object.FindObjectOfType<SQ_QuestPageCtrl>() is { m_Mode: SQ_QuestPageCtrl.MODE.CLICK_LOOP };

		/// <summary>
		/// The result a failed battle posts: waits for its mission-failed notice (answering as <see cref="ScreenRun.RunUntil"/>
		/// does), no error logged on the way, and closes it; QuestResult is posted from SQ_QuestResult.
		/// </summary>
		static string FailedQuestResult(params (string api, string data)[] answers)
		{
			ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_INPUT_WAIT, answers);
			string error = ScreenRun.Errors();
			Assert.True(error.Length == 0, error);
			ScreenRun.KeepLog();
			Assert.True(ScreenRun.Tap("m_GameOverFailedClose"));
			ScreenRun.RunUntil(() => Launcher.ActiveScene == "SQ_QuestResult" && QuestProxy.m_QuestRegister.m_call);
			LastFrameErrorsOnly();
			return JsonSerializer.SerializeToElement(QuestProxy.m_QuestRegister.m_APIProxy.m_param).GetProperty("result").GetString();
		}

		/// <summary>
		/// What the quest page, the battle and the result read: the player (ScreenRun.Player: 1000 HP, attack 100, 5 gold, 300
		/// silver; the item Key, i01) with the battle's constants, the masters and bundles below (the stage's enemies as given,
		/// else Goblin and Orc), the adventure screen and q001's stories before and after its battle (each leaves its own return
		/// value); <paramref name="tutorialQuest"/>, the tutorial quest t001's own fields.
		/// </summary>
		internal static void Give(string data, string stage = null, string tutorials = "", string tutorialQuest = "\"tutorial_progress\":24")
		{
			ScreenRun.Player(data, consts: BattleConstants, stats: "\"hp_default\":1000,\"hp_max\":1000,\"attack_default\":100,\"attack_max\":100,", user: "\"gold_coin\":5,\"silver_coin\":300,",
				items: """[{"item_id":"i01","name":"Key","rarity":30,"icon_type":"item"}]""");
			GiveMasters(tutorials, tutorialQuest);
			GiveBundles(data, stage ?? Stage(("e00101", 1, 1f), ("e00102", 50, 2f)));
			Adventure.AdventureRunTests.CacheAdventureUI();
			ServerAnswer.Bundle(data, "adventure_scriptdata/main", ("Assets/ExternalResources/Adventure_ScriptData/main/m0001.txt", "RETURN_VALUE return_value=1\nEND\n"),
				("Assets/ExternalResources/Adventure_ScriptData/main/m0002.txt", "RETURN_VALUE return_value=2\nEND\n"));
		}

		/// <summary>
		/// The battle's constants beside the player's (a missing one reads as 0): the damage's rates 1 (no random spread, one
		/// critical roll, no cap), a pressed button kept 0.2 s, the special skill's gauge 50 a hit; the navigator Kiyo.
		/// </summary>
		const string BattleConstants = """
			{"id":"BATTLE_DAMAGE_POWER_RATE","param":"1"},{"id":"BATTLE_DAMAGE_ATK_RATE","param":"1"},
			{"id":"BATTLE_DAMAGE_PLAYER_DEF_RATE","param":"1"},{"id":"BATTLE_DAMAGE_ENEMY_DEF_RATE","param":"1"},{"id":"BATTLE_COMBO_TIME","param":"2"},
			{"id":"BATTLE_DAMAGE_DAMAGE_RATE","param":"1"},{"id":"BATTLE_DAMAGE_RAND_RATE_MIN","param":"1"},{"id":"BATTLE_DAMAGE_RAND_RATE_MAX","param":"1"},
			{"id":"BATTLE_DAMAGE_CRITICAL_ROOL_NUM","param":"1"},{"id":"BATTLE_DAMAGE_MAX_DAMAGE","param":"99999"},{"id":"BATTLE_DAMAGE_MAX_LIMIT_START_DAMAGE","param":"99999"},
			{"id":"BATTLE_PRE_INPUT_TIME","param":"0.2"},{"id":"SUPER_SKILL_ADD_GAUGE_ATTACK_HIT","param":"50"},
			{"id":"ENEMY_MAX_NUM","param":"10"},{"id":"DAMAGE_NUMBER_MAX_NUM","param":"10"},{"id":"BATTLE_PINCH_HP_RATE","param":"0.3"},
			{"id":"ARMORED_MAX_NUM","param":"5"},{"id":"NO_EFFECT_MAX_NUM","param":"5"},{"id":"LUCKY_EFFECT_MAX_NUM","param":"5"},{"id":"HAVE_ONLY_UI_CHARALIST","param":"c00099"},
			{"id":"NAVI_CHARA_ID","param":"c00001"}
			""";

		/// <summary>
		/// The server's answers on the way: chapter ch001's two quests and the co-op event ev1's chapter ch002 (open now from rank 1),
		/// the player's charas (Kiyo c00001 and Jin c00011 in the party), three helpers (favourites by slot:
		/// main, default sub, Jin, Gi ...), a party of two, the items, the sortie and the registered result (the leader's
		/// and Jin's level-ups, a gold and an item drop), and for co-op no room found, room 7 made, co-op quest 9 started, ready and
		/// registered.
		/// </summary>
		internal static readonly (BaseProxy, string)[] s_Answers =
		{
			(QuestProxy.m_List, """
				{"challengeable_level":1,"main":[{"part_no":1,"chapter":[{"chapter_id":"ch001","quest":[{"quest_id":"q001","difficulty":1,"rarity":1,"continue_limit":1},{"quest_id":"q002","difficulty":1,"rarity":1}]}]}],
				 "event":[{"event_id":"ev1","event_type":"U","from_time":0,"to_time":4102444800000,"chapter":[{"chapter_id":"ch002","quest":[{"quest_id":"q003","difficulty":1,"rarity":1}]}]}]}
				"""),
			(CharaProxy.m_List, ScreenRun.Charas),
			(QuestProxy.m_Helper, """
				{"helper":[{"helper_token":"t1","user_name":"A","relation":1,"favorite_chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":20,"total_power":900},
						null,{"chara_id":"c00011","chara_group_id":"g002","costume_id":"c00011","level":20,"total_power":700}]},
					{"helper_token":"t2","user_name":"B","relation":2,"favorite_chara":[{"chara_id":"c00011","chara_group_id":"g002","costume_id":"c00011","level":20,"total_power":800},
						null,null,{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":20,"total_power":600}]},
					{"helper_token":"t3","user_name":"C","relation":3,"favorite_chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":20,"total_power":500}]}]}
				"""),
			(PartyProxy.m_List, """
				{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001",
					"sub1_chara_id":"c00011","sub1_chara_group_id":"g002"}]}
				"""),
			(ItemBoxProxy.m_List, """{"item":[]}"""),
			(QuestProxy.m_QuestStart, """{"quest_no":"1","rarity":1,"drop":[{"box_rarity":1,"drop_token":"d1","reward_id":"","reward_type":"gold_coin"}]}"""),
			(CoopQuestProxy.m_SearchRoomList, """{"room_name":[]}"""),
			(CoopQuestProxy.m_CreateRoom, """{"room_no":7}"""),
			(CoopQuestProxy.m_CoopQuestStart, """{"coop_quest_no":9,"drop":[]}"""),
			(CoopQuestProxy.m_CoopQuestReady, "{}"),
			(CoopQuestProxy.m_CoopQuestRegister, """
				{"exp":10,"exp_before":0,"exp_after":10,"exp_table":[0,100],"rank_before":10,"rank_after":10,"chara_story_open":[],
				 "party":[{"chara_id":"c00001","chara_group_id":"g001","level_before":10,"level_after":10,"exp":10,"exp_before":0,"exp_after":10,"exp_table":[0,50,150]}],
				 "drop_reward":[{"reward_type":"gold_coin","cnt":100,"box_rarity":1}]}
				"""),
			(QuestProxy.m_QuestRegister, """
				{"exp":10,"exp_before":0,"exp_after":10,"exp_table":[0,100],"rank_before":10,"rank_after":10,"chara_story_open":[],
				 "party":[{"chara_id":"c00001","chara_group_id":"g001","level_before":10,"level_after":11,"exp":100,"exp_before":0,"exp_after":100,"exp_table":[0,50,150]},
					{"chara_id":"c00011","chara_group_id":"g002","level_before":30,"level_after":31,"exp":60,"exp_before":0,"exp_after":60,"exp_table":[0,50,150]}],
				 "drop_reward":[{"reward_type":"gold_coin","cnt":100,"box_rarity":1},{"reward_type":"item","item_id":"i01","cnt":1,"box_rarity":3}]}
				"""),
		};

		/// <summary>
		/// The stage's prefab: a map whose one wave holds these enemies (BattleMapEnemyParam children: enemy id, level, place on
		/// the x axis; none, a wave with no enemy); the first carries the quest's drop (a bronze box), the others only silver ones.
		/// Its clear condition's wave and the wave's previous and next are null, as a real stage's are.
		/// </summary>
		internal static string Stage(params (string id, int lv, float x)[] enemies) =>
			"{\"components\":[\"BattleStageParam\",\"BattleMapParam\",\"BattleWave\"],\"children\":{"
			+ string.Join(",", enemies.Select((e, i) => $"\"/e{i}\":[\"BattleMapEnemyParam\"]")) + "},\"values\":{\"m_ClearConditionWaveParam\":null,\"m_PrevWave\":null,\"m_NextWave\":null"
			+ string.Concat(enemies.Select((e, i) => $$"""
				,"/e{{i}}.m_EnemyId":"{{e.id}}","/e{{i}}.m_Lv":{{e.lv}},"/e{{i}}.m_WallChain":null,"/e{{i}}.m_LocalPosition":{"x":{{e.x}},"y":0,"z":0},"/e{{i}}.m_DropRarity":{{(i == 0 ? 1 : 2)}}
				""")) + "}}";

		/// <summary>Taps the attack button, as often as the leader takes it, until <paramref name="done"/>.</summary>
		static void Attack(Func<bool> done)
		{
			for (int i = 0; i < 100 && !done(); i++)
			{
				Assert.True(ScreenRun.Tap("m_AttackButton"));
				Engine.RunFrames(10);
			}
			Assert.True(done());
		}

		/// <summary>Attacks until the wave's enemies are down, then runs the battle to its end (FINALIZE_WAIT) with no errors.</summary>
		static void ClearTheWave()
		{
			Attack(() => SQ_BattleCtrl.Instance.Map.Enemies.All(e => e.IsDead));
			ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT, s_Answers);
			string error = ScreenRun.Errors();
			Assert.True(SQ_BattleCtrl.Instance?.m_Mode == SQ_BattleCtrl.MODE.FINALIZE_WAIT && error.Length == 0, error);
		}

		/// <summary>The run's errors since the log was kept are the battle's last frame's: null references in an Update.</summary>
		internal static void LastFrameErrorsOnly() =>
			Assert.All(ScreenRun.Errors().Split('\n', StringSplitOptions.RemoveEmptyEntries), e => Assert.Matches("^Exception: System.NullReferenceException: .* at [A-Za-z0-9_]+\\.(Late)?Update\\(\\)", e));

		/// <summary>The list's active rows of that kind (a row is named by its index).</summary>
		static T[] Active<T>() where T : Component =>
			UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().OrderBy(r => r.name).ToArray();

		/// <summary>Taps the button of the list's row <paramref name="row"/>.</summary>
		internal static void Tap<T>(string row) where T : Component =>
			Assert.True(ScreenRun.Tap(Active<T>().First(r => r.name == row), "m_ButtonCtrl"));

		static void TapTab(FavoriteCharaIndex tab) =>
			Assert.True(ScreenRun.Tap(Active<QuestHelperTabContentCtrl>().First(t => t.ContentID == tab), "m_ButtonCtrl"));

		/// <summary>The total power each helper row of the list shows.</summary>
		static string[] HelperPowers() =>
			Active<QuestHelperCtrl>().Select(h => h.transform.Find("m_TextTotlaPowerValue").GetComponent<Text>().text).ToArray();

		/// <summary>
		/// The master tables the quest page, the battle's load and the result screen read beside the player's (ScreenRun.Player),
		/// as the bundled assets hold them.
		/// </summary>
		static void GiveMasters(string tutorials, string tutorialQuest)
		{
			ServerAnswer.Master("chara_soul_sheet_mast_VOs", "[]", chara_soul_sheet_mast_Proxy.mfLoadAsync, chara_soul_sheet_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_chara_set_mast_VOs", "[]", battle_quest_chara_set_mast_Proxy.mfLoadAsync, battle_quest_chara_set_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_mission_mast_VOs", "[]", battle_quest_mission_mast_Proxy.mfLoadAsync, battle_quest_mission_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("motion_anim_mast_VOs", "[]", motion_anim_mast_Proxy.mfLoadAsync, motion_anim_mast_Proxy.mfIsLoadFinish);
			// Four enemies, their stats from level 1 to 50 by the growth row "g" (rate 0 to 100): Goblin (HP 300 to 3000), Orc (HP 300
			// to 600), Ogre (HP 3000, attack 600) and Wolf (HP 3000, of the race beast); no defence.
			ServerAnswer.Master("enemy_mast_VOs", "[" + string.Join(",", new[] { ("e00101", "Goblin", 300, 3000, 10, ""), ("e00102", "Orc", 300, 600, 10, ""),
				("e00103", "Ogre", 3000, 3000, 600, ""), ("e00104", "Wolf", 3000, 3000, 10, "beast") }
				.Select(e => $$"""
					{"enemy_id":"{{e.Item1}}","enemy_name":"{{e.Item2}}","anime_id":"{{e.Item1}}","skin_name":"normal","hp_default":{{e.Item3}},"hp_max":{{e.Item4}},
					 "attack_default":{{e.Item5}},"attack_max":{{e.Item5}},"hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g","armor_growth_id":"g",
					 "super_armor_growth_id":"g","speed_growth_id":"g","tech_growth_id":"g","damage_weight_default":100,"races":"{{e.Item6}}"}
					""")) + "]", enemy_mast_Proxy.mfLoadAsync, enemy_mast_Proxy.mfIsLoadFinish);
			// The battle's own tables, rows of the common ids "player", "enemy" and "boss": each motion (its anime, chain, attack and move)
			// and the chain that leaves it (a row to 0.4 s, then AUTO, 1, to the next motion). The party waits (100), runs while the
			// stick is held (10, 200, moving at 3), attacks on the button (20, 20010; its hit 20015 for the helper's auto play),
			// fires its special skill (60, 40100, ended by 40900) and its own skill (50, 30100, the skill a00001's rows: a constant 300
			// healed on itself), takes hits (10010), falls (19010, the last one 19040) and
			// switches in (9000, or 9040 after 20 s out, each through its end 9001 or 9041 to the wait); the
			// enemies wait, attack when their AI presses, take hits and fall, a boss appearing first (8201, back 8220). Each attack hits
			// one of the other side within 10 for its attacker's attack (power 1; the party's of fire).
			ServerAnswer.Master("motion_VOs", """
				[{"chara_id":"player","id":100,"end_time":-1,"anime_id":"idle","anime_speed":1,"anime_loop":1,"chain_id":100},
				 {"chara_id":"player","id":40100,"end_time":0.5,"anime_id":"idle","anime_speed":1,"chain_id":40100},
				 {"chara_id":"player","id":40900,"end_time":0.5,"anime_id":"idle","anime_speed":1,"chain_id":40900},
				 {"chara_id":"player","id":200,"end_time":-1,"anime_id":"run","anime_speed":1,"anime_loop":1,"chain_id":200,"move_id":200},
				 {"chara_id":"player","id":20010,"end_time":0.5,"anime_id":"idle","anime_speed":1,"attack_id":20010,"chain_id":20010},
				 {"chara_id":"a00001","id":30100,"end_time":0.5,"anime_id":"idle","anime_speed":1,"attack_id":30100,"chain_id":30100},
				 {"chara_id":"player","id":20015,"end_time":0.5,"anime_id":"idle","anime_speed":1,"attack_id":20010,"move_id":20015},
				 {"chara_id":"player","id":10010,"end_time":0.5,"anime_id":"damage","anime_speed":1,"chain_id":10010},
				 {"chara_id":"player","id":19010,"end_time":0.5,"anime_id":"dead","anime_speed":1,"chain_id":19010},
				 {"chara_id":"player","id":19040,"end_time":0.5,"anime_id":"dead","anime_speed":1,"chain_id":19040},
				 {"chara_id":"player","id":9000,"end_time":0.5,"anime_id":"idle","anime_speed":1,"chain_id":9000},{"chara_id":"player","id":9001,"end_time":-1,"anime_id":"idle","anime_speed":1,"chain_id":9001},
				 {"chara_id":"player","id":9040,"end_time":0.5,"anime_id":"idle","anime_speed":1,"chain_id":9040},{"chara_id":"player","id":9041,"end_time":-1,"anime_id":"idle","anime_speed":1,"chain_id":9001},
				 {"chara_id":"enemy","id":100,"end_time":-1,"anime_id":"idle","anime_speed":1,"anime_loop":1,"chain_id":100},
				 {"chara_id":"enemy","id":20010,"end_time":0.5,"anime_id":"attack","anime_speed":1,"attack_id":20010,"chain_id":20010},
				 {"chara_id":"enemy","id":10010,"end_time":0.5,"anime_id":"damage","anime_speed":1,"chain_id":10010},
				 {"chara_id":"enemy","id":19010,"end_time":0.5,"anime_id":"dead","anime_speed":1,"chain_id":19010},
				 {"chara_id":"boss","id":8201,"end_time":0.5,"anime_id":"idle","anime_speed":1,"chain_id":8201},{"chara_id":"boss","id":8220,"end_time":0.5,"anime_id":"idle","anime_speed":1,"chain_id":8220}]
				""", motion_Proxy.mfLoadAsync, motion_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chain_VOs", """
				[{"chara_id":"player","id":100,"end_time":-1,"next_condition_type_1":20,"next_motion_id_1":20010,"next_condition_type_2":10,"next_motion_id_2":200,"next_condition_type_3":60,"next_motion_id_3":40100,
				  "next_condition_type_4":50,"next_motion_id_4":30100},
				 {"chara_id":"a00001","id":30100,"end_time":0.4},{"chara_id":"a00001","id":30100,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100},
				 {"chara_id":"player","id":200,"end_time":-1,"next_condition_type_1":11,"next_motion_id_1":100},
				 {"chara_id":"player","id":40100,"end_time":0.4},{"chara_id":"player","id":40100,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":40900},
				 {"chara_id":"player","id":40900,"end_time":0.4},{"chara_id":"player","id":40900,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100},
				 {"chara_id":"player","id":20010,"end_time":0.4},{"chara_id":"player","id":20010,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100},
				 {"chara_id":"player","id":10010,"end_time":0.4},{"chara_id":"player","id":10010,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100},
				 {"chara_id":"player","id":19010,"end_time":0.4},{"chara_id":"player","id":19010,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":19020},
				 {"chara_id":"player","id":19040,"end_time":0.4},{"chara_id":"player","id":19040,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":19050},
				 {"chara_id":"player","id":9000,"end_time":0.4},{"chara_id":"player","id":9000,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":9001},
				 {"chara_id":"player","id":9040,"end_time":0.4},{"chara_id":"player","id":9040,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":9041},
				 {"chara_id":"player","id":9001,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100},
				 {"chara_id":"enemy","id":100,"end_time":-1,"next_condition_type_1":20,"next_motion_id_1":20010},
				 {"chara_id":"enemy","id":20010,"end_time":0.4},{"chara_id":"enemy","id":20010,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100},
				 {"chara_id":"enemy","id":10010,"end_time":0.4},{"chara_id":"enemy","id":10010,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100},
				 {"chara_id":"enemy","id":19010,"end_time":0.4},{"chara_id":"enemy","id":19010,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":19020},
				 {"chara_id":"boss","id":8201,"end_time":0.4},{"chara_id":"boss","id":8201,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100},
				 {"chara_id":"boss","id":8220,"end_time":0.4},{"chara_id":"boss","id":8220,"end_time":-1,"next_condition_type_1":1,"next_motion_id_1":100}]
				""", chain_Proxy.mfLoadAsync, chain_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("move_VOs", """[{"chara_id":"player","id":20015,"end_time":-1},{"chara_id":"player","id":200,"end_time":-1,"type":0,"x":3,"return_type":3}]""", move_Proxy.mfLoadAsync, move_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("attack_VOs", """
				[{"chara_id":"player","id":20010,"end_time":0.3,"power":1,"attack_elements":"fire","buff":"null","characteristic":"","region":2,"shape_type":200,"size_x":10,"size_z":10,"max_hit_num":1,"damage_motion":10010,"hit_effect":"null","hit_se":"null"},
				 {"chara_id":"a00001","id":30100,"end_time":0.3,"power":0,"const_power":300,"buff":"null","characteristic":"HEAL_HP,CONST_DAMAGE","region":32,"shape_type":200,"size_x":10,"size_z":10,"max_hit_num":1,"hit_effect":"null","hit_se":"null"},
				 {"chara_id":"enemy","id":20010,"end_time":0.3,"power":1,"buff":"null","characteristic":"","region":1,"shape_type":200,"size_x":10,"size_z":10,"max_hit_num":1,"damage_motion":10010,"hit_effect":"null","hit_se":"null"}]
				""", attack_Proxy.mfLoadAsync, attack_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("effect_VOs", "[]", effect_Proxy.mfLoadAsync, effect_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("color_VOs", "[]", color_Proxy.mfLoadAsync, color_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("rot_VOs", "[]", rot_Proxy.mfLoadAsync, rot_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("se_VOs", "[]", se_Proxy.mfLoadAsync, se_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("voice_group_VOs", "[]", voice_group_Proxy.mfLoadAsync, voice_group_Proxy.mfIsLoadFinish);
			// Every enemy stands (its AI APPEAR_WAIT, 1); the Ogre's goes from it to ATTACK_START (11), pressing attack (move 100),
			// each time its 1 s ends (TIME_END, 11).
			ServerAnswer.Master("enemy_ai_VOs", """
				[{"enemy_id":"enemy","ai":1},{"enemy_id":"e00103","ai":1,"cond_1":11,"next_ai_1":11,"weight_1":1},
				 {"enemy_id":"e00103","ai":11,"move":100,"end_time":1,"cond_1":11,"next_ai_1":11,"weight_1":1}]
				""", enemy_ai_Proxy.mfLoadAsync, enemy_ai_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("enemy_group_ai_VOs", "[]", enemy_group_ai_Proxy.mfLoadAsync, enemy_group_ai_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("enemy_resist_mast_VOs", """[{"enemy_id":"e00101","ex_resist":""},{"enemy_id":"e00102","ex_resist":""},{"enemy_id":"e00103","ex_resist":""},{"enemy_id":"e00104","ex_resist":""}]""", enemy_resist_mast_Proxy.mfLoadAsync, enemy_resist_mast_Proxy.mfIsLoadFinish);
			// Fire (the party's attack) against the race beast: +50%.
			ServerAnswer.Master("compatibility_mast_VOs", """[{"attack_element":"fire","target_race":"beast","bonus":0.5}]""", compatibility_mast_Proxy.mfLoadAsync, compatibility_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("buff_cap_mast_VOs", "[]", buff_cap_mast_Proxy.mfLoadAsync, buff_cap_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_effect_mast_VOs", "[]", chara_effect_mast_Proxy.mfLoadAsync, chara_effect_mast_Proxy.mfIsLoadFinish);
			// The new player's tutorial quest t001 (chapter t00001, at battle tutorial step 24): its party Kiyo, and as its battle starts
			// guide 1012 (the attack button's, captioned by addtext1, then the move's); then the given rows.
			ServerAnswer.Master("tutorial_battle_mast_VOs", """[{"stage_id":"t00001-t001","wave":1,"timing":2,"tutorial_id":1012,"text1":"Tap to attack","addtext1":"Attack","text2":"Go on"}"""
				+ (tutorials.Length == 0 ? "" : "," + tutorials) + "]", tutorial_battle_mast_Proxy.mfLoadAsync, tutorial_battle_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("event_control_mast_VOs", "[{\"event_id\":\"ev1\",\"chapter_id\":\"ch002\",\"event_type\":\"U\"},{\"event_id\":\"ev16\",\"chapter_id\":\"r11\",\"event_type\":\"E6\"}]", event_control_mast_Proxy.mfLoadAsync, event_control_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("event_special_effect_mast_VOs", "[]", event_special_effect_mast_Proxy.mfLoadAsync, event_special_effect_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("tutorial_party_mast_VOs", """[{"stage_id":"t00001-t001","chara1_id":"c00001","chara1_lv":10}]""", tutorial_party_mast_Proxy.mfLoadAsync, tutorial_party_mast_Proxy.mfIsLoadFinish);
			// Chapter ch001's two quests, the co-op event's chapter ch002 (its event of type U) with q003 and the E6 event ev16's rooms r11
			// and r12 with q021 and q022; q001 takes a helper
			// and has a story before and after its battle (scenario_id by the scenario's AdventureConst.enBattleScenario: 0 before,
			// 8 after).
			ServerAnswer.Master("battle_chapter_mast_VOs", "[{\"chapter_id\":\"ch001\"},{\"chapter_id\":\"ch002\"}]", battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","quest_name":"Field","battle_type":"normal","is_helper":1,"scenario_id":["m0001","","","","","","","","m0002"]},
				 {"chapter_id":"ch001","quest_id":"q002","quest_name":"Hill","battle_type":"normal"},{"chapter_id":"ch002","quest_id":"q003","quest_name":"Den","battle_type":"normal"},
				 {"chapter_id":"r11","quest_id":"q021","quest_name":"Hall","battle_type":"normal"},{"chapter_id":"r12","quest_id":"q022","quest_name":"Keep","battle_type":"normal"},
				 {"chapter_id":"t00001","quest_id":"t001","quest_name":"First","battle_type":"normal",
				""" + tutorialQuest + "}]", battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("battle_quest_dificality_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","dificality":1},{"chapter_id":"ch001","quest_id":"q002","dificality":1},{"chapter_id":"ch002","quest_id":"q003","dificality":1},
				 {"chapter_id":"r11","quest_id":"q021","dificality":1},{"chapter_id":"r12","quest_id":"q022","dificality":1},{"chapter_id":"t00001","quest_id":"t001","dificality":0}]
				""", battle_quest_dificality_mast_Proxy.mfLoadAsync, battle_quest_dificality_mast_Proxy.mfIsLoadFinish);
			// One map each: the battle is cleared when that map's waves are over.
			ServerAnswer.Master("battle_quest_rarity_mast_VOs", """
				[{"chapter_id":"ch001","quest_id":"q001","dificality":1,"rarity":1,"map_file":"st001","map_num":1,"aim_time":60000},
				 {"chapter_id":"ch001","quest_id":"q002","dificality":1,"rarity":1,"map_file":"st001","map_num":1,"aim_time":60000},
				 {"chapter_id":"ch002","quest_id":"q003","dificality":1,"rarity":1,"map_file":"st001","map_num":1,"aim_time":60000},
				 {"chapter_id":"t00001","quest_id":"t001","dificality":0,"rarity":0,"map_file":"st001","map_num":1,"aim_time":60000}]
				""", battle_quest_rarity_mast_Proxy.mfLoadAsync, battle_quest_rarity_mast_Proxy.mfIsLoadFinish);
		}

		/// <summary>The asset bundles the server serves for the party and the stage, in the data folder's bundle layout.</summary>
		static void GiveBundles(string data, string stage)
		{
			// The stage (rarity master's map_file, map 1): one map whose one wave holds the enemies given.
			ServerAnswer.Bundle(data, "battle_map/st001_00001", ("Assets/ExternalResources/Battle_Map/st001_00001/Map/st001_00001.prefab", stage));
			foreach (string enemy in new[] { "e00101", "e00102", "e00103", "e00104" })
			{
				// The enemy's bundle: its image prefab (Spine skeleton with the motions the battle plays) and its icon.
				string assets = "Assets/ExternalResources/battle_Enemy/" + enemy + "/";
				ServerAnswer.Bundle(data, "battle_enemy/" + enemy, ServerAnswer.Spine(assets + "Image/", enemy, "BattleEnemyImageParam", [.. s_Motions, "attack"])
					.Append((assets + "Icon/" + enemy + ".png", string.Empty)).ToArray());
			}
			// Its field (the stage's field id 0), with a start point for each of the party and the helper.
			ServerAnswer.Bundle(data, "battle_field/field00000", ("Assets/ExternalResources/Battle_Field/Field00000/Field00000.prefab",
				"{\"components\":[\"BattleFieldParam\"],\"lists\":{\"m_StartPos\":3}}"));
			// The effects every battle loads (BattleEffectManager.LoadOne), a boss map's last two; the drop's with its Spine box (its drop and still poses).
			foreach (var (effect, component) in new[] { ("RoundCall", "BattleEffectCutIn"), ("Focus_line", "BattleEffectCutIn"), ("SpineGuard", "BattleEffectBase"),
				("CriticalHit", "BattleEffectBase"), ("GrabGuide", "BattleEffectGrab"), ("Drop", "BattleEffectItemDrop"), ("CutInBossAppear", "BattleEffectBossNameCutIn"), ("GuardBreak", "BattleEffectBase") })
				ServerAnswer.Bundle(data, "battle_effect/" + effect.ToLowerInvariant(), ("Assets/ExternalResources/battle_Effect/" + effect + ".prefab",
					"{\"components\":[\"" + component + "\"]" + (effect == "Drop" ? ",\"assets\":{\"m_Spine.skeletonDataAsset\":\"Drop_SkeletonData.asset\"}}" : "}")),
					("Assets/ExternalResources/battle_Effect/Drop_SkeletonData.asset", "{\"skeletonJSON\":\"Drop.json\"}"),
					("Assets/ExternalResources/battle_Effect/Drop.json", """
						{"bones":[{"name":"root"}],"skins":{"default":{}},"animations":{"drop_normal":{},"drop_gold":{},"still_normal":{},"still_gold":{}}}
						"""));
			// The charas' own skill's battle icon.
			ServerAnswer.Bundle(data, "accessory/a00001", ("Assets/ExternalResources/accessory/a00001/battle_icon/a00001.png", string.Empty));
			foreach (string chara in new[] { "c00001", "c00011" })
			{
				// The character bundle: its mini chara (Spine skeleton with the motions the battle and the result play), cut-in, cut-in
				// picture and bust-up picture (the level-up dialog's).
				string assets = "Assets/ExternalResources/character/" + chara + "/";
				ServerAnswer.Bundle(data, "character/" + chara, ServerAnswer.Spine(assets + "MiniChar/", chara, "BattleCharacterImageParam", [.. s_Motions, "win", "start", "ui_clear"]).Concat(new (string, string)[]
				{
					(assets + "CutIn/" + chara + "_CutIn.prefab", "{\"components\":[\"BattleCharacterCutInParam\"]}"),
					(assets + "Cutin/" + chara + ".png", string.Empty),
					(assets + "Bustup/" + chara + ".png", string.Empty),
				}).ToArray());
			}
		}

		/// <summary>The motions the battle plays on each Spine figure (enemy and chara).</summary>
		static readonly string[] s_Motions = { "idle", "run", "walk", "damage", "dead", "stand" };
	}
}
