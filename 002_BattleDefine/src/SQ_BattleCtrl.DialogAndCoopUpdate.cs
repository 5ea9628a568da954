/*
 * Runs the battle's dialog flow and coop disconnect flow one step per frame, and orders the
 * post-camera updates in LateUpdate. UpdateDialog walks m_Dmode through game over, continue, gold
 * shop, escape and coop retire. In each INIT state it does one action and moves to a LOOP or WAIT
 * state. That state polls each frame until a dialog closes, a prefab finishes loading, an API
 * proxy finishes or the coop link drops. Dialog button callbacks then move m_Dmode on.
 * m_GameoverLasttime is a countdown shared across these states, and NaN switches it off.
 * UpdateCoop drives the Photon disconnect that the coop failure path waits on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class SQ_BattleCtrl : MonoBehaviour
{
	/// <summary>
	/// Returns false only when IsRunDmode is false. Every other path returns true, including modes
	/// that do nothing this frame. The switch reads m_Dmode once, so a DmodeChange made inside a
	/// case takes effect on the next call.
	/// </summary>
	private bool UpdateDialog()
	{
		if (!this.IsRunDmode)
		{
			return false;
		}
		// The countdown pauses in the four continue-API modes, so time does not run out while a
		// purchase request is in flight. NaN disables it entirely. Unscaled time keeps it running
		// while the battle time scale is paused. For example, 21 seconds set in coop drops by
		// about 0.0167 per frame at 60 fps.
		if (this.m_Dmode != SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_SILVER_INIT && this.m_Dmode != SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_SILVER_LOOP && this.m_Dmode != SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_INIT && this.m_Dmode != SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_LOOP && !float.IsNaN(this.m_GameoverLasttime))
		{
			this.m_GameoverLasttime -= Time.unscaledDeltaTime;
			// Clamps the value at zero so SetRetireLimit never receives a negative number.
			if (this.m_GameoverLasttime <= 0f)
			{
				this.m_GameoverLasttime = 0f;
			}
			this.SetRetireLimit(this.m_GameoverLasttime);
			if (this.m_GameoverLasttime <= 0f)
			{
				this.OnGameOverTimeup();
			}
		}
		switch (this.m_Dmode)
		{
		// Retiring reuses the game-over path. m_Retired later forces the failure branch in
		// GAME_OVER_LOAD_WAIT.
		case SQ_BattleCtrl.DIALOG_MODE.RETIRE_INIT:
		{
			this.m_Retired = true;
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_INIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.RETIRE_LOOP:
			break;
		// Closes any open common dialog first, because GAME_OVER_INIT waits until the common
		// dialog reports closed. m_MapTimeup also forces the failure branch.
		case SQ_BattleCtrl.DIALOG_MODE.MAP_TIMEUP_INIT:
		{
			this.m_MapTimeup = true;
			SA.m_CommonDialogCtrl.CloseRq();
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_INIT);
			break;
		}
		// Updates collision once, then passes through CLEAR_LOOP back to NONE on the following
		// frame.
		case SQ_BattleCtrl.DIALOG_MODE.CLEAR:
		{
			this.UpdateCharacterCollision();
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CLEAR_LOOP);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.CLEAR_LOOP:
		{
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.NONE);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_INIT:
		{
			// Stays in this state until the common dialog is closed, so the game-over panel never
			// opens on top of it.
			if (!SA.m_CommonDialogCtrl.IsClose())
			{
				break;
			}
			this.SoundManager.StopSE("se048");
			// The panel is loaded once and cached. The load callback may run later, which is why
			// GAME_OVER_LOAD_WAIT polls m_GameOver for null.
			if (this.m_GameOver == null)
			{
				ResourceUtil.LoadBattlePrefab("BattleUIGameOVer", delegate(string sName, GameObject prefab)
				{
					this.m_GameOver = UnityEngine.Object.Instantiate<GameObject>(prefab).GetComponent<BattleUIGameOver>();
					this.m_GameOver.m_GameOverReturnButton.SetOnPointerClickCallback(new Action(this.OnGameOverReturn), null);
					this.m_GameOver.m_GameOverContinueSilver.SetOnPointerClickCallback(new Action(this.OnGameOverContinueSilver), null);
					this.m_GameOver.m_GameOverContinueGold.SetOnPointerClickCallback(new Action(this.OnGameOverContinueGold), null);
					this.m_GameOver.m_GameOverFailedClose.SetOnPointerClickCallback(new Action(this.OnGameOverFailedClose), null);
					this.m_GameOver.m_GameOverFailedCloseScreen.SetOnPointerClickCallback(new Action(this.OnGameOverFailedClose));
					this.m_GameOver.transform.SetParent(this.m_UIDialogParent, false);
					// Moves the retire countdown to the last sibling so it draws over the newly
					// parented game-over panel.
					if (this.m_RetireLimit != null)
					{
						this.m_RetireLimit.transform.SetAsLastSibling();
					}
				}, false);
			}
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_LOAD_WAIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_LOAD_WAIT:
		{
			if (this.m_GameOver == null)
			{
				break;
			}
			bool unlimitedContinue = SVO.battle_quest.UnlimitedContinue;
			// Counts the continues left. For example, a limit of 3 with 2 used gives 1, so the
			// continue panel opens; with 3 used it gives 0 and the failure path runs, unless
			// continues are unlimited.
			int remainingContinues = SVO.battle_quest.ContinueLimitNum - SVO.m_QuestRegisterBattleVO.m_QuestContinue;
			if (this.m_Retired || (!unlimitedContinue && remainingContinues == 0) || this.m_MapTimeup)
			{
				// In coop the room must be left before the failure screen, so the flow goes
				// through the disconnect states first.
				if (!this.IsCoop)
				{
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_INIT);
				}
				else
				{
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_COOP_DISCONNECT_INIT);
				}
			}
			else
			{
				this.DispRetireLimit(true, this.m_GameoverLasttime);
				this.m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.OPEN);
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_LOOP);
				// IsContinueOpened limits the voice to the first panel opening after a death.
				// Returning from shop or confirm dialogs through GAME_OVER_INIT stays silent until
				// a continue resets the flag.
				if (!this.IsContinueOpened)
				{
					string randomVoice = this.Player.m_BattleVoice.GetRandomVoice("NeedContinue");
					if (!string.IsNullOrEmpty(randomVoice))
					{
						SQ_BattleCtrl.Instance.SoundManager.PlayVoice2D(randomVoice, 1f, 1f);
					}
					this.IsContinueOpened = true;
				}
			}
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_LOOP:
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_LOOP:
		{
			// The battle may still be running while the panel is shown. If the last wave ends on
			// the final map (for example m_StageNo 3 with map_num 3), the panel closes and the
			// battle is cleared instead.
			if (this.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP)
			{
				if (this.Map.IsAllWaveEnd)
				{
					if (this.Map.CurrentMapParam != null)
					{
						this.m_Map.ClearMap();
						this.m_BaseDebug.Log("MAP END:" + this.m_StageNo);
					}
					if (this.m_Map.IsAllMapEnd && this.m_StageNo >= this.RarityMast.map_num)
					{
						this.m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.CLOSE);
						this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CLEAR);
						base.StartCoroutine(this.CoroutineLastEnemyDestroy(null));
					}
				}
			}
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_CLOSE_TO_SHOP_DIALOG:
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_CLOSE_TO_CONTINUE_GOLD_CONFIRM_DIALOG:
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_CLOSE_TO_CONTINUE_SILVER_CONFIRM_DIALOG:
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_CLOSE_TO_ESCAPE_CONFIRM_DIALOG:
		{
			// Each of these states waits for the game-over panel's close animation to finish, then
			// opens the dialog its name points to.
			if (this.m_GameOver.IsCloseEnd)
			{
				switch (this.m_Dmode)
				{
				case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_CLOSE_TO_SHOP_DIALOG:
				{
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.SHOP_DIALOG_INIT);
					break;
				}
				case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_CLOSE_TO_CONTINUE_GOLD_CONFIRM_DIALOG:
				{
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GOLD_CONFIRM_DIALOG);
					break;
				}
				case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_CLOSE_TO_CONTINUE_SILVER_CONFIRM_DIALOG:
				{
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CONTINUE_SILVER_CONFIRM_DIALOG);
					break;
				}
				case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_CLOSE_TO_ESCAPE_CONFIRM_DIALOG:
				{
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.ESCAPE_CONFIRM_DIALOG);
					break;
				}
				}
			}
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_COOP_DISCONNECT_INIT:
		{
			// Switches to the wait state before requesting the disconnect. The wait state then
			// polls CoopIsDisconnected every frame.
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_COOP_DISCONNECT_WAIT);
			this.CoopDisconnect();
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_COOP_DISCONNECT_WAIT:
		{
			if (!this.CoopIsDisconnected())
			{
				break;
			}
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_INIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_INIT:
		{
			// The failure coroutine runs while dialog mode idles in GAME_OVER_FAILED_LOOP, which
			// still checks for a stage clear.
			base.StartCoroutine(this.CoroutineMissionFailed());
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_LOOP);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_END_INIT:
		{
			base.StartCoroutine(this.CoroutineMissionFailedEnd());
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_END_LOOP);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_END_LOOP:
			break;
		// Reached after a successful continue API call. It closes the panel, stops the countdown
		// with NaN and hides the limit display.
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_INIT:
		{
			this.m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.CLOSE);
			this.m_GameoverLasttime = float.NaN;
			this.DispRetireLimit(false, 0f);
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CONTINUE_CLOSE_WAIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_CLOSE_WAIT:
		{
			// A null panel skips the wait. Once the panel is closed it is destroyed, so the next
			// game over loads the prefab again.
			if (this.m_GameOver != null)
			{
				if (!this.m_GameOver.IsCloseEnd)
				{
					break;
				}
				MemUtil.SafeDestroy<BattleUIGameOver>(ref this.m_GameOver);
			}
			if (this.IsCoop)
			{
				this.m_BaseDebug.Log("Continue start!(Coop)");
				// If the coop battle has already reached its game-over wait, the continue is
				// turned into a clear instead of a revival.
				if (this.m_Mode == SQ_BattleCtrl.MODE.COOP_GAMEOVER_WAIT)
				{
					this.m_BaseDebug.Log("GameOver Already!!");
					this.SetResult("clear");
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CLEAR);
					base.StartCoroutine(this.CoroutineClear());
					break;
				}
				// Returns here each frame without counting the continue until
				// IsCoopContinueExecutable becomes true.
				if (!this.IsCoopContinueExecutable)
				{
					break;
				}
				// Other players receive the resurrection event before the local revival happens.
				SA.m_PhotonNetworkCtrl.SendResurrection(new CoopResurrectionEventVO(this.m_Player));
			}
			this.m_BaseDebug.Log("Continue start!");
			this.IsContinueOpened = false;
			// Increments the continue count, which feeds the remaining-continue calculation in
			// GAME_OVER_LOAD_WAIT.
			SVO.m_QuestRegisterBattleVO.m_QuestContinue++;
			for (int i = 0; i < this.m_AllPlayers.Count; i++)
			{
				BattlePlayer battlePlayer = this.m_AllPlayers[i];
				// Only player and NPC characters have their charge and every non-null skill
				// refilled.
				if (battlePlayer.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER || battlePlayer.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC)
				{
					battlePlayer.ChargeMax();
					for (int j = 0; j < battlePlayer.Skills.Length; j++)
					{
						BattleSkill battleSkill = battlePlayer.Skills[j];
						if (battleSkill != null)
						{
							battleSkill.ChargeMax();
						}
					}
				}
			}
			this.m_BattleUI.UICanvasGroup.blocksRaycasts = true;
			this.m_BattleUI.CharacterFace.Reset(this.m_Player);
			// Switch buttons are indexed in parallel with m_BackGroundPlayers. Null slots keep
			// their old button state.
			for (int k = 0; k < this.m_BackGroundPlayers.Count; k++)
			{
				if (this.m_BackGroundPlayers[k] != null)
				{
					this.m_BattleUI.CharacterSwitchButtons[k].Reset(this.m_BackGroundPlayers[k]);
				}
			}
			// Restarts se048, which GAME_OVER_INIT stopped, but only when the go guide is open.
			if (this.m_BattleUI.CurrentGuidGoType == BattleUI.GuidGoType.Open)
			{
				this.SoundManager.PlaySe2D("se048", 1f, 1f);
			}
			// Only single play clears the system-pause time scale and re-arms the time-up
			// animation. Coop skips both.
			if (!this.IsCoop)
			{
				SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE, 1f, -1f);
				if (this.m_TimeUp != null)
				{
					this.m_TimeUp.Reset(new Action(this.OnCompleteTimeUpAnim));
				}
			}
			this.Map.ResetContinue();
			// Only the local player is put into CONTINUE mode here. NPCs are set to WAIT later in
			// CONTINUE_LOOP.
			for (int l = 0; l < this.m_FieldPlayers.Count; l++)
			{
				BattlePlayer fieldPlayer = this.m_FieldPlayers[l];
				if (fieldPlayer == this.m_Player)
				{
					fieldPlayer.ModeChange(BattleDefine.CHARA_MODE.CONTINUE);
				}
			}
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CONTINUE_LOOP);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_LOOP:
		{
			// Waits until m_ModeTime passes 1.3. In single play it then revives and refills the
			// gimmicks of a GIMMICK_ALIVE clear condition and returns NPCs to WAIT before resuming
			// the battle loop.
			if (this.m_ModeTime > 1.3f)
			{
				if (!this.IsCoop)
				{
					if (this.Map.CurrentMapParam != null && this.Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE)
					{
						for (int m = 0; m < this.Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks.Count; m++)
						{
							BattleGimmick battleGimmick = this.Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks[m];
							battleGimmick.ChargeMax();
							this.Map.ReliveGimmick(battleGimmick);
						}
					}
					for (int n = 0; n < this.m_FieldPlayers.Count; n++)
					{
						BattlePlayer fieldPlayer = this.m_FieldPlayers[n];
						if (fieldPlayer.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC)
						{
							fieldPlayer.ModeChange(BattleDefine.CHARA_MODE.WAIT);
						}
					}
				}
				else
				{
					this.m_BaseDebug.Log("CONTINUE_COOP");
				}
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.NONE);
				this.ModeChangeBattleLoop();
			}
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.PLAYER_DEAD_END:
			break;
		case SQ_BattleCtrl.DIALOG_MODE.PLAYER_DEAD_FINISH:
		{
			// Single play has no countdown. Coop gives 21 seconds before OnGameOverTimeup. Both
			// paths fetch the gold shop list before the game-over panel appears.
			if (!this.IsCoop)
			{
				this.m_GameoverLasttime = float.NaN;
			}
			else
			{
				this.m_GameoverLasttime = 21f;
			}
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GOLD_SHOP_LIST_API_INIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GOLD_SHOP_LIST_API_INIT:
		{
			if (!SA.m_CommonDialogCtrl.IsClose())
			{
				break;
			}
			this.m_BaseDebug.Log("GOLD_SHOP_LIST_API_INIT");
			// Stores the request in m_BaseProxy, which the LOOP state polls. The loading overlay
			// stays open until the proxy finishes.
			this.m_BaseProxy = GoldShopProxy.List();
			SA.m_APILoadingCtrl.OpenRq();
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GOLD_SHOP_LIST_API_LOOP);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GOLD_SHOP_LIST_API_LOOP:
		{
			if (!this.m_BaseProxy.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			// A status code of 1 is handled as an error. HandleError receives the error code and
			// the INIT mode that issued the request.
			if (this.m_BaseProxy.GetStatusCode() == 1)
			{
				this.HandleError(this.m_BaseProxy.GetErrorCode(), SQ_BattleCtrl.DIALOG_MODE.GOLD_SHOP_LIST_API_INIT);
			}
			else
			{
				// Clears the proxy, then waits for the loading overlay to close before rebuilding
				// the game-over panel.
				this.m_BaseProxy = null;
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GOLD_SHOP_LIST_API_CLOSE_LOOP);
			}
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.GOLD_SHOP_LIST_API_CLOSE_LOOP:
		{
			if (!SA.m_APILoadingCtrl.IsClose())
			{
				break;
			}
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_INIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_INIT:
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_SILVER_INIT:
		{
			if (!SA.m_CommonDialogCtrl.IsClose())
			{
				break;
			}
			this.m_BaseDebug.Log("CONTINUE_GAME_API");
			if (!this.IsCoop)
			{
				// The argument is true for gold and false for silver. Coop uses a separate proxy
				// call.
				this.m_BaseProxy = GoldShopProxy.ContinueGame(this.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_INIT);
			}
			else
			{
				this.m_BaseProxy = GoldShopProxy.CoopContinueGame(this.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_INIT);
			}
			SA.m_APILoadingCtrl.OpenRq();
			// The LOOP mode matches the currency so the error path can map back to the matching
			// INIT mode.
			this.DmodeChange((this.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_INIT) ? SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_LOOP : SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_SILVER_LOOP);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_LOOP:
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_SILVER_LOOP:
		{
			if (!this.m_BaseProxy.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			if (this.m_BaseProxy.GetStatusCode() == 1)
			{
				this.HandleError(this.m_BaseProxy.GetErrorCode(), (this.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_LOOP) ? SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_GOLD_INIT : SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GAME_API_SILVER_INIT);
			}
			else
			{
				this.m_BaseProxy = null;
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CONTINUE_INIT);
			}
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.SHOP_DIALOG_INIT:
		{
			// No returns to the game-over panel and Yes opens the in-app purchase list. The middle
			// slot gets a blank label and an empty callback.
			SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_GOLD_HEAD"), text_mast_Proxy.Get_string("BATTLE_TEXT_SHORT_GOLD_TITLE") + text_mast_Proxy.Get_string("BATTLE_TEXT_SHORT_GOLD_DESC"), true, text_mast_Proxy.Get_string("TEXT_NO"), delegate
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(1);
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_INIT);
			}, false, " ", delegate
			{
			}, true, text_mast_Proxy.Get_string("TEXT_YES"), delegate
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(0);
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.SHOP_IAP_DIALOG_INIT);
			}, false, false, AnimatorUpdateMode.UnscaledTime, null);
			SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.SHOP_DIALOG_LOOP);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.SHOP_DIALOG_LOOP:
			break;
		case SQ_BattleCtrl.DIALOG_MODE.SHOP_IAP_DIALOG_INIT:
		{
			this.OpenIapList();
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.SHOP_IAP_DIALOG_LOOP);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.SHOP_IAP_DIALOG_LOOP:
			break;
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_GOLD_CONFIRM_DIALOG:
		{
			// The gold cost for a continue is formatted into the message. The commercial-law
			// button is enabled only in single play.
			SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_GOLD_HEAD"), string.Format(text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_GOLD_CONFIRM"), SVO.gold_shop.GetCost(GoldShopListVO.CATEGORY.CONTINUE_GAME)) + "\n" + text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_CONFIRM"), true, text_mast_Proxy.Get_string("TEXT_NO"), new Action(this.OnContinueGoldSelectNo), false, " ", delegate
			{
			}, true, text_mast_Proxy.Get_string("TEXT_YES"), new Action(this.OnContinueGoldSelectYes), false, false, AnimatorUpdateMode.UnscaledTime, null);
			SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
			SA.m_CommonDialogCtrl.EnableMessageRichText(true);
			if (!this.IsCoop)
			{
				SA.m_CommonDialogCtrl.SetActiveCommercialLawButton(true);
			}
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CONTINUE_CONFIRM_WAIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_SILVER_CONFIRM_DIALOG:
		{
			SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_SILVER_HEAD"), string.Format(text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_SILVER_CONFIRM"), SVO.gold_shop.GetCostSilver(GoldShopListVO.CATEGORY.CONTINUE_GAME)) + "\n" + text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_CONFIRM"), true, text_mast_Proxy.Get_string("TEXT_NO"), new Action(this.OnContinueSilverSelectNo), false, " ", delegate
			{
			}, true, text_mast_Proxy.Get_string("TEXT_YES"), new Action(this.OnContinueSilverSelectYes), false, false, AnimatorUpdateMode.UnscaledTime, null);
			SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
			SA.m_CommonDialogCtrl.EnableMessageRichText(true);
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CONTINUE_CONFIRM_WAIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.ESCAPE_CONFIRM_DIALOG:
		{
			// Single play offers three choices: No goes back to the panel, Yes goes to failure,
			// and Retry sets NONE and switches the battle to RETRY_INIT.
			if (!this.IsCoop)
			{
				SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("BATTLE_TEXT_ESCAPE_HEAD"), text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_ESCAPE_CONFIRM") + "\n" + text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_CONFIRM"), true, text_mast_Proxy.Get_string("TEXT_NO"), delegate
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE(1);
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_INIT);
				}, true, text_mast_Proxy.Get_string("TEXT_YES"), delegate
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE(0);
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_INIT);
				}, true, text_mast_Proxy.Get_string("TEXT_BATTLE_RETRY"), delegate
				{
					SA.m_CommonDialogCtrl.CloseRq();
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.NONE);
					this.ModeChange(SQ_BattleCtrl.MODE.RETRY_INIT);
				}, false, false, AnimatorUpdateMode.UnscaledTime, null);
			}
			else
			{
				SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("BATTLE_TEXT_ESCAPE_HEAD"), text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_ESCAPE_CONFIRM") + "\n" + text_mast_Proxy.Get_string("BATTLE_TEXT_CONTINUE_CONFIRM"), true, text_mast_Proxy.Get_string("TEXT_NO"), delegate
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE(1);
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_INIT);
				}, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_YES"), delegate
				{
					// Coop Yes stops the countdown first so a timeup cannot fire during the
					// disconnect.
					this.m_GameoverLasttime = float.NaN;
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE(0);
					this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.GAME_OVER_FAILED_COOP_DISCONNECT_INIT);
				}, false, false, AnimatorUpdateMode.UnscaledTime, null);
			}
			SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
			// Every confirm dialog waits in CONTINUE_CONFIRM_WAIT, which does nothing. Only the
			// dialog's button callbacks change the mode.
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CONTINUE_CONFIRM_WAIT);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.CONTINUE_CONFIRM_WAIT:
			break;
		case SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_INIT:
		{
			// The retire panel is loaded once, kept inactive and passed to OpenRq as extra dialog
			// content.
			if (this.m_PauseRetire == null)
			{
				ResourceUtil.LoadBattlePrefab("BattleUIRetire", delegate(string iName, GameObject aObj)
				{
					this.m_PauseRetire = UnityEngine.Object.Instantiate<GameObject>(aObj).GetComponent<BattleUIRetire>();
					this.m_PauseRetire.gameObject.SetActive(false);
				}, false);
			}
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_LOAD);
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_LOAD:
		{
			if (this.m_PauseRetire == null)
			{
				break;
			}
			SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("BATTLE_TEXT_PAUSE_RETIRE_TITLE"), null, true, text_mast_Proxy.Get_string("TEXT_NO"), delegate
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(1);
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_NO_LOOP);
			}, false, " ", delegate
			{
			}, true, text_mast_Proxy.Get_string("TEXT_YES"), delegate
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(0);
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_YES_LOOP);
			}, false, false, AnimatorUpdateMode.UnscaledTime, this.m_PauseRetire.gameObject);
			SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
			this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_LOOP);
			this.m_PauseRetire.gameObject.SetActive(true);
			this.m_PauseRetire.Init();
			break;
		}
		case SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_LOOP:
			break;
		case SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_YES_LOOP:
		case SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_NO_LOOP:
		{
			// After the dialog closes, the panel is hidden and re-parented under the battle UI.
			// Yes records "abort" and goes through RETIRE_INIT, so the failure path follows.
			if (!SA.m_CommonDialogCtrl.IsClose())
			{
				break;
			}
			this.m_PauseRetire.gameObject.SetActive(false);
			this.m_PauseRetire.transform.SetParent(this.m_BattleUI.transform, false);
			if (this.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.COOP_RETIRE_YES_LOOP)
			{
				this.SetResult("abort");
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.RETIRE_INIT);
			}
			else
			{
				this.DmodeChange(SQ_BattleCtrl.DIALOG_MODE.NONE);
			}
			break;
		}
		}
		return true;
	}

	/// <summary>
	/// In DISCONNECT_INIT a connected client leaves the room and disconnects under a loading
	/// overlay. The Disconnect callback then moves the mode from DISCONNECT_WAIT to
	/// DISCONNECTED_LOOP. An unconnected client goes there directly.
	/// </summary>
	private void UpdateCoop()
	{
		if (this.m_CoopMode == SQ_BattleCtrl.COOP_MODE.NONE)
		{
			return;
		}
		switch (this.m_CoopMode)
		{
		case SQ_BattleCtrl.COOP_MODE.ISCONNECTED_LOOP:
			break;
		case SQ_BattleCtrl.COOP_MODE.DISCONNECT_INIT:
		{
			if (SA.m_PhotonNetworkCtrl.IsConnected())
			{
				SA.m_APILoadingCtrl.OpenRq();
				SA.m_PhotonNetworkCtrl.LeaveRoom(null, null);
				SA.m_PhotonNetworkCtrl.Disconnect(delegate
				{
					SA.m_APILoadingCtrl.CloseRq();
					this.CoopModeChange(SQ_BattleCtrl.COOP_MODE.DISCONNECTED_LOOP);
				});
				this.CoopModeChange(SQ_BattleCtrl.COOP_MODE.DISCONNECT_WAIT);
			}
			else
			{
				this.CoopModeChange(SQ_BattleCtrl.COOP_MODE.DISCONNECTED_LOOP);
			}
			break;
		}
		case SQ_BattleCtrl.COOP_MODE.DISCONNECT_WAIT:
			break;
		case SQ_BattleCtrl.COOP_MODE.DISCONNECTED_LOOP:
			break;
		}
	}

	/// <summary>
	/// Nothing runs until the battle camera exists. The camera updates first so that character
	/// positions, non-null billboards and the UI all use its final pose for this frame.
	/// </summary>
	private void LateUpdate()
	{
		if (this.BattleCamera == null)
		{
			return;
		}
		this.BattleCamera.UpdateManual();
		this.UpdateCharacterAfterPos();
		if (this.m_BattleBillboards.Count > 0)
		{
			for (int i = 0; i < this.m_BattleBillboards.Count; i++)
			{
				if (this.m_BattleBillboards[i] != null)
				{
					this.m_BattleBillboards[i].UpdateManual();
				}
			}
		}
		if (this.m_BattleUI != null)
		{
			this.m_BattleUI.LateUpdateAfterCamera();
		}
	}
}
