/*
 * Runs the battle controller's per-frame collision and post-physics position passes, moves play
 * between maps and stages, and starts the battle. The collision pass drops null players and
 * enemies, opens a collision phase on each, registers candidate pairs through their BodyCollider,
 * then closes the phase. The map and stage methods switch the mode with ModeChange and start
 * coroutines. ClearMap picks one of three paths: guide to the next map, guide out of the stage, or
 * the clear dialog. ClearStage and BackStage move m_StageNo forward or back. Run registers this
 * object as Instance, sets timing and auto mode, resets the result record and enters MODE.START.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class SQ_BattleCtrl :  MonoBehaviour
{
	/// <summary>
	/// キャラクターの当たり判定処理
	/// </summary>
	private void UpdateCharacterCollision()
	{
		// The gravity controller is updated before any collider opens its collision phase for this
		// frame.
		if(m_BattleGravityCtrl != null)
		{
			m_BattleGravityCtrl.Update();
		}

		//プレイヤ
		for(int i = 0; i < FieldPlayers.Count; i++)
		{
			BattlePlayer player = FieldPlayers[i];
			if(player == null)
			{
				// Null entries are removed in place, and i is stepped back so the element that
				// shifts into slot i is not skipped. For [A, null, B], index 1 is removed, i
				// returns to 1 and B is visited next.
				FieldPlayers.RemoveAt(i);
				i--;
				continue;
			}
			player.BodyCollider.StartCollision();
		}

		// マップ上のキャラクタ
		if(Map != null)
		{
			for(int i = 0; i < Map.Enemies.Count; i++)
			{
				BattleEnemy enemy = Map.Enemies[i];
				if(enemy == null)
				{
					Map.Enemies.RemoveAt(i);
					i--;
					continue;
				}
				enemy.BodyCollider.StartCollision();
			}

			//敵対するキャラクターへの衝突判定登録
			for(int i = 0; i < FieldPlayers.Count; i++)
			{
				// Only players with self collision enabled register pairs. Players are never
				// paired with each other, and enemies do not register against players.
				if(FieldPlayers[i].BodyCollider.CharaCollisionEnableSelf == false){ continue; }
				for (int j = 0; j < Map.Enemies.Count; j++)
				{
					//プレイヤーから見たエネミー
					FieldPlayers[i].BodyCollider.SetCollision(Map.Enemies[j]);
				}
				for (int j = 0; j < Map.Gimmicks.Count; j++)
				{
					//プレイヤーから見た障害物
					FieldPlayers[i].BodyCollider.SetCollision(Map.Gimmicks[j]);
				}
			}

			for(int i = 0; i < Map.Enemies.Count; i++)
			{
				if(Map.Enemies[i].BodyCollider.CharaCollisionEnableSelf == false){ continue; }
				// Starting j at i + 1 registers each enemy pair once. Three enemies give (0,1),
				// (0,2) and (1,2).
				for (int j = i + 1; j < Map.Enemies.Count; j++)
				{
					//エネミー同士の当たり判定
					Map.Enemies[i].BodyCollider.SetCollision(Map.Enemies[j]);
				}
				for (int j = 0; j < Map.Gimmicks.Count; j++)
				{
					//エネミー(from)と障害物(to)の当たり判定
					Map.Enemies[i].BodyCollider.SetCollision(Map.Gimmicks[j]);
				}
			}
		}

		//後始末
		for(int i = 0; i < FieldPlayers.Count; i++)
		{
			BattlePlayer player = FieldPlayers[i];
			// Every player and enemy that opened a phase above closes it here. Nulls were already
			// pruned earlier in this call.
			player.BodyCollider.EndCollision();
		}
		if(Map != null)
		{
			for(int i = 0; i < Map.Enemies.Count; i++)
			{
				BattleEnemy enemy = Map.Enemies[i];
				enemy.BodyCollider.EndCollision();
			}
		}
	}

	/// <summary>
	/// 物理演算後の座標更新
	/// </summary>
	private void UpdateCharacterAfterPos()
	{
		//演出中
		if(m_Mode <= SQ_BattleCtrl.MODE.ADV_LOOP || m_Mode == SQ_BattleCtrl.MODE.FINISH){ return; }

		// Skipped while mode is ADV_LOOP or below, or FINISH.
		for(int i = 0; i < FieldPlayers.Count; i++)
		{
			BattlePlayer player = FieldPlayers[i];
			player.UpdateAfterPos();
		}

		for(int i = 0; i < Map.Enemies.Count; i++)
		{
			BattleEnemy enemy = Map.Enemies[i];
			enemy.UpdateAfterPos();
		}

		for(int i = 0; i < Map.Gimmicks.Count; i++)
		{
			BattleGimmick gimmick = Map.Gimmicks[i];
			gimmick.UpdateAfterPos();
		}

		for(int i = 0; i < m_BackGroundPlayers.Count; i++)
		{
			BattlePlayer backBattlePlayer = m_BackGroundPlayers[i];
			// Background players are updated only while their GameObject is active.
			if(backBattlePlayer.gameObject.activeSelf == true)
			{
				backBattlePlayer.UpdateAfterPos();
			}
		}
		for(int i = 0; i < m_Bullets.Count; i++)
		{
			BattleBullet bullet = m_Bullets[i];
			bullet.UpdateAfterPos();
		}
	}

	/// <summary>
	/// 次のマップ開始
	/// </summary>
	public void StartNextMap()
	{
		m_Map.StartMap(m_Map.NextMapParam);
		// The map index is zero-based, so one is added for display.
		m_BattleUI.ShowMapNum(m_Map.CurrentMapIndex + 1, m_Map.AllMapNum);
		m_BattleUI.HideGuidGo(Map.BattleStageParam.m_ReverseScroll);

		//チュートリアル発動
		tutorial_battle_mast_VO tutorialData = tutorial_battle_mast_Proxy.GetTutorialBattle(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, m_Map.CurrentMapIndex + 1, 2);
		// A tutorial coroutine starts only when the lookup returns a record for this chapter,
		// quest and map.
		if(tutorialData != null)
		{
			StartCoroutine(m_TutorialCtrl.CoPlayTutorial(tutorialData));
		}

		ModeChange(MODE.BATTLE_LOOP);
	}

	/// <summary>
	/// 現在のマップを終了
	/// </summary>
	public void ClearMap(BattleCharacterBase lastEnemy = null)
	{
		// The mode changes first. If CurrentMapParam is already null the map is not cleared again,
		// but the flow below still runs.
		ModeChange(MODE.CLEAR_MAP_INIT);
		if(Map.CurrentMapParam != null)
		{
			m_Map.ClearMap();
			m_BaseDebug.Log("MAP END:" + m_StageNo);
		}
		else
		{
			m_BaseDebug.Log("MAP ALREADY ENDED :" + m_StageNo);
		}

		//クリア
		if(m_Map.IsAllMapEnd == false)
		{
			// If maps remain in the stage, the player is guided to the next map.
			m_BattleUI.ShowGuidGo(Map.BattleStageParam.m_ReverseScroll);
			ModeChange(MODE.NEXT_MAP_GUID_LOOP);
		}
		else if(m_StageNo < RarityMast.map_num)
		{
			// If the maps are done but the stage number is below map_num, the stage-out guide
			// runs.
			ModeChange(MODE.STAGE_OUT_GUID_INIT);
		}
		else
		{
			//マルチで死んでいたら成功ダイアログを非表示にして終了するダイアログを表示する
			if(IsCoop == true && m_Player.IsDead == true)
			{
				// In coop with the local player dead, the game over view and common dialog close,
				// and the clear dialog still follows.
				m_BaseDebug.Log("ClearMap() <color=red>player is dead!</color>");
				ModeChange(MODE.COOP_GAMEOVER_WAIT);
				if(m_GameOver != null)
				{
					m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.CLOSE);
				}

				SA.m_CommonDialogCtrl.CloseRq();
			}
			DmodeChange(DIALOG_MODE.CLEAR);
			StartCoroutine(CoroutineLastEnemyDestroy(lastEnemy));
		}
	}

	/// <summary>
	/// 現在のステージ終了
	/// </summary>
	public void ClearStage()
	{
		m_BaseDebug.Log("ClearStage()");
		// A non-negative NextStageNo jumps there; otherwise the stage advances by one. With
		// m_StageNo 3, no jump and map_num 3, it becomes 4, which is greater than 3, so the clear
		// dialog shows.
		if(Map.BattleStageParam.m_NextStageNo >= 0)
		{
			//次のステージが指定されていたらその位置
			m_StageNo = Map.BattleStageParam.m_NextStageNo;
		}
		else
		{
			//次のステージをコール
			++m_StageNo;
		}
		// Reset here, and set only by BackStage.
		m_BackStageByFall = false;

		//ダイアログ表示;
		if(m_StageNo > RarityMast.map_num )
		{
			DmodeChange(DIALOG_MODE.CLEAR);
			StartCoroutine(CoroutineClear());
		}
		else
		{
			//演出コルーチンを実行
			StartCoroutine(CoroutineWaveOut());
			ModeChange(MODE.WAVE_OUT_LOOP);
		}
	}

	public void BackStage()
	{
		// Boss HP is saved before the stage number drops, and m_BackStageByFall marks the return
		// as a fall.
		m_Map.BackupBossHp();
		BattleUI.Instance.CloseDeadEndBossHp();
		m_StageNo--;
		m_BackStageByFall = true;
		ModeChange(MODE.STAGE_FALL_OUT_INIT);
	}

	/// <summary>
	/// プレイヤーが天に召された時の終了演出
	/// </summary>
	public void LoseMap()
	{
		m_BaseDebug.Log("LoseMap()");
		//演出コルーチンを実行
		StartCoroutine(CoroutineTimeUp());
	}

	/// <summary>
	/// バトルＣＴＲＬの開始
	/// </summary>
	public void Run()
	{
		m_BaseDebug.on = true;
		m_BaseDebug.Log("SQ_BattleCtrl Run");

		// An earlier controller is torn down before this one replaces it.
		if(Instance != null)
		{
			Instance.AllDestroyGameObjectAndCtrl();
		}
		Instance = this;
		
		//フレームレートを設定
		QualitySettings.vSyncCount = 0;
		// vSync is turned off first so targetFrameRate takes effect. The maximum delta time is
		// then scaled by DefaultTimeScale, so a scale of 2 gives 0.1 seconds.
		Application.targetFrameRate = SVO.m_BattleFPS;
		
		//最大デルタタイムを修正
		Time.maximumDeltaTime = 0.2f / DefaultTimeScale;
		
		//モードをセット
		string key = "BattleAutoModeKey";
		// Coop and solo keep separate saved auto modes.
		if (IsCoop == true)
		{
			key = "BattleCoopAutoModeKey";
		}
		int autoMode = PlayerPrefsEx.GetInt(key, (int)AUTO_MODE.NON);
		// A stored value outside AUTO_MODE falls back to NON.
		if (System.Enum.IsDefined(typeof(AUTO_MODE), (AUTO_MODE)autoMode) == false)
		{
			autoMode = (int)AUTO_MODE.NON;
		}
		AutoMode = (AUTO_MODE)autoMode;

		if (IsCoop == true)
		{
			CoopModeChange(COOP_MODE.ISCONNECTED_LOOP);
		}
		else
		{
			CoopModeChange(COOP_MODE.NONE);
		}

		// The result record starts as a failure with three false flags, before any battle outcome.
		SVO.m_QuestRegisterBattleVO = new QuestRegisterBattleVO(	new List<bool>() { false, false, false },
		                                                        	new List<Dictionary<string, object>>(),
		                                                        	"failure",
		                                                        	0,
		                                                        	new List<Dictionary<string, object>>(),
		                                                        	null, 		// scenario_progress
                                                                    0,       	//coop_time_at
		                                                        	0,
		                                                        	0,
		                                                        	0,
		                                                        	0,
		                                                        	0,
		                                                        	false,
		                                                        	0,          //coop_bass_toward
		                                                        	null,
		                                                        	null,
		                                                        	null,
		                                                        	null);
		
		//ADVスキップ設定をチェック
		int advSkipSwitch = PlayerPrefs.GetInt("SETTING_ADV_EVENT_SWITCH", 0);

		//ADV付きクエストをクリア済みでスキップ設定が有効ならスキップフラグを立てる
		if (SVO.battle_quest != null && OutGameUtility.IsClearedQuestWithADV(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, SVO.battle_quest.part_no) == true && advSkipSwitch == 1)
		{
			// Skipping needs a quest, prior clear with ADV, and the setting at 1. This code only
			// sets the flag and never clears it.
			m_AdvSkipFlg = true;
		}

		//初期の距離、zオフセットをバックアップ
		BgCanvasDefaultDistance = BgCanvas.planeDistance;
		// The startup canvas distance and sorting order are kept so they can be restored later.
		BgCanvasDefaultOrder	= BgCanvas.sortingOrder;

		ModeChange(SQ_BattleCtrl.MODE.START);
	}

	public bool IsFinish()
	{
		// True only once the mode has reached FINISH.
		return m_Mode == SQ_BattleCtrl.MODE.FINISH;
	}
}
