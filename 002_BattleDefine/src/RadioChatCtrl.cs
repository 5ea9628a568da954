/*
 * Builds a collapsible radio-chat panel and connects it to network chat. Create reads a message
 * count and that many texts from the text master into one list. That list is shared by the prefab
 * load callback, which labels the buttons, and by a network callback, which turns an incoming
 * message index into text for the caller. Clicking a message button sends its index and closes the
 * panel, and animation events flip the open/close arrows. The static Destroy unregisters the
 * network callback and destroys the instance that the load callback stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadioChatCtrl : BaseUI
{
	/// <summary>
	/// Set by Create's prefab load callback and cleared by Destroy; Destroy does nothing while it
	/// is null.
	/// </summary>
	private static RadioChatCtrl m_RadioChatCtrl = null;

	/// <summary>
	/// 右矢印オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_RightArrowObject;

	/// <summary>
	/// 左矢印オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_LeftArrowObject;

	/// <summary>
	/// ボタンに表示されている文字列
	/// </summary>
	[SerializeField]
	private Text[] m_ButtonTextList;

	/// <summary>
	/// iPhoneX以外のAnimatorController
	/// </summary>
	[SerializeField]
	private RuntimeAnimatorController m_NormalAnimatorController;

	/// <summary>
	/// iPhoneXのAnimatorController
	/// </summary>
	[SerializeField]
	private RuntimeAnimatorController m_IphoneXAnimatorController;


	/// <summary>
	/// オブジェクトを生成する
	/// </summary>
	/// <param name="parent">親オブジェクト</param>
	/// <param name="sendMessageCallback">再生するメッセージのコールバック</param>
	public static void Create(Transform parent,Action<int,string> sendMessageCallback)
	{
		// int.Parse throws if the master value is not an integer; a value of 0 leaves the list
		// empty, so every incoming message resolves to an empty string.
		var length = int.Parse(text_mast_Proxy.Get_string("COOP_RADIOCHAT_TEXT_MAX"));

		// テキストをリストにする
		List<string> messageList = new List<string>();
		for (int i = 0 ; i < length ; ++i)
		{
			// Keys are 1-based while list positions are 0-based: with i = 0 the key ends in _1, so
			// message index 0 maps to that text.
			string textId = string.Format("COOP_RADIOCHAT_TEXT_{0}",i + 1);
			var text = text_mast_Proxy.Get_string(textId);
			messageList.Add(text);
		}

		RadioChatCtrl ctrl = null;
		ResourceUtil.LoadUIPrefab("CommonUI/RadioChatPrefab",(prefab) =>{
			//オブジェクトを生成してリストを設定
			ctrl = PrefabHolder.InstantiatePrefabTo<RadioChatCtrl>(prefab, parent);
			ctrl.Initialize(messageList);
			//オブジェクトを保存し機能しているかの判断に使う
			m_RadioChatCtrl = ctrl;
		});


		// コールバックを登録する
    	SA.m_PhotonNetworkCtrl.SetRadioChatCallback((characterId, messageId) => {

    		string message = string.Empty;
    		// Out-of-range indices still reach the caller, with an empty string: with 8 texts,
    		// index 8 or -1 gives string.Empty.
    		if (messageId < 0 || messageList.Count <= messageId)
    		{
    			message = string.Empty;
    		}
    		else
    		{
				message = messageList[messageId];
			}

            // The caller's callback may be null; the message is then looked up but not forwarded.
            if (sendMessageCallback != null)
            {
                sendMessageCallback(characterId,message);
            }
    	});
	}

    /// <summary>
    /// ボタンに表示する文字を設定する
    /// </summary>
    /// <param name="buttonTextList"></param>
    private void Initialize(List<string> buttonTextList)
    {
		// Labels come first, then the arrow and animator; the panel starts with the right arrow,
		// the same state CloseEndCallback restores after closing.
		SetButtonText(buttonTextList);

		// 右矢印を表示
		UpdateAllowObjectVisible(true);

		// 通常のアニメーションを使用
		m_Animator.runtimeAnimatorController = m_NormalAnimatorController;
    }

    /// <summary>
    /// ボタンの文字を設定する
    /// </summary>
    private void SetButtonText(List<string> buttonTextList)
    {
		// 返信できるチャット
		for (int i = 0; i < m_ButtonTextList.Length; ++i)
		{
			// 数が外れているなら次以降もないので終了
			if ( buttonTextList.Count <= i)
			{
				// Buttons beyond the message count keep their prefab text; messages beyond the
				// button count get no button.
				break;
			}

			m_ButtonTextList[i].text = buttonTextList[i];
		}
	}

    /// <summary>
    /// メッセージボタンを押したときに呼ばれる関数
    /// </summary>
    /// <param name="number"></param>
	public void OnClickMessageButton(int number)
	{
		// The number is sent before any closing, and the panel closes only when IsOpen reports it
		// open.
		SA.m_PhotonNetworkCtrl.SendRadioChatMessage(number);

		if (IsOpen())
		{
			CloseRq();
		}
	}

	/// <summary>
	/// 開閉ボタンを押したときに呼ばれる関数
	/// </summary>
	public void OnClickOpenCloseButton()
	{
		// When neither IsOpen nor IsClose holds, the click is ignored.
		if (IsOpen())
		{
			CloseRq();
		}
		else if (IsClose())
		{
			OpenRq();
		}
	}

    /// <summary>
    /// 強制的に閉じる
    /// </summary>
    public void ForceCloseRadioChat()
    {
    	// Unlike the click handlers, this calls CloseRq without checking IsOpen.
    	CloseRq();
	}

	/// <summary>
	/// 開け閉めする矢印を表示する
	/// </summary>
	/// <param name="isRightVisible"></param>
	private void UpdateAllowObjectVisible(bool isRightVisible)
	{
		// Exactly one arrow is active: the right one after closing or enabling, the left one after
		// opening.
		if (isRightVisible)
		{
			m_RightArrowObject.SetActive(true);
			m_LeftArrowObject.SetActive(false);
		}
		else
		{
			m_RightArrowObject.SetActive(false);
			m_LeftArrowObject.SetActive(true);
		}
	}

	/// <summary>
	/// 開け終わったら呼ばれる関数（animtionイベント）
	/// </summary>
	public void OpenEndCallback()
	{
		//右矢印を消す
		UpdateAllowObjectVisible(false);
	}

	/// <summary>
	/// 閉め終わったら呼ばれる関数（animtionイベント）
	/// </summary>
	public void CloseEndCallback()
	{
		//右矢印を出す
		UpdateAllowObjectVisible(true);
	}

	/// <summary>
	/// コールバックを削除する
	/// </summary>
	public void DestroyCallback()
	{
		SA.m_PhotonNetworkCtrl.DestroyRadioChatCallback();
	}

	private void OnEnable()
	{
		//非表示->表示の時、矢印の向きが元に戻らないので元に戻し戻すように設定
		UpdateAllowObjectVisible(true);
	}

	/// <summary>
	/// オブジェクトを破棄
	/// </summary>
    public static void Destroy()
    {
        // The network callback is removed before the object is destroyed, and the field is cleared
        // so a later Create can store a new instance.
        if (m_RadioChatCtrl != null)
        {
            m_RadioChatCtrl.DestroyCallback();

            // This destroys the GameObject together with the component.
            UnityEngine.Object.Destroy(m_RadioChatCtrl.gameObject);
            m_RadioChatCtrl = null;
        }
    }

}
