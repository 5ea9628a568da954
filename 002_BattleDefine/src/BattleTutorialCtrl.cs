/*
 * Runs scripted battle tutorials as Unity coroutines. CoPlayTutorial takes a tutorial master
 * record, sets whether the auto button may be used, then dispatches on its tutorial_id to one step
 * coroutine and yields until that step ends. Each step locks or unlocks input and pause flags on
 * the BattleUI and SQ_BattleCtrl singletons, opens guide windows with the record's texts, and
 * polls battle state once per frame until its condition holds, then closes the window and restores
 * input. Tap hints go through StartDispTapIcon and EndDispTapIcon, which share m_CurrentTapIcon
 * and m_TapCheckCoroutine, so each Start is matched by an End before the next Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TutorialBattleConst = BattleTutorialCtrl.TutorialId;

/// <summary>
/// バトルチュートリアルコントローラ
/// </summary>
public class BattleTutorialCtrl : MonoBehaviour {

	#region TutorialId
	/// <summary>
	/// チュートリアルID
	/// </summary>
	public enum TutorialId
	{
		/// <summary>
		/// 1-0-1A
		/// </summary>
		TUTORIAL_1_0_1A = 1011,
		/// <summary>
		/// 1-0-1B
		/// </summary>
		TUTORIAL_1_0_1B = 1012,
		/// <summary>
		/// 1-0-2
		/// </summary>
		TUTORIAL_1_0_2 = 1022,
		/// <summary>
		/// 1-0-3
		/// </summary>
		TUTORIAL_1_0_3 = 1032,
		/// <summary>
		/// 1-0-4
		/// </summary>
		TUTORIAL_1_0_4 = 1042,
		/// <summary>
		/// 1-0-5
		/// </summary>
		TUTORIAL_1_0_5 = 1052,
		/// <summary>
		/// 1-1-1
		/// </summary>
		TUTORIAL_1_1_1 = 1111,
		/// <summary>
		/// 1-1-2
		/// </summary>
		TUTORIAL_1_1_2 = 1121,
		/// <summary>
		/// 1-1-5
		/// </summary>
		TUTORIAL_1_1_5 = 1152,
		/// <summary>
		/// 1-2-1A
		/// </summary>
		TUTORIAL_1_2_1A = 1211,
		/// <summary>
		/// 1-2-1B
		/// </summary>
		TUTORIAL_1_2_1B = 1212,
		/// <summary>
		/// 1-2-2
		/// </summary>
		TUTORIAL_1_2_2 = 1222,
		/// <summary>
		/// 1-2-3
		/// </summary>
		TUTORIAL_1_2_3 = 1232,
		/// <summary>
		/// 1-2-4
		/// </summary>
		TUTORIAL_1_2_4 = 1242,
		/// <summary>
		/// 1-3-1A
		/// </summary>
		TUTORIAL_1_3_1A = 1311,
		/// <summary>
		/// 1-3-1B
		/// </summary>
		TUTORIAL_1_3_1B = 1312,
		/// <summary>
		/// 1-4-1
		/// </summary>
		TUTORIAL_1_4_1 = 1412,
		/// <summary>
		/// 1-4-1 2度目
		/// </summary>
		TUTORIAL_1_4_1B = 9412,
		/// <summary>
		/// ランキング大会3-1-1
		/// </summary>
		TUTORIAL_3_1_1 = 3112
	}

	/// <summary>
	/// チュートリアル発生タイミング
	/// </summary>
	public enum TutorialTiming
	{
		/// <summary>
		/// なし
		/// </summary>
		NONE			= 0,
		/// <summary>
		/// プレイヤー登場時
		/// </summary>
		ENRTY_PLAYER	= 1,
		/// <summary>
		/// ウェーブ開始時
		/// </summary>
		START_WAVE		= 2,
		/// <summary>
		/// チュートリアルポップアップ終了
		/// </summary>
		END_TUTORIAL_POP = 3,
	}

	/// <summary>
	/// ガイド表示
	/// </summary>
	private static readonly float GUIDE_WINDOW_NO_AUTO_CLOSE = -1.0f;
	/// <summary>
	/// ガイド表示　デフォルト表示時間
	/// </summary>
	private static readonly float GUIDE_WINDOW_CLOSE_DEFAULT_TIME = 5.0f;
	#endregion
	/// <summary>
	/// Offset in the button's local space. StartDispTapIcon runs it through the button's
	/// localToWorldMatrix, so it follows the button's scale and rotation. With a unit scale, the
	/// icon sits 40 units right of and 40 below the button pivot.
	/// </summary>
	private static readonly Vector3 TAPICON_OFFSET = new Vector3(40.0f, -40.0f, 0.0f);

	/// <summary>
	/// Chooses the finger flip, finger offset, rotation and tap-effect offset that StartDispTapIcon
	/// applies to the TutorialTapIcon component.
	/// </summary>
	enum TapIconType
	{
		NORMAL,
		FOR_CHANGE,
		FOR_SPECIAL_SKILL,
	}

	/// <summary>
	/// チュートリアル表示中のタップアイコン
	/// </summary>
	private RectTransform m_CurrentTapIcon;
	/// <summary>
	/// Handle of the CoCheckTapAnimation run started by StartDispTapIcon. EndDispTapIcon stops it
	/// and sets it back to null.
	/// </summary>
	private Coroutine m_TapCheckCoroutine;
	/// チュートリアル関係の処理で使っているwaitCommonは少し長いか
	private WaitForSeconds m_WaitALittle = new WaitForSeconds(0.5f);

	/// <summary>
	/// クエストID:1-1の2ウェーブ目の警告表示完了フラグ
	/// </summary>
	private bool m_IsAlertEffectComplete = true;
	/// <summary>
	/// Set at the start of CoPlayTutorial and not cleared in this class. IsForceAutoTutorial reads
	/// it and returns false until the first CoPlayTutorial call.
	/// </summary>
	private tutorial_battle_mast_VO m_TutorialVo;

	#region Test
	/// <summary>
	/// Entry point, to be started or yielded as a coroutine. An id that matches no case below gets
	/// only the auto-button configuration and ends at once. Ids 1_0_4 and 1_0_5 map to the
	/// CoTutorial1_0_4C and CoTutorial1_0_5C variants.
	/// </summary>
	public System.Collections.IEnumerator CoPlayTutorial( tutorial_battle_mast_VO tutorialVo )
	{
		// Stored before the switch so IsForceAutoTutorial answers for this tutorial for as long as
		// it runs.
		m_TutorialVo = tutorialVo;
		// 自動操作ONOFF切り替えの可否
		TutorialAutoButtonConfig(tutorialVo.tutorial_id);

		switch (tutorialVo.tutorial_id)
		{
			case (int)TutorialBattleConst.TUTORIAL_1_0_1A:       yield return StartCoroutine( CoTutorial1_0_1A( tutorialVo ) ); break;
			case (int)TutorialBattleConst.TUTORIAL_1_0_1B:       yield return StartCoroutine( CoTutorial1_0_1B( tutorialVo ) ); break;
			case (int)TutorialBattleConst.TUTORIAL_1_0_2:        yield return StartCoroutine( CoTutorial1_0_2( tutorialVo ) ); break;
			case (int)TutorialBattleConst.TUTORIAL_1_0_3:        yield return StartCoroutine( CoTutorial1_0_3( tutorialVo ) ); break;
			case (int)TutorialBattleConst.TUTORIAL_1_0_4:        yield return StartCoroutine( CoTutorial1_0_4C( tutorialVo ) ); break;
			case (int)TutorialBattleConst.TUTORIAL_1_0_5:        yield return StartCoroutine( CoTutorial1_0_5C( tutorialVo ) ); break;

			case (int)TutorialBattleConst.TUTORIAL_1_1_1:        yield return StartCoroutine( CoTutorial1_1_1( tutorialVo ) ); break;
			case (int)TutorialBattleConst.TUTORIAL_1_1_2:        yield return StartCoroutine( CoTutorial1_1_2( tutorialVo ) ); break;
			case (int)TutorialBattleConst.TUTORIAL_1_1_5:        yield return StartCoroutine( CoTutorial1_1_5( tutorialVo ) ); break;

			case (int)TutorialBattleConst.TUTORIAL_1_2_1B:       yield return StartCoroutine( CoTutorial1_2_1B( tutorialVo ) ); break;
			case (int)TutorialBattleConst.TUTORIAL_1_2_2:        yield return StartCoroutine( CoTutorial1_2_2( tutorialVo ) ); break;

			case (int)TutorialBattleConst.TUTORIAL_1_3_1B:       yield return StartCoroutine( CoTutorial1_3_1B( tutorialVo ) ); break;

			case (int)TutorialBattleConst.TUTORIAL_1_4_1:        yield return StartCoroutine( CoTutorial1_4_1( tutorialVo ) ); break;
		}
	}
	/// <summary>
	/// Empties the first skill's charge, stops it from refilling, grays its button, and pauses
	/// every player's super skill gauge. It ends in the same frame without waiting. CoTutorial1_0_2
	/// later refills the skill and clears IsPauseCharge.
	/// </summary>
	private IEnumerator CoTutorial1_0_1A(tutorial_battle_mast_VO tutorialVo)
	{
		
		BattleSkill skill = SQ_BattleCtrl.Instance.Player.Skills[0];
		skill.ChargeEmpty();
		skill.IsPauseCharge = true;
		BattleUI.Instance.SkillButtons[0].SetGrayout( true );

		SetActiveSuperSkillGauge( false );
		
		yield break;
	}
	/// <summary>
	/// Turns off all five input kinds, then teaches attacking: only the attack button is re-enabled
	/// until EnemyNum reaches 0. Next the stick is enabled and the step waits for CurrentGuidGoType
	/// to become Close. The stick and attack stay enabled afterwards; skill, super skill and change
	/// stay disabled.
	/// </summary>
	private IEnumerator CoTutorial1_0_1B(tutorial_battle_mast_VO tutorialVo)
	{
		
		BattleUI.Instance.IsEnableInputStick   = false;
		BattleUI.Instance.IsEnableAttackButton = false;
		BattleUI.Instance.IsEnableSkillButton  = false;
		BattleUI.Instance.IsEnableSuperSkillButton = false;
		BattleUI.Instance.IsEnableChangeButton = false;

		// m_WaitALittle is one shared WaitForSeconds of 0.5 seconds, reused on every yield.
		yield return m_WaitALittle;
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.AttackButton, tutorialVo.addtext1, GUIDE_WINDOW_NO_AUTO_CLOSE);
		StartDispTapIcon( SA.m_TutorialManager.TutorialTapIcon.GetRectTransform(), BattleUI.Instance.AttackButton.transform, TapIconType.NORMAL );
		BattleUI.Instance.IsEnableAttackButton = true;
		// Checked once per frame. If EnemyNum is already 0, the loop is skipped and the window
		// closes straight away.
		while( SQ_BattleCtrl.Instance.EnemyNum > 0 )
		{
			yield return null;
		}
		EndDispTapIcon();
		SA.m_TutorialManager.GuideWindow.Close();

		yield return m_WaitALittle;
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text2, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
		// 前方フリック付き

		SA.m_TutorialManager.TutorialVirtualPadIcon.gameObject.SetActive( true );
		BattleUI.Instance.IsEnableInputStick = true;
		// The virtual pad icon stays visible until the battle UI reports its go-guide as closed.
		while( BattleUI.Instance.CurrentGuidGoType != BattleUI.GuidGoType.Close )
		{
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();

		SA.m_TutorialManager.TutorialVirtualPadIcon.gameObject.SetActive( false );
		
		yield break;
	}
	/// <summary>
	/// Pauses the battle and locks input, then moves the player to (6,0,0) facing right. It fills
	/// the first skill and enables only the skill button, and waits for the skill to start and then
	/// to end. After that it enables the stick and attack and waits until m_Mode reaches
	/// WAVE_OUT_LOOP.
	/// </summary>
	private IEnumerator CoTutorial1_0_2(tutorial_battle_mast_VO tutorialVo)
	{
		SQ_BattleCtrl.Instance.IsTutorialPause = true;
		BattleUI.Instance.IsEnableInputStick   = false;
		BattleUI.Instance.IsEnableAttackButton = false;
		BattleUI.Instance.IsEnableSkillButton  = false;
		BattleUI.Instance.IsEnableSuperSkillButton = false;
		BattleUI.Instance.IsEnableChangeButton = false;

		BattleUI.Instance.AttackButton.SetGrayout( true );
		yield return m_WaitALittle;
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );

		Vector3 targetPos = new Vector3(6.0f,0.0f,0.0f);
		// Direction from the current position to the target. For a player at (2,0,1) this gives
		// (4,0,-1); SetPos receives both values.
		Vector3 moveVec = targetPos - SQ_BattleCtrl.Instance.Player.transform.position;

		SQ_BattleCtrl.Instance.Player.SetPos( targetPos, moveVec );
		SQ_BattleCtrl.Instance.Player.IsLeft = false;

		BattleSkill skill = SQ_BattleCtrl.Instance.Player.Skills[0];
		skill.ChargeMax();
		skill.IsPauseCharge = false;
		BattleUI.Instance.SkillButtons[0].SetGrayout( false );

		StartDispTapIcon( SA.m_TutorialManager.TutorialTapIcon.GetRectTransform(), BattleUI.Instance.SkillButtons[0].transform, TapIconType.NORMAL );

		BattleUI.Instance.IsEnableSkillButton  = true;
		// The tutorial pause is lifted only after the position, the charge and the button are set,
		// so the battle resumes with the skill already ready.
		SQ_BattleCtrl.Instance.IsTutorialPause = false;
		// The first loop ends when the skill starts, which removes the hint. The loop after it
		// waits for the skill to finish before the second guide opens.
		while( !SQ_BattleCtrl.Instance.Player.IsSkill )
		{
			yield return null;
		}

		EndDispTapIcon();
		SA.m_TutorialManager.GuideWindow.Close();

		while( SQ_BattleCtrl.Instance.Player.IsSkill )
		{
			yield return null;
		}

		yield return m_WaitALittle;
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text2, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );

		SA.m_TutorialManager.TutorialDashIcon.gameObject.SetActive( true );
		
		BattleUI.Instance.IsEnableInputStick   = true;
		BattleUI.Instance.IsEnableAttackButton = true;
		BattleUI.Instance.AttackButton.SetGrayout( false );

		// This waits on the battle mode, not on the enemy count, so the dash icon stays up until
		// the wave-out phase begins.
		while( SQ_BattleCtrl.Instance.m_Mode != SQ_BattleCtrl.MODE.WAVE_OUT_LOOP )
		{
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();

		SA.m_TutorialManager.TutorialDashIcon.gameObject.SetActive( false );

		yield break;
	}
	/// <summary>
	/// Pauses with all input off and waits for auto mode to be turned on. The AutoButton stays
	/// interactive here because this id is listed in IsAutoTutorial. The battle then resumes with
	/// input back on, and the guide and tap icon stay until one of the loop's exit conditions below
	/// holds.
	/// </summary>
	private IEnumerator CoTutorial1_0_3(tutorial_battle_mast_VO tutorialVo)
	{
		SQ_BattleCtrl.Instance.IsTutorialPause = true;
		BattleUI.Instance.IsEnabledInput( false );
		BattleUI.Instance.AttackButton.SetGrayout( true );
		BattleUI.Instance.SkillButtons[0].SetGrayout( true );

		yield return m_WaitALittle;
		// ここからオート説明
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
		StartDispTapIcon( SA.m_TutorialManager.TutorialMiniTapIcon, BattleUI.Instance.AutoButton.transform, TapIconType.NORMAL );

		// Exits as soon as AutoMode is anything other than NON.
		while( SQ_BattleCtrl.Instance.AutoMode == SQ_BattleCtrl.AUTO_MODE.NON )
		{
			yield return null;
		}

		SQ_BattleCtrl.Instance.IsTutorialPause = false;
		BattleUI.Instance.IsEnabledInput( true );
		BattleUI.Instance.AttackButton.SetGrayout( false );
		BattleUI.Instance.SkillButtons[0].SetGrayout( false );

		// The map index is taken after unpausing. If the snapshot is 2, the loop keeps holding
		// while the index is still 2 and stops once it becomes 3.
		int currentMapIndex = SQ_BattleCtrl.Instance.Map.CurrentMapIndex;
		
		// The guide holds until the battle leaves its loop, the map moves to a later index, or
		// auto mode is turned off again.
		while (SQ_BattleCtrl.Instance.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP && SQ_BattleCtrl.Instance.Map != null
			 && currentMapIndex >= SQ_BattleCtrl.Instance.Map.CurrentMapIndex
			 && SQ_BattleCtrl.Instance.AutoMode != SQ_BattleCtrl.AUTO_MODE.NON)
			{
				yield return null;
			}

		// The tap hint on the auto button stays until here, even after auto mode is already on.
		EndDispTapIcon();
		SA.m_TutorialManager.GuideWindow.Close();
		
		yield break;
	}
	/// <summary>
	/// Shows one guide page without changing input or pause. It holds until the battle leaves
	/// BATTLE_LOOP or the map index advances. Auto switching is locked for this id, because
	/// IsForceAutoTutorial returns true for it.
	/// </summary>
	private IEnumerator CoTutorial1_0_4C(tutorial_battle_mast_VO tutorialVo)
	{
		yield return m_WaitALittle;
		
		// ここからアイテム説明
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
		int currentMapIndex = SQ_BattleCtrl.Instance.Map.CurrentMapIndex;
		while (SQ_BattleCtrl.Instance.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP && SQ_BattleCtrl.Instance.Map != null
			&& currentMapIndex >= SQ_BattleCtrl.Instance.Map.CurrentMapIndex)
		{
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();

		yield break;
	}
	/// <summary>
	/// Pauses with input off and shows two guide pages. Each page closes on any current touch or a
	/// held left mouse button, checked once per frame. Pause and input are restored before the
	/// second window closes.
	/// </summary>
	private IEnumerator CoTutorial1_0_5C(tutorial_battle_mast_VO tutorialVo)
	{
		SQ_BattleCtrl.Instance.IsTutorialPause = true;
		BattleUI.Instance.IsEnabledInput( false );

		yield return m_WaitALittle;
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
		
		while( Input.touchCount <= 0 && !Input.GetMouseButton( 0 ) )
		{
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();

		yield return m_WaitALittle;
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text2, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
		while( Input.touchCount <= 0 && !Input.GetMouseButton( 0 ) )
		{
			yield return null;
		}

		SQ_BattleCtrl.Instance.IsTutorialPause = false;
		BattleUI.Instance.IsEnabledInput( true );

		SA.m_TutorialManager.GuideWindow.Close();

		yield break;
	}
	/// <summary>
	/// Hides the first character switch button and blocks character changes. It pauses the super
	/// skill gauge unless SVO.battle_quest.difficulty equals 3. It ends in the same frame.
	/// </summary>
	private IEnumerator CoTutorial1_1_1(tutorial_battle_mast_VO tutorialVo)
	{
		BattleUI.Instance.CharacterSwitchButtons[0].gameObject.SetActive( false );

		SQ_BattleCtrl.Instance.IsDisableChange = true;

		if( SVO.battle_quest.difficulty != 3 )
		{
			SetActiveSuperSkillGauge( false );
		}

		yield break;
	}
	/// <summary>
	/// Teaches character switching. It locks input, brings BackGroundPlayers[0] in next to the
	/// current player, and waits for its entrance to finish. It then shows the switch button with a
	/// tap hint and waits until the current Player's Id is "c02350". Once that player is in a
	/// common state, input comes back, and a second guide stays until that character dies, is
	/// switched out, or Enemies[0] dies.
	/// </summary>
	private IEnumerator CoTutorial1_1_2(tutorial_battle_mast_VO tutorialVo)
	{
		SQ_BattleCtrl.Instance.IsTutorialPause = true;
		BattleUI.Instance.IsEnableInputStick   = false;
		BattleUI.Instance.IsEnableAttackButton = false;
		BattleUI.Instance.IsEnableSkillButton  = false;
		BattleUI.Instance.IsEnableSuperSkillButton  = false;
		BattleUI.Instance.IsEnableChangeButton = false;
		BattleUI.Instance.AttackButton.SetGrayout( true );
		BattleUI.Instance.SkillButtons[0].SetGrayout( true );
		SetActiveSuperSkillGauge( false );

		float scrollFinishedTime = 1.75f;   // 大体この辺がシーンスクロール段階
		yield return new WaitForSeconds( scrollFinishedTime );
		
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C02350, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );

		// Both references are taken before the switch. BackGroundPlayers[0] needs to exist here.
		BattlePlayer beforeSwitchPlayer = SQ_BattleCtrl.Instance.Player;
		BattlePlayer afterSwitchPlayer  = SQ_BattleCtrl.Instance.BackGroundPlayers[0];

		// The entry point is moved 0.5 along x and 2 along z toward the other side of z = 0. A
		// MotionCenterPos of (1,0,1.5) becomes (1.5,0,-0.5), and one of (1,0,-1) becomes
		// (1.5,0,1). A z of exactly 0 takes the else branch and gains +2.
		Vector3 enterPos = SQ_BattleCtrl.Instance.Player.MotionCenterPos;
		if( enterPos.z > 0.0f )
		{
			enterPos += new Vector3( 0.5f, 0.0f, -2.0f );
		}
		else
		{
			enterPos += new Vector3( 0.5f, 0.0f, 2.0f );
		}

		afterSwitchPlayer.gameObject.SetActive( true );
		afterSwitchPlayer.transform.position = enterPos;
		afterSwitchPlayer.ModeChange( BattleDefine.CHARA_MODE.START );

		yield return null;

		// このままModeSetStartだと開始直後のUpdate呼び出しが出来なくなるので
		afterSwitchPlayer.ModeChange( BattleDefine.CHARA_MODE.START_WAVE_IN );

		// Waits until the entering player leaves START_WAVE_IN, meaning its entrance has finished.
		while( afterSwitchPlayer.Mode == BattleDefine.CHARA_MODE.START_WAVE_IN )
		{
			yield return null;
		}
		BattleUI.Instance.CharacterSwitchButtons[0].gameObject.SetActive( true );

		// Both players are marked before change is allowed again, so the switch runs as the
		// tutorial switch.
		beforeSwitchPlayer.IsTutorialSwitch = true;
		afterSwitchPlayer.IsTutorialSwitch  = true;

		BattleUI.Instance.IsEnableChangeButton = true;

		SQ_BattleCtrl.Instance.IsDisableChange = false;
		StartDispTapIcon( SA.m_TutorialManager.TutorialTapIcon.GetRectTransform(), BattleUI.Instance.CharacterSwitchButtons[0].transform, TapIconType.FOR_CHANGE );
		// An exact, case-sensitive string comparison against the current Player, which changes
		// when the switch happens.
		while( SQ_BattleCtrl.Instance.Player.Id != "c02350" )
		{
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();

		EndDispTapIcon();

		// Input is only returned once the new Player reports IsCommon.
		while( !SQ_BattleCtrl.Instance.Player.IsCommon )
		{
			yield return null;
		}

		SQ_BattleCtrl.Instance.IsTutorialPause = false;
		BattleUI.Instance.IsEnableInputStick   = true;
		BattleUI.Instance.IsEnableAttackButton = true;
		BattleUI.Instance.IsEnableSkillButton  = true;
		BattleUI.Instance.AttackButton.SetGrayout( false );
		BattleUI.Instance.SkillButtons[0].SetGrayout( false );
		// Only at difficulty 3 is the super skill button enabled and the gauge resumed. Other
		// difficulties keep the gauge paused by CoTutorial1_1_1 and by this step.
		if( SVO.battle_quest.difficulty == 3 )
		{
			BattleUI.Instance.IsEnableSuperSkillButton = true;
			SetActiveSuperSkillGauge( true );
		}

		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text2, TutorialGuideWindowCtrl.Chara.C02350, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );

		// Enemies[0] is taken as the boss. The loop ends when the current player's id changes,
		// that player dies, or this enemy dies.
		BattleEnemy bossEnemy = SQ_BattleCtrl.Instance.Enemies[0];
		while ("c02350" == SQ_BattleCtrl.Instance.Player.Id
			&& !SQ_BattleCtrl.Instance.Player.IsDead
			&& !bossEnemy.IsDead)
		{
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();
		
		yield break;
	}
	/// <summary>
	/// Waits for the first battle effect whose name contains "EffectArea" and hooks its completion
	/// event. It then shows a guide that closes itself and keeps a danger icon over the effect on
	/// the canvas each frame until the effect completes.
	/// </summary>
	private IEnumerator CoTutorial1_1_5(tutorial_battle_mast_VO tutorialVo)
	{
		BattleEffectBase alertEffect = null;
		while (true)
		{
			// Ends quietly if the battle controller has gone. The same check is repeated inside
			// the tracking loop.
			if (SQ_BattleCtrl.Instance == null)	{ yield break; }
			for (int i = 0; i < SQ_BattleCtrl.Instance.Effects.Count; i++)
			{
				BattleEffectBase effect = SQ_BattleCtrl.Instance.Effects[i];
				if (effect == null) { continue; }

				if (effect.transform.name.Contains("EffectArea"))
				{
					alertEffect = effect;
					AddAlertEffectCallback1_1_5(alertEffect);
					// This break leaves only the inner for loop. The outer loop then breaks
					// because alertEffect is set; otherwise it rescans next frame.
					break;
				}
			}
			if (alertEffect != null) { break; }
			else { yield return null; }
		}
		if (SA.m_TutorialManager == null) { yield break; }

		// GUIDE_WINDOW_CLOSE_DEFAULT_TIME makes this window close by itself after 5 seconds. Other
		// steps pass -1 and close their windows themselves.
		SA.m_TutorialManager.GuideWindow.Open(tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C02350, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_CLOSE_DEFAULT_TIME);
		RectTransform tutorialDangerIcon = SA.m_TutorialManager.TutorialDangerIcon;
		// m_IsAlertEffectComplete starts true. AddAlertEffectCallback1_1_5 sets it to false and
		// CompleteAlertEffect1_1_5 sets it back, so this loop runs for as long as the effect is
		// unfinished.
		while (alertEffect != null && !m_IsAlertEffectComplete)
		{
			if (SQ_BattleCtrl.Instance == null) { yield break; }

			// The position is recomputed every frame into the icon parent's canvas space, so the
			// icon follows both camera and effect movement.
			Vector2 localPos = CameraUtil.WorldPosToCanvasLocalPosForBattle
			(
				SQ_BattleCtrl.Instance.BattleCamera.TargetCamera,
				SQ_BattleCtrl.Instance.CanvasScaler,
				alertEffect.transform.position,
				tutorialDangerIcon.transform.parent.GetComponent<RectTransform>()
			);
			tutorialDangerIcon.transform.localPosition = localPos;
			tutorialDangerIcon.gameObject.SetActive(true);

			yield return null;

		}
		tutorialDangerIcon.gameObject.SetActive( false );

		yield break;
	}
	/// <summary>
	/// The flag is cleared before subscribing, so the tracking loop holds until this effect reports
	/// completion.
	/// </summary>
	private void AddAlertEffectCallback1_1_5(BattleEffectBase effect)
	{
		m_IsAlertEffectComplete = false;
		effect.OnCompleteEvent += CompleteAlertEffect1_1_5;
	}
	/// <summary>
	/// Unsubscribes itself, so the handler runs once for each hooked effect.
	/// </summary>
	private void CompleteAlertEffect1_1_5(BattleEffectBase effect)
	{
		m_IsAlertEffectComplete = true;
		effect.OnCompleteEvent -= CompleteAlertEffect1_1_5;
	}
	/// <summary>
	/// Holds the guide until the map index advances, the current player's id is no longer "c01630",
	/// or that player dies.
	/// </summary>
	private IEnumerator CoTutorial1_2_1B(tutorial_battle_mast_VO tutorialVo)
	{
		yield return m_WaitALittle;
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C01630, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
		int currentMapIndex = SQ_BattleCtrl.Instance.Map.CurrentMapIndex;
		while (currentMapIndex >= SQ_BattleCtrl.Instance.Map.CurrentMapIndex
			&& "c01630" == SQ_BattleCtrl.Instance.Player.Id
			&& !SQ_BattleCtrl.Instance.Player.IsDead)
		{
			yield return null;
		}
		SA.m_TutorialManager.GuideWindow.Close();

		yield break;
	}
	/// <summary>
	/// Teaches the super skill. It finds the first enemy whose Id starts with "o8011" and gives it
	/// a GUTS_NO_COUNT buff. It waits until the player can use the super skill or that enemy's
	/// HpRate falls to 0.25 or below, then locks input and fades to black. It fast-forwards until
	/// both sides are idle, repositions them, drops the boss to 1 HP, and fades back in with a tap
	/// hint on the super skill button.
	/// </summary>
	private IEnumerator CoTutorial1_2_2(tutorial_battle_mast_VO tutorialVo)
	{
		yield return m_WaitALittle;
		// The first page opens only if a player with this id is in AllPlayer and not dead.
		if (IsAlive("c01630"))
		{
			SA.m_TutorialManager.GuideWindow.Open(tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C01630, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE);
		}


		BattleEnemy bossEnemy = null;
		for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++ )
		{
			BattleEnemy enemy = SQ_BattleCtrl.Instance.Enemies[i];
			if (enemy.Id.StartsWith("o8011"))
			{
				bossEnemy = enemy;
				break;
			}
		}
		// With no matching enemy, the step ends before changing any flags, so nothing needs
		// restoring.
		if ( bossEnemy == null )
		{
			yield break;
		}

		if (bossEnemy.Buff != null)
		{
			// The buff is detached again if the player dies during the fast-forward, and on the
			// normal path before the hint. The exit taken when the boss dies does not detach it.
			bossEnemy.Buff.AttachBuffFromID(BattleDefine.BUFF_ID.GUTS_NO_COUNT, 1f, -1f);
		}

		float elapsedTime = 0f;

		// Example: a living player with the super skill enabled exits at once. A player without it
		// keeps waiting while the boss HpRate is 0.5, and exits at 0.2 even without the gauge.
		while ((SQ_BattleCtrl.Instance.Player.IsDead || !SQ_BattleCtrl.Instance.Player.IsSuperSkillEnable()) && (bossEnemy.HpRate > 0.25f))
		{
			// The timeout adds up GameDeltTime rather than Time.deltaTime.
			elapsedTime += SQ_BattleCtrl.Instance.GameDeltTime;
			if (elapsedTime >= 30.0f)
			{
				// 30秒経ってもゲージが貯まらないことはないと思うが、一応放置の回避策
				break;
			}

			// Closes the first page when that character dies. The loop keeps going, and Close is
			// called again on each later frame.
			if ( "c01630" == SQ_BattleCtrl.Instance.Player.Id && SQ_BattleCtrl.Instance.Player.IsDead )
			{
				SA.m_TutorialManager.GuideWindow.Close();
			}
			yield return null;
		}

		// シールドブレイクが起こっていたら覚醒スキルのガイドを開始しない
		while ( SQ_BattleCtrl.Instance.IsPlayerBreak )
		{
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();
		SQ_BattleCtrl.Instance.IsTutorialPause = true;
		SQ_BattleCtrl.Instance.IsTutorialAttackDisable = true;
		BattleUI.Instance.IsEnableInputStick = false;
		BattleUI.Instance.IsEnableAttackButton = false;
		BattleUI.Instance.IsEnableSkillButton = false;
		BattleUI.Instance.IsEnableSuperSkillButton = false;
		BattleUI.Instance.IsEnableChangeButton = false;
		BattleUI.Instance.AttackButton.SetGrayout( true );
		BattleUI.Instance.SkillButtons[0].SetGrayout( true );

		// The zero-time call first snaps the fade to clear, so the fade to black always starts
		// from a clear screen.
		float fadeWaitTime = 0.25f;
		BattleUI.Instance.Screenfade.ColorToUpdate( Color.clear, Color.clear, 0f );
		BattleUI.Instance.Screenfade.ColorToUpdate( Color.black, Color.black, fadeWaitTime );
		yield return new WaitForSeconds( fadeWaitTime );

		// The old time scale is saved so every exit from the fast-forward loop, and the normal
		// path after it, can put it back.
		float backupTimeScale = Time.timeScale;
		Time.timeScale = 4.0f;
		while(true)
		{
			// If the boss is gone or dead, the step skips the hint, undoes the time scale and
			// fade, and restores input.
			if( bossEnemy == null || bossEnemy.IsDead )
			{
				Time.timeScale = backupTimeScale;
				BattleUI.Instance.Screenfade.ColorToUpdate( Color.clear, Color.clear, 0f );
				RestoreTutorialState1_2_2();
				yield break;
			}

			if( SQ_BattleCtrl.Instance.Player.IsDead )
			{
				Time.timeScale = backupTimeScale;
				if (bossEnemy.Buff != null)
				{
					bossEnemy.Buff.DetachBuff(BattleDefine.BUFF_ID.GUTS_NO_COUNT);
				}
				BattleUI.Instance.Screenfade.ColorToUpdate( Color.clear, Color.clear, 0f );
				RestoreTutorialState1_2_2();
				yield break;
			}

			// Both the player and the boss must be in their common state before they are
			// repositioned.
			if( SQ_BattleCtrl.Instance.Player.IsCommon && bossEnemy.IsCommon )
			{
				break;
			}

			yield return null;
		}
		Time.timeScale = backupTimeScale;
		SQ_BattleCtrl.Instance.Player.ChargeSuperSkillNum( 1.0f );

		// The player goes to the origin facing right and the boss 2.5 units to its right facing
		// left.
		Vector3 targetPos = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 moveVec   = targetPos - SQ_BattleCtrl.Instance.Player.transform.position;
		SQ_BattleCtrl.Instance.Player.SetPos( targetPos, moveVec );
		SQ_BattleCtrl.Instance.Player.IsLeft = false;

		targetPos = new Vector3( 2.5f, 0.0f, 0.0f );
		moveVec = targetPos - bossEnemy.transform.position;
		bossEnemy.SetPos( targetPos, moveVec );
		bossEnemy.IsLeft = true;

		// HP is set to 1 and then the buff is removed.
		bossEnemy.Hp = 1;
		if (bossEnemy.Buff != null)
		{
			bossEnemy.Buff.DetachBuff(BattleDefine.BUFF_ID.GUTS_NO_COUNT);
		}

		// Other enemies within 1.5 units of the player (squared distance up to 2.25) are shifted
		// once by (-1.5,0,1.5). With the player at the origin, an enemy at (1,0,0.5) has a squared
		// distance of 1.25 and moves to (-0.5,0,2). One at (2,0,0) has 4 and stays.
		Vector3 moveOffset = new Vector3( -1.5f, 0.0f, 1.5f );
		for( int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++ )
		{
			BattleEnemy enemy = SQ_BattleCtrl.Instance.Enemies[i];
			if (enemy == bossEnemy) { continue; }

			if ((enemy.transform.position - SQ_BattleCtrl.Instance.Player.transform.position).sqrMagnitude <= (1.5f * 1.5f))
			{
				enemy.transform.position += moveOffset;
			}
		}

		BattleUI.Instance.Screenfade.ColorToUpdate( Color.clear, Color.clear, fadeWaitTime );
		yield return new WaitForSeconds( fadeWaitTime );

		// The text column depends on who is active. Any other id opens no window, but the tap hint
		// below still appears.
		switch( SQ_BattleCtrl.Instance.Player.Id )
		{
		case "c00570":
			SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text2, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
			break;
		case "c01630":
			SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text3, TutorialGuideWindowCtrl.Chara.C01630, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
			break;
		case "c02350":
			SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text4, TutorialGuideWindowCtrl.Chara.C02350, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
			break;
		}

		StartDispTapIcon( SA.m_TutorialManager.TutorialTapIcon.GetRectTransform(), BattleUI.Instance.SuperSkilllButton.transform, TapIconType.FOR_SPECIAL_SKILL );

		// Only the super skill button is enabled. Everything else stays locked until
		// RestoreTutorialState1_2_2.
		BattleUI.Instance.IsEnableSuperSkillButton = true;
		while( !SQ_BattleCtrl.Instance.Player.IsSuperSkill )
		{
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();
		EndDispTapIcon();

		RestoreTutorialState1_2_2();

		yield break;
	}
	/// <summary>
	/// Clears both tutorial flags, re-enables all five input kinds, and un-grays the attack and
	/// first skill buttons. It leaves the time scale and the screen fade alone; callers reset those
	/// first.
	/// </summary>
	private void RestoreTutorialState1_2_2()
	{
		SQ_BattleCtrl.Instance.IsTutorialPause = false;
		SQ_BattleCtrl.Instance.IsTutorialAttackDisable = false;
		BattleUI.Instance.IsEnableInputStick = true;
		BattleUI.Instance.IsEnableAttackButton = true;
		BattleUI.Instance.IsEnableSkillButton = true;
		BattleUI.Instance.IsEnableSuperSkillButton = true;
		BattleUI.Instance.IsEnableChangeButton = true;
		BattleUI.Instance.AttackButton.SetGrayout( false );
		BattleUI.Instance.SkillButtons[0].SetGrayout( false );
	}
	/// <summary>
	/// Finds the first map gimmick whose Id starts with "o9104"; with none, the step ends. Phase
	/// one shows a guide until that gimmick dies, 30 seconds pass, or no living "c00570" remains.
	/// After any player break ends, phase two shows a second guide while the gimmick lives and a
	/// "c02350" is alive.
	/// </summary>
	private IEnumerator CoTutorial1_3_1B(tutorial_battle_mast_VO tutorialVo)
	{
		BattleGimmick bossGimmick = null;
		for (int gimmickIndex = 0; gimmickIndex < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; gimmickIndex++)
		{
			BattleGimmick gimmick = SQ_BattleCtrl.Instance.Map.Gimmicks[gimmickIndex];
			if (gimmick.Id.StartsWith("o9104"))
			{
				bossGimmick = gimmick;
				break;
			}
		}
		if (bossGimmick == null)
		{
			yield break;
		}

		SA.m_TutorialManager.GuideWindow.Open(tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C00570, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE);

		float elapsedTime = 0f;
		while (bossGimmick != null && !bossGimmick.IsDead)
		{
			yield return null;
			// Unlike CoTutorial1_2_2, this timeout counts scaled Time.deltaTime, taken after each
			// yielded frame.
			elapsedTime += Time.deltaTime;
			// On timeout or death the first window closes here. If the gimmick dies first instead,
			// the window stays open until the final Close.
			if (elapsedTime >= 30 || !IsAlive("c00570"))
			{
				SA.m_TutorialManager.GuideWindow.Close();
				break;
			}
		}
		while ( SQ_BattleCtrl.Instance.IsPlayerBreak )
		{
			yield return null;
		}

		// isOpen makes sure the second page is opened only once while the loop polls every frame.
		bool isOpen = false;
		while (bossGimmick != null && !bossGimmick.IsDead && IsAlive("c02350"))
		{
			if (isOpen == false)
			{
				SA.m_TutorialManager.GuideWindow.Open(tutorialVo.text2, TutorialGuideWindowCtrl.Chara.C02350, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE);
				isOpen = true;
			}
			yield return null;
		}

		SA.m_TutorialManager.GuideWindow.Close();
		yield break;
	}
	/// <summary>
	/// Shows one guide until the battle leaves BATTLE_LOOP, the map index advances, or Map.GameTime
	/// goes above 5.0.
	/// </summary>
	private IEnumerator CoTutorial1_4_1(tutorial_battle_mast_VO tutorialVo)
	{
		yield return m_WaitALittle;
		// ここからスワップ説明
		SA.m_TutorialManager.GuideWindow.Open( tutorialVo.text1, TutorialGuideWindowCtrl.Chara.C00010, TutorialGuideWindowCtrl.AddImage.None, null, GUIDE_WINDOW_NO_AUTO_CLOSE );
		int currentMapIndex = SQ_BattleCtrl.Instance.Map.CurrentMapIndex;
		while (SQ_BattleCtrl.Instance.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP && SQ_BattleCtrl.Instance.Map != null
			&& currentMapIndex >= SQ_BattleCtrl.Instance.Map.CurrentMapIndex
			&& SQ_BattleCtrl.Instance.Map.GameTime <= 5.0f)
		{
			yield return null;
		}
		SA.m_TutorialManager.GuideWindow.Close();

		yield break;
	}

	#region TapIcon
	/// <summary>
	/// Stores the icon, places it at TAPICON_OFFSET in the button's local space, shows it, and sets
	/// up a TutorialTapIcon found on it or its children according to tapIconType. It then starts
	/// CoCheckTapAnimation. It must be paired with EndDispTapIcon, which reads m_CurrentTapIcon.
	/// </summary>
	private void StartDispTapIcon( RectTransform tapIcon, Transform button, TapIconType tapIconType = TapIconType.NORMAL )
	{
		m_CurrentTapIcon = tapIcon;

		Vector3 displayPos = button.transform.localToWorldMatrix.MultiplyPoint( TAPICON_OFFSET );
		m_CurrentTapIcon.transform.position = displayPos;

		m_CurrentTapIcon.gameObject.SetActive( true );
		// GetComponentInChildren also checks the icon object itself. Without the component the
		// icon is still shown, just unconfigured.
		TutorialTapIcon tutorialTapIcon = m_CurrentTapIcon.GetComponentInChildren<TutorialTapIcon>();
		if( tutorialTapIcon != null )
		{
			switch( tapIconType )
			{
			case TapIconType.NORMAL:
				{
					tutorialTapIcon.SetFlipFinger( false );
					tutorialTapIcon.SetFingerOffset( Vector2.zero );
					tutorialTapIcon.SetRotationFinger( 0.0f );
					tutorialTapIcon.SetTapEffectOffset( tutorialTapIcon.TapObjectInitialOffset );

				}
				break;
			// Mirrors the finger and shifts it 80 units left. The tap effect stays at its initial
			// offset.
			case TapIconType.FOR_CHANGE:
				{
					tutorialTapIcon.SetFlipFinger( true );
					tutorialTapIcon.SetFingerOffset( new Vector2( -80.0f, 0.0f ) );
					tutorialTapIcon.SetRotationFinger( 0.0f );
					tutorialTapIcon.SetTapEffectOffset( tutorialTapIcon.TapObjectInitialOffset );
				}
				break;
			// Tilts the finger 25 degrees and moves both the finger and the tap effect to fixed
			// offsets for the super skill button.
			case TapIconType.FOR_SPECIAL_SKILL:
				{
					tutorialTapIcon.SetFlipFinger( false );
					tutorialTapIcon.SetFingerOffset( new Vector2( 20.0f, 30.0f ) );
					tutorialTapIcon.SetRotationFinger( 25.0f );
					tutorialTapIcon.SetTapEffectOffset( new Vector2( -30.0f, 110.0f ) );
				}
				break;
			}
		}

		m_TapCheckCoroutine = StartCoroutine( CoCheckTapAnimation() );
	}

	/// <summary>
	/// Hides and forgets the icon, and stops the sound coroutine if one is running.
	/// </summary>
	private void EndDispTapIcon()
	{
		m_CurrentTapIcon.gameObject.SetActive( false );
		m_CurrentTapIcon = null;

		if( m_TapCheckCoroutine != null )
		{
			StopCoroutine( m_TapCheckCoroutine );
			m_TapCheckCoroutine = null;
		}
	}

	/// <summary>
	/// CriWareを使わないSE再生の為、Animation-EventではカバーしきれないPingPongループを効果音を制御する為のもの
	/// </summary>
	private System.Collections.IEnumerator CoCheckTapAnimation()
	{
		// Reads the Animator on the icon object itself, not on its children. Each frame it
		// compares layer 0's full path hash and plays "se050" once for every state change, one
		// frame after it happens. It runs until it is stopped or the Animator is destroyed.
		if( m_CurrentTapIcon != null )
		{
			Animator anim = ( m_CurrentTapIcon ).GetComponent<Animator>();
			if( anim != null )
			{
				int lastStateHash = anim.GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
				while( true )
				{
					yield return null;

					if( anim == null ) { yield break; }

					int currentStateHash = anim.GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
					if( currentStateHash != lastStateHash )
					{
						SA.m_SoundManagerCtrl.PlaySE( "se050", 1f, 1f );
						lastStateHash = currentStateHash;
					}
				}
			}
		}

		yield break;
	}
	#endregion

	/// <summary>
	/// Inverts the flag into IsPauseSuperSKillGauge for every player in AllPlayer and grays the
	/// super skill button when it is false. IsEnableSuperSkillButton is not changed here.
	/// </summary>
	private void SetActiveSuperSkillGauge( bool activeFlag )
	{
		for( int i = 0; i < SQ_BattleCtrl.Instance.AllPlayer.Count; ++i )
		{
			SQ_BattleCtrl.Instance.AllPlayer[i].IsPauseSuperSKillGauge = !activeFlag;
		}

		BattleUI.Instance.SuperSkilllButton.SetGrayout( !activeFlag );
	}

	/// <summary>
	/// 自動操作ON対象のチュートリアルか判定
	/// </summary>
	/// <param name="tutorialId"></param>
	/// <returns></returns>
	private bool IsAutoTutorial( int tutorialId )
	{
		// These four ids leave the auto button usable.
		return (tutorialId == (int)TutorialBattleConst.TUTORIAL_1_4_1
			 || tutorialId == (int)TutorialBattleConst.TUTORIAL_3_1_1
			 || tutorialId == (int)TutorialBattleConst.TUTORIAL_1_0_3
			 || tutorialId == (int)TutorialBattleConst.TUTORIAL_1_0_4 );
	}

	/// <summary>
	/// オート操作の切り替えを禁止するチュートリアルか
	/// </summary>
	/// <returns></returns>
	public bool IsForceAutoTutorial()
	{
		// Only two of the auto ids, 1_0_3 and 1_0_4, also forbid switching auto mode.
		if( m_TutorialVo == null ) { return false; }

		return ( m_TutorialVo.tutorial_id == (int)TutorialBattleConst.TUTORIAL_1_0_3
			  || m_TutorialVo.tutorial_id == (int)TutorialBattleConst.TUTORIAL_1_0_4 );
	}

	/// <summary>
	/// Called once per CoPlayTutorial run. For tutorials not in the auto list, the button is made
	/// non-interactive and auto mode is forced to NON, so auto left on from earlier is turned off.
	/// </summary>
	private void TutorialAutoButtonConfig( int tutorialId )
	{
		if( IsAutoTutorial(tutorialId) )
		{
			// オートボタン有効化
			BattleUI.Instance.AutoButton.SetInteractive( true );
		}
		else
		{
			// オートボタン無効化
			BattleUI.Instance.AutoButton.SetInteractive(false);
			SQ_BattleCtrl.Instance.SetAuto( SQ_BattleCtrl.AUTO_MODE.NON );
		}
	}

	public bool IsAlive(string charID)
	{	// ベタ引数つき関数になっているのは、1-4が「自キャラ」で判定する仕様だから。このチュートリアルは常時自キャラ2人。ザコ狩られて切り替える
		
		// A linear scan of AllPlayer that returns true for the first living player with this exact
		// id. An empty list or an unknown id returns false.
		for (int i = 0; i < SQ_BattleCtrl.Instance.AllPlayer.Count; ++i)
		{
			if (SQ_BattleCtrl.Instance.AllPlayer[i].Id == charID && !SQ_BattleCtrl.Instance.AllPlayer[i].IsDead)
			{
				return true;
			}
		}

		return false;
	}
	#endregion
}
