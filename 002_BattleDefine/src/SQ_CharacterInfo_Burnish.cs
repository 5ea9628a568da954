/*
 * Drives the burnish step as a polled two-mode state machine. The init mode starts a burnish
 * request only when the gifting response has no after-care data, then moves to the loop mode. The
 * loop mode waits for that request, reports an error and sets INPUT_WAIT_INIT as the recovery mode
 * on status 1. Otherwise it picks the character info type and moves to CLOSE_INIT.
 */
using UnityEngine;

public class SQ_CharacterInfo_Burnish : SQ_CharacterInfo_Base
{
	public SQ_CharacterInfo_Burnish()
	{
	}

	public override void OnUpdate(CharacterInfo_Common.MODE mode)
	{
		switch (mode)
		{
			case CharacterInfo_Common.MODE.CHARA_BURNISH_API_INIT:
				m_BaseDebug.Log("CHARA BURNISH API");
				if (SVO.m_GiftingResponseVo.chara_after_care == null)
				{
					CharaProxy.Burnish();
				}
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_API_LOOP;
			break;

			case CharacterInfo_Common.MODE.CHARA_BURNISH_API_LOOP:
				if (SVO.m_GiftingResponseVo.chara_after_care == null)
				{
					if (!CharaProxy.m_Burnish.m_callback_task_finish)
					{
						// The mode stays unchanged, so the next OnUpdate call checks the request
						// again.
						break;
					}

					if (CharaProxy.m_Burnish.GetStatusCode() == 1)
					{
						m_CharacterInfo_Common.HandleError(
							CharaProxy.m_Burnish.GetErrorCode());
						m_CharacterInfo_Common.recoverMode =
							CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
						// The mode stays at the loop mode here; only recoverMode is set.
						break;
					}
				}
				else
				{
					SVO.m_CharacterInfoType = CharacterInfoType.GiftToBurnish;
				}

				// When after-care data exists but chara is null, this replaces the GiftToBurnish
				// type set just above.
				if (SVO.m_GiftingResponseVo.chara == null
					&& SVO.m_GiftingResponseVo.chara_after_care != null)
				{
					SVO.m_CharacterInfoType = CharacterInfoType.BurnishToInfo;
				}

				m_CharacterInfo_Common.sceneMovemode =
					CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_BURNISH;
				m_CharacterInfo_Common.mode =
					CharacterInfo_Common.MODE.CLOSE_INIT;
			break;
		}
	}
}
