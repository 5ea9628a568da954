/*
 * Maps an error code to a modal dialog requested through SA.m_CommonDialogCtrl and decides what
 * its buttons do. OpenErrorDialog first hands the code to OpenCommonErrorDialog, whose switch
 * gives known codes a fixed title and wires either RetryCall or ReturnTitle. When that returns
 * false, it shows the app error table text, then the sakasho table text, and finally a generic
 * message quoting the raw code; each of these closes with one OK button that calls back with its
 * ERROR_TYPE. Retrying cases store the caller's callback in m_callback for RetryCall, while
 * m_RetryCnt and m_IsRetried track retries until ReturnTitle clears them.
 */
using UnityEngine;
using System;

public class APIErrorDialogCtrl : BaseDialogCtrl
{
	#region 固定
	/// <summary>
	/// Tells the caller's callback which path closed the dialog: COMMON comes from RetryCall;
	/// APPLICATION_API, SAKASHO_API and ETC come from the three fallback dialogs of
	/// OpenErrorDialog; SECURELIB comes from OpenErrorDialogSL.
	/// </summary>
	public enum ERROR_TYPE {
		COMMON,				//共通のエラー(リトライ処理あり)
		APPLICATION_API,	//APIから戻ってきたエラーコード(サーバー側で定義)
		SAKASHO_API,		//やSAKASHOのAPIから戻ってきたエラーコード
		ETC,				//それ以外のエラーコード(codeではなくresult)
        SECURELIB,          //セキュアライブラリインストール失敗
    }

	/// <summary>
	/// These codes are matched by value in OpenCommonErrorDialog's switch and are also lookup keys
	/// into the app error table, so a code gets its special handling only if its text row exists
	/// there. Maintenance, for example, needs a row even though its dialog does not show that row's
	/// text.
	/// </summary>
	public const string ERROR_CODE_TIMEOUT = "errors.timeout";
	public const string	ERROR_CODE_NOT_ENOUGHT_FREE_SIZE = "errors.notenough.free.size";
	public const string ERROR_CODE_NETWORK = "errors.assetbundle.network";
	public const string ERROR_CODE_NOT_EXIST_FILE = "errors.assetbundle.notexist";
	public const string ERROR_CODE_NEED_ASSET_UPDATE = "errors.assetbundle.need.update";
	public const string ERROR_CODE_MAINTENANCE = "errors.maintenance";
	public const string ERROR_CODE_DUPLICATION = "errors.transaction.duplication";
	public const string ERROR_CODE_APP_UPDATE = "errors.appversion.update";
	public const string ERROR_CODE_PLAY_TIME_RESTRICTION = "errors.playtime.restriction";
	public const string ERROR_CODE_UNZIP = "errors.assetbundle.unzip";
	public const string ERROR_CODE_WEBBANNER_DOWNLOAD = "errors.webbanner.download";
	public const int MAX_RETRY_CNT = 3;

	#endregion

	/// <summary>
	/// Logger used only for the retry count line in RetryCall; Awake switches it on.
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();

	#region メンバ変数
	/// <summary>
	/// Number of RetryCall presses since the first retry after the last ReturnTitle; it is only
	/// written to the log.
	/// </summary>
	private int m_RetryCnt;

	/// <summary>
	/// Set on the first RetryCall and cleared by ReturnTitle; while it stays true, later retries
	/// keep counting instead of restarting at one. The public setter lets other code clear it
	/// between flows.
	/// </summary>
	private bool m_IsRetried;
	public bool IsRetried { get { return m_IsRetried; } set { m_IsRetried = value; } }

	// リトライ時に呼ぶメソッド
	private Action<ERROR_TYPE> m_callback;

	// オプション
	private static Action<ERROR_TYPE> _callbackErrorOption;

	// 上書きするエラーw用のメッセージ
	private static System.Collections.Generic.Dictionary<string, int> _errorMesOption;
	#endregion

	#region 初期化
	/// <summary>
	/// Resets the retry state and registers this instance in SA.m_APIErrorDialogCtrl, the reference
	/// OpenBannerLoadErrorDialog calls through.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_RetryCnt = 0;
		m_IsRetried = false;
		SA.m_APIErrorDialogCtrl = this;

		//こちらの方が都合がいいと思うので逆転してしまいす
		m_BaseDebug.on = true;
	}
	#endregion

	#region 終了処理
	#endregion

	#region 状態


	#endregion

	#region ユーザ・コールバック登録
	#endregion

	#region 公開メソッド


	/// <summary>
	/// Convenience overload that passes an empty option string.
	/// </summary>
	private bool OpenCommonErrorDialog(string errorCode, Action<ERROR_TYPE> retryCallback)
	{
		return OpenCommonErrorDialog(errorCode, retryCallback, "");
	}

	private bool OpenCommonErrorDialog(string errorCode, Action<ERROR_TYPE> retryCallback, string sOption)
	{
		// A code that IsNullOrNullStringOrEmpty rejects is treated as a network failure before any
		// table lookup. No returns to the title and Yes retries through m_callback, so the
		// callback is stored first.
		if (errorCode.IsNullOrNullStringOrEmpty())
		{
			m_callback = retryCallback;

			_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_NETWORK_TITLE"),
					 internal_text_mast_Proxy.Get_string("ERROR_NETWORK_MESSAGE"),
                     internal_text_mast_Proxy.Get_string("TEXT_NO"), ReturnTitle,
                     internal_text_mast_Proxy.Get_string("TEXT_YES"), RetryCall,
					 sOption);
			return true;
		}

		// Codes without a row return false here, so OpenErrorDialog moves on to the sakasho table
		// and then to the generic message.
		app_error_text_mast_VO data = internal_app_error_text_Proxy.GetById(errorCode);
        if (data == null)
        {
			return false;
        }

		//出力する前にエラー文の改行コードを変更
		string s = string.Format(internal_text_mast_Proxy.Get_string("ERROR_MESSAGE_FORMAT"), data.text_ja.ToCorrectLine(), data.discrimination_code);

		// Every case returns true. RetryCall invokes m_callback, so each case that wires RetryCall
		// assigns m_callback first; cases wired to ReturnTitle end the flow by going back to the
		// title.
		switch (errorCode)
		{
			case "errors.sslcertificate.invalid":
				m_callback = retryCallback;

				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_NETWORK_TITLE"),
						 s,
						 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
						 sOption);
				return true;
			case "errors.server.connect":
				m_callback = retryCallback;

                // Only the discrimination code comes from the row; the body text is replaced with
                // the generic network message.
                s = string.Format(internal_text_mast_Proxy.Get_string("ERROR_MESSAGE_FORMAT"), 
					internal_text_mast_Proxy.Get_string("ERROR_NETWORK_MESSAGE"), data.discrimination_code);
                _openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_NETWORK_TITLE"),
                                 s,
								 internal_text_mast_Proxy.Get_string("TEXT_RETRY"), RetryCall,
								 sOption);
                return true;

            case "errors.server.500error":
            case "errors.server.502error":
                _openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
								 s,
								 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
								 sOption);
				return true;
			case ERROR_CODE_DUPLICATION:
				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
								 s,
								 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
								 sOption);
				return true;
			// The row text built above is not shown; OpenMaintenanceDialog picks its own message.
			case ERROR_CODE_MAINTENANCE:
				//共通処理
				OpenMaintenanceDialog();
				return true;
			case "masterversion.update":
					_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
									 s,
									 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
								 sOption);
                return true;
            case "errors.session.expired":
			case "errors.session.invalid":
                _openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
                                 s,
                                 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
                                 sOption);
                return true;
			case "errors.sakashoplayertoken.expired":
				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
                                 s,
                                 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
                                 sOption);
				// The stored player token is emptied right after the dialog is requested, without
				// waiting for the button press.
				PlayerPrefs.SetString("sakasho_user_token", string.Empty);
                return true;
            case ERROR_CODE_APP_UPDATE:
				//強制アップデートページに飛ばす
				Action okCallback = () =>
				{
					if (!SVO.common_defines.store_url.IsNullOrNullStringOrEmpty())
					{
						Application.OpenURL(SVO.common_defines.store_url);
					}
					else
					{
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.velnofen.hundredswords");
					}
					ReturnTitle();
				};

				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_NETWORK_TITLE"),
                                 s,
								 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
								 internal_text_mast_Proxy.Get_string("TEXT_APP_STORE"), okCallback,
								 sOption);

				// Runs after _openErrorDialog so the blue image applies to the left OK button of
				// the dialog just requested.
				SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_BLUE);
				return true;

			case ERROR_CODE_PLAY_TIME_RESTRICTION:
				//共通処理
				OpnePlayTimeRestriction();
				return true;

			//タイムアウトまたは、通信障害
			//ここはリトライさせる
			case ERROR_CODE_TIMEOUT:
				// Timeout and asset network errors share the same wiring: a single Retry button
				// that runs RetryCall with this stored callback.
				m_callback = retryCallback;

                _openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
                     				s,
									internal_text_mast_Proxy.Get_string("TEXT_RETRY"), RetryCall,
									sOption);
                    return true;

			case ERROR_CODE_NETWORK:
                // アセットバンドルでネットワークエラーが起きたら
                m_callback = retryCallback;

				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
                     				s,
									internal_text_mast_Proxy.Get_string("TEXT_RETRY"), RetryCall,
									sOption);
				return true;
			case ERROR_CODE_NOT_EXIST_FILE:
				//ファイルが取得できなかったとき
				//クライアントの問題かもしれないので「アプリケーションエラー」という表記にしておく
				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
				                 s,
				                 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
								 sOption);
				return true;
			case ERROR_CODE_UNZIP:
				//ファイルが取得できなかったとき
				//クライアントの問題かもしれないので「アプリケーションエラー」という表記にしておく
				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
								 s,
				                 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
								 sOption);
				return true;
			case ERROR_CODE_WEBBANNER_DOWNLOAD:
				//フィルムOPバナーダウンロード失敗
				m_callback = retryCallback;

				// The single button is labelled OK but runs RetryCall, so pressing it calls
				// m_callback with COMMON; OpenBannerLoadErrorDialog relies on this to run its
				// close callback.
				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
								 s,
								 internal_text_mast_Proxy.Get_string("TEXT_OK"), RetryCall,
								 sOption);
				return true;

			case ERROR_CODE_NOT_ENOUGHT_FREE_SIZE:
				//ストレージ空き容量不足
				//クライアントの問題なので「アプリケーションエラー」という表記にしておく
				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_APPLICATION_TITLE"),
                     s,
                     internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
					 sOption);
				return true;

			case ERROR_CODE_NEED_ASSET_UPDATE:
				//アセットのアップデートが必要(AssetBundleのVersion違い)
				//クライアントの問題なので「アプリケーションエラー」という表記にしておく
				_openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_APPLICATION_TITLE"),
								 s,
				                 internal_text_mast_Proxy.Get_string("TEXT_OK"), ReturnTitle,
								 sOption);
				return true;

			// These codes share one Close button that still goes through RetryCall. Closing
			// therefore counts as a retry and hands COMMON to the stored callback.
			case "DisconnectByServerUserLimit":
			case "ExceptionOnConnect":
			case "DisconnectByServerTimeout":
			case "DisconnectByServerLogic":
			case "Exception":
			case "InvalidAuthentication":
			case "MaxCcuReached":
			case "InvalidRegion":
			case "SecurityExceptionOnConnect":
			case "DisconnectByClientTimeout":
			case "InternalReceiveException":
			case "AuthenticationTicketExpired":
			case "DebugForceErrorPhoton":
				m_callback = retryCallback;

                _openErrorDialog(internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE"),
                     				s,
									internal_text_mast_Proxy.Get_string("TEXT_CLOSE"), RetryCall,
									sOption);
                return true;
        }
		// A code that has a table row but no case lands here. OpenErrorDialog then shows that same
		// row with ERROR_SERVER_TITLE and a plain OK button, and calls back with APPLICATION_API.
		return false;
    }

    #region エラーダイアログ開起
    /// <summary>
    /// エラーダイアログを開く
    /// </summary>
    /// <param name="_dialogTitle">ダイアログタイトル</param>
    /// <param name="_errMessage">エラーメッセージ</param>
    /// <param name="_centerButtonTitle">中央ボタンタイトル</param>
    /// <param name="_centerButtonCallback">中央ボタンコールバック</param>
    /// <param name="_option">オプション</param>
    private void _openErrorDialog(string _dialogTitle, string _errMessage,
	                              string _centerButtonTitle, Action _centerButtonCallback, string _option)
	{
		// One-button form: the left and right titles are empty, which hides those buttons, and the
		// given button becomes the center one.
		_openErrorDialog(_dialogTitle, _errMessage,
		                 string.Empty, null, _centerButtonTitle, _centerButtonCallback,
		                 string.Empty, null, _option);
	}

    /// <summary>
    /// エラーダイアログを開く
    /// </summary>
    /// <param name="_dialogTitle">ダイアログタイトル</param>
    /// <param name="_errMessage">エラーメッセージ</param>
    /// <param name="_leftButtonTitle">左ボタンタイトル</param>
    /// <param name="_leftButtonCallback">左ボタンコールバック</param>
    /// <param name="_rightButtonTitle">右ボタンタイトル</param>
    /// <param name="_rightButtonCallback">右ボタンコールバック</param>
    /// <param name="_option">オプション</param>
    private void _openErrorDialog(string _dialogTitle, string _errMessage,
                                  string _leftButtonTitle, Action _leftButtonCallback,
	                              string _rightButtonTitle, Action _rightButtonCallback, string _option)
    {
		// Two-button form: the first pair goes to the left slot and the second pair to the right
		// slot, while the center slot is left empty and hidden.
		_openErrorDialog(_dialogTitle, _errMessage,
		                 _leftButtonTitle, _leftButtonCallback, 
		                 string.Empty, (Action) null,
		                 _rightButtonTitle, _rightButtonCallback, _option);
	}

    /// <summary>
    /// エラーダイアログを開く
    /// </summary>
    /// <param name="_dialogTitle">ダイアログタイトル</param>
    /// <param name="_errMessage">エラーメッセージ</param>
    /// <param name="_leftButtonTitle">左ボタンタイトル</param>
    /// <param name="_leftButtonCallback">左ボタンコールバック</param>
    /// <param name="_centerButtonTitle">中央ボタンタイトル</param>
    /// <param name="_centerButtonCallback">中央ボタンコールバック</param>
    /// <param name="_rightButtonTitle">右ボタンタイトル</param>
    /// <param name="_rightButtonCallback">右ボタンコールバック</param>
    /// <param name="_option">オプション</param>
    private void _openErrorDialog(string _dialogTitle, string _errMessage,
	                              string _leftButtonTitle, Action _leftButtonCallback,
	                              string _centerButtonTitle, Action _centerButtonCallback,
	                              string _rightButtonTitle, Action _rightButtonCallback, string _option)
	{
		//アセットダウンロード中にバックボタンが押されたときに死ぬ
		//アセット画面でリトライできるのは変な感じなので、ここからリトライを除去しておく
		SVO.CalledAPIName		= string.Empty;

		string openMessage = _errMessage; // 開くダイアログの中身

		// Dialog type 1 matches the fallback dialogs in OpenErrorDialog; the server-message
		// maintenance dialog and the play-time dialog use 2.
		int type = 1;

		// Each button is shown only when its title is non-empty, which is how the overloads above
		// drop slots by passing string.Empty. The open sound argument is fixed to true here,
		// whereas OpenErrorDialog's fallbacks follow needsPlayOpenSE.
		SA.m_CommonDialogCtrl.OpenRq(type, _dialogTitle, openMessage
		                               , !_leftButtonTitle.IsNullOrNullStringOrEmpty(), _leftButtonTitle, _leftButtonCallback
		                               , !_centerButtonTitle.IsNullOrNullStringOrEmpty(), _centerButtonTitle, _centerButtonCallback
		                               , !_rightButtonTitle.IsNullOrNullStringOrEmpty(), _rightButtonTitle, _rightButtonCallback
		                               , false
		                               , true
		                               , AnimatorUpdateMode.Normal
		                               , null);
		// Every dialog opened in this class enables rich text right after OpenRq.
		SA.m_CommonDialogCtrl.EnableMessageRichText(true);
	}

	/// <summary>
	/// 通信時のダイアログ(システムエラー:リトライする時にはこれを使う)
	/// </summary>
	private void RetryCall()
	{
		// 1回目のリトライかどうか
		if (m_IsRetried == false)
		{
			// First retry since the last ReturnTitle: the count restarts here so it reads 1 after
			// the increment below, and later presses give 2, 3 and so on.
			m_IsRetried = true;
			m_RetryCnt = 0;
		}

		m_RetryCnt++;
		m_BaseDebug.Log("Retry Cnt : " + m_RetryCnt);

		//リトライする前にダイアログを閉じるのをやめた
		m_callback(ERROR_TYPE.COMMON);
        SA.m_CommonDialogCtrl.CloseRq();
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
    }

	/// <summary>
	/// 戻る(通信不可などでリトライできない場合はこれを使う、タイトルに戻されます)
	/// </summary>
	private void ReturnTitle()
	{
		//リトライ回数を初期化
		m_RetryCnt = 0;

		//リトライした事を黙っておく
		m_IsRetried = false;

		// Retry state is cleared above before handing off, so the next RetryCall counts from one
		// again.
		SA.m_SQManager.ReturnTitle();
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
    }

	/// <summary>
	/// Passes a callback that only requests the close and plays the close sound, so for retrying
	/// codes the Retry button just closes the dialog here.
	/// </summary>
	private void HandleError(string responceCode)
	{
		//エラーを表示する場合はこれを使う事
		//ダイアログの状態異常ケアも内部で行うので以下メソッドはこれ1つだけで良い
		OpenErrorDialog(responceCode, _ =>
		{

			//エラーダイアログを閉じる
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
		},string.Empty, true);
	}

    #endregion

    #region エラーダイアログビルダ
    /// <summary>
    /// エラーダイアログを開く
    /// </summary>
    /// <param name="responseCode">表示するエラーのResponseCode</param>
    /// <param name="callbackError">閉じる時のコールバック（リトライ時に使用）</param>
    /// <param name="debugMessage">オプション : エラー名の代わりにデバック用のメッセージ</param>
    /// <param name="needsPlayOpenSE">オプション : true(規定値)  SEを出す｜false SEを出さない</param>
    public void OpenErrorDialog(string responseCode, Action<ERROR_TYPE> callbackError, string debugMessage = "", bool needsPlayOpenSE = true)
    {
		// Codes the switch handles stop here; debugMessage travels on as the option argument of
		// the dialog helpers.
		if (OpenCommonErrorDialog(responseCode, callbackError, debugMessage))
		{
			return;
		}
        
        // All three fallback dialogs below share this title and dialog type 1.
        string dialogTitle = internal_text_mast_Proxy.Get_string("ERROR_SERVER_TITLE");
		int dialogType = 1;

		// Reached for codes that have an app table row but no case in the switch. OK requests the
		// close and plays the close sound before calling back with APPLICATION_API, the reverse of
		// RetryCall's order.
		app_error_text_mast_VO appData = internal_app_error_text_Proxy.GetById(responseCode);
		if (appData != null)
		{
			string dialogMessage = string.Format(internal_text_mast_Proxy.Get_string("ERROR_MESSAGE_FORMAT"), appData.text_ja.ToCorrectLine(), appData.discrimination_code);

			SA.m_CommonDialogCtrl.OpenRq(dialogType, dialogTitle, dialogMessage
			                           , false, string.Empty, null
			                           , true, internal_text_mast_Proxy.Get_string("TEXT_OK"), () =>
            {
                //リトライできないエラーなので、エラーダイアログを閉じる
                SA.m_CommonDialogCtrl.CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
                callbackError(ERROR_TYPE.APPLICATION_API);
			}
                               , false, string.Empty, null
                               , false
                               , needsPlayOpenSE
                               , AnimatorUpdateMode.Normal
                               , null);
			SA.m_CommonDialogCtrl.EnableMessageRichText(true);

			return;
		}

		// SKSのエラーコードの場合
		sakasho_error_text_mast_VO sakashoAppData = internal_sakasho_error_text_Proxy.GetByErrorCode(responseCode);
        if (sakashoAppData != null)
        {
            string dialogMessage = string.Format(internal_text_mast_Proxy.Get_string("ERROR_MESSAGE_FORMAT"), sakashoAppData.text_ja.ToCorrectLine(), sakashoAppData.discrimination_code);
            // Holds a text key that Get_string resolves when the button is built. Only
            // NETWORK_ERROR changes the label to Retry; deciding whether to retry on SAKASHO_API
            // is left to the caller.
            string centerButtonTitle = "TEXT_OK";
            if (responseCode == "NETWORK_ERROR")
            {
                centerButtonTitle = "TEXT_RETRY";
            }

            SA.m_CommonDialogCtrl.OpenRq(dialogType, dialogTitle, dialogMessage
                                         , false, string.Empty, null
                                         , true, internal_text_mast_Proxy.Get_string(centerButtonTitle), () =>
                                         {
											 SA.m_CommonDialogCtrl.CloseRq();
                                             SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
                                             callbackError(ERROR_TYPE.SAKASHO_API);
                                         }
                               , false, string.Empty, null
                               , false
                               , needsPlayOpenSE
                               , AnimatorUpdateMode.Normal
                               , null);
            SA.m_CommonDialogCtrl.EnableMessageRichText(true);

            return;
        }

		// それ以外
		string dialogMessageEtc = string.Format(internal_text_mast_Proxy.Get_string("ERROR_SERVER_ETC_MESSAGE"), responseCode);
		SA.m_CommonDialogCtrl.OpenRq(dialogType, dialogTitle, dialogMessageEtc
		                             , false, string.Empty, null
		                             , true, internal_text_mast_Proxy.Get_string("TEXT_OK"), () =>
		                             {
			                             SA.m_CommonDialogCtrl.CloseRq();
			                             SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
			                             callbackError(ERROR_TYPE.ETC);
		                             }
		                             , false, string.Empty, null
		                             , false
		                             , needsPlayOpenSE
		                             , AnimatorUpdateMode.Normal
		                             , null);
		SA.m_CommonDialogCtrl.EnableMessageRichText(true);

		return;
	}

	/// <summary>
	/// セキュアライブラリのエラーダイアログを開く
	/// </summary>
	/// <param name="callbackError">実質的に使われない</param>
	/// <param name="debugMessage">オプション : エラー名の代わりにデバック用のメッセージ</param>
	/// <param name="needsPlayOpenSE">オプション : true(規定値)  SEを出す｜false SEを出さない</param>
	public void OpenErrorDialogSL(Action<ERROR_TYPE> callbackError, string debugMessage = "", bool needsPlayOpenSE = true)
	{
		// エラーメッセージ
		string dialogTitle = internal_text_mast_Proxy.Get_string("ERROR_SECURELIB_TITLE");
		// The title text is used twice, as the dialog title and as {0} of the message format, with
		// the body text as {1}.
		string dialogMessage = string.Format(
		    internal_text_mast_Proxy.Get_string("ERROR_SECURELIB_MESSAGE_FORMAT"),
		    internal_text_mast_Proxy.Get_string("ERROR_SECURELIB_TITLE"),
		    internal_text_mast_Proxy.Get_string("ERROR_SECURELIB_MESSAGE") ) ;
		int dialogType = 1;

		// One OK button; the callback runs after the close request and receives SECURELIB.
		SA.m_CommonDialogCtrl.OpenRq ( dialogType, dialogTitle, dialogMessage,
		                               false, string.Empty, null,
		                               true, internal_text_mast_Proxy.Get_string ( "TEXT_OK" ), () =>
		                                       {
			                                       //リトライできないエラーなので、エラーダイアログを閉じる
			                                       SA.m_CommonDialogCtrl.CloseRq ( ) ;
			                                       SA.m_SoundManagerCtrl.PlayCommonSE ( SoundManagerCtrl.COMMON_SE_CLOSE ) ;
			                                       callbackError ( ERROR_TYPE.SECURELIB ) ;
		                                       }
		                                       , false, string.Empty, null
		                                       , false
		                                       , needsPlayOpenSE
		                                       , AnimatorUpdateMode.Normal
		                                       , null ) ;
		SA.m_CommonDialogCtrl.EnableMessageRichText ( true ) ;
	}

	/// <summary>
	/// メンテナンスダイアログを開く
	/// </summary>
	private void OpenMaintenanceDialog()
	{
		// メンテナンスのエラーダイアログを開く
		int dialogType = 2;
		// A non-empty server message uses dialog type 2. Otherwise the type drops to 1 and the
		// text comes from the maintenance row of the app error table.
		string message = SVO.m_MaintenanceMessage;
		if(message.IsNullOrNullStringOrEmpty())
		{
			dialogType = 1;
			message = internal_app_error_text_Proxy.Get_string(ERROR_CODE_MAINTENANCE);
		}

		// The only dialog here animated with AnimatorUpdateMode.UnscaledTime, so it still plays
		// when Time.timeScale is zero; Close returns to the title.
		SA.m_CommonDialogCtrl.OpenRq(dialogType,internal_text_mast_Proxy.Get_string("TEXT_MAINTENANCE"),
		                             message
                                 , false, string.Empty,null
		                             ,true,internal_text_mast_Proxy.Get_string("TEXT_CLOSE")
                                 , ReturnTitle
                                 , false, string.Empty, null
                                 , false
		                             , true
		                             , AnimatorUpdateMode.UnscaledTime
		                             , null);
		SA.m_CommonDialogCtrl.EnableMessageRichText(true);
	}

	/// <summary>
	/// BAN警告
	/// </summary>
	private void OpnePlayTimeRestriction()
	{
		// プレイ時間制限のダイアログを開く
		int dialogType = 2;

		// Title and body come straight from SVO.user_data.accountBanVo rather than the text
		// tables; the dialog uses type 2, and Close returns to the title.
		SA.m_CommonDialogCtrl.OpenRq(dialogType,
		                             SVO.user_data.accountBanVo.title,
		                             SVO.user_data.accountBanVo.message
										 , false, string.Empty, null
		                                 , true, internal_text_mast_Proxy.Get_string("TEXT_CLOSE")
										 , ReturnTitle
										 , false, string.Empty, null
										 , false
		                                 , true
		                                 , AnimatorUpdateMode.Normal
		                                 , null);
		SA.m_CommonDialogCtrl.EnableMessageRichText(true);
	}

	/// <summary>
	/// バナー読み込み失敗時のダイアログを開く
	/// </summary>
	/// <param name="closeCallback"></param>
	/// <param name="errorString"></param>
	public void OpenBannerLoadErrorDialog(Action closeCallback, string errorString)
	{
		// ダイアログを開く
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(ERROR_CODE_WEBBANNER_DOWNLOAD, _ =>
		{
			// Through the webbanner case, the OK button runs RetryCall, which calls this lambda,
			// so closeCallback fires on OK. If that code has no app table row, a fallback dialog
			// calls it instead, after requesting the close.
			closeCallback();
		}, errorString);
	}

	/// <summary>
	/// エラーダイアログが閉じてるときだけ true
	/// </summary>
	/// <returns>true..閉じてるとき｜false..閉じてるときじゃない</returns>
	public bool IsClose()
	{
		// Delegates to the common dialog controller on which every method here opens its dialogs.
		return SA.m_CommonDialogCtrl.IsClose();
	}

    #endregion
    #endregion

}
