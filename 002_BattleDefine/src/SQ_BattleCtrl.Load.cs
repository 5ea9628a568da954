/*
 * Loads a battle stage as one coroutine. It sets up party and helper data, loading screens, UI,
 * managers, players, map, enemies, shared effects and sounds. It advances this player's loading
 * gauge from 0 to 1 and, in coop, sends each rate through the Photon controller. Most long-lived
 * objects (BattleUI, player lists, managers, gauges) are created only while still null, so a later
 * stage reuses them and reloads only stage-dependent parts. Async loads are awaited by polling a
 * flag or field once per frame. The coroutine ends by choosing the BGM and switching to ADV_INIT
 * or WAVE_IN_INIT, and LoadFriend spawns the helper mid-run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

#pragma warning disable CS1060

///<summary>
///バトル状態管理
///</summary>
public partial class SQ_BattleCtrl : MonoBehaviour
{
	/// <summary>
	/// 初期化系読み込み
	/// </summary>
	IEnumerator CoroutineLoad()
	{
		// The background canvas stays hidden for the whole load.
		BgCanvasGameObject.gameObject.SetActive(false);

		// ヘルパー再設定
		if (SVO.battle_quest != null)
		{
			// 固定パーティのキー生成
			string key = string.Format(
				"{0}-{1}",
				SVO.battle_quest.chapter_id,
				SVO.battle_quest.quest_id
			);
			// 固定パーティのチェック
			var fixedParty = tutorial_party_mast_Proxy.GetTutorialPartyByStageId(key);
			// A fixed party is keyed as "chapter-quest", so chapter 1 quest 2 looks up "1-2"; when
			// found it replaces both the party and the helper.
			if (fixedParty != null) {
				// バトル用パーティ情報
				SVO.battle_party = new PartyVO(fixedParty);
				// The fourth character slot decides whether a fixed helper exists; clearing it
				// otherwise keeps a helper from an earlier selection out of the fixed party.
				if(!fixedParty.chara4_id.IsNullOrNullStringOrEmpty()) {
					// 固定ヘルパー
					SVO.battle_helper = new HelperVO(fixedParty);
				}
                else {
					SVO.battle_helper = null;
				}

			}	// if文終了
		}   // if文終了

		if (IsFirstStage)
		{
			// On the first stage the tip loading screen is shown only after the battle tutorial is
			// finished, and the view-change loader is closed; later stages use the view-change
			// loader instead.
			if (SA.m_TipLoadingCtrl != null
			&&  SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE)
			) {
				if(IsCoop) SA.m_TipLoadingCtrl.OpenRqCoopBattle();
				else SA.m_TipLoadingCtrl.OpenRq(true);
			}
			SA.m_ChangeViewLoadingCtrl.CloseRq();
		}
		else
		{
			SA.m_ChangeViewLoadingCtrl.OpenRq();
		}

		// Unloads the additive scene that carried the previous stage's navmesh; clearing the name
		// keeps it from being unloaded twice.
		if (HasNavMesh)
		{
			SceneManager.UnloadScene(m_AdditiveSceneName);
			m_AdditiveSceneName = string.Empty;
		}

		// プレイヤー用のローディング
		int myLoadinIndex = 0;
		// myLoadinIndex selects this player's gauge: it stays 0 in solo, and in coop the lambda
		// sets it to the member flagged self.
		if (m_BattleUILoading == null)
		{
			// The list is assigned inside the callback, so the wait loop below polls until the
			// prefab arrives; coop gets one visible gauge per member, solo a single hidden one.
			ResourceUtil.LoadBattlePrefab("BattleUILoading", (string sName, GameObject prefab) => {
				m_BattleUILoading = new List<BattleUILoading>();
				if (IsCoop) {
					var coop_members = SVO.battle_coop_party.PlayerList;
					for (int i = 0; i < coop_members.Count; ++i) {
						var comp = Instantiate(prefab).GetComponent<BattleUILoading>();
						comp.transform.SetParent(SA.m_TipLoadingCtrl.UILoadingParent, false);
						comp.Init(coop_members[i].user_name, coop_members[i].loading_rate);
						comp.gameObject.SetActive(true);
						m_BattleUILoading.Add(comp);
						if (coop_members[i].self) myLoadinIndex = i;
					}
				} else {
					var comp = Instantiate(prefab).GetComponent<BattleUILoading>();
					comp.transform.SetParent(UILoadingParent, false);
					comp.Init(null, 0f);
					comp.gameObject.SetActive(false);
					m_BattleUILoading.Add(comp);
				}
			});

			while (m_BattleUILoading == null)
			{
				yield return null;
			}
		}
		else
		{
			// On reloads the existing gauges are hidden and reset rather than rebuilt.
			for (int i = 0; i < m_BattleUILoading.Count; ++i)
			{
				BattleUILoading comp = m_BattleUILoading[i];
				comp.gameObject.SetActive(false);
				comp.LoadingRate = 0.0f;
			}
		}

		// Indexing assumes the gauge list is non-empty, which holds for solo and for a coop list
		// containing the self member.
		m_BattleUILoading[myLoadinIndex].LoadingRate = 0.0f;

		bool isFirstLoad = false;
		// Game time is held at scale 0 on the system pause layer while loading.
		GameTimeScaleCtrl.SetAndAllClear(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE, 0.0f, isLoading: true);

		// The UI is built only once; isFirstLoad marks that case and later gates chat, UI init and
		// button callbacks.
		if (m_BattleUI == null)
		{
			ResourceUtil.LoadBattlePrefab("BattleUI", (string sName, GameObject prefab) => {
				m_BattleUI = Instantiate(prefab).GetComponent<BattleUI>();
				prefab = null;
			});

			while (m_BattleUI == null)
			{
				yield return null;
			}

			m_BattleUI.transform.SetParent(UIParent, false);

            //同じMapにかえる時は、TutorialManagerを破棄しないようにしている
            if (tutorial_battle_mast_Proxy.HasTutorialBattle(
                SVO.battle_quest.chapter_id,
                SVO.battle_quest.quest_id))
            {
				PrefabHolder.InstantiatePrefabTo<TutorialManager>(
						Resources.Load("Tutorial/TutorialManager") as GameObject,
						m_BattleUI.LeftButtonPanel.transform);

			}

			// Tutorial battles lock the auto button and force auto mode off.
			if (tutorial_battle_mast_Proxy.HasTutorialBattle(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id))
			{
				//使用不可
				m_BattleUI.AutoButton.SetInteractive(false);
				AutoMode = AUTO_MODE.NON;
			}

			// The UI starts faded and force-closed by the wipe, so the stage is not seen until the
			// wave-in opens it.
			m_BattleUI.Fade(false, 0.0f, false, false);
			m_BattleUI.PlayWipeAnimation(BattleUI.WipeType.ForceClose, false);
			isFirstLoad = true;
		}

		m_BattleUILoading[myLoadinIndex].LoadingRate = 0.1f;
		if(IsCoop) {
			SA.m_PhotonNetworkCtrl.SendLoadingRate(m_BattleUILoading[myLoadinIndex].LoadingRate);
		}

		//エネミーマネージャー準備
		if(m_EnemyManager == null)
		{
			// Managers persist across stages once created.
			m_EnemyManager = new BattleEnemyManager();
			m_EnemyManager.Init();
		}

		//エフェクトマネージャー準備
		if (m_EffectManager == null)
		{
			m_EffectManager = new BattleEffectManager();
			m_EffectManager.Init(m_EffectPoolParent);
		}

		//バレット初期化
		if (m_Bullets != null)
		{
			// Bullets left from the previous stage are destroyed; the list itself is kept.
			DestroyAllBullets();
		}
		else
		{
			m_Bullets = new List<BattleBullet>();
		}

		//エフェクト初期化
		if (m_Effects != null)
		{
			for (int i = 0; i < m_Effects.Count; ++i)
			{
				// Only effects still parented to EffectParent are destroyed; every entry is nulled
				// and the list cleared either way.
				if (m_Effects[i] != null && m_Effects[i].transform.parent == EffectParent)
				{
					m_Effects[i].DestroySelf();
				}
				m_Effects[i] = null;
			}

			m_Effects.Clear();
		}
		else
		{
			m_Effects = new List<BattleEffectBase>();
		}

		if (m_AdventureCtrl == null)
		{
			// Adventure and tutorial controllers are added to this GameObject once.
			m_AdventureCtrl = gameObject.AddComponent<BattleAdventureCtrl>();
		}

		if (m_TutorialCtrl == null)
		{
			m_TutorialCtrl = gameObject.AddComponent<BattleTutorialCtrl>();
		}

		// The tutorial flag is recomputed on every load from the current quest.
		if (tutorial_battle_mast_Proxy.HasTutorialBattle(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id))
		{
			IsTutorialBattle = true;
		}
		else
		{
			IsTutorialBattle = false;
		}

		// Solo uses battle_party; the else branch builds players only when IsCoop is set.
		if (SVO.battle_party != null)
		{
			if (m_AllPlayers == null)
			{
				m_AllPlayers = new List<BattlePlayer>();
				m_BackGroundPlayers = new List<BattlePlayer>();
				m_FieldPlayers = new List<BattlePlayer>();

				// Up to three slots are read; empty slots are skipped, so unitId stays the slot
				// index (slots 0 and 2 give unit ids 0 and 2).
				const uint maxNum = 3;
				for (int i = 0; i < maxNum; ++i)
				{
					CharaVO charaVo = SVO.battle_party.GetByInex(i);
					if (charaVo == null)
					{
						continue;
					}

					BattlePlayer player = Instantiate<BattlePlayer>(m_PlayerPrefab);
					player.transform.SetParent(transform, false);

					ushort unitId = (ushort)i;
					// Slot 0 maps to -1 and slots 1 and 2 to background indices 0 and 1.
					int backGroundIndex = i - 1;

					yield return StartCoroutine(player.Init(
						this,
						BattleCharacterBase.CHARACTER_TYPE.PLAYER,
						unitId,
						charaVo,
						SVO.battle_party.leader_chara,
						(SVO.battle_helper != null ? SVO.battle_helper.m_HelperChara : null),
						null,
						null,
						m_BattleUI,
						backGroundIndex,
						SVO.battle_quest.chapter_id,
						SVO.battle_quest.quest_id,
						null,
						SVO.user_id,
						null
					));

					// The first non-empty slot becomes the field player; later ones are hidden
					// with their mini HP bar closed and kept as background players.
					if (m_Player == null)
					{
						m_Player = player;
						m_Player.SetStartPlayer();
						m_FieldPlayers.Add(m_Player);
					}
					else
					{
						player.SetActive(false);
						player.BattleUiMiniHp.Close();
						m_BackGroundPlayers.Add(player);
					}

					player.OnSwitchInEndEvent += OnSwitchInPlayer;
					player.OnSwitchOutEndEvent += OnSwitchOutPlayer;
					player.OnDeadEvent += OnDeadPlayer;

					m_AllPlayers.Add(player);
					SVO.m_QuestRegisterBattleVO.AddParty(charaVo.chara_id);

					// The gauge runs 0.1 + 0.3 * i / 3, so slot 2 gives 0.1 + 0.2 = 0.3.
					m_BattleUILoading[myLoadinIndex].LoadingRate = 0.1f + 0.3f * i / maxNum;
				}
			}

			// フレンドは途中参加
			var friend_map = SVO.battle_quest.FriendAppearMap;
			// The friend joins only once m_StageNo reaches FriendAppearMap, a helper exists and no
			// friend is loaded yet; the callback flag ends the wait.
			if (m_StageNo >= friend_map && SVO.battle_helper != null && Friend == null) {
				bool isEndFriend = false;
				LoadFriend(SVO.battle_helper, (BattlePlayer comp) => {
					isEndFriend = true;
				});

				while (!isEndFriend) {
					yield return null;
				}

				// ゲージに描画を指示
				m_BattleUILoading[myLoadinIndex].LoadingRate = 0.45f;
				if(IsCoop) {
					SA.m_PhotonNetworkCtrl.SendLoadingRate(m_BattleUILoading[myLoadinIndex].LoadingRate);
				}
			}
		}
		else {
			if(IsCoop) {
				// プレイヤーデータ生成フェイズに移行
				SA.m_PhotonNetworkCtrl.UpdatePlayerPhaseEverywhere(11);


				// The coop roster is built once, and every member goes straight onto the field.
				if(m_AllPlayers == null) {
					m_AllPlayers = new List<BattlePlayer>();
					m_BackGroundPlayers = new List<BattlePlayer>();
					m_CoopNpcPlayers = new List<BattlePlayer>();
					m_FieldPlayers = new List<BattlePlayer>();

					var playerVoList = SVO.battle_coop_party.PlayerList;

					for (int i = 0; i < playerVoList.Count; ++i)
					{
						CharaVO charaVo = playerVoList[i].chara;
						Int64 UserId = playerVoList[i].user_id;

						BattlePlayer player = Instantiate<BattlePlayer>(m_PlayerPrefab);
						player.transform.SetParent(transform, false);

						ushort unitId = (ushort)i;

						BattleCharacterBase.CHARACTER_TYPE charaType;

						// The own character is found by reference comparison with the party's
						// player chara; it alone gets PLAYER type, the real UI input and the
						// player event handlers.
						if (charaVo == SVO.battle_coop_party.player.chara)
						{
							charaType = BattleCharacterBase.CHARACTER_TYPE.PLAYER;

							yield return StartCoroutine(player.Init(
							this,
							charaType,
							unitId,
							charaVo,
							null,
							null,
							null,
							null,
							m_BattleUI,
							-1,
							SVO.battle_quest.chapter_id,
							SVO.battle_quest.quest_id,
							null,
							UserId,
							playerVoList
							));;

							m_Player = player;
							SVO.m_QuestRegisterBattleVO.AddParty(charaVo.chara_id);

							player.OnSwitchInEndEvent += OnSwitchInPlayer;
							player.OnSwitchOutEndEvent += OnSwitchOutPlayer;
							player.OnDeadEvent += OnDeadPlayer;
						}
						else
						{
							// Other members become PHOTON_NPC or PHOTON_PLAYER and are driven by a
							// BattleInputDummy; their user name is appended to the object name.
							if(playerVoList[i].npc)
							{
								charaType = BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC;
							}
							else
							{
								charaType = BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER;
							}

							yield return StartCoroutine(player.Init(
								this,
								charaType,
								unitId,
								charaVo,
								null,
								null,
								playerVoList[i].user_name,
								playerVoList[i].award_id,
								new BattleInputDummy(),
								-1,
								SVO.battle_quest.chapter_id,
								SVO.battle_quest.quest_id,
								null,
								UserId,
								playerVoList
							));;

							player.gameObject.name = player.gameObject.name + "(" + playerVoList[i].user_name + ")";


							m_CoopNpcPlayers.Add(player);

							player.OnSwitchInEndEvent += OnSwitchInCoopMemver;
							player.OnSwitchOutEndEvent += OnSwitchOutCoopMember;
							player.OnDeadEvent += OnDeadCoopMember;
						}

						m_AllPlayers.Add(player);
						m_FieldPlayers.Add(player);

						// With PlayerNum 4, member index 1 gives 0.1 + 0.3 * 2 / 4 = 0.25, and the
						// last member reaches 0.4.
						float loadRate = 0.1f + 0.3f * (i + 1) / (float)(SVO.battle_coop_party.PlayerNum);
						m_BattleUILoading[myLoadinIndex].LoadingRate = loadRate;
						SA.m_PhotonNetworkCtrl.SendLoadingRate(m_BattleUILoading[myLoadinIndex].LoadingRate);
					}
				}

				// Waits until network cores exist for every member, then binds them to the created
				// characters.
				yield return StartCoroutine(SA.m_PhotonNetworkCtrl.IsCreatedPlayerCores(SVO.battle_coop_party.PlayerNum));
				SA.m_PhotonNetworkCtrl.AttachCoopCoreToBattleCharacter(m_AllPlayers);
			}
		}

		// Radio chat and balloon popups are set up only on the first coop load; the callback needs
		// m_Player and m_CoopNpcPlayers already filled.
		if(isFirstLoad && IsCoop) {
				RadioChatCtrl.Create(m_UIRadioChatParent, OnRecieveRadioChatMessage);
				m_UIRadioChatParent.gameObject.SetActive(false);

				GameObject prefab = null;
				ResourceUtil.LoadUIPrefab("CommonUI/BalloonPopupPrefab"
					, (UnityEngine.GameObject _prefab) => {
						prefab = _prefab;
						m_Player.SetBalloonPopup(_prefab);
						for(int i = 0; i < m_CoopNpcPlayers.Count; ++i) {
							m_CoopNpcPlayers[i].SetBalloonPopup(_prefab);
						}
					});

				while(prefab == null) {
					yield return null;
				}
		}

		// Each player's effects are loaded in turn, and PostInitAfterEffect runs only after that
		// player's effects are ready.
		for (int player_idx = 0; player_idx < m_AllPlayers.Count; ++player_idx)
		{
			BattlePlayer player = m_AllPlayers[player_idx];
			yield return StartCoroutine(m_EffectManager.LoadPlayer(this, player, BattleDefine.CACHE_FLAG.PLAYER));
			player.PostInitAfterEffect();
		}

		m_BattleUILoading[myLoadinIndex].LoadingRate = 0.5f;
		if(IsCoop) {
			SA.m_PhotonNetworkCtrl.SendLoadingRate(m_BattleUILoading[myLoadinIndex].LoadingRate);
		}

		for (int j = 0; j < m_AllPlayers.Count; ++j)
		{
			BattlePlayer player = m_AllPlayers[j];
			m_SoundManager.Load(player);
		}

		// The old map is deleted before the new stage loads; the navmesh follows the stage, and
		// coop boss cores are created before enemies load.
		m_Map.Delete();
		yield return StartCoroutine(m_Map.LoadStage(this, SVO.battle_quest, m_StageNo));

		yield return StartCoroutine(LoadNavMesh());

		if(IsCoop)
			yield return StartCoroutine(SA.m_PhotonNetworkCtrl.CreateBossCores());

		yield return StartCoroutine(m_Map.LoadEnemy(this));

		// エネミーを読み込んだ後でサインボードの判定を行う
		if (m_EnemyManager.ExistsSignboard())
		{
			m_BattleUI.LoadSideboard();
		}
		else
		{
			m_BattleUI.DeleteSideboard();
		}

		// Reverse-scroll stages wipe open left-to-right and close right-to-left; normal stages do
		// the opposite.
		OpenWipeType = (BattleUI.WipeType)(Map.BattleStageParam.m_ReverseScroll ? BattleUI.WipeType.OpenLeftToRight : BattleUI.WipeType.OpenRightToLeft);
		CloseWipeType = (BattleUI.WipeType)(Map.BattleStageParam.m_ReverseScroll ? BattleUI.WipeType.CloseRightToLeft : BattleUI.WipeType.CloseLeftToRight);
		// CurrentMapIndex is zero-based, so the first map is shown as 1 of AllMapNum.
		m_BattleUI.ShowMapNum(m_Map.CurrentMapIndex + 1, m_Map.AllMapNum);
		if (Map.BattleStageParam.m_BreakFieldBattle)
		{
			Map.ChangeLevel(Map.Level);
		}

		m_BattleUILoading[myLoadinIndex].LoadingRate = 0.7f;
		if(IsCoop) {
			SA.m_PhotonNetworkCtrl.SendLoadingRate(m_BattleUILoading[myLoadinIndex].LoadingRate);
		}

		// The time-up presentation is built once and only reset with the callback on later stages.
		if (Map.IsTimeUpConditionAnyMap)
		{
			// タイムオーバー演出
			if (m_TimeUp == null)
			{
				ResourceUtil.LoadBattlePrefab("BattleUITimeUp", (string sName, GameObject prefab) =>
				{
					m_TimeUp = Instantiate(prefab).GetComponent<BattleUITimeUp>();
				});

				while (m_TimeUp == null)
				{
					yield return null;
				}

				m_TimeUp.transform.SetParent(UIParent, false);
				yield return StartCoroutine(m_TimeUp.Init(OnCompleteTimeUpAnim));
			}
			else
			{
				m_TimeUp.Reset(OnCompleteTimeUpAnim);
			}
		}

		if(IsCoop) {
			// The coop retire-limit UI is built once and never reset here.
			if(m_RetireLimit == null) {
				ResourceUtil.LoadBattlePrefab("BattleUIRetireLimit", (string sName, GameObject prefab) => {
					m_RetireLimit = Instantiate(prefab).GetComponent<BattleUIRetireLimit>();
				 });

				 while(m_RetireLimit == null) {
					yield return null;
				 }

				 m_RetireLimit.transform.SetParent(UIParent, false);
				 m_RetireLimit.Init();
			 }
		}

		bool isEnd = false;
		// Shared effects load one at a time, each awaited before the next starts; the ones below
		// depend on boss, gimmick and rare-wave settings.
		m_EffectManager.LoadOne("RoundCall", (BattleEffectBase BattleEffectBase) =>
		{
			isEnd = true;
		});

		while (!isEnd)
		{
			yield return null;
		}

		isEnd = false;
		m_EffectManager.LoadOne("Focus_line", (BattleEffectBase BattleEffectBase) =>
		{
			isEnd = true;
		});

		while (!isEnd)
		{
			yield return null;
		}

		isEnd = false;
		m_EffectManager.LoadOne("SpineGuard", (BattleEffectBase BattleEffectBase) =>
		{
			isEnd = true;
		});

		while (!isEnd)
		{
			yield return null;
		}

		isEnd = false;
		m_EffectManager.LoadOne("CriticalHit", (BattleEffectBase BattleEffectBase) =>
		{
			isEnd = true;
		});

		while (!isEnd)
		{
			yield return null;
		}

		isEnd = false;
		m_EffectManager.LoadOne("GrabGuide", (BattleEffectBase BattleEffectBase) =>
		{
			isEnd = true;
		});

		while (!isEnd)
		{
			yield return null;
		}

		// Boss-appearance and guard-break effects are needed only on boss maps.
		if (m_Map.IsBoss)
		{
			isEnd = false;
			m_EffectManager.LoadOne("CutInBossAppear", (BattleEffectBase BattleEffectBase) =>
			{
				isEnd = true;
			});

			while (!isEnd)
			{
				yield return null;
			}

			isEnd = false;
			m_EffectManager.LoadOne("GuardBreak", (BattleEffectBase BattleEffectBase) =>
			{
				isEnd = true;
			});

			while (!isEnd)
			{
				yield return null;
			}
		}

		// Both gimmick clear conditions use the defense-appearance effect.
		if (Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE
		||  Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_KILL
		) {
			isEnd = false;
			m_EffectManager.LoadOne("DefenseAppear", (BattleEffectBase BattleEffectBase) =>
			{
				isEnd = true;
			});

			while (!isEnd)
			{
				yield return null;
			}
		}

		isEnd = false;
		m_EffectManager.LoadOne("Drop", (BattleEffectBase BattleEffectBase) =>
		{
			isEnd = true;
		});

		while (!isEnd)
		{
			yield return null;
		}

		if (Map.CurrentMapParam.IsRareEnemyAppear)
		{
			isEnd = false;
			// The rare-wave effect name comes from the current map parameters.
			m_EffectManager.LoadOne(Map.CurrentMapParam.GetRareWaveEffectName(), (BattleEffectBase BattleEffectBase) =>
			{
				isEnd = true;
			});

			while (!isEnd)
			{
				yield return null;
			}
		}

		Vector3 cameraInitialPos = Vector3.zero;
		// On reverse-scroll stages players spawn facing left.
		bool isLeft = (Map.BattleStageParam.m_ReverseScroll) ? true : false;				// 指定された方向を向いて出現
		for (int i = 0; i < FieldPlayers.Count; ++i)
		{
			// distanceFromLeft is the start point's distance from the left edge of the move area.
			float distanceFromLeft = m_Map.FieldParam.StartPos[i].x - m_Map.FieldParam.MoveArea.x;

			Vector3 pos;
			if (!Map.BattleStageParam.m_ReverseScroll)
			{
				pos = m_Map.FieldParam.StartPos[i];
			}
			else
			{
				// Mirrors the start point across the move area: with MoveArea x 0 and xMax 20, a
				// start x of 3 gives distance 3 and a spawn x of 17.
				pos = new Vector3(m_Map.FieldParam.MoveArea.xMax - distanceFromLeft, m_Map.FieldParam.StartPos[i].y, m_Map.FieldParam.StartPos[i].z);
			}

			FieldPlayers[i].transform.position = pos;
			FieldPlayers[i].InitialStagePos = pos;

			// Dead players are positioned but not put into START mode.
			if (!FieldPlayers[i].IsDead)
			{
				FieldPlayers[i].IsLeft = isLeft;
				FieldPlayers[i].ModeChange(BattleDefine.CHARA_MODE.START);
			}

			// The camera starts at the first field player's position.
			if (i == 0)
			{
				cameraInitialPos = pos;
			}
		}

		for (int i = 0; i < m_AllPlayers.Count; ++i)
		{
			if (HasNavMesh)
			{
				m_AllPlayers [i].InitNavMeshAgent ();
			}
		}

		// The target cache is cleared and memory collected before the camera and UI are set up.
		BattleFindTargetsCache.Clear();

		yield return MemUtil.Collect(this);

		m_Camera.Init(cameraInitialPos, Map.BattleStageParam.m_ReverseScroll);
		m_Camera.LookTarget = m_Player;

		if (isFirstLoad)
		{
			// Solo routes the pause button and coop the retire button to the same menu handler.
			m_BattleUI.Init(m_Player, null, QuestMast.quest_name);
			if(!IsCoop)
				m_BattleUI.PauseButton.SetOnPointerClickCallback(OnPauseOrRetireMenu);
			else
				m_BattleUI.RetireButton.SetOnPointerClickCallback(OnPauseOrRetireMenu);

			m_BattleUI.AutoButton.SetOnPointerClickCallback(OnAuto);
			yield return StartCoroutine(m_BattleUI.LoadBattleExtraUI());
		}

		// Runs on every load, not only the first.
		m_BattleUI.ResetAllLastTime();

		if (EffectManager.IsExistScreenCaptureEffect)
		{
			m_BattleUI.ScreenCaptureEffect.Init();
		}

		//戦闘SE読み込み・再生
		if (IsStreamingAssetTutorialBattle)
		{
			bool isEndCmnSe = false;
			bool isEndVoice = false;
			m_SoundManager.LoadStartFromStreamingAsset(() =>
			{
				isEndCmnSe = true;
			},
			()=> 
			{
				isEndVoice = true;
			});

			while (!isEndCmnSe || !isEndVoice)
			{
				yield return null;
			}

			m_BattleUILoading[myLoadinIndex].LoadingRate = 0.9f;
		}
		else
		{
			bool isEndCmnSe = false;
			bool isEndBtlSe = false;
			bool isEndVoice = false;

			m_SoundManager.LoadStart(() =>
			{
				isEndCmnSe = true;
			},
			() =>
			{
				isEndBtlSe = true;
			},
			() =>
			{
				isEndVoice = true;
			});

			while (!isEndCmnSe || !isEndBtlSe || !isEndVoice)
			{
				yield return null;
			}

			m_BattleUILoading[myLoadinIndex].LoadingRate = 0.9f;
			if(IsCoop) {
				SA.m_PhotonNetworkCtrl.SendLoadingRate(m_BattleUILoading[myLoadinIndex].LoadingRate);
			}

			if (!SA.m_SoundManagerCtrl.IsLoadSoundData(Adx2Const.CATEGORY.BGM, "external_bgm"))
			{
				bool isEnd1 = false;
				SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.BGM,
					"external_bgm",
					"external_bgm.acb",
					"external_bgm.awb", false, () =>
				{
					isEnd1 = true;
				});

				while (!isEnd1)
				{
					yield return null;
				}
			}
		}

		// バトル後半に行う処理はここから
		m_BattleUILoading[myLoadinIndex].LoadingRate = 1.0f;
		if(IsCoop) {
			SA.m_PhotonNetworkCtrl.SendLoadingRate(m_BattleUILoading[myLoadinIndex].LoadingRate);
			// NPC sub players report no progress, so their gauges are forced full; a sub player's
			// index minus one gives its gauge slot.
			for(int i = 0; i < SVO.battle_coop_party.sub_players.Count; ++i) {
				if(SVO.battle_coop_party.sub_players[i].npc) {
					m_BattleUILoading[SVO.battle_coop_party.sub_players[i].index - 1].LoadingRate = 1.0f;
				}
			}
		}

		if(IsCoop)
		{
			// プレイヤー用データ生成完了フェイズに移行
			SA.m_PhotonNetworkCtrl.UpdatePlayerPhaseEverywhere(12);
			// NPC sub players are moved to phase 12 locally, since nothing else reports for them.
			for(int i = 0; i < SVO.battle_coop_party.sub_players.Count; ++i) {
				if(SVO.battle_coop_party.sub_players[i].npc) {
					SVO.battle_coop_party.sub_players[i].phase = 12;
				}
			}

			isEnd = false;
			float timeout = 0.0f;
			while(!isEnd)
			{
					// After the counter passes 30, members still below phase 12 become NPCs so the
					// wait can end; the counter adds Time.fixedDeltaTime once per frame.
					if(timeout > 30.0f)
					{
							for(int i = 0; i < SVO.battle_coop_party.sub_players.Count; ++i)
							{
									if(SVO.battle_coop_party.sub_players[i].phase < 12)
									{
										SVO.battle_coop_party.sub_players[i].npc = true;
										SVO.battle_coop_party.sub_players[i].phase = 12;
									}
							}
					}

					timeout += Time.fixedDeltaTime;

					yield return null;

					isEnd = SVO.battle_coop_party.sub_players.TrueForAll(x => { return x.phase >= 12; });
			}

			// After the local phase check, CoroutineWaitCoopPlayerPhase waits for phase 12 as
			// well.
			yield return StartCoroutine(CoroutineWaitCoopPlayerPhase(12));
		}

		// ローディングのゲージを消す
		for (int i = 0; i < m_BattleUILoading.Count; ++i)
		{
			BattleUILoading comp = m_BattleUILoading[i];
			comp.gameObject.SetActive(false);
		}

		bool isAdv = false;
		// Opening scenarios run only in solo, when not skipped, on a newly entered stage; the
		// boss-map scenario is checked before the first-map one.
		if (!m_AdvSkipFlg)
		{
			if (!IsCoop && IsLastMap() && IsNewEntryStage && AdventureConst.mfIsExistMainScenario(QuestMast, AdventureConst.enBattleScenario.BossMap))
			{
				m_RequestAdvParam = new RequestAdvParam()
				{
					ScenarioType = AdventureConst.enBattleScenario.BossMap,
					OnFinishedCallback = ChangeWaveInInitMode,
					IsOverlay = false,
				};
				isAdv = true;
			}
			else if (!IsCoop && m_Map.CurrentMapIndex == 0 && IsNewEntryStage && AdventureConst.mfIsExistMainScenario(QuestMast, AdventureConst.enBattleScenario.FirstMap))
			{
				m_RequestAdvParam = new RequestAdvParam()
				{
					ScenarioType = AdventureConst.enBattleScenario.FirstMap,
					OnFinishedCallback = ChangeWaveInInitMode,
					IsOverlay = false,
				};
				isAdv = true;
			}
		}

		// 初回戦闘の1マップ目はノンキャンセル会話がバグる
		if (SVO.m_BattleRetriedFlg && Map != null && Map.CurrentMapIndex == 0)
		{
			// The retry flag is consumed here, so it suppresses the scenario only once.
			isAdv = false;
			SVO.m_BattleRetriedFlg = false;
		}

		// New entries to boss or protect-gimmick maps stop all BGM and clear any restore; with a
		// scenario the stage BGM is restored after it, and otherwise it plays now.
		if ((Map.IsBoss || Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE) && IsNewEntryStage)
		{
			m_StageBgmID = null;

			if (m_RequestAdvParam != null)
			{
				m_RequestAdvParam.RestoreBgm = null;
			}

			SA.m_SoundManagerCtrl.StopAllBGM();
		}
		else if(isAdv)
		{
			m_StageBgmID = Map.BattleStageParam.m_BgmId;
			m_RequestAdvParam.RestoreBgm = m_StageBgmID;
		}
		else
		{
			m_StageBgmID = Map.BattleStageParam.m_BgmId;
			SA.m_SoundManagerCtrl.PlayBGM(Map.BattleStageParam.m_BgmId, 1.0f, Map.BattleStageParam.m_ReplayBgm);
		}

		// Loading screens are closed only after the next mode is set.
		ModeChange(isAdv ? MODE.ADV_INIT : MODE.WAVE_IN_INIT);

		if (SA.m_TipLoadingCtrl != null)
		{
			SA.m_TipLoadingCtrl.CloseRq();
		}
		SA.m_ChangeViewLoadingCtrl.CloseRq();
	}

	// フレンドをロード
	public void LoadFriend(HelperVO battle_helper, System.Action<BattlePlayer> onComp) {
		// Starts the friend coroutine with SVO.battle_helper; onComp fires once the friend is
		// fully initialized.
		StartCoroutine(CoroutineLoadFriend(SVO.battle_helper, onComp));
	}

	/// <summary>
	/// Spawns the helper as an NPC with FRIEND_UNIT_ID and dummy input, stores it as m_Friend, and
	/// adds it to the all-player and field lists before calling onComp.
	/// </summary>
	IEnumerator CoroutineLoadFriend(HelperVO battle_helper, System.Action<BattlePlayer> onComp) {
		BattlePlayer player = Instantiate<BattlePlayer>(m_PlayerPrefab);
		player.transform.SetParent(transform, false);
		yield return StartCoroutine(player.Init(
			this,
			BattleCharacterBase.CHARACTER_TYPE.NPC,
			FRIEND_UNIT_ID,
			battle_helper.m_HelperChara,
			SVO.battle_party.leader_chara,
			battle_helper.m_HelperChara,
			battle_helper.user_name,
			battle_helper.award_id,
			new BattleInputDummy(),
			-1,
			SVO.battle_quest.chapter_id,
			SVO.battle_quest.quest_id,
			null,
			battle_helper.user_id,
			null
		));
		player.gameObject.name = player.gameObject.name + "(" + battle_helper.user_name + ")";
		m_Friend = player;
		m_AllPlayers.Add(player);
		m_FieldPlayers.Add(player);
		onComp(player);
	}
}
