/*
 * Runs the character story list screen as a state machine over m_CharacterInfo_Common.mode, which
 * OnUpdate reads and advances. Most cases either wait for a controller and leave mode as it is, or
 * act once and set the next mode. The main path loads and builds the list, then opens it and may
 * scroll to new content. A line click then records the chosen scenario and enters ADV_INIT, which
 * loads the adventure scene additively. CoroutineAdvIn starts the adventure, and ADV_LOOP later
 * tears it down and marks the story as read. The selected scenario ID, its read flag, clickLock
 * and sceneMovemode are state shared through m_CharacterInfo_Common.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SQ_CharacterInfo_Story : SQ_CharacterInfo_Base
{
	//----------------------------------------------
	// Public methods.

	public SQ_CharacterInfo_Story() : base()
	{
	}
	public override bool IsNullCheckController()
	{
		return true;
	}
	/// <summary>
	/// A case that breaks without assigning mode is re-entered with the same mode on the next call,
	/// which is how the LOOP cases poll.
	/// </summary>
	public override void OnUpdate( CharacterInfo_Common.MODE mode )
	{
		switch( mode )
		{
		case	CharacterInfo_Common.MODE.UI_CREATE_INIT:	// キャラ情報画面
			break;
		case	CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_LOAD_INIT:
			// Loading starts only when no list controller exists yet, so an existing controller is
			// reused; mode advances to LOAD_LOOP either way.
			if( m_CharacterInfoBoardCtrl.characterStoryListCtrl == null )
			{
				m_CharacterInfoBoardCtrl.LoadAsyncCtrl( CharacterInfoBoardCtrl.StatusType.Story );
			}
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_LOAD_LOOP;
			break;

		case	CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_LOAD_LOOP:
			if( m_CharacterInfoBoardCtrl.IsLoadCtrl == true )
			{
				break;
			}
			// The callback routes each line click to OnCharacterStoryLineClickCallback, which is
			// what moves mode to ADV_INIT.
			m_CharacterInfoBoardCtrl.characterStoryListCtrl.Make();
			m_CharacterInfoBoardCtrl.characterStoryListCtrl.SetOnCharacterStoryLineClickCallback( this.OnCharacterStoryLineClickCallback );
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_OPEN_INIT;
			break;

		case	CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_OPEN_INIT:	// 秘話一覧
			break;

		case	CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_RETURN_ADV_OPEN_LOOP:
			if( SA.m_SoundManagerCtrl.m_IsLoading == true )
			{
				break;
			}

			// PlaySpecialBGM runs on every pass once sound loading is done, including passes that
			// then wait for the board to open.
			this.PlaySpecialBGM(SVO.on_view_chara.costume_id);
			if( m_CharacterInfoBoardCtrl.IsOpen() == false )
			{
				break;
			}

			// sceneMovemode is tested before it is overwritten with STORY below, so the gift fade
			// happens only on the pass that leaves gift mode.
			if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT)
			{
				SA.m_CommonCanvasCtrl.Fade2DOut();
			}

			m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY;
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case	CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_OPEN_LOOP:	// 秘話一覧
			// Only Story-type entry waits on the emote render image and the fade, which
			// CharacterStoryListOpenInit opens for that type.
			if( SVO.m_CharacterInfoType == CharacterInfoType.Story )
			{
				if( m_EmoteRenderImageCtrl.IsOpen() == false )
				{
					break;
				}
				if( SA.m_CommonCanvasCtrl.IsFade2DOut() == false )	// 透過終了待ち
				{
					break;
				}
			}
			if( m_CharacterInfoBoardCtrl.IsOpen() == false )
			{
				break;
			}
			if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT)
			{
				SA.m_CommonCanvasCtrl.Fade2DOut();
			}

			// Resetting to Normal means later openings skip the Story-only waits here and the
			// Story-only steps in CharacterStoryListOpenInit.
			SVO.m_CharacterInfoType						= CharacterInfoType.Normal;
			m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY;

			// 新規ストーリーを含んでいるかのチェック				
			if( SVO.on_view_chara.chara_story.IsExistNewStory( CharaStoryListVO.STORY_TYPE.MAIN ) == true )
			{
				m_CharacterInfo_Common.mode										= CharacterInfo_Common.MODE.CHARACTER_STORY_NEW_CONTENT_ANIM_INIT;
			}
			else
			{
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			}
			break;

		case	CharacterInfo_Common.MODE.CHARACTER_STORY_NEW_CONTENT_ANIM_INIT:	// 新規ストーリーを含んでいる場合に見つかる場所にスクロール
			{
				// Only a request; NEW_CONTENT_ANIM_LOOP polls IsPlayingAnimation until the scroll
				// finishes.
				m_CharacterInfoBoardCtrl.characterStoryListCtrl.PlayNewContentFocusAnimationRq();
			}
			m_CharacterInfo_Common.mode												= CharacterInfo_Common.MODE.CHARACTER_STORY_NEW_CONTENT_ANIM_LOOP;
			break;
		case	CharacterInfo_Common.MODE.CHARACTER_STORY_NEW_CONTENT_ANIM_LOOP:	// 新規ストーリーを含んでいる場合に見つかる場所にスクロール
			if( m_CharacterInfoBoardCtrl.characterStoryListCtrl.IsPlayingAnimation() == true )
			{
				break;
			}

			m_CharacterInfo_Common.mode												= CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case	CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_CLOSE_INIT:	// 秘話一覧
		{
			m_BaseDebug.Log( "巫剣ストーリー一覧クローズ" );
			m_CharacterInfoUnderLeftObjects.CloseRq();
			m_CharacterInfoBoardCtrl.CloseRq();
			m_EmoteRenderImageCtrl.TweenPosition( EmoteRenderImageCtrl.AT_LEFT_POSITION );
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_CLOSE_LOOP;
		}
		break;

		case	CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_CLOSE_LOOP:	// 秘話一覧
			// Only the board's close is awaited, though the under-left objects and emote tween
			// were also started.
			if( m_CharacterInfoBoardCtrl.IsClose() == false )
			{
				break;
			}
			// A pending gift move goes on to the gift load; any other move mode returns to the
			// character info view.
			if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT)
			{
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_INIT;
			}
			else
			{
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_INIT;
			}
			break;
		case CharacterInfo_Common.MODE.ADV_INIT:
		{
			SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_STORY_CONFIRM", "chara_id", SVO.on_view_chara.chara_id, "story_id", m_CharacterInfo_Common.charaStorySelectedScenarioID);
			// Mode is set to ADV_WAIT before the async load, so later calls idle until
			// CoroutineAdvIn sets ADV_LOOP.
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.ADV_WAIT;

			// SQ_AdventureCtrlに渡すパラメータ
			SVO._AdventureScriptParsed = null;
			SVO._AdventureIsReady = true;
			SVO._AdventureCharaID = SVO.on_view_chara.chara_id;
			SVO._AdventureScenarioID = m_CharacterInfo_Common.charaStorySelectedScenarioID;
			// True when the selected line had not been read yet.
			SVO._AdventureCallCsRead = !m_CharacterInfo_Common.charaStorySelectedIsRead;

			SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, delegate()
			{
				m_CharacterInfo_Common.sqAdventureCtrl = SQ_AdventureCtrl.Instance;
				// In this class, mode leaves ADV_WAIT only through CoroutineAdvIn, which starts
				// only when Instance is not null.
				if (m_CharacterInfo_Common.sqAdventureCtrl != null)
				{
					m_CharacterInfo_Common.sqAdventureCtrl.Run(false, true, false);
					StartCoroutine(CoroutineAdvIn());
				}
			});
		}
		break;
		case CharacterInfo_Common.MODE.ADV_WAIT:
			break;
		case CharacterInfo_Common.MODE.ADV_LOOP:
			if (null != m_CharacterInfo_Common.sqAdventureCtrl && m_CharacterInfo_Common.sqAdventureCtrl.IsFinish())
			{
				// 後始末
				Object.Destroy(m_CharacterInfo_Common.sqAdventureCtrl.gameObject);
				m_CharacterInfo_Common.sqAdventureCtrl = null;
				// The reference is cleared after Destroy, so a later ADV_LOOP pass fails its null
				// check and does nothing.
				SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);

				// 既読に変更
				m_CharacterInfoBoardCtrl.characterStoryListCtrl.SetActiveNewMark(m_CharacterInfo_Common.charaStorySelectedScenarioID, false);
				SVO.on_view_chara.chara_story.UpdateReadFlag(m_CharacterInfo_Common.charaStorySelectedScenarioID);

				// 描画系を戻す
				m_EmoteCtrl.gameObject.SetActive(true);
				m_CharacterInfoBGCtrl.gameObject.SetActive(true);
				SA.m_CommonCanvasCtrl.SetFade2DIn();
				SA.m_CommonCanvasCtrl.Fade2DOut();

				// 完了
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_STORY_ADV_CLOSE;
			}
			break;
		case CharacterInfo_Common.MODE.CHARACTER_STORY_ADV_CLOSE:
			// Waits until IsFade reports true, then re-shows the header that CoroutineAdvIn hid.
			if (SA.m_CommonCanvasCtrl.IsFade() == false)
			{
				break;
			}
			m_HeaderCtrl.gameObject.SetActive(true);
			m_HeaderCtrl.OpenRq();
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_RETURN_ADV_OPEN_INIT;
			break;
		}
	}

	/// <summary>
	/// Refreshes the list only once its controller exists, updating both MAIN and SUB lines.
	/// </summary>
	public override void CharacterGiftGiftingApiLoop()
	{
		if( m_CharacterInfoBoardCtrl.characterStoryListCtrl != null )
		{
			m_CharacterInfoBoardCtrl.characterStoryListCtrl.UpdateInfomation();
			m_CharacterInfoBoardCtrl.characterStoryListCtrl.UpdateLines( CharaStoryListVO.STORY_TYPE.MAIN );
			m_CharacterInfoBoardCtrl.characterStoryListCtrl.UpdateLines( CharaStoryListVO.STORY_TYPE.SUB );
		}
	}

	public override bool CharacterStoryListOpenInit()
	{
		// Returns false while the list is still being built, so the caller can retry. The
		// controller is used without a null check, so loading must have completed.
		if( m_CharacterInfoBoardCtrl.characterStoryListCtrl.m_IsMakingContents == true )
		{
			return false;
		}
		m_BaseDebug.Log( "巫剣ストーリー一覧オープン" );

		// Clears any earlier selection before a new click sets it again.
		m_CharacterInfo_Common.charaStorySelectedScenarioID		= string.Empty;
		m_CharacterInfo_Common.charaStorySelectedIsRead			= false;

		m_HeaderCtrl.SetTitleName( text_mast_Proxy.Get_string( "CHARACTER_INFO_STORY" ), false );
		m_CharacterInfoBoardCtrl.characterStoryListCtrl.gameObject.SetActive( true );
		m_CharacterInfoBoardCtrl.ChangeInformation( CharacterInfoBoardCtrl.StatusType.Story );
		m_CharacterInfoBoardCtrl.OpenRq();

		// キャラ情報
		m_CharacterInfoUnderLeftObjects.MakeCharacterInformation();
		m_CharacterInfoUnderLeftObjects.ChangeInformation( CharacterInfoUnderLeftObjects.DisplayType.GiftAndStoryAndRevise );
		m_CharacterInfoUnderLeftObjects.OpenRq();

		m_EmoteRenderImageCtrl.TweenPosition( EmoteRenderImageCtrl.AT_CHARA_EQUIP_POSITION );

		// Story-type entry closes the loading view and opens the emote render image and fade that
		// CHARACTER_STORY_LIST_OPEN_LOOP waits on.
		if( SVO.m_CharacterInfoType == CharacterInfoType.Story )
		{
			SA.m_ChangeViewLoadingCtrl.CloseRq();

			m_HeaderCtrl.SetActiveCommonObject( false );
			m_EmoteRenderImageCtrl.OpenRq();
			SA.m_CommonCanvasCtrl.Fade2DOut();
		}
		return true;
	}
	public bool IsMakingContents()
	{
		return m_CharacterInfoBoardCtrl.characterStoryListCtrl.m_IsMakingContents;
	}
	/// <summary>
	/// Hides the character info visuals, polls IsLoadFinish every 0.1 seconds, then starts the
	/// adventure and hands control to ADV_LOOP. The list object hidden here is not reactivated in
	/// ADV_LOOP; CharacterStoryListOpenInit sets it active.
	/// </summary>
	IEnumerator CoroutineAdvIn()
	{
		SA.m_CommonCanvasCtrl.SetFade2DIn();
		m_EmoteCtrl.gameObject.SetActive(false);
		m_CharacterInfoBoardCtrl.characterStoryListCtrl.gameObject.SetActive(false);
		m_HeaderCtrl.gameObject.SetActive(false);
		m_CharacterInfoBGCtrl.gameObject.SetActive(false);

		while (!m_CharacterInfo_Common.sqAdventureCtrl.IsLoadFinish())
		{
			m_BaseDebug.Log(".");
			yield return new WaitForSeconds( 0.1f );
		}

		SA.m_CommonCanvasCtrl.Fade2DOut();
		m_CharacterInfo_Common.sqAdventureCtrl.StartAdv(true);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.ADV_LOOP;
	}

	public void OnStoryButtonCallback()
	{
		// Acts only while the SUB list is shown; switching to MAIN when MAIN is already shown is
		// skipped.
		if( m_CharacterInfoBoardCtrl.characterStoryListCtrl.IsSubStory() == false )
		{
			return;
		}
		if( m_CharacterInfo_Common.clickLock == true )
		{
			return;
		}
		m_CharacterInfoBoardCtrl.characterStoryListCtrl.ChangeDispMode( CharaStoryListVO.STORY_TYPE.MAIN );
	}
	/// <summary>
	/// Unlike the story button, this switches to SUB without checking the current display mode.
	/// </summary>
	public void OnSecretButtonCallback()
	{
		if( m_CharacterInfo_Common.clickLock == true )
		{
			return;
		}
		m_CharacterInfoBoardCtrl.characterStoryListCtrl.ChangeDispMode( CharaStoryListVO.STORY_TYPE.SUB );
	}

	public void OnCharacterStoryLineClickCallback( CharacterStoryLineCtrl a_CharacterStoryLineCtrl )
	{
		if( m_CharacterInfo_Common.clickLock == true )
		{
			return;
		}
		// Locked lines are ignored and play no sound.
		if( a_CharacterStoryLineCtrl.IsLock() == true )
		{
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );

		// The ID and read flag are read later by ADV_INIT, for logging and adventure parameters,
		// and by ADV_LOOP to mark the line as read.
		m_CharacterInfo_Common.charaStorySelectedScenarioID	= a_CharacterStoryLineCtrl.GetScenarioID();
		m_CharacterInfo_Common.charaStorySelectedIsRead		= a_CharacterStoryLineCtrl.IsRead();

		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.ADV_INIT;
	}
}
