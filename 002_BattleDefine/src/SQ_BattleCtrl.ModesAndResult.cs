/*
 * Defines the state enums for battle flow, dialogs, coop connection, pause and auto speed, plus
 * the methods that build the record sent when a battle ends. SetResult walks m_AllPlayers several
 * times and writes score, damage, clear time, HP maps, form-change flags, rank and mission flags
 * into SVO.m_QuestRegisterBattleVO. For coop battles it calls SetRecordCount, which splits 20
 * record points by damage share. Other methods keep the shared billboard, bullet, effect and
 * attack/effect data collections, and drop bullets and effects from their lists when those report
 * they are finished. Pause, continue and auto handlers move the mode machines forward through
 * ModeChange, DmodeChange and PauseModeChange.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル.
/// </summary>
public partial class SQ_BattleCtrl : MonoBehaviour
{
	/// <summary>
	/// モード.
	/// </summary>
	public enum MODE
	{
		/// <summary>空.</summary>
		NONE = 0,
		/// <summary>エディタ経由での開始.</summary>
		EDITOR_START,
		/// <summary>エディタ経由での開始後のロードを待つ.</summary>
		EDITOR_START_LOAD_LOOP,
		/// <summary>エディタ経由での協力開始. </summary>
		EDITOR_START_COOP,
		/// <summary>通常開始.</summary>
		START,
		/// <summary>引き継ぎ後のパーティー獲得.</summary>
		LOAD_INIT,
		/// <summary>ロード中ループ中.</summary>
		LOAD_LOOP,
		/// <summary>アドベンチャー開始.</summary>
		ADV_INIT,
		/// <summary>アドベンチャー終了待ち.</summary>
		ADV_WAIT,
		/// <summary>アドベンチャー開始中ループ中.</summary>
		ADV_LOOP,
		/// <summary>ウェーブイン開始.</summary>
		WAVE_IN_INIT,
		/// <summary>ウェーブイン開始中ループ中.</summary>
		WAVE_IN_LOOP,
		/// <summary>次に挑むマップ情報ガイドの表示待ちループ中.</summary>
		NEXT_MAP_GUID_LOOP,
		/// <summary>協力バトルでの最後の生き残りでの待ち状態.</summary>
		NEXT_MAP_GUID_LOOP_COOP_WAIT,
		/// <summary>次に挑むマップ情報ガイドの非表示.</summary>
		STAGE_OUT_GUID_INIT,
		/// <summary>次に挑むマップ情報ガイドの非表示待ち.</summary>
		STAGE_OUT_GUID_WAIT,
		/// <summary>次に挑むマップ情報ガイドの非表示待ちのループ中.</summary>
		STAGE_OUT_GUID_LOOP,
		/// <summary>協力バトルでの最後の生き残りでの待ち状態(非表示後).</summary>
		STAGE_OUT_GUID_LOOP_COOP_WAIT,
		/// <summary>ウェーブアウトのループ中. ボール演出待ち.</summary>
		WAVE_OUT_LOOP,
		/// <summary>ステージアウト開始.  ボール演出待ちを抜けた直後に位置調整をしてステージアウト開始.</summary>
		STAGE_FALL_OUT_INIT,
		/// <summary>ステージアウトの演出ループ中.</summary>
		STAGE_FALL_OUT_LOOP,
		/// <summary>戦闘ループ中.</summary>
		BATTLE_LOOP,
		/// <summary>見た目上戦闘終了.</summary>
		BATTLE_LOOP_DEAD,
		/// <summary>マップをクリア.</summary>
		CLEAR_MAP_INIT,
		/// <summary>全員死亡して次のマップがあるため通常全滅演出をスキップしている場合の協力フォーメーションを待つループ中.</summary>
		COOP_GAMEOVER_WAIT,
		/// <summary>BATTLE_LOOP_DEAD を経由して死亡演出が終わると移行する. AP動作により自動でリタイアするため、combo送信も手動リタイアほど早くしない.</summary>
		GAME_OVER_WAIT,
		/// <summary>クリア結果の送信.</summary>
		FINALIZE,
		/// <summary>バッググラウンドでクリア結果の送信中.</summary>
		FINALIZE_WAIT,
		/// <summary>終了処理.</summary>
		FINISH,
		/// <summary>終了後のループ中処理.</summary>
		FINISH_END,
		/// <summary>リトライ.</summary>
		RETRY_INIT,
		/// <summary>リトライ処理中.</summary>
		RETRY_WAIT,
		/// <summary>ダイアログ表示を待つループ中.</summary>
		DIALOG_MODE_WAIT,
	}

	/// <summary>
	/// 共通モードステート.
	/// </summary>
	public enum DIALOG_MODE
	{
		/// <summary>空.</summary>
		NONE = 0,

		/// <summary>リタイア.</summary>
		RETIRE_INIT,
		/// <summary>リタイアループ中.</summary>
		RETIRE_LOOP,
		/// <summary>タイムアップ.</summary>
		MAP_TIMEUP_INIT,
		/// <summary>クリア.</summary>
		CLEAR,
		/// <summary>クリア中ループ待ち.</summary>
		CLEAR_LOOP,

		/// <summary>プレイヤー倒れたて初期化.</summary>
		PLAYER_DEAD_END,

		/// <summary>プレイヤー死亡遷移.</summary>
		PLAYER_DEAD_FINISH,

		/// <summary>死亡.</summary>
		GAME_OVER_INIT,
		/// <summary>死亡ロードまち.</summary>
		GAME_OVER_LOAD_WAIT,
		/// <summary>死亡中ループ.</summary>
		GAME_OVER_LOOP,
		/// <summary>ショップ/アプレンテッド購入へ遷移.</summary>
		GAME_OVER_CLOSE_TO_SHOP_DIALOG,
		/// <summary>ゴールド復活.</summary>
		GAME_OVER_CLOSE_TO_CONTINUE_GOLD_CONFIRM_DIALOG,
		/// <summary>シルバー復活.</summary>
		GAME_OVER_CLOSE_TO_CONTINUE_SILVER_CONFIRM_DIALOG,
		/// <summary>あきらめる協力.</summary>
		GAME_OVER_CLOSE_TO_ESCAPE_CONFIRM_DIALOG,
		/// <summary>
		/// はぐれて死亡.
		/// </summary>
		GAME_OVER_FAILED_COOP_DISCONNECT_INIT,
		/// <summary>
		/// はぐれを見せてリトライ待ち.
		/// </summary>
		GAME_OVER_FAILED_COOP_DISCONNECT_WAIT,
		/// <summary>
		/// はぐれて死亡.
		/// </summary>
		GAME_OVER_FAILED_INIT,
		/// <summary>
		/// はぐれて死亡.
		/// </summary>
		GAME_OVER_FAILED_LOOP,
		/// <summary>
		/// "リトライボタンを押せ"ループ
		/// </summary>
		GAME_OVER_FAILED_INPUT_WAIT,
		/// <summary>
		/// ブラックアウト初期化
		/// </summary>
		GAME_OVER_FAILED_END_INIT,
		/// <summary>
		/// ブラックアウトで終了
		/// </summary>
		GAME_OVER_FAILED_END_LOOP,

		/// <summary>復活.</summary>
		CONTINUE_INIT,
		/// <summary>死亡ダイアログ閉まるまちからの移行.</summary>
		CONTINUE_CLOSE_WAIT,
		/// <summary>復活検中ループ.</summary>
		CONTINUE_LOOP,
		
		/// <summary>チャージリスト取得API通信開始.</summary>
		GOLD_SHOP_LIST_API_INIT,
		/// <summary>チャージリスト取得API通信ループ.</summary>
		GOLD_SHOP_LIST_API_LOOP,
		/// <summary>チャージリスト取得API通信待ちループ.</summary>
		GOLD_SHOP_LIST_API_CLOSE_LOOP,

		/// <summary>ゴールド復活の確認ダイアログはいを押した後.</summary>
		CONTINUE_GAME_API_GOLD_INIT,
		/// <summary>シルバー復活の確認ダイアログはいを押した後.</summary>
		CONTINUE_GAME_API_SILVER_INIT,

		/// <summary>ゴールド復活を押した後のAPI待ちループ.</summary>
		CONTINUE_GAME_API_GOLD_LOOP,
		/// <summary>シルバー復活を押した後のAPI待ちループ.</summary>
		CONTINUE_GAME_API_SILVER_LOOP,

		/// <summary>ショップダイアログへ遷移.</summary>
		SHOP_DIALOG_INIT,
		/// <summary>ショップダイアログ中ループ.</summary>
		SHOP_DIALOG_LOOP,

		/// <summary>アイテムの購入一覧へ遷移.</summary>
		SHOP_IAP_DIALOG_INIT,
		/// <summary>アイテムの購入一覧ループ.</summary>
		SHOP_IAP_DIALOG_LOOP,

		/// <summary>ゴールドでコンティニューはい総合待ち.</summary>
		CONTINUE_GOLD_CONFIRM_DIALOG,
		/// <summary>シルバーでコンティニューはい総合待ち.</summary>
		CONTINUE_SILVER_CONFIRM_DIALOG,
		/// <summary>協力リタイアはい総合待ち.</summary>
		ESCAPE_CONFIRM_DIALOG,

		/// <summary>動画を見た後の復活中ループ.</summary>
		CONTINUE_CONFIRM_WAIT,

		/// <summary>汎用エラーダイアログループ.</summary>
		ERROR_DIALOG_LOOP,

		/// <summary>リタイアのコスト計算API.</summary>
		COOP_RETIRE_INIT,

		/// <summary>協力リタイアのコスト確認ダイアログ表示まち</summary>
		COOP_RETIRE_LOAD,
		/// <summary>協力リタイアのダイアログループ中.</summary>
		COOP_RETIRE_LOOP,
		/// <summary>協力リタイアはいループ.</summary>
		COOP_RETIRE_YES_LOOP,
		/// <summary>協力リタイアいいえループ.</summary>
		COOP_RETIRE_NO_LOOP,

	}

	/// <summary>
	/// 協力モードステート.
	/// </summary>
	public enum COOP_MODE
	{
		/// <summary>
		/// 空.
		/// </summary>
		NONE,
		/// <summary>
		/// 接続中.
		/// </summary>
		ISCONNECTED_LOOP,
		/// <summary>
		/// 切断開始.
		/// </summary>
		DISCONNECT_INIT,
		/// <summary>
		/// 放置して切断待ち.
		/// </summary>
		DISCONNECT_WAIT,
		/// <summary>
		/// 切断済み.
		/// </summary>
		DISCONNECTED_LOOP,
	}


	/// <summary>
	/// ポーズの種類.
	/// </summary>
	public enum PAUSE_MODE
	{
		/// <summary>空.</summary>
		NONE,
		/// <summary>ポーズ開始時.</summary>
		PAUSE_INIT,
		/// <summary>ポーズのダイアログをロード中.</summary>
		PAUSE_LOAD,
		/// <summary>ポーズのお知らせダイアログループ中.</summary>
		PAUSE_LOOP,
		/// <summary>お知らせダイアログの閉まる演出待ち.</summary>
		PAUSE_CLOSE_LOOP,
		/// <summary>ポーズ終了待ちループ中.</summary>
		CLOSE_LOOP,
		/// <summary>お知らせダイアログの閉まる演出待ち(リタイア).</summary>
		PAUSE_CLOSE_LOOP_TO_RETIRE,
		/// <summary>ポーズのリタイアダイアログループ開始時.</summary>
		RETIRE_INIT,
		/// <summary>ポーズのリタイアダイアログをロード中.</summary>
		RETIRE_LOAD,
		/// <summary>ポーズのリタイアダイアログループ中.</summary>
		RETIRE_LOOP,
		/// <summary>リタイアダイアログの閉まる演出待ち.</summary>
		RETIRE_CLOSE_LOOP,
		/// <summary>お知らせダイアログの閉まる演出待ち(お知らせダイアログ).</summary>
		RETIRE_CLOSE_LOOP_TO_PAUSE,
	}

	#region SEにSVOで情報を持っておく必要があるもの

	/// <summary>
	/// 現在のAUTOモード.
	/// </summary>
	public enum AUTO_MODE
	{
		/// <summary>
		/// Keep NON, SPEED_1 and SPEED_2 consecutive and in this order. The solo toggle in SetAuto
		/// steps forward by adding 1 to the value and wraps SPEED_2 back to NON. The int value is
		/// also stored as m_CurrentAutoMode in the result record.
		/// </summary>
		NON,
		SPEED_1,
		SPEED_2,
		COOP,		// 協力プレイのオート
	}
	#endregion

	/// <summary>
	/// BGMを維持するアドベンチャガイドのパラメーター.　IEnumerator程度では参照が切れはしないが一応引数に入れないことにする.
	/// </summary>
	private class RequestAdvParam
	{
		/// <summary>
		/// 表示するシナリオのタイプ.
		/// </summary>
		public AdventureConst.enBattleScenario ScenarioType { get; set; }
		/// <summary>
		/// 再生を終了した時に戻すBGM.
		/// </summary>
		public string RestoreBgm { get; set; }
		/// <summary>
		/// 再生終了時のコールバック.
		/// </summary>
		public System.Action OnFinishedCallback { get; set; }
		/// <summary>
		/// アドベンチャー画面を一つのメインシーンのようにするのではなく、重ねて表示する.
		/// </summary>
		public bool IsOverlay { get; set; }
	}

	/// <summary>
	/// One row per player for SetRecordCount. record_cnt is the whole-number part of the player's
	/// share of 20 points, and record_dec is the first two decimal digits of that share. damage is
	/// the truncated total used for sorting, and coop_index breaks ties.
	/// </summary>
	private class RecordPram
	{
		public long user_id;
		public string chara_id;
		public int coop_index;
		public int record_cnt;
		public int record_dec;
		public int damage;
	}

	#region SEにしかないメソッド.

	/// <summary>
	/// クリア結果をAPIに投げるために保持.
	/// </summary>
	/// <param name="result">Result.</param>
	private void SetResult(string result)
	{
		// The result string is stored as given. Only the value "clear" enables the mission checks
		// further down.
		SVO.m_QuestRegisterBattleVO.m_QuestResult = result;

		//プレイヤーをまわしてパーティ人数・平均体力を取得する
		int partyNum = 0;
		// These running totals count PARTY members only. The later mission checks (Nsp, Usp, Nim,
		// Ghp) read them, so coop partners never affect those missions.
		int partySuperSkillNum = 0;
		int useHealItemNum = 0;
		float totalHpRate = 0.0f;
		float aveHpRate = 0.0f;
		for (int i = 0; i < m_AllPlayers.Count; i++)
		{
			BattlePlayer player = m_AllPlayers[i];
			if (player.CharacterType != BattleCharacterBase.CHARACTER_TYPE.PARTY) continue;

			//バトル結果登録用VOにパーティー情報を登録
			SVO.m_QuestRegisterBattleVO.AddParty(player.Id, player.SuperSkillCount);

			partySuperSkillNum += player.SuperSkillCount;
			useHealItemNum += player.UseHealItemCount;
			totalHpRate += player.HpRate;
			partyNum += 1;
		}

		// The average is only taken when the summed rate is above zero, which also guards against
		// dividing by a zero party count. Example: party HP rates 0.8 and 0.4 give a total of 1.2
		// and an average of 0.6, which the Ghp mission compares as 60.
		if (0.0f < totalHpRate) aveHpRate = totalHpRate / partyNum;

		// 協力ならレコードカウントを算出
		if( IsCoop )
		{
			// Record points depend on TotalDamage of every player in m_AllPlayers, not only the
			// party.
			SetRecordCount();
		}

		//NetのスコアAPIが動けないのでここで計算
		float damageFromPlayer = 0.0f;
		float lostRate = 0.0f;
		for (int i = 0; i < m_AllPlayers.Count; i++)
		{
			BattlePlayer player = this.m_AllPlayers[i];
			damageFromPlayer += player.TotalDamage;
			if (player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PARTY)
			{
				// Despite its name, lostRate holds absolute HP lost, not a ratio. With continues,
				// each continue adds a full MaxHp per party member. Example: MaxHp 1000, Hp 300
				// and one continue give 700 + 1000 = 1700.
				lostRate += player.MaxHp - player.Hp;

				// 継続コンティニューを使っていた場合は最大体力*個数も追加する
				if (SVO.m_QuestRegisterBattleVO.m_QuestContinue > 0)
				{
					lostRate += SVO.m_QuestRegisterBattleVO.m_QuestContinue * player.MaxHp;
				}
			}
		}

		SVO.m_QuestRegisterBattleVO.m_GaveDamage = damageFromPlayer;
		SVO.m_QuestRegisterBattleVO.m_ReceiveDamage = lostRate;
		// Game time in seconds becomes whole milliseconds, truncated. Example: 93.4567 s is stored
		// as 93456.
		SVO.m_QuestRegisterBattleVO.m_ClearTime = (long)(this.m_GameTime * 1000);

		// These HP totals include PHOTON_PLAYER partners as well as the party. Each value is cast
		// to int before summing.
		int maxHP = 0;
		int hp = 0;
		// パーティと協力者とで HP 計算を行う
		for ( int i = 0 ; i < m_AllPlayers.Count ; i++ )
		{
			if ( m_AllPlayers[i].CharacterType == BattleCharacterBase.CHARACTER_TYPE.PARTY
				|| m_AllPlayers[i].CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER
				)
			{
				maxHP += (int)m_AllPlayers[i].MaxHp;
				hp += (int)m_AllPlayers[i].Hp;
			}
		}

		// The HP score scales the remaining HP fraction to at most 100000, using integer division.
		// Example: 750 of 1000 gives 75000. maxHP must be non-zero here, so at least one PARTY or
		// PHOTON_PLAYER must be in the list.
		int scoreByHP = (100000 * hp) / maxHP;

		// The time score falls linearly from 300000 at time 0 to 0 at 1.5 times aim_time. aim_time
		// is subtracted directly from the clear time in milliseconds. Example: with aim_time 60000
		// the limit is 90000, and a clear at 45000 scores 150000.
		float hurryUpTime = RarityMast.aim_time*1.5f;
		int scoreByClearTime = (int)((300000 * (hurryUpTime - SVO.m_QuestRegisterBattleVO.m_ClearTime)) / hurryUpTime);
		// Clear times past the limit would give a negative score, so the value is clamped to 0.
		scoreByClearTime = Math.Max(scoreByClearTime, 0);

		// The total score is at most 400000: up to 100000 from HP plus up to 300000 from time.
		SVO.m_QuestRegisterBattleVO.m_Score = scoreByHP + scoreByClearTime;

		//リタイア情報
		SVO.m_QuestRegisterBattleVO.m_ReachWaveNum = Mathf.Min(this.m_Map.CurrentMapIndex + 1, this.m_Map.AllMapNum);   // Wave数
		// The dictionaries are recreated here, so values from an earlier call are discarded.
		SVO.m_QuestRegisterBattleVO.m_IsUseAutoMode = m_IsUseAuto;
		SVO.m_QuestRegisterBattleVO.m_CurrentAutoMode = (int)AutoMode;
		SVO.m_QuestRegisterBattleVO.m_PartyRestHP = new Dictionary<string, int>();
		SVO.m_QuestRegisterBattleVO.m_PartyUseCount = new Dictionary<string, int>();
		for (int i = 0; i < m_AllPlayers.Count; i++)
		{
			BattlePlayer player = this.m_AllPlayers[i];
			if (player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PARTY)
			{
				SVO.m_QuestRegisterBattleVO.m_PartyRestHP[player.Id] = (int)player.Hp;
				// A use count is recorded only for party members with ActiveCount above zero.
				// Members never used get no entry.
				if (0 < player.ActiveCount) SVO.m_QuestRegisterBattleVO.m_PartyUseCount[player.Id] = player.ActiveCount;
			}
		}
		// 今回の最大値を記録して更新
		SVO.m_QuestRegisterBattleVO.m_PartyMaxHP = new Dictionary<string, int>();
		// Max HP is recorded per party character Id, in a loop separate from the rest-HP loop
		// above.
		for (int i = 0; i < m_AllPlayers.Count; i++)
		{
			BattlePlayer player = this.m_AllPlayers[i];
			if (player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PARTY)
			{
				SVO.m_QuestRegisterBattleVO.m_PartyMaxHP[player.Id] = (int)player.MaxHp;
			}
		}
		// この時点でフォームチェンジになっているか
		// 現在 ソロバトルなら単なる自分 マルチならキャラは2体までなので PlayerとNPCならいい。
		// キャラクターIdをKeyにすれば被っても上書きになる
		SVO.m_QuestRegisterBattleVO.m_PartyCharaForm = new Dictionary<string, int>();
		// The form value is 2 when FORM_CHANGE is active and NO_RESULT_FORM_CHANGE_MOTION is not,
		// otherwise 0. Solo battles key by character Id and consider the party only.
		for (int i = 0; i < m_AllPlayers.Count; i++)
		{
			BattlePlayer player = this.m_AllPlayers[i];
			if ( IsCoop == false )
			{
				if ( player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PARTY )
				{
					if (player.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && !player.Buff.IsBuff(BattleDefine.BUFF_ID.NO_RESULT_FORM_CHANGE_MOTION))
					{
						SVO.m_QuestRegisterBattleVO.m_PartyCharaForm[player.Id] = 2;
					}
					else
					{
						SVO.m_QuestRegisterBattleVO.m_PartyCharaForm[player.Id] = 0;
					}
				}
			}
			else
			{
				if ((player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PARTY ||
					player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER ||
					player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC)
				   )
				{
					// Coop battles key by user id as a string and also include PHOTON_PLAYER and
					// PHOTON_NPC. Entries sharing a key overwrite each other, so the last matching
					// player in the list wins.
					string key = player.UserId.ToString();
					if (player.Buff.IsBuff(BattleDefine.BUFF_ID.FORM_CHANGE) && !player.Buff.IsBuff(BattleDefine.BUFF_ID.NO_RESULT_FORM_CHANGE_MOTION))
					{
						SVO.m_QuestRegisterBattleVO.m_PartyCharaForm[key] = 2;
					}
					else
					{
						SVO.m_QuestRegisterBattleVO.m_PartyCharaForm[key] = 0;
					}
				}
			}
		}
		//評価計算
		SVO.m_QuestRegisterBattleVO.m_ClearRank = EvaluationCtrl.CalcEvaluation(
			SVO.m_QuestRegisterBattleVO.m_ReceiveDamage, 
			SVO.m_QuestRegisterBattleVO.GetTotalMaxHp(), 
			SVO.m_QuestRegisterBattleVO.m_ClearTime, 
			RarityMast.aim_time,
			(int)RarityMast.evaluation_type);

		// Missions are judged only on a clear. Any other result leaves m_MissionClear as it was.
		// The m_ClearRank computed just above from received damage, total max HP, clear time and
		// aim_time feeds the Sra check.
		if (result == "clear")
		{
			// Only slots 0 to 2 map to mission_type_1 to mission_type_3. The continue in the
			// default case skips any further slot to the next loop pass, leaving its flag
			// unchanged.
			for (int i = 0; i < SVO.m_QuestRegisterBattleVO.m_MissionClear.Count; i++)
			{
				string id;
				switch (i)
				{
					case 0:
					id = DifficalityMast.mission_type_1;
					break;
					case 1:
					id = DifficalityMast.mission_type_2;
					break;
					case 2:
					id = DifficalityMast.mission_type_3;
					break;
					default:
					continue;
				}

				// If the mission id has no master entry, an error is logged and the slot is
				// skipped with its flag unchanged.
				battle_quest_mission_mast_VO missionVo = battle_quest_mission_mast_Proxy.Get_VO_From_id(id);
				if (missionVo == null)
				{
					new BaseDebug().LogError("ミッションが無い場合の処理がありません");
					continue;
				}
				// A mission_type string not listed below leaves the flag unchanged.
				switch (missionVo.mission_type)
				{
					case "Sub":
					//クリアすれば達成
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = true;
					break;

					// The Sur flag starts true. Any dead PARTY member turns it false, and coop
					// partners are not checked.
					case "Sur":
					//パーティーが誰も死亡していなければクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = true;
					for (int j = 0; j < m_AllPlayers.Count; j++)
					{
						if (m_AllPlayers[j].CharacterType == BattleCharacterBase.CHARACTER_TYPE.PARTY)
						{
							if (m_AllPlayers[j].IsDead)
							{
								SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = false;
								break;
							}
						}
					}

					// コンティニューを使っていたら無効
					if (SVO.m_QuestRegisterBattleVO.m_QuestContinue > 0)
					{
						// Using any continue fails this mission, even if nobody is dead at the
						// end.
						SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = false;
					}
					break;

					case "Wit":
					//指定秒以下でクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = SVO.m_QuestRegisterBattleVO.m_ClearTime / 1000 <= missionVo.mission_param;
					break;

					case "Nsp":
					//一度もスキルを使ってなければクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = partySuperSkillNum == 0;
					break;

					case "Nda":
					//一度もダメージを受けずにクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = SVO.m_QuestRegisterBattleVO.m_ReceiveDamage == 0;
					break;

					case "Sra":
					//評価ランク3でクリア
					if (SVO.m_QuestRegisterBattleVO.m_ClearRank == 3)
					{
						SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = true;
					}
					else
					{
						SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = false;
					}
					break;

					case "Usp":
					//スキル使った回数1回以上でクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = partySuperSkillNum > 0;
					break;

					case "Uch":
					//スイッチ使った回数1回以上でクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = SVO.m_QuestRegisterBattleVO.m_UseSwitchButtonCount > 0;
					break;

					case "Nch":
					//スイッチ使った回数0回でクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = SVO.m_QuestRegisterBattleVO.m_UseSwitchButtonCount <= 0;
					break;

					case "Cmb":
					//コンボ指定連数でクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = SVO.m_QuestRegisterBattleVO.m_MaxCombo >= missionVo.mission_param;
					break;

					case "Nim":
					//一度も味方を回復させずにクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = useHealItemNum == 0;
					break;

					case "Ghp":
					//高体力をキープしてクリア
					SVO.m_QuestRegisterBattleVO.m_MissionClear[i] = aveHpRate * 100 >= missionVo.mission_param;
					break;
				}
			}
		}

		// The boss damage log is taken from the Map at result time.
		SVO.m_QuestRegisterBattleVO.m_BossDamageLog = this.Map.BossDamageLog;

		//　リザルト開始時にログを送る
		if ( SA.m_HadoopLogManager != null )
		{
			// The log is sent only when the log manager exists. The auto value is sent as the enum
			// name.
			SA.m_HadoopLogManager.Add( "BATTLE_AUTO" , "chapter_id" , SVO.battle_quest.chapter_id , "quest_id" , SVO.battle_quest.quest_id , "difficulty" , SVO.battle_quest.difficulty.ToString() , "auto" , AutoMode.ToString() );
		}
	}

	/// <summary>
	/// 協力バトルでのダメージ割合からレコード数を算出する.
	/// </summary>
	private void SetRecordCount()
	{
		// Twenty record points are shared among all players in proportion to damage dealt.
		const int recordTotal = 20;
		List<RecordPram> records = new List<RecordPram>();

		// 全員の合計ダメージ
		float totalDamage = 0.0f;
		// The total counts every player. Each player's share below is measured against this sum.
		for (int i = 0; i < m_AllPlayers.Count; i++)
		{
			totalDamage += m_AllPlayers[i].TotalDamage;
		}

		List<CoopPlayerVO> coopPlayers = SVO.battle_coop_party.PlayerList;
		int restCount = recordTotal;
		for (int i = 0; i < m_AllPlayers.Count; i++)
		{
			BattlePlayer player = m_AllPlayers[i];
			float rate = 0.0f;
			// The share is computed only for players with positive damage. That also means
			// totalDamage is positive whenever it is divided, and players with no damage keep a
			// rate of 0.
			if (0.0f < player.TotalDamage) rate = player.TotalDamage * recordTotal / totalDamage;

			RecordPram record = new RecordPram();
			record.user_id = player.UserId;
			record.chara_id = player.Id;
			record.coop_index = 0;
			// The coop index is looked up by user id in the coop party list. It stays 0 when there
			// is no match, and the last match wins if there are several.
			for (int j = 0; j < coopPlayers.Count; j++)
			{
				if (coopPlayers[j].user_id == player.UserId) record.coop_index = coopPlayers[j].index;
			}
			// The share is split into a whole part and two decimal digits. Example: rate 7.456
			// gives record_cnt 7 and record_dec 45.
			record.record_cnt = (int)Mathf.Floor(rate);
			record.record_dec = (rate == 0.0f) ? 0 : (int)(rate % 1.0f * 100.0f);
			record.damage = (0.0f < player.TotalDamage) ? (int)player.TotalDamage : 0;
			records.Add(record);
			// The floors sum to at most 20, so restCount is the number of points lost to rounding.
			restCount -= record.record_cnt;
		}

		// ダメージの多い順、同じなら協力の並び順
		records.Sort((a, b) =>
		{
			// Sorting is by damage, highest first; equal damage falls back to ascending coop
			// index.
			int diff = b.damage - a.damage;
			return diff != 0 ? diff : a.coop_index - b.coop_index;
		});

		// 端数で余った分を上位から配る
		while (restCount > 0)
		{
			for (int i = 0; i < records.Count; i++)
			{
				if (restCount <= 0) break;
				records[i].record_cnt++;
				restCount--;
			}
		}

		// The MVP is the first row after sorting: the top damage dealer, or the lowest coop index
		// on a tie. This needs at least one player in m_AllPlayers.
		SVO.m_QuestRegisterBattleVO.m_MvpUserId = records[0].user_id;
		SVO.m_QuestRegisterBattleVO.m_MvpCharaId = records[0].chara_id;
		SVO.m_QuestRegisterBattleVO.m_PartyRecordCnt = new Dictionary<long, int>();
		for (int i = 0; i < records.Count; i++)
		{
			RecordPram record = records[i];
			// Counts are keyed by user id. Rows with the same user id overwrite each other, and
			// the last in sorted order wins.
			SVO.m_QuestRegisterBattleVO.m_PartyRecordCnt[record.user_id] = record.record_cnt;
		}
	}

	#region ポーズメニュー

	/// <summary>
	/// 戦闘中のバッジ表示など.
	/// </summary>
	/// <param name="battleBillboard">追加される情報.</param>
	public void AddBattleBillboard( BattleBillboard battleBillboard )
	{
		// Billboards are only collected here; removal is up to the caller through
		// RemoveBattleBillboard.
		m_BattleBillboards.Add( battleBillboard );
	}

	/// <summary>
	/// 戦闘中のバッジ表示などを削除する.
	/// </summary>
	/// <param name="battleBillboard">削除する情報.</param>
	public void RemoveBattleBillboard( BattleBillboard battleBillboard )
	{
		m_BattleBillboards.Remove( battleBillboard );
	}

	/// <summary>
	/// 弾.
	/// </summary>
	/// <param name="bullet">Bullet.</param>
	public void AddBullet( BattleBullet bullet )
	{
		// つけるだけつけて削除できるようにしておく
		bullet.OnDeadEndEvent += OnDeadEndBullet;
		// The subscription lets each bullet drop itself from m_Bullets when its dead-end event
		// fires, through OnDeadEndBullet.
		this.m_Bullets.Add( bullet );
	}

	private void DestroyAllBullets()
	{
		// The loop runs backwards because OnDeadEnd may raise OnDeadEndEvent, whose handler
		// removes the bullet from this same list. The Count check before nulling the slot covers
		// that shrink.
		for ( int i = this.m_Bullets.Count - 1; 0 <= i; i-- )
		{
			if ( this.m_Bullets[i] != null )
			{
				// Pooled bullets (PoolNum above zero) go back through their own dead-end path.
				// Others are destroyed outright.
				if ( 0 < this.m_Bullets[i].PoolNum )	// 溜めているゲームオブジェクトの場合プールに戻す
				{
					this.m_Bullets[i].OnDeadEnd();	// 死亡時の動きで戻す
				}
				else	// それ以外の場合で削除予約がかかっているなら削除
				{
					Destroy( this.m_Bullets[i].gameObject );
				}
				if ( this.m_Bullets.Count > i )
				{
					this.m_Bullets[i] = null;
				}
			}
		}
		// The list is emptied whatever happened to the individual entries.
		this.m_Bullets.Clear();
	}

	private void OnDeadEndBullet( BattleCharacterBase bullet_ )
	{
		// Unsubscribing first stops a bullet that is reused from the pool from calling this
		// handler twice.
		bullet_.OnDeadEndEvent -= OnDeadEndBullet;
		BattleBullet bullet = bullet_ as BattleBullet;
		this.m_Bullets.Remove( bullet );
		// Pooled bullets are hidden and reparented under RootParent without keeping world
		// position, so they can be reused. Non-pooled bullets are destroyed.
		if ( 0 < bullet.PoolNum )	// 溜めているゲームオブジェクトの場合プールに戻す
		{
			bullet.gameObject.SetActive( false );
			bullet.transform.SetParent( bullet_.RootParent.transform, false );
		}
		else	// それ以外の場合で削除予約がかかっているなら削除
		{
			Destroy( bullet.gameObject );
		}
	}

	/// <summary>
	/// エフェクト.
	/// </summary>
	/// <param name="effect">Effect.</param>
	public void AddEffect( BattleEffectBase effect )
	{
		// Same pattern as bullets: the effect removes itself from m_Effects when it completes and
		// unsubscribes at that point.
		effect.OnCompleteEvent += OnComleteEffect;
		this.m_Effects.Add( effect );
	}

	private void OnComleteEffect( BattleEffectBase effect )
	{
		effect.OnCompleteEvent -= OnComleteEffect;
		m_Effects.Remove( effect );
	}

	private void HandleError( string responceCode , DIALOG_MODE next )
	{
		// The dialog machine is parked in ERROR_DIALOG_LOOP while the error dialog is open.
		DmodeChange( DIALOG_MODE.ERROR_DIALOG_LOOP );
		SA.m_APIErrorDialogCtrl.OpenErrorDialog( responceCode , ( APIErrorDialogCtrl.ERROR_TYPE errorType ) =>
		{
			// Whatever error type the dialog reports, the dialog mode moves to the caller's chosen
			// next state.
			DmodeChange( next );
		} , string.Empty , true );
	}

	/// <summary>
	/// ポーズをかけた時に遷移するコルーチン
	/// </summary>
	/// <returns>The for pause loading.</returns>
	private IEnumerator WaitForPauseLoading()
	{
		// 協力以外ゲームを止める
		if ( IsCoop == false )
		{
			// Solo battles freeze time on the forced system-pause layer. Coop battles keep
			// running, since the match continues for the other players.
			Instance.GameTimeScaleCtrl.Set( BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE_FORCE , 0, -1 );
		}

		//ポーズホーム状態はブロックしない
		BattleUI.Instance.UICanvasGroup.blocksRaycasts = false;

		// ここで1ダイアログに差し替え
		if ( IsTutorialCommonDialogPause)
		{
			// Tutorial pauses show a one-button common dialog instead of the quest info menu. Its
			// resume button closes the dialog, plays a sound and runs OnPauseMenuReturn.
			SA.m_CommonDialogCtrl.OpenRq(
						1,
				string.Empty,
				text_mast_Proxy.Get_string( "BATTLE_TEXT_TUTORIAL_PAUSE" ),
						false,
						string.Empty ,
					null ,
					true,
				text_mast_Proxy.Get_string( "QUEST_INFO_RESUME_BUTTON_TEXT" ) ,
					()=> 
					{
							SA.m_CommonDialogCtrl.CloseRq();
							SA.m_SoundManagerCtrl.PlayCommonSE(1);

							OnPauseMenuReturn();
					},
					false,
					string.Empty,
					null,
					false,
					true,
					AnimatorUpdateMode.UnscaledTime,
					null
				);

			// 中央ボタンの画像を設定
			SA.m_CommonDialogCtrl.SetCenterButtonImage( 2 );

		}
		else
		{
			// The pause menu prefab is loaded only on the first pause, with PAUSE_LOAD set while
			// it loads. Later pauses reuse the instance and only refresh its time.
			if (m_PauseMenuCtrl == null)
			{
				// 初めてロードするときのみ.
				PauseModeChange(PAUSE_MODE.PAUSE_LOAD);

				ResourceUtil.LoadUIPrefab("QuestInfo/QuestInfoDialogPrefab", delegate (GameObject aObj)
				{
					m_PauseMenuCtrl = GameObject.Instantiate(aObj).GetComponent<QuestInfoDialogCtrl>();
					m_PauseMenuCtrl.transform.SetParent(m_UIDialogParent, false);

					//バトル用に設定
					m_PauseMenuCtrl.SetupForBattle(true);
					//バトルで使う場合は戻るとリタイアを押す
					m_PauseMenuCtrl.SetDisplay(SVO.battle_quest, SVO.is_battle_actpoint_campaign, OnPauseMenuReturn, OnPauseMenuRetire);
				});
				// This waits one frame at a time until the load callback has set m_PauseMenuCtrl.
				while(m_PauseMenuCtrl == null)
				{
					yield return null;
				}
			}
			else
			{
				// 戻りは時間だけとりなおす
				m_PauseMenuCtrl.SetTime();
				m_PauseMenuCtrl.gameObject.SetActive(true);
			}

			// Both new and reused menus are opened here, so setup above must be finished first.
			m_PauseMenuCtrl.OpenRq(null);

			// もし左下のが出てるなら直す
			if (BattleUI.Instance.LeftButtonPanel != null)
			{
				// The left button panel is moved into the pause menu and placed just above its
				// touch mask, so it stays visible over the mask.
				BattleUI.Instance.LeftButtonPanel.transform.SetParent(m_PauseMenuCtrl.transform, false);
				BattleUI.Instance.LeftButtonPanel.transform.SetSiblingIndex(m_PauseMenuCtrl.GetTouchMaskObjIndex() + 1);
			}

		}
		{
			// The looping sound is stopped for both the tutorial dialog and the pause menu. After
			// this, the pause machine enters PAUSE_LOOP and stays there while the dialog is shown.
			SoundManager.StopSE( "se048" );
		}

		// ポーズループはダイアログ表示中で止まるので実質ダイアログが消えるまで止まる
		PauseModeChange(PAUSE_MODE.PAUSE_LOOP);
	}

	#endregion

	#region 戦闘終了

	/// <summary>
	/// ミニキャラが開放並列処理中に送出されたら止める保険
	/// </summary>
	private void ResetMiniCharaAndCache()
	{
		// Every player is pre-finalized before all mini characters are returned to their manager.
		if(this.m_AllPlayers != null)
		{
			for(int i = 0; i < this.m_AllPlayers.Count; ++i)
			{
				var player = this.m_AllPlayers[i];
				player.PreFinalize();
			}
		}

		MiniCharaManagerCtrl.Instance.ReturnAll();
	}

	/// <summary>
	/// BattleTimeUpAnimCtrlからコールされる.
	/// </summary>
	private void OnCompleteTimeUpAnim()
	{
		// 未指定の場合は要素を取得しない.
		if (this.Map.CurrentMapParam == null)
		{
			// Without current map parameters there is no failed condition to check, so the method
			// returns.
			return;
		}

		if (this.Map.CurrentMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT)
		{

		}
		else if( this.m_TimeUp != null )
		{

		}
	}

	#endregion

	#region マップ遷移

	/// <summary>
	/// ウェーブインの移行.
	/// </summary>
	private void ChangeWaveInInitMode()
	{
		// The mode is switched to WAVE_IN_INIT before the wipe is forced closed.
		ModeChange( MODE.WAVE_IN_INIT );

		if( null != m_BattleUI )
		{
		}

		// The wipe is forced closed without animation waiting on the wave-in mode.
		m_BattleUI.PlayWipeAnimation(BattleUI.WipeType.ForceClose, false);

	}

	/// <summary>
	/// ファイナライズの移行.
	/// </summary>
	private void ChangeFinalizeMode()
	{
		// FINALIZE starts sending the clear result.
		ModeChange( MODE.FINALIZE );
	}
	#endregion

	#region BattleScenarioGuideDialog経由でのアドベンチャー再生
	/// <summary>
	/// バトル上さしこみの気+ BGMをたもつ.
	/// </summary>
	/// <param name="scenarioName">Scenario name.</param>
	public void PlayAdvFromExternal( string scenarioName  )
	{
		// Playback happens only when external adventure play is enabled, and it keeps the stage
		// BGM.
		if ( m_IsEnableAdvFromExternal )
		{
			string bgm = m_StageBgmID;
			// The flag set after this call makes IsFinishedAdvFromExternal return false while it
			// stays set.
			m_AdventureCtrl.Play( scenarioName , bgm , true );

			// 強制中を常に確認するためのフラグ
			m_IsPlayingAdvFromExternal = true;
		}
	}

	/// <summary>
	/// 外部から遠隔でのアドベンチャー再生が終わったか.
	/// </summary>
	/// <returns><c>true</c>, if from external was finished, <c>false</c> otherwise.</returns>
	public bool IsFinishedAdvFromExternal()
	{
		// This is true only when external play is enabled and nothing is playing. With it
		// disabled, the result is always false.
		return m_IsEnableAdvFromExternal && !m_IsPlayingAdvFromExternal;
	}


	#endregion


	/// <summary>
	/// BattleTutorialCtrlから呼ばれる
	/// </summary>
	/// <param name="tutorial_mast">Tutorial mast.</param>
	public void StartTutorialFromExternal( tutorial_battle_mast_VO tutorial_mast  )
	{
		// The tutorial runs as a coroutine on this component, so Unity stops it if this object is
		// disabled or destroyed.
		StartCoroutine( m_TutorialCtrl.CoPlayTutorial( tutorial_mast ) );
	}

	/// <summary>
	/// ショップダイアログを開く
	/// </summary>
	private void OpenIapList()
	{
		// The shop scene is loaded on top of the battle. Its close callback can only be set once
		// it has loaded, and closing returns the dialog machine to GAME_OVER_INIT.
		SA.m_SQManager.LoadAsyncAdditive( SQManager.SQ.SHOP_DIALOG , () =>
		{
			// ショップを開いて初めて中身が取得できる
			SQ_ShopDialogCtrl.Instance.SetCallbackClose( () =>
			{
				DmodeChange( DIALOG_MODE.GAME_OVER_INIT );
			}
			);
		} );
	}

	/// <summary>
	/// ダメージを最前面に表示することでUIより上に入れば良い.
	/// </summary>
	public void SetDamageNumberOnTop( bool isOnTop = true )
	{
		// Does nothing when the battle UI is missing.
		if( m_BattleUI == null ) {return;}
		m_BattleUI.SetDamageNumberParentOntoTopFade( isOnTop );
	}

	#region Data

	/// <summary>
	/// 攻撃用のデータを記録.
	/// </summary>
	/// <param name="uqid"></param>
	/// <param name="attackData"></param>
	public void AddAttackData(int uqid, BattleAttackData attackData)
	{
		// Assigning by index replaces any earlier entry for the same uqid.
		this.m_AllAttackDataList[uqid] = attackData;
	}

	/// <summary>
	/// 攻撃用のデータを記録から検索
	/// </summary>
	/// <param name="uqid">固有ID.</param>
	public BattleAttackData FindAttackData(int uqid)
	{
		return this.m_AllAttackDataList[uqid];
	}

	/// <summary>
	/// エフェクト用のデータを記録.
	/// </summary>
	/// <param name="uqid"></param>
	/// <param name="effectData"></param>
	public void AddEffectData(int uqid, BattleEffectData effectData)
	{
		// Assigning by index replaces any earlier entry for the same uqid, as with attack data.
		m_EffectDataList[uqid] = effectData;
	}

	/// <summary>
	/// エフェクト用のデータを記録から検索
	/// </summary>
	/// <param name="uqid">固有ID.</param>
	public BattleEffectData FindEffectData(int uqid)
	{
		return m_EffectDataList[uqid];
	}

	#endregion

	/// <summary>
	/// PhotonManagerのOnPhotonPlayerDisconnectedだと部屋から即落ちなど、自分がPhotonPlayerオブジェクトを持ってない離脱には使えないので自前で.
	/// </summary>
	private void OnPhotonSuccessDisconnect()
	{
		// 切断する前にダイアログを開く
		SA.m_APILoadingCtrl.CloseRq();
		// The loading indicator is closed first so it does not sit over the failure dialog.
		DmodeChange( DIALOG_MODE.GAME_OVER_FAILED_INIT );
	}

	private void ForceCloseRetireLimit()
	{ 
		// Each retire-limit call is skipped when m_RetireLimit is null.
		if ( m_RetireLimit != null )
		{
			m_RetireLimit.ForceClose();
		}
	}

	private void DispRetireLimit(bool disp, float timelimit = 0f)
	{
		if( m_RetireLimit != null ) { m_RetireLimit.SetDisp(disp, timelimit); }
	}

	public void SetRetireLimit(float timelimit)
	{
		if(m_RetireLimit !=null) { m_RetireLimit.SetLimit(timelimit); }
	}

	#region Continue

	#region AUTO

	private void SetAuto()
	{
		// The next mode is chosen from the current one. Forced-auto tutorials alternate between
		// SPEED_1 and SPEED_2 and never pick NON. Solo cycles NON, SPEED_1, SPEED_2, then back to
		// NON. Coop toggles between NON and SPEED_1, and any other auto state in coop falls back
		// to NON. COOP is never chosen here.
		AUTO_MODE currentType = this.AutoMode;

		if(IsTutorialBattle && m_TutorialCtrl != null && m_TutorialCtrl.IsForceAutoTutorial())
		{
			if (currentType != AUTO_MODE.SPEED_1)
			{
				currentType = AUTO_MODE.SPEED_1;
			}
			else
			{
				currentType = AUTO_MODE.SPEED_2;
			}
		}
		else if(!this.IsCoop)
		{
			// ソロ
			if (currentType == AUTO_MODE.SPEED_2)
			{
				currentType = AUTO_MODE.NON;
			}
			else
			{
				// This adds 1 to the enum value, relying on the order of AUTO_MODE.
				currentType = currentType += 1;
			}
		}
		else if( currentType != AUTO_MODE.NON)
		{
			// コープでAutoモード中
			currentType = AUTO_MODE.NON;
		}
		else
		{
			// コープ
			currentType = AUTO_MODE.SPEED_1;
		}

		// 現在の戦闘速度通知を行う
		SetAuto(currentType);
	}

	/// <summary>
	/// Autoを設定する際に、Timescaleの制御も一緒に行う.
	/// </summary>
	/// <param name="autoMode"></param>
	public void SetAuto( AUTO_MODE autoMode )
	{
		// The mode is stored first so the TimeScale and UI updates below see the new value.
		this.AutoMode = autoMode;

		// timeScale is only applied when not paused, so a pause's frozen scale is not overwritten.
		// maximumDeltaTime is always scaled inversely with speed: at a DefaultTimeScale of 2 it
		// becomes 0.1.
		if( this.m_PauseMode == PAUSE_MODE.NONE )
		{
			// ポーズ中でなければ倍速を反映する.
			Time.timeScale = this.DefaultTimeScale;
		}

		// 各種デルタタイムを変化させないと、フレームレートに対して固定値としての飛距離などが変化するとバグる.
		Time.maximumDeltaTime = 0.2f / this.DefaultTimeScale;

		// The UI is told about the new mode even while paused.
		m_BattleUI.OnChangeAutoMode(this.AutoMode);
	}
	#endregion	

	#region ボタンコールバック.
	/// <summary>
	/// ゴールドコンティニューの確認ダイアログで、閉じるを選択した際のコールバック
	/// </summary>
	public void OnContinueGoldSelectNo()
	{
		// Declining closes the dialog, plays common sound 1 and returns to the game-over state.
		SA.m_CommonDialogCtrl.CloseRq();
		SA.m_SoundManagerCtrl.PlayCommonSE(1);

		DmodeChange( DIALOG_MODE.GAME_OVER_INIT );
	}

	/// <summary>
	/// ゴールドコンティニューの確認ダイアログで、YESを選択した際のコールバック
	/// </summary>
	public void OnContinueGoldSelectYes()
	{
		// While a coop continue cannot run yet, the dialog stays open and this handler
		// re-registers itself as the right-button callback. The press does nothing, and a later
		// press tries again.
		if ( !IsCoopContinueExecutable )
		{
			SA.m_CommonDialogCtrl.SetCallbackRButton( OnContinueGoldSelectYes );
			return;
		}

		SA.m_CommonDialogCtrl.CloseRq();
		// Accepting plays common sound 2 and starts the gold continue API state.
		SA.m_SoundManagerCtrl.PlayCommonSE(2);

		DmodeChange( DIALOG_MODE.CONTINUE_GAME_API_GOLD_INIT );
	}

	/// <summary>
	/// シルバーコンティニューの確認ダイアログで、閉じるを選択した際のコールバック
	/// </summary>
	public void OnContinueSilverSelectNo()
	{
		SA.m_CommonDialogCtrl.CloseRq();
		SA.m_SoundManagerCtrl.PlayCommonSE(1);

		DmodeChange( DIALOG_MODE.GAME_OVER_INIT );
	}

	/// <summary>
	/// シルバーコンティニューの確認ダイアログで、YESを選択した際のコールバック
	/// </summary>
	public void OnContinueSilverSelectYes()
	{
		// Same wait-and-rebind rule as the gold confirmation.
		if ( IsCoopContinueExecutable == false )
		{
			SA.m_CommonDialogCtrl.SetCallbackRButton( OnContinueSilverSelectYes );
			return;
		}

		SA.m_CommonDialogCtrl.CloseRq();
		SA.m_SoundManagerCtrl.PlayCommonSE(2);

		// This starts the silver continue API state.
		DmodeChange( DIALOG_MODE.CONTINUE_GAME_API_SILVER_INIT );
	}
	#endregion

	#region ゲームの中核のメソッドを別途実行.
	/// <summary>
	/// 攻撃を受けたプレイ対象のトータルダメージを足し込む.
	/// </summary>
	/// <param name="attacker">Attacker.</param>
	public void AddAllPlayerTotalDamage( BattlePlayer attacker, BattleDamageUtili.DamageResult damageRes )
	{
		// Damage is added to every player whose UnitId differs from the attacker's, not to the
		// attacker. Example: A deals 100 with B and C present, so B and C each gain 100
		// TotalDamage.
		for( int i = 0; i < m_AllPlayers.Count; ++i )
		{
			if( attacker.UnitId != m_AllPlayers[i].UnitId )
			{
				m_AllPlayers[i].TotalDamage += damageRes.m_Damage;
			}
		}
	}
	#endregion
	#endregion

	#endregion
}
