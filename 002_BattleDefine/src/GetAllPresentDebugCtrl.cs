/*
 * Claims every present in the box through a state machine that Update advances once per frame.
 * GetAllPresent starts it. It then requests the present list, waits for that call, sends all
 * listed present IDs to the receive call and waits again. It ends in NONE with a dialog that
 * reports failure or success. The loading overlay opened with the first request is closed on each
 * exit.
 */
using System.Collections.Generic;
using System.Security.Authentication;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 全てのプレゼントを所得するデバッグ機能
/// </summary>
public class GetAllPresentDebugCtrl : MonoBehaviour
{
	public MODE m_Mode;

	private PresentListVO														// プレゼントリスト.
						m_PresentList = new PresentListVO();

	/// <summary>
	/// START has no case in Update, so it idles like NONE.
	/// </summary>
	public enum MODE
	{
		NONE									,
		START									,
		GET_ALL_PRESENT_LIST_INIT				,
		GET_ALL_PRESENT_LIST_LOOP				,
		GET_ALL_PRESENT_INIT					,
		GET_ALL_PRESENT_LOOP					,
	};

	/// <summary>
	/// プレゼントIDリスト.
	/// </summary>
	List<long> m_PresentIdList = new List<long>();
	
	/// <summary>
	/// モード変更
	/// </summary>
	public void ModeChange( GetAllPresentDebugCtrl.MODE mode )
	{
		this.m_Mode = mode;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		switch( m_Mode )
		{
		case MODE.NONE:
			{
				break;
			}
			
		case MODE.GET_ALL_PRESENT_LIST_INIT:
			{
				// Cleared so that a second run does not resend IDs from the previous one.
				m_PresentIdList.Clear();

				// プレゼントリスト作成.
				PresentBoxProxy.GetPresentList_Call(m_PresentList, -1, -1 );
				
				SA.m_APILoadingCtrl.OpenRq();
				
				ModeChange( MODE.GET_ALL_PRESENT_LIST_LOOP );
				
				break;
			}
				
		case MODE.GET_ALL_PRESENT_LIST_LOOP:
			{
				// Status NONE means no response yet. Any status other than NONE or ERROR counts as
				// success and moves on.
				if( PresentBoxProxy.m_GetPresentList.GetStatusCode() == BaseProxy.STATUS_NONE )
				{
					break;
				}
				else if( PresentBoxProxy.m_GetPresentList.GetStatusCode() == BaseProxy.STATUS_ERROR)
				{
					SA.m_CommonDialogCtrl.OpenRq( 1, "Failed", "プレゼントの一括受け取りに失敗しました。\nerror:" + PresentBoxProxy.m_GetPresentList.GetErrorCode(), false, string.Empty, () =>
					{
					}, true, "閉じる", () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
					}, false, string.Empty, () =>
					{
					} );

					SA.m_APILoadingCtrl.CloseRq();
					
					ModeChange( MODE.NONE );
				}
				else
				{
					ModeChange( MODE.GET_ALL_PRESENT_INIT );
					break;
				}
				break;
			}

		case MODE.GET_ALL_PRESENT_INIT:
			{
				// Reads the presents stored in SVO.m_PresentList and sends every ID in one receive
				// call.
				for( int i = 0; i < SVO.m_PresentList.presents.Count; i++ )
				{
					m_PresentIdList.Add( SVO.m_PresentList.presents[ i ].present_id );
				}
				
				PresentBoxProxy.ReceivePresent_Call( m_PresentIdList );
				
				ModeChange( MODE.GET_ALL_PRESENT_LOOP );
				
				break;
			}
				
		case MODE.GET_ALL_PRESENT_LOOP:
			{
				//API通信中
				if ( PresentBoxProxy.m_ReceivePresent.m_callback_task_finish == false )
				{
					// Waits on the receive call's finish flag, while the list phase waited on the
					// status code.
					break;
				}
				//API通信エラー
				if ( PresentBoxProxy.m_ReceivePresent.GetStatusCode() == BaseProxy.STATUS_ERROR )
				{
					SA.m_CommonDialogCtrl.OpenRq( 1, "Failed", "プレゼントの一括受け取りに失敗しました。\nerror:" + PresentBoxProxy.m_ReceivePresent.GetErrorCode(), false, string.Empty, () =>
					{
					}, true, "閉じる", () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
					}, false, string.Empty, () =>
					{
					} );

					SA.m_APILoadingCtrl.CloseRq();
					
					ModeChange( MODE.NONE );
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					
					SA.m_CommonDialogCtrl.OpenRq( 1, string.Empty, "プレゼントの一括受け取りが完了しました\nタイトル画面に戻ります", false, string.Empty, () =>
					{
					}, true, "閉じる", () =>
					{
						// The return to the title happens only when the dialog's close button is
						// pressed; the mode resets to NONE right away.
						SA.m_SQManager.ReturnTitle();
					}, false, string.Empty, () =>
					{
					} );

					ModeChange( MODE.NONE );
					
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// 全てのプレゼントを取得
	/// </summary>
	public void GetAllPresent()
	{
		ModeChange(MODE.GET_ALL_PRESENT_LIST_INIT);
	}
}
