using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 設定画面（SQ_Settingシーン）のコントローラ
/// 各設定パネルを初期化し、一括ダウンロード（SQ_DataLoad）、お知らせ、購入の復元へつなぐ。
/// 戻るでマイページへ、ヘッダーのメニューから各画面へ行く。
/// </summary>
public class SQ_SettingCtrl : MonoBehaviour
{
	/// <summary>
	/// モード
	/// </summary>
	public enum MODE
	{
		NONE,
		START,
		OPEN_INIT,
		CLICK_INIT,
		CLICK_LOOP,
		PUSH_NOTIFICATION_API_LOOP,		// プッシュ通知の許可・拒否
		PURCHASE_RECOVERY_API_INIT,		// 購入の復元
		PURCHASE_RECOVERY_API_LOOP,
		TO_OTHER_SQ_INIT,				// 別のシーンへ
		TO_OTHER_SQ_LOOP,
		ERROR_DIALOG_WAIT,
		FINISH,
	}

	[SerializeField]
	private SettingSoundConfigCtrl m_SoundConfigCtrl = null;
	[SerializeField]
	private SettingPushNotificationConfigCtrl m_PushNotificationConfigCtrl = null;
	[SerializeField]
	private SettingAccelerometerInputConfigCtrl m_AccelerometerInputConfigCtrl = null;
	[SerializeField]
	private SettingAdvEventConfigCtrl m_AdvEventConfigCtrl = null;
	[SerializeField]
	private SettingEmoteAnimationConfigCtrl m_EmoteAnimationConfigCtrl = null;
	[SerializeField]
	private SettingPerformanceSkipConfigCtrl m_PerformanceSkipConfigCtrl = null;
	[SerializeField]
	private SettingDamageSizeCtrl m_DamageSizeCtrl = null;
	[SerializeField]
	private SettingDownloadConfigCtrl m_DownloadConfigCtrl = null;
	[SerializeField]
	private SettingOptionConfigCtrl m_OptionConfigCtrl = null;
#if PRODUCTION_DEBUG_TOOL
	[SerializeField]
	private SettingDebugConfigCtrl m_DebugConfigCtrl = null;
#endif

	private MODE			m_Mode = MODE.NONE;
	private bool			m_ClickLock = true;
	private SQManager.SQ	m_JumpSQ = SQManager.SQ.MY_PAGE;
	private string[]		m_OnOffString = new string[2];

	void Start()
	{
		if (!SVO.m_IsSceneAdditive)
		{
			SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
		}
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButton);
		ModeChange(MODE.START);
	}

	void OnDestroy()
	{
		SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
	}

	/// <summary>
	/// モード変更
	/// </summary>
	public void ModeChange(MODE a_Mode)
	{
		m_Mode = a_Mode;
		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(a_Mode.ToString());
		}
	}

	void Update()
	{
		switch (m_Mode)
		{
			case MODE.START:
				SetUpHeader();
				InitPanels();
				ModeChange(MODE.OPEN_INIT);
				break;

			case MODE.OPEN_INIT:
				SA.m_HeaderCtrl.OpenRq();
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				ModeChange(MODE.CLICK_INIT);
				break;

			case MODE.CLICK_INIT:
				m_ClickLock = false;
				ModeChange(MODE.CLICK_LOOP);
				break;

			case MODE.CLICK_LOOP:
			case MODE.PUSH_NOTIFICATION_API_LOOP:
			case MODE.PURCHASE_RECOVERY_API_LOOP:
				break;

			case MODE.PURCHASE_RECOVERY_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// 復元できる購入があればショップへ（ショップが復元する）
				SakashoAPIProxy.GetInAppPurchasingStatus((response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();
					if (SakashoAPIProxy.IsExistTransaction(response))
					{
						m_JumpSQ = SQManager.SQ.SHOP;
						ModeChange(MODE.TO_OTHER_SQ_INIT);
					}
					else
					{
						ModeChange(MODE.CLICK_INIT);
					}
				}, OnSakashoError);
				ModeChange(MODE.PURCHASE_RECOVERY_API_LOOP);
				break;

			case MODE.TO_OTHER_SQ_INIT:
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.TO_OTHER_SQ_LOOP);
				break;

			case MODE.TO_OTHER_SQ_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;
				SA.m_SQManager.LoadAsync(m_JumpSQ);
				ModeChange(MODE.FINISH);
				break;
		}
	}

	/// <summary>
	/// ヘッダー
	/// </summary>
	private void SetUpHeader()
	{
		SA.m_HeaderCtrl.SetActiveUiObject(true);
		SA.m_HeaderCtrl.SetActiveBgObject(true);
		SA.m_HeaderCtrl.Init(true, true);
		SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COMMON_MENU_SETTING"));
		SA.m_HeaderCtrl.SetCallbackReturnButton(OnReturnButton);
		SA.m_HeaderCtrl.SetCallbackMenuButton(OnMenuButton);
	}

	/// <summary>
	/// 各設定パネルの初期化
	/// </summary>
	private void InitPanels()
	{
		m_OnOffString[0] = text_mast_Proxy.Get_string("SETTING_SWITCH_LABEL_OFF");
		m_OnOffString[1] = text_mast_Proxy.Get_string("SETTING_SWITCH_LABEL_ON");

		m_SoundConfigCtrl.Init();
		m_PushNotificationConfigCtrl.Init(OnPushNotificationButton, SetOnOffText);
		// プッシュ通知（リモート）のスイッチはこのクラスが持つ
		int pushSwitch = PlayerPrefs.GetInt("SETTING_PUSH_NOTIFICATION_SWITCH", (int)Merge_PushList.ON);
		m_PushNotificationConfigCtrl.switchSlider.value = pushSwitch;
		SetOnOffText(m_PushNotificationConfigCtrl.onOffText, pushSwitch == (int)Merge_PushList.ON);
		m_AccelerometerInputConfigCtrl.Init(SetOnOffText);
		m_AdvEventConfigCtrl.Init(SetOnOffText);
		m_EmoteAnimationConfigCtrl.Init();
		// 立ち絵アニメーションを止めている間は加速度センサー入力をロックする
		m_EmoteAnimationConfigCtrl.m_setAccelerometerLockCallback = m_AccelerometerInputConfigCtrl.LockSwitch;
		m_PerformanceSkipConfigCtrl.Init(SetOnOffText);
		m_DamageSizeCtrl.Init();
		m_DownloadConfigCtrl.Init(OnDownloadButton);
		m_OptionConfigCtrl.Init(SVO.user_data.news_cnt, OnInformationButton, OnPurchaseRecoveryButton);
#if PRODUCTION_DEBUG_TOOL
		// デバッグメニューがある時だけ
		m_DebugConfigCtrl.gameObject.SetActive(SA.m_DebugMenuCtrl != null);
		if (SA.m_DebugMenuCtrl != null)
		{
			m_DebugConfigCtrl.Init();
		}
#endif
	}

	/// <summary>
	/// ON/OFFの文字
	/// </summary>
	private void SetOnOffText(Text a_Text, bool a_On)
	{
		a_Text.text = m_OnOffString[a_On ? 1 : 0];
		a_Text.alignment = a_On ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight;
		a_Text.color = a_On ? OutGameConst.settingSwitchTextColor_On : OutGameConst.settingSwitchTextColor_Off;
	}

	private void OnReturnButton()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		m_JumpSQ = SQManager.SQ.MY_PAGE;
		ModeChange(MODE.TO_OTHER_SQ_INIT);
	}

	private void OnMenuButton()
	{
		if (m_ClickLock)
		{
			return;
		}
		SA.m_CommonMenuCtrl.OpenRq();
	}

	/// <summary>
	/// プッシュ通知（リモート）の切り替え。許可・拒否が通ってから保存する。
	/// </summary>
	private void OnPushNotificationButton()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		bool isOn = PlayerPrefs.GetInt("SETTING_PUSH_NOTIFICATION_SWITCH", (int)Merge_PushList.ON) != (int)Merge_PushList.ON;
		Action<Dictionary<string, object>> onSuccess = (response) =>
		{
			SA.m_APILoadingCtrl.CloseRq();
			int pushSwitch = isOn ? (int)Merge_PushList.ON : (int)Merge_PushList.OFF;
			PlayerPrefs.SetInt("SETTING_PUSH_NOTIFICATION_SWITCH", pushSwitch);
			PlayerPrefs.Save();
			m_PushNotificationConfigCtrl.switchSlider.value = pushSwitch;
			SetOnOffText(m_PushNotificationConfigCtrl.onOffText, isOn);
			ModeChange(MODE.CLICK_INIT);
		};
		SA.m_APILoadingCtrl.OpenRq();
		if (isOn)
		{
			SakashoAPIProxy.GetAcceptPushNotifications_Call(onSuccess, OnSakashoError);
		}
		else
		{
			SakashoAPIProxy.GetBlockPushNotifications(onSuccess, OnSakashoError);
		}
		ModeChange(MODE.PUSH_NOTIFICATION_API_LOOP);
	}

	/// <summary>
	/// 一括ダウンロード（SQ_DataLoadが前のシーンがSETTINGであることを見て一括ダウンロードし、ここへ戻る）
	/// </summary>
	private void OnDownloadButton()
	{
		OnJumpButton(SQManager.SQ.DATA_LOAD);
	}

	/// <summary>
	/// お知らせ
	/// </summary>
	private void OnInformationButton()
	{
		OnJumpButton(SQManager.SQ.NOTICE);
	}

	private void OnJumpButton(SQManager.SQ a_SQ)
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		m_JumpSQ = a_SQ;
		ModeChange(MODE.TO_OTHER_SQ_INIT);
	}

	/// <summary>
	/// 購入の復元
	/// </summary>
	private void OnPurchaseRecoveryButton()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		ModeChange(MODE.PURCHASE_RECOVERY_API_INIT);
	}

	private void OnSakashoError(SakashoError a_Error)
	{
		SA.m_APILoadingCtrl.CloseRq();
		ModeChange(MODE.ERROR_DIALOG_WAIT);
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(a_Error.ErrorCode, (errorType) =>
		{
			ModeChange(MODE.CLICK_INIT);
		});
	}
}
