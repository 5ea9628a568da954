/*
 * Runs the account takeover screen as a per-frame state machine. StartLink or StartLogin records
 * which screen variant to build, and Update then advances m_Mode one step per frame, while button
 * and API callbacks jump it to new modes through ModeChange. Each flow (Twitter or LINE link and
 * unlink, issuing a passphrase, or restoring a player from a passphrase, Twitter or LINE) follows
 * the same pattern: open the loading overlay, call an asynchronous API, idle in a LOOP mode, and
 * let the success or error callback pick the next mode. Restores then fetch a linkage token, store
 * it in PlayerPrefs, activate the device and clear local settings before the login-success
 * callback runs. Failures go through HandleError, which parks the machine until the error dialog
 * closes and then resumes at a chosen recovery mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Lives on a scene object; Awake publishes it through Instance and OnDestroy clears it, so outside
/// code reaches the sequence only while it is loaded.
/// </summary>
public class SQ_Takeover : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and reset to null in OnDestroy, so callers get null once the sequence has been
	/// unloaded.
	/// </summary>
	public static SQ_Takeover Instance { get; private set; }

	/// <summary>
	/// Seconds to wait after the app resumes in one of the four OAuth wait modes before Update
	/// repeats the after-OAuth call. Example: resume at realtimeSinceStartup 100.0, and the repeat
	/// call fires on the first frame at or after 105.0, once.
	/// </summary>
	private const float			RETURN_APPLICATION_WAIT_MAX_SEC = 5.0f;

	/// <summary>
	/// Which flow the user picked; OnCallbackLink sets it and TAKE_OVER_SUCCESS_INIT reads it to
	/// choose the success message, leaving the message empty for PROCESS_NONE.
	/// </summary>
	private const int 			PROCESS_NONE		= 0;
	private const int 			PROCESS_PASSPHRASE	= 1;
	private const int 			PROCESS_TWITTER		= 2;
	private const int 			PROCESS_LINE		= 3;

	/// <summary>
	/// START_TYPE_LOGIN makes TAKE_OVER_INIT wait for the common dialog to close and lets the LINE
	/// status check raise the SNS warning; START_TYPE_LINK builds the view with InitWithLink
	/// instead.
	/// </summary>
	private const int 			START_TYPE_LINK		= 1;
	private const int 			START_TYPE_LOGIN	= 2;

	/// <summary>
	/// Values passed to MemberProxy.SNSLinkCall after a successful link, telling it which service
	/// was linked.
	/// </summary>
	private const int TWITTER_LINK = 1;
	private const int LINE_LINK = 2;

	#region SerializeField
	/// <summary>
	/// Inspector-assigned references; Start deactivates the three dialogs so they appear only when
	/// a mode activates them.
	/// </summary>
	[SerializeField]
	private TakeoverViewCtrl	m_TakeoverViewCtrl;

	[SerializeField]
	private TakeoverGetPassphraseDialog	m_TakeoverGetPassphraseDialog;

	[SerializeField]
	private TakeoverGetPassphraseConfirmDialog m_TakeoverGetPassphraseConfirmDialog;

	[SerializeField]
	private TakeoverInputPassphraseDialog m_TakeoverInputPassphraseDialog;
	#endregion

	/// <summary>
	/// Called once when the user closes the restore-success dialog, after local settings are reset
	/// and before SQClose.
	/// </summary>
	private Action				m_CallbackLoginSuccess;

	#region private member
	/// <summary>
	/// Most states come in INIT/LOOP pairs: INIT runs for one frame to start work and switches to
	/// LOOP, and LOOP either idles until a callback changes the mode or polls for completion.
	/// </summary>
	private enum MODE
	{
		NONE,
		GET_TWITTER_STATUS_INIT,
		GET_TWITTER_STATUS_LOOP,
		GET_LINE_STATUS_INIT,
		GET_LINE_STATUS_LOOP,
		WARNING_SNS_LINK_INIT,
		WARNING_SNS_LINK_LOOP,
		TAKE_OVER_INIT,
		TAKE_OVER_DIALOG_INIT,
		TAKE_OVER_DIALOG_LOOP,

		TWITTER_LINK_API_INIT,
		TWITTER_LINK_API_LOOP,
		TWITTER_LINK_MISSION_API_INIT,
		TWITTER_LINK_MISSION_API_LOOP,
		TWITTER_LINK_FINISH_INIT,
		TWITTER_LINK_FINISH_LOOP,

		TWITTER_UNLINK_CONFIRM_INIT,
		TWITTER_UNLINK_CONFIRM_LOOP,
		TWITTER_UNLINK_API_INIT,
		TWITTER_UNLINK_API_LOOP,
		TWITTER_UNLINK_FINISH_INIT,
		TWITTER_UNLINK_FINISH_LOOP,

		LINE_LINK_API_INIT,
		LINE_LINK_API_LOOP,
		LINE_LINK_MISSION_API_INIT,
		LINE_LINK_MISSION_API_LOOP,
		LINE_LINK_FINISH_INIT,
		LINE_LINK_FINISH_LOOP,

		LINE_UNLINK_CONFIRM_INIT,
		LINE_UNLINK_CONFIRM_LOOP,
		LINE_UNLINK_API_INIT,
		LINE_UNLINK_API_LOOP,
		LINE_UNLINK_FINISH_INIT,
		LINE_UNLINK_FINISH_LOOP,

		PASSPHRASE_GET_CONFIRM_DIALOG_OPEN_INIT,
		PASSPHRASE_GET_CONFIRM_DIALOG_OPEN_LOOP,
		PASSPHRASE_GET_CONFIRM_DIALOG_CLOSE_INIT,
		PASSPHRASE_GET_CONFIRM_DIALOG_CLOSE_LOOP,
		PASSPHRASE_GET_API_INIT,
		PASSPHRASE_GET_API_LOOP,
		PASSPHRASE_GET_RESULT_DIALOG_OPEN_INIT,
		PASSPHRASE_GET_RESULT_DIALOG_OPEN_LOOP,
		PASSPHRASE_GET_RESULT_DIALOG_CLOSE_INIT,
		PASSPHRASE_GET_RESULT_DIALOG_CLOSE_LOOP,

		PASSPHRASE_INPUT_DIALOG_OPEN_INIT,
		PASSPHRASE_INPUT_DIALOG_OPEN_LOOP,
		PASSPHRASE_INPUT_DIALOG_CLOSE_INIT,
		PASSPHRASE_INPUT_DIALOG_CLOSE_LOOP,

		PASSPHRASE_INPUT_CONFRIM_DIALOG_OPEN_INIT,
		PASSPHRASE_INPUT_CONFRIM_DIALOG_OPEN_LOOP,

		SAKASHO_CREATE_PLAYER_FROM_PASSPHRASE_INIT,
		SAKASHO_CREATE_PLAYER_FROM_PASSPHRASE_LOOP,

		SAKASHO_CREATE_PLAYER_FROM_TWITTER_INIT,
		SAKASHO_CREATE_PLAYER_FROM_TWITTER_LOOP,
		SAKASHO_CREATE_PLAYER_FROM_LINE_INIT,
		SAKASHO_CREATE_PLAYER_FROM_LINE_LOOP,

		SAKASHO_GET_LINKAGE_TOKEN_INIT,
		SAKASHO_GET_LINKAGE_TOKEN_LOOP,

		ACTIVATE_DEVICE_API_INIT,
		ACTIVATE_DEVICE_API_LOOP,

		TAKE_OVER_SUCCESS_INIT,
		TAKE_OVER_SUCCESS_LOOP,

		CLICK_INIT,
		CLICK_LOOP,
		CLOSE,

		/// <summary>
		/// Idle state while an API error dialog is shown; HandleError's dialog callback moves on to
		/// the recovery mode.
		/// </summary>
		ERROR_DIALOG_LOOP
	}

	/// <summary>
	/// Changed only through ModeChange, including from asynchronous callbacks, so the manager
	/// always sees the current mode name.
	/// </summary>
	private MODE				m_Mode;

	private BaseDebug			m_BaseDebug;

	/// <summary>
	/// Set by OnApplicationPause when the app resumes during an OAuth wait mode and cleared when an
	/// OAuth INIT mode starts or after the delayed retry fires; the time is measured in
	/// realtimeSinceStartup.
	/// </summary>
	private bool				m_IsReturnApplication;
	private float				m_ReturnApplicationTime;

	/// <summary>
	/// The user id parsed from the input dialog and the passphrase, which holds either the
	/// passphrase issued by GetPassphrase or the one the user typed; both feed
	/// CreatePlayerFromPassphraseWithPlayerId.
	/// </summary>
	private int					m_SakashoUserId;
	private string				m_SakashoPassphrase;

	private int					m_ProcessId;

	/// <summary>
	/// Holds START_TYPE_LINK or START_TYPE_LOGIN and decides how TAKE_OVER_INIT builds the view.
	/// </summary>
	private int					m_StartType;

	/// <summary>
	/// Linkage flags passed to the view when it is built; m_IsLineLinkage is filled from the
	/// "line_linkage" field of the LINE status response.
	/// </summary>
	private bool				m_IsTwitterLinkage;

	private bool				m_IsLineLinkage;

	/// <summary>
	/// Invoked in CLOSE only when the takeover-deviated flag in PlayerPrefs is nonzero, that is
	/// when a restore got past the start of token fetching but device activation never succeeded.
	/// </summary>
	private Action				m_CallbackTakeoverDevitedId;
	#endregion

	#region override mono
	/// <summary>
	/// Clears the static handle and the Android back-key callback so nothing keeps pointing at this
	/// destroyed object.
	/// </summary>
	void OnDestroy()
	{
		Instance = null;

		SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
	}

	/// <summary>
	/// Assigned in Awake so Instance exists before this object's Start runs.
	/// </summary>
	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		// The debug logger is only used later inside API callbacks, so creating it here is early
		// enough.
		this.m_BaseDebug = new BaseDebug();

		m_TakeoverGetPassphraseDialog.SetActive(false);
		m_TakeoverGetPassphraseConfirmDialog.SetActive(false);
		m_TakeoverInputPassphraseDialog.SetActive(false);

		// No flow chosen yet; the success message stays empty until OnCallbackLink sets this.
		m_ProcessId = PROCESS_NONE;
	}

	/// <summary>
	/// Resets the view and starts the link variant; nothing else happens until the next Update
	/// handles GET_TWITTER_STATUS_INIT.
	/// </summary>
	public void StartLink()
	{
		m_TakeoverViewCtrl.Init();

		m_StartType = START_TYPE_LINK;

		ModeChange(MODE.GET_TWITTER_STATUS_INIT);
	}

	/// <summary>
	/// Same as StartLink but with the login start type, which changes how TAKE_OVER_INIT builds the
	/// view and waits for dialogs.
	/// </summary>
	public void StartLogin()
	{
		m_TakeoverViewCtrl.Init();

		m_StartType = START_TYPE_LOGIN;

		ModeChange(MODE.GET_TWITTER_STATUS_INIT);
	}

	/// <summary>
	/// Stores the callback run after a successful restore; a later call replaces the earlier one.
	/// </summary>
	public void SetCallbackLoginSuccess(Action callback)
	{
		m_CallbackLoginSuccess = callback;
	}

	/// <summary>
	/// Stores the callback CLOSE runs when the deviated-id flag was left set by an unfinished
	/// restore.
	/// </summary>
	public void SetCallbackTakeoverDeviatedId(Action callback)
	{
		m_CallbackTakeoverDevitedId = callback;
	}

	/// <summary>
	/// The single place m_Mode changes; when SQManager exists it also receives the mode name as a
	/// string, so renaming a MODE value changes what it sees.
	/// </summary>
	private void ModeChange(MODE mode)
	{
		this.m_Mode = mode;

		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	/// <summary>
	/// Parks the machine in ERROR_DIALOG_LOOP so Update does nothing, opens the error dialog for
	/// the code, and moves to recover when the dialog reports any error type. isPlaySe is passed to
	/// the common dialog's open-sound setting after the dialog is requested.
	/// </summary>
	private void HandleError(string responceCode, MODE recover, bool isPlaySe = true)
	{
		ModeChange(MODE.ERROR_DIALOG_LOOP);

		SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
		{
			ModeChange(recover);
		});

		SA.m_CommonDialogCtrl.SetNeedsPlayOpenSE(isPlaySe);
	}

	// Update is called once per frame
	void Update()
	{
		// Modes without a case, such as NONE, do nothing each frame.
		switch (m_Mode)
		{
			case MODE.GET_TWITTER_STATUS_INIT:
				// Goes straight to building the view without a status request, so the view
				// receives the linkage flags as they stand.
				ModeChange(MODE.TAKE_OVER_INIT);
				break;
			case MODE.GET_TWITTER_STATUS_LOOP:
				break;
			case MODE.GET_LINE_STATUS_INIT:
				// Requests LINE linkage status, closing the loading overlay in both callbacks.
				SA.m_APILoadingCtrl.OpenRq();

				SakashoAPIProxy.GetLineLinkageStatus((Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					m_IsLineLinkage = DictionaryUtil.GetBool(response, "line_linkage");

					// Only the login start with neither service linked shows the warning; example:
					// login with both flags false goes to WARNING_SNS_LINK_INIT, while any link
					// start goes to TAKE_OVER_INIT.
					if (!m_IsTwitterLinkage && !m_IsLineLinkage && m_StartType == START_TYPE_LOGIN)
					{
						ModeChange(MODE.WARNING_SNS_LINK_INIT);
					}
					else
					{
						ModeChange(MODE.TAKE_OVER_INIT);
					}
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();
					// On failure the request is retried from the same INIT mode after the error
					// dialog closes.
					HandleError(error.ErrorCode, MODE.GET_LINE_STATUS_INIT);
				});

				// The LOOP mode idles; only the callbacks above move the machine on.
				ModeChange(MODE.GET_LINE_STATUS_LOOP);
				break;
			case MODE.GET_LINE_STATUS_LOOP:
				break;

			case MODE.WARNING_SNS_LINK_INIT:
				// Warning dialog: No plays the select sound and ends the sequence; Yes continues
				// to build the takeover view.
				SA.m_CommonDialogCtrl.OpenRq(
					a_Type				: 2,
					a_Title							: internal_text_mast_Proxy.Get_string("TAKEOVER_SNS_LINE_WARNING_DIALOG_TITLE"),
					a_Message							: internal_text_mast_Proxy.Get_string("TAKEOVER_SNS_LINE_WARNING_DIALOG_MESSAGE"),
					a_L_Active				: true,
					a_L_Label					: internal_text_mast_Proxy.Get_string("TEXT_NO"),
					a_L_Callback				: () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
						SQClose();
					},
					a_C_Active			: false,
					a_C_Label				: string.Empty,
					a_C_Callback			: null,
					a_R_Active			: true,
					a_R_Label					: internal_text_mast_Proxy.Get_string("TEXT_YES"),
					a_R_Callback				: () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
						ModeChange(MODE.TAKE_OVER_INIT);
					}
				);

				ModeChange(MODE.WARNING_SNS_LINK_LOOP);
				break;
			case MODE.WARNING_SNS_LINK_LOOP:
				break;

			case MODE.TAKE_OVER_INIT:
				// On login, returns each frame until the common dialog has finished closing, for
				// example the warning dialog closed after Yes.
				if (m_StartType == START_TYPE_LOGIN && !SA.m_CommonDialogCtrl.IsClose())
				{
					return;
				}

				// Passes true to SetPlaySe on the first build, while the paths that reopen the
				// view after a sub-dialog pass false.
				m_TakeoverViewCtrl.SetPlaySe(true);

				if (m_StartType == START_TYPE_LINK)
				{
					// OnCallbackLink receives the view's button type codes and SQClose handles its
					// close button; a log event records which variant started.
					m_TakeoverViewCtrl.InitWithLink(m_IsTwitterLinkage, m_IsLineLinkage, OnCallbackLink, SQClose);

					SA.m_HadoopLogManager.Add("TAKEOVER_LINK_START");
				}

				if (m_StartType == START_TYPE_LOGIN)
				{
					m_TakeoverViewCtrl.InitWithLogin(m_IsTwitterLinkage, m_IsLineLinkage, OnCallbackLink, SQClose);

					SA.m_HadoopLogManager.Add("TAKEOVER_LOGIN_START");
				}

				ModeChange(MODE.TAKE_OVER_DIALOG_INIT);
				break;
			case MODE.TAKE_OVER_DIALOG_INIT:
				// Requests the view to open; this mode is also the return point from cancelled
				// sub-dialogs.
				m_TakeoverViewCtrl.OpenRq();

				ModeChange(MODE.TAKE_OVER_DIALOG_LOOP);
				break;
			case MODE.TAKE_OVER_DIALOG_LOOP:
				// One frame after the open request, closes the loading overlay and enables input
				// through CLICK_INIT without waiting for the view to finish opening.
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.CLICK_INIT);
				break;








			case MODE.TWITTER_LINK_API_INIT:
				// Clears any stale resume flag before starting OAuth, so the timed retry only
				// counts a resume that happens during this attempt.
				m_IsReturnApplication = false;

				SA.m_APILoadingCtrl.OpenRq();

				// On success the after-OAuth step is called and the Twitter callbacks are cleared
				// before the SNS link call; on error the callbacks are cleared and input returns
				// to the view.
				SakashoAPIProxy.LinkWithTwitter((Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					SakashoAPIProxy.LinkWithTwitterAfterOAuth();
					SakashoAPIProxy.ClearCallbackWithTwitter();

					ModeChange(MODE.TWITTER_LINK_MISSION_API_INIT);
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error.ErrorCode, MODE.CLICK_INIT);
					SakashoAPIProxy.ClearCallbackWithTwitter();
				});

				ModeChange(MODE.TWITTER_LINK_API_LOOP);
				break;
			case MODE.TWITTER_LINK_API_LOOP:
				// After the app resumes from the OAuth screen, waits
				// RETURN_APPLICATION_WAIT_MAX_SEC and then calls LinkWithTwitterAfterOAuth once,
				// in case the API callback has not come; the flag reset stops repeat calls.
				if (m_IsReturnApplication)
				{
					float time = Time.realtimeSinceStartup - m_ReturnApplicationTime;
					if (time >= RETURN_APPLICATION_WAIT_MAX_SEC)
					{
						SakashoAPIProxy.LinkWithTwitterAfterOAuth();

						m_IsReturnApplication = false;
					}
				}

				break;

			case MODE.TWITTER_LINK_MISSION_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// Sends the SNS link call with TWITTER_LINK; the loop polls the proxy's finish
				// flag.
				MemberProxy.SNSLinkCall(TWITTER_LINK);
				ModeChange(MODE.TWITTER_LINK_MISSION_API_LOOP);
				break;
			case MODE.TWITTER_LINK_MISSION_API_LOOP:
				// Waits frame by frame until the SNS link call reports finished, keeping the
				// loading overlay up.
				if (MemberProxy.m_SNSLinkProxy.m_callback_task_finish == false)
				{
					break;
				}

				SA.m_APILoadingCtrl.CloseRq();
				// Status code 1 means failure: "errors.snslink.invalid" returns to the view's
				// clickable state, and any other error retries the SNS link call.
				if (MemberProxy.m_SNSLinkProxy.GetStatusCode() == 1)
				{
					MODE recoverMode = MODE.TWITTER_LINK_MISSION_API_INIT;
					if (MemberProxy.m_SNSLinkProxy.GetErrorCode() == "errors.snslink.invalid")
					{
						recoverMode = MODE.CLICK_INIT;
					}
					HandleError(MemberProxy.m_SNSLinkProxy.GetErrorCode(), recoverMode);
					break;
				}
				else
				{
					ModeChange(MODE.TWITTER_LINK_FINISH_INIT);
				}
				break;

			case MODE.TWITTER_LINK_FINISH_INIT:
				// Closes the view without its sound and shows a one-button success dialog whose
				// Close ends the sequence.
				m_TakeoverViewCtrl.SetPlaySe(false);

				m_TakeoverViewCtrl.CloseRq();

				SA.m_CommonDialogCtrl.OpenRq(
                    a_Type            : 1,
					a_Title                       : string.Empty,
                    a_Message                     : internal_text_mast_Proxy.Get_string("TAKEOVER_SUCCESS_TWITTER_LINK_MESSAGE"),
                    a_L_Active         : false,
                    a_L_Label              : string.Empty,
                    a_L_Callback          : null,
                    a_C_Active       : true,
                    a_C_Label            : internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
                    a_C_Callback        : () =>
                    {
                        SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
                        SQClose();
                    },
                    a_R_Active        : false,
                    a_R_Label             : string.Empty,
                    a_R_Callback         : null
				);

				ModeChange(MODE.TWITTER_LINK_FINISH_LOOP);
				break;
			case MODE.TWITTER_LINK_FINISH_LOOP:
				break;








			case MODE.TWITTER_UNLINK_CONFIRM_INIT:
				// Closes the view and asks for confirmation: No reopens the view through
				// TAKE_OVER_DIALOG_INIT, Yes calls the unlink API.
				m_TakeoverViewCtrl.SetPlaySe(false);

				m_TakeoverViewCtrl.CloseRq();

				SA.m_CommonDialogCtrl.OpenRq(
					a_Type            : 1,
					a_Title                       : string.Empty,
					a_Message                     : internal_text_mast_Proxy.Get_string("TAKEOVER_DIALOG_TWITTER_UNLINK_MESSAGE"),
					a_L_Active         : true,
					a_L_Label              : internal_text_mast_Proxy.Get_string("TEXT_NO"),
					a_L_Callback          : () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);

						m_TakeoverViewCtrl.SetPlaySe(false);

						ModeChange(MODE.TAKE_OVER_DIALOG_INIT);
					},
					a_C_Active       : false,
					a_C_Label            : string.Empty,
					a_C_Callback        : null,
					a_R_Active        : true,
					a_R_Label             : internal_text_mast_Proxy.Get_string("TEXT_YES"),
					a_R_Callback         : () =>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

						SA.m_CommonDialogCtrl.CloseRq();

						ModeChange(MODE.TWITTER_UNLINK_API_INIT);
					}
				);

				// The left button image is changed after OpenRq, so it applies to the dialog just
				// requested.
				SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_BLUE);

				ModeChange(MODE.TWITTER_UNLINK_CONFIRM_LOOP);
				break;
			case MODE.TWITTER_UNLINK_CONFIRM_LOOP:
				break;

			case MODE.TWITTER_UNLINK_API_INIT:
				// Unlink request; success shows the result dialog and failure returns to
				// CLICK_INIT after the error dialog.
				SA.m_APILoadingCtrl.OpenRq();

				SakashoAPIProxy.UnLinkWithTwitter((Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					ModeChange(MODE.TWITTER_UNLINK_FINISH_INIT);
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error.ErrorCode, MODE.CLICK_INIT);
				});

				ModeChange(MODE.TWITTER_UNLINK_API_LOOP);
				break;
			case MODE.TWITTER_UNLINK_API_LOOP:
				break;

			case MODE.TWITTER_UNLINK_FINISH_INIT:
				// Unlink result dialog; Close ends the sequence rather than returning to the view.
				m_TakeoverViewCtrl.SetPlaySe(false);

				m_TakeoverViewCtrl.CloseRq();

				SA.m_CommonDialogCtrl.OpenRq(
					a_Type            : 1,
					a_Title                       : string.Empty,
					a_Message                     : internal_text_mast_Proxy.Get_string("TAKEOVER_SUCCESS_TWITTER_UNLINK_MESSAGE"),
					a_L_Active         : false,
					a_L_Label              : string.Empty,
					a_L_Callback          : null,
					a_C_Active       : true,
					a_C_Label            : internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
					a_C_Callback        : () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
						SQClose();
					},
					a_R_Active        : false,
					a_R_Label             : string.Empty,
					a_R_Callback         : null
				);

				ModeChange(MODE.TWITTER_UNLINK_FINISH_LOOP);
				break;
			case MODE.TWITTER_UNLINK_FINISH_LOOP:
				break;








			case MODE.LINE_LINK_API_INIT:
				// LINE version of the Twitter link flow: same OAuth retry handling, callback
				// clearing and error recovery.
				m_IsReturnApplication = false;

				SA.m_APILoadingCtrl.OpenRq();

				SakashoAPIProxy.LinkWithLine((Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					SakashoAPIProxy.LinkWithLineAfterOAuth();
					SakashoAPIProxy.ClearCallbackWithLine();

					ModeChange(MODE.LINE_LINK_MISSION_API_INIT);
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error.ErrorCode, MODE.CLICK_INIT);
					SakashoAPIProxy.ClearCallbackWithLine();
				});

				ModeChange(MODE.LINE_LINK_API_LOOP);
				break;
			case MODE.LINE_LINK_API_LOOP:
				// Resume retry for LINE OAuth: five seconds after resuming, LinkWithLineAfterOAuth
				// is called once.
				if (m_IsReturnApplication)
				{
					float time = Time.realtimeSinceStartup - m_ReturnApplicationTime;
					if (time >= RETURN_APPLICATION_WAIT_MAX_SEC)
					{
						SakashoAPIProxy.LinkWithLineAfterOAuth();

						m_IsReturnApplication = false;
					}
				}

				break;

			case MODE.LINE_LINK_MISSION_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// Sends the SNS link call with LINE_LINK, then polls for completion.
				MemberProxy.SNSLinkCall(LINE_LINK);
				ModeChange(MODE.LINE_LINK_MISSION_API_LOOP);
				break;
			case MODE.LINE_LINK_MISSION_API_LOOP:
				if (MemberProxy.m_SNSLinkProxy.m_callback_task_finish == false)
				{
					break;
				}

				SA.m_APILoadingCtrl.CloseRq();
				// Status code 1 is a failure: "errors.snslink.invalid" returns to the view, other
				// errors retry the LINE SNS link call.
				if (MemberProxy.m_SNSLinkProxy.GetStatusCode() == 1)
				{
					MODE recoverMode = MODE.LINE_LINK_MISSION_API_INIT;
					if (MemberProxy.m_SNSLinkProxy.GetErrorCode() == "errors.snslink.invalid")
					{
						recoverMode = MODE.CLICK_INIT;
					}
					HandleError(MemberProxy.m_SNSLinkProxy.GetErrorCode(), recoverMode);
					break;
				}
				else
				{
					ModeChange(MODE.LINE_LINK_FINISH_INIT);
				}
				break;

			case MODE.LINE_LINK_FINISH_INIT:
				// LINE link success dialog; Close ends the sequence.
				m_TakeoverViewCtrl.SetPlaySe(false);

				m_TakeoverViewCtrl.CloseRq();

				SA.m_CommonDialogCtrl.OpenRq(
					a_Type            : 1,
					a_Title                       : string.Empty,
					a_Message                     : internal_text_mast_Proxy.Get_string("TAKEOVER_SUCCESS_LINE_LINK_MESSAGE"),
					a_L_Active         : false,
					a_L_Label              : string.Empty,
					a_L_Callback          : null,
					a_C_Active       : true,
					a_C_Label            : internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
					a_C_Callback        : () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
						SQClose();
					},
					a_R_Active        : false,
					a_R_Label             : string.Empty,
					a_R_Callback         : null
				);

				ModeChange(MODE.LINE_LINK_FINISH_LOOP);
				break;
			case MODE.LINE_LINK_FINISH_LOOP:
				break;








			case MODE.LINE_UNLINK_CONFIRM_INIT:
				// LINE unlink confirmation with the same No and Yes routing as the Twitter case.
				m_TakeoverViewCtrl.SetPlaySe(false);

				m_TakeoverViewCtrl.CloseRq();

				SA.m_CommonDialogCtrl.OpenRq(
					a_Type            : 1,
					a_Title                       : string.Empty,
					a_Message                     : internal_text_mast_Proxy.Get_string("TAKEOVER_DIALOG_LINE_UNLINK_MESSAGE"),
					a_L_Active         : true,
					a_L_Label              : internal_text_mast_Proxy.Get_string("TEXT_NO"),
					a_L_Callback          : () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);

						m_TakeoverViewCtrl.SetPlaySe(false);

						ModeChange(MODE.TAKE_OVER_DIALOG_INIT);
					},
					a_C_Active       : false,
					a_C_Label            : string.Empty,
					a_C_Callback        : null,
					a_R_Active        : true,
					a_R_Label             : internal_text_mast_Proxy.Get_string("TEXT_YES"),
					a_R_Callback         : () =>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

						SA.m_CommonDialogCtrl.CloseRq();

						ModeChange(MODE.LINE_UNLINK_API_INIT);
					}
				);

				SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_BLUE);

				ModeChange(MODE.LINE_UNLINK_CONFIRM_LOOP);
				break;
			case MODE.LINE_UNLINK_CONFIRM_LOOP:
				break;

			case MODE.LINE_UNLINK_API_INIT:
				// LINE unlink request; failure returns to CLICK_INIT.
				SA.m_APILoadingCtrl.OpenRq();

				SakashoAPIProxy.UnLinkWithLine((Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					ModeChange(MODE.LINE_UNLINK_FINISH_INIT);
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error.ErrorCode, MODE.CLICK_INIT);
				});

				ModeChange(MODE.LINE_UNLINK_API_LOOP);
				break;
			case MODE.LINE_UNLINK_API_LOOP:
				break;

			case MODE.LINE_UNLINK_FINISH_INIT:
				// LINE unlink result dialog; Close ends the sequence.
				m_TakeoverViewCtrl.SetPlaySe(false);

				m_TakeoverViewCtrl.CloseRq();

				SA.m_CommonDialogCtrl.OpenRq(
					a_Type            : 1,
					a_Title                       : string.Empty,
					a_Message                     : internal_text_mast_Proxy.Get_string("TAKEOVER_SUCCESS_LINE_UNLINK_MESSAGE"),
					a_L_Active         : false,
					a_L_Label              : string.Empty,
					a_L_Callback          : null,
					a_C_Active       : true,
					a_C_Label            : internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
					a_C_Callback        : () =>
					{
						SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
						SQClose();
					},
					a_R_Active        : false,
					a_R_Label             : string.Empty,
					a_R_Callback         : null
				);

				ModeChange(MODE.LINE_UNLINK_FINISH_LOOP);
				break;
			case MODE.LINE_UNLINK_FINISH_LOOP:
				break;












			case MODE.PASSPHRASE_GET_CONFIRM_DIALOG_OPEN_INIT:
				// Replaces the view with the passphrase issue confirmation; the first callback
				// requests a passphrase and the second closes the dialog and returns to the view.
				m_TakeoverViewCtrl.SetPlaySe(false);

				m_TakeoverViewCtrl.CloseRq();

				m_TakeoverGetPassphraseConfirmDialog.SetActive(true);
				m_TakeoverGetPassphraseConfirmDialog.Init(
					() =>
					{
						ModeChange(MODE.PASSPHRASE_GET_API_INIT);
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
					},
					() =>
					{
						ModeChange(MODE.PASSPHRASE_GET_CONFIRM_DIALOG_CLOSE_INIT);
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
					}
				);
				m_TakeoverGetPassphraseConfirmDialog.OpenRq();

				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);

				ModeChange(MODE.PASSPHRASE_GET_CONFIRM_DIALOG_OPEN_LOOP);
				break;
			case MODE.PASSPHRASE_GET_CONFIRM_DIALOG_OPEN_LOOP:
				break;

			case MODE.PASSPHRASE_GET_CONFIRM_DIALOG_CLOSE_INIT:
				m_TakeoverGetPassphraseConfirmDialog.CloseRq();

				ModeChange(MODE.PASSPHRASE_GET_CONFIRM_DIALOG_CLOSE_LOOP);
				break;
			case MODE.PASSPHRASE_GET_CONFIRM_DIALOG_CLOSE_LOOP:
				// Waits for the close animation to finish before deactivating the dialog and
				// reopening the view.
				if (m_TakeoverGetPassphraseConfirmDialog.IsClose() == false)
				{
					break;
				}

				m_TakeoverGetPassphraseConfirmDialog.SetActive(false);

				m_TakeoverViewCtrl.SetPlaySe(false);

				ModeChange(MODE.TAKE_OVER_DIALOG_INIT);
				break;

			case MODE.PASSPHRASE_GET_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();

				// The confirmation dialog is closed while the request runs; an error reopens it
				// through PASSPHRASE_GET_CONFIRM_DIALOG_OPEN_INIT.
				m_TakeoverGetPassphraseConfirmDialog.CloseRq();

				SakashoAPIProxy.GetPassphrase((Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					// The issued passphrase is kept in m_SakashoPassphrase for the result dialog.
					m_SakashoPassphrase = DictionaryUtil.GetString(response, "passphrase");

					ModeChange(MODE.PASSPHRASE_GET_RESULT_DIALOG_OPEN_INIT);
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(error.ErrorCode, MODE.PASSPHRASE_GET_CONFIRM_DIALOG_OPEN_INIT);
				});

				ModeChange(MODE.PASSPHRASE_GET_API_LOOP);
				break;
			case MODE.PASSPHRASE_GET_API_LOOP:
				break;

			case MODE.PASSPHRASE_GET_RESULT_DIALOG_OPEN_INIT:
				m_TakeoverGetPassphraseDialog.SetActive(true);
				// Shows the current user id as text with the issued passphrase; its button starts
				// the close step.
				m_TakeoverGetPassphraseDialog.Init(SVO.user_id.ToString(), m_SakashoPassphrase,
					() =>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);

						ModeChange(MODE.PASSPHRASE_GET_RESULT_DIALOG_CLOSE_INIT);
					}
				);
				m_TakeoverGetPassphraseDialog.OpenRq();

				ModeChange(MODE.PASSPHRASE_GET_RESULT_DIALOG_OPEN_LOOP);
				break;
			case MODE.PASSPHRASE_GET_RESULT_DIALOG_OPEN_LOOP:
				break;

			case MODE.PASSPHRASE_GET_RESULT_DIALOG_CLOSE_INIT:
				m_TakeoverGetPassphraseDialog.CloseRq();

				ModeChange(MODE.PASSPHRASE_GET_RESULT_DIALOG_CLOSE_LOOP);
				break;
			case MODE.PASSPHRASE_GET_RESULT_DIALOG_CLOSE_LOOP:
				// After the result dialog has closed, the sequence ends instead of returning to
				// the view.
				if (m_TakeoverGetPassphraseDialog.IsClose() == false)
				{
					break;
				}

				m_TakeoverGetPassphraseDialog.SetActive(false);

				SQClose();
				break;

			case MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT:
				// Replaces the view with the input dialog and wires its decide and cancel buttons
				// to the handlers below.
				m_TakeoverViewCtrl.CloseRq();

				m_TakeoverInputPassphraseDialog.SetActive(true);
				m_TakeoverInputPassphraseDialog.Init(
					OnPassphraseDecideButton,
					OnPassphraseCancelButton
				);
				m_TakeoverInputPassphraseDialog.OpenRq();

				ModeChange(MODE.PASSPHRASE_INPUT_DIALOG_OPEN_LOOP);
				break;
			case MODE.PASSPHRASE_INPUT_DIALOG_OPEN_LOOP:
				// Input is enabled through CLICK_INIT only once the dialog reports open, because
				// both handlers ignore taps outside CLICK_LOOP.
				if (m_TakeoverInputPassphraseDialog.IsOpen() == false)
				{
					break;
				}

				ModeChange(MODE.CLICK_INIT);
				break;

			case MODE.PASSPHRASE_INPUT_DIALOG_CLOSE_INIT:
				m_TakeoverInputPassphraseDialog.CloseRq();

				ModeChange(MODE.PASSPHRASE_INPUT_DIALOG_CLOSE_LOOP);
				break;
			case MODE.PASSPHRASE_INPUT_DIALOG_CLOSE_LOOP:
				// Cancel path: waits until the dialog has closed, deactivates it and reopens the
				// view.
				if (m_TakeoverInputPassphraseDialog.IsClose() == false)
				{
					break;
				}

				m_TakeoverInputPassphraseDialog.SetActive(false);

				ModeChange(MODE.TAKE_OVER_DIALOG_INIT);
				break;

			case MODE.PASSPHRASE_INPUT_CONFRIM_DIALOG_OPEN_INIT:
				// Final confirmation before restoring: No turns off the input dialog's sound and
				// reopens it, Yes starts the player restore with the stored id and passphrase.
				SA.m_CommonDialogCtrl.OpenRq(
					a_Type			: 1,
					a_Title						: string.Empty,
					a_Message						: internal_text_mast_Proxy.Get_string("TAKEOVER_CONFIRM_MESSAGE"),
					a_L_Active			: true,
					a_L_Label				: internal_text_mast_Proxy.Get_string("TEXT_NO"),
					a_L_Callback			: () => {
						SA.m_CommonDialogCtrl.CloseRq();

						m_TakeoverInputPassphraseDialog.SetPlaySe(false);

						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
						ModeChange(MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT);
					},
					a_C_Active		: false,
					a_C_Label			: string.Empty,
					a_C_Callback		: null,
					a_R_Active		: true,
					a_R_Label				: internal_text_mast_Proxy.Get_string("TEXT_YES"),
					a_R_Callback			: () => {
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
						SA.m_CommonDialogCtrl.CloseRq();
						ModeChange(MODE.SAKASHO_CREATE_PLAYER_FROM_PASSPHRASE_INIT);
					}
				);
				SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_BLUE);

				ModeChange(MODE.PASSPHRASE_INPUT_CONFRIM_DIALOG_OPEN_LOOP);
				break;
			case MODE.PASSPHRASE_INPUT_CONFRIM_DIALOG_OPEN_LOOP:
				break;

			case MODE.SAKASHO_CREATE_PLAYER_FROM_PASSPHRASE_INIT:
				SA.m_APILoadingCtrl.OpenRq();

				// On success SVO.user_id is replaced by the returned player_id and the flow moves
				// to the linkage token; on error the input dialog is reopened.
				SakashoAPIProxy.CreatePlayerFromPassphraseWithPlayerId(m_SakashoUserId, m_SakashoPassphrase, (Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					SVO.user_id = DictionaryUtil.GetInt(response, "player_id");
					m_BaseDebug.Log("Sakasho連携成功: SVO.user_id > " + SVO.user_id);

					ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT);
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					m_TakeoverInputPassphraseDialog.SetPlaySe(false);

					HandleError(error.ErrorCode, MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT);
				});

				ModeChange(MODE.SAKASHO_CREATE_PLAYER_FROM_PASSPHRASE_LOOP);
				break;
			case MODE.SAKASHO_CREATE_PLAYER_FROM_PASSPHRASE_LOOP:
				break;

			case MODE.SAKASHO_CREATE_PLAYER_FROM_TWITTER_INIT:
				// Twitter restore: clears the resume flag, then on success runs the after-OAuth
				// step, clears callbacks, takes player_id and records the Twitter app name in
				// PlayerPrefs.
				m_IsReturnApplication = false;

				SA.m_APILoadingCtrl.OpenRq();

				SakashoAPIProxy.CreatePlayerFromTwitter((Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					SakashoAPIProxy.CallCreatePlayerFromTwitterAfterOAuth();
					SakashoAPIProxy.ClearCallbackWithTwitter();

					SVO.user_id = DictionaryUtil.GetInt(response, "player_id");

					PlayerPrefs.SetString(OutGameConst.key_TakeoverDeviatedIdForAppName, OutGameConst.takeoverAppNameTwiiter);

					ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT);
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					string errorCode = error.ErrorCode;

					// "PLAYER_NOT_FOUND" is renamed to a Twitter-specific code before the error
					// dialog, and any failure returns to the view's clickable state.
					if (errorCode == "PLAYER_NOT_FOUND")
					{
						errorCode = "PLAYER_NOT_FOUND_TWITTER";
					}

					HandleError(errorCode, MODE.CLICK_INIT);
					SakashoAPIProxy.ClearCallbackWithTwitter();
				});

				ModeChange(MODE.SAKASHO_CREATE_PLAYER_FROM_TWITTER_LOOP);
				break;
			case MODE.SAKASHO_CREATE_PLAYER_FROM_TWITTER_LOOP:
				// Same five-second resume retry, calling CallCreatePlayerFromTwitterAfterOAuth
				// once.
				if (m_IsReturnApplication)
				{
					float time = Time.realtimeSinceStartup - m_ReturnApplicationTime;
					if (time >= RETURN_APPLICATION_WAIT_MAX_SEC)
					{
						SakashoAPIProxy.CallCreatePlayerFromTwitterAfterOAuth();

						m_IsReturnApplication = false;
					}
				}

				break;

			case MODE.SAKASHO_CREATE_PLAYER_FROM_LINE_INIT:
				// LINE restore, mirroring the Twitter restore with the LINE app name and
				// callbacks.
				m_IsReturnApplication = false;

				SA.m_APILoadingCtrl.OpenRq();

				SakashoAPIProxy.CreatePlayerFromLine((Dictionary<string, object> response) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					SakashoAPIProxy.CallCreatePlayerFromLineAfterOAuth();
					SakashoAPIProxy.ClearCallbackWithLine();

					SVO.user_id = DictionaryUtil.GetInt(response, "player_id");

					PlayerPrefs.SetString(OutGameConst.key_TakeoverDeviatedIdForAppName, OutGameConst.takeoverAppNameLine);

					ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT);
				}, (SakashoError error) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					string errorCode = error.ErrorCode;

					// "PLAYER_NOT_FOUND" becomes the LINE-specific code; other codes pass through
					// unchanged.
					if (errorCode == "PLAYER_NOT_FOUND")
					{
						errorCode = "PLAYER_NOT_FOUND_LINE";
					}

					HandleError(errorCode, MODE.CLICK_INIT);
					SakashoAPIProxy.ClearCallbackWithLine();
				});

				ModeChange(MODE.SAKASHO_CREATE_PLAYER_FROM_LINE_LOOP);
				break;
			case MODE.SAKASHO_CREATE_PLAYER_FROM_LINE_LOOP:
				// Five-second resume retry for the LINE restore, calling
				// CallCreatePlayerFromLineAfterOAuth once.
				if (m_IsReturnApplication)
				{
					float time = Time.realtimeSinceStartup - m_ReturnApplicationTime;
					if (time >= RETURN_APPLICATION_WAIT_MAX_SEC)
					{
						SakashoAPIProxy.CallCreatePlayerFromLineAfterOAuth();

						m_IsReturnApplication = false;
					}
				}

				break;

			case MODE.SAKASHO_GET_LINKAGE_TOKEN_INIT:
				// Marks the restore as in progress before the token and activation calls; the flag
				// is cleared only after activation succeeds, so a close in between leaves it at 1
				// and CLOSE fires the deviated-id callback.
				PlayerPrefs.SetInt(OutGameConst.key_TakeoverDeviatedId, 1);

				SA.m_APILoadingCtrl.OpenRq();

				// Success stores the returned token in SVO.sakasho_player_token and in
				// PlayerPrefs, then activates the device; failure returns to the input dialog,
				// whichever restore path got here.
				SakashoAPIProxy.GetLinkagePlayerToken_Call((Dictionary<string, object> response_GetLinkageToken) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					SVO.sakasho_player_token = DictionaryUtil.GetString(response_GetLinkageToken, "sakasho_player_game_linkage_token");
					m_BaseDebug.Log("sakasho_user_token received");

					SetSakashoPlayerToken();

					ModeChange(MODE.ACTIVATE_DEVICE_API_INIT);
				}, (SakashoError error_GetLinkageToken) =>
				{
					SA.m_APILoadingCtrl.CloseRq();

					HandleError(error_GetLinkageToken.ErrorCode, MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT);
				});

				ModeChange(MODE.SAKASHO_GET_LINKAGE_TOKEN_LOOP);
				break;
			case MODE.SAKASHO_GET_LINKAGE_TOKEN_LOOP:
				break;

			case MODE.ACTIVATE_DEVICE_API_INIT:
				SA.m_APILoadingCtrl.OpenRq();

				// Starts device activation; the loop polls the proxy's status code.
				AuthProxy.GetActivateDevice();

				ModeChange(MODE.ACTIVATE_DEVICE_API_LOOP);
				break;
			case MODE.ACTIVATE_DEVICE_API_LOOP:
				// Status -1 means still pending, 1 means failure, and any other value is treated
				// as success.
				if (AuthProxy.m_ActivateDevice.GetStatusCode() == -1)
				{
					break;
				}

				SA.m_APILoadingCtrl.CloseRq();
				if (AuthProxy.m_ActivateDevice.GetStatusCode() == 1)
				{
					// On failure the input dialog's sound is turned off and it is reopened after
					// the error dialog.
					m_TakeoverInputPassphraseDialog.SetPlaySe(false);

					HandleError(AuthProxy.m_ActivateDevice.GetErrorCode(), MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT);
				}
				else
				{
					// Clearing the flag here keeps CLOSE from calling the deviated-id callback
					// after a completed restore.
					PlayerPrefs.SetInt(OutGameConst.key_TakeoverDeviatedId, 0);

					ModeChange(MODE.TAKE_OVER_SUCCESS_INIT);
				}
				break;

			case MODE.TAKE_OVER_SUCCESS_INIT:
				m_TakeoverViewCtrl.SetPlaySe(false);

				m_TakeoverViewCtrl.CloseRq();

				// Picks the success text from m_ProcessId; with PROCESS_NONE the message stays
				// empty.
				string message = string.Empty;
				if (m_ProcessId == PROCESS_PASSPHRASE)
				{
					message = internal_text_mast_Proxy.Get_string("TAKEOEVER_SUCCESS_PASSPHRASE_LOGIN_MESSAGE");
				}
				else if (m_ProcessId == PROCESS_TWITTER)
				{
					message = internal_text_mast_Proxy.Get_string("TAKEOEVER_SUCCESS_TWITTER_LOGIN_MESSAGE");
				}
				else if (m_ProcessId == PROCESS_LINE)
				{
					message = internal_text_mast_Proxy.Get_string("TAKEOEVER_SUCCESS_LINE_LOGIN_MESSAGE");
				}

				// Close order matters: local settings are reset and sound volume reloaded before
				// the login-success callback runs, and SQClose comes last.
				SA.m_CommonDialogCtrl.OpenRq(
					a_Type            : 1,
					a_Title                       : string.Empty,
					a_Message                     : message,
					a_L_Active         : false,
					a_L_Label              : string.Empty,
					a_L_Callback          : null,
					a_C_Active       : true,
					a_C_Label            : internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
					a_C_Callback		: () =>
					{
						// キャッシュにした値を書き戻す
						ResetSaveData();

						// ローカルの SE, BGM の値をセットする
						SA.m_SoundManagerCtrl.LoadAndSetVolume();

						// エモートアニメーションの処理を読み込む場合は true にする
						int emoteAnimationSwitch = PlayerPrefs.GetInt("SETTING_EMOTE_ANIMATION_SWITCH", 1);
						// Example: a stored switch of 1, or no key, gives m_EmoteStepUpdate false;
						// any other value such as 0 gives true.
						SVO.m_EmoteStepUpdate = (emoteAnimationSwitch == 1) ? false : true;
						SVO.m_CallCharaProxyList = false;

						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

						SA.m_CommonDialogCtrl.CloseRq();

						// 引継ぎ成功 Callback
						if (m_CallbackLoginSuccess != null)
						{
							m_CallbackLoginSuccess();
						}

						SQClose();
					},
					a_R_Active        : false,
					a_R_Label             : string.Empty,
					a_R_Callback         : null
				);

				// Rich text is enabled for this dialog's message after it is requested.
				SA.m_CommonDialogCtrl.EnableMessageRichText(true);

				ModeChange(MODE.TAKE_OVER_SUCCESS_LOOP);
				break;
			case MODE.TAKE_OVER_SUCCESS_LOOP:
				break;










			case MODE.CLICK_INIT:
				// Removes the touch mask and waits in CLICK_LOOP, the only mode in which the view
				// and input dialog handlers act.
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);

				ModeChange(MODE.CLICK_LOOP);
				break;
			case MODE.CLICK_LOOP:
				break;

			case MODE.CLOSE:
				// Tears down: removes the touch mask, runs the deviated-id callback if the flag is
				// nonzero (GetInt returns 0 for a missing key), unloads this sequence and idles in
				// NONE.
				SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);

				if (PlayerPrefs.GetInt(OutGameConst.key_TakeoverDeviatedId) != 0 && m_CallbackTakeoverDevitedId != null)
				{
					m_CallbackTakeoverDevitedId();
				}

				SA.m_SQManager.Unload(SQManager.SQ.TAKEOVER);

				ModeChange(MODE.NONE);
				break;
		}
	}
	#endregion

	#region private function
	/// <summary>
	/// Error dialog for an empty or non-numeric user id; Close moves to recoverMode, which callers
	/// set to reopen the input dialog.
	/// </summary>
	private void ShowInputErrorUserId(MODE recoverMode)
	{
		SA.m_CommonDialogCtrl.OpenRq(
			a_Type        : 1,
			a_Title                   : internal_text_mast_Proxy.Get_string("TEXT_ERROR"),
			a_Message                 : internal_text_mast_Proxy.Get_string("TAKEOVER_INVALID_USER_ID"),
			a_L_Active     : false,
			a_L_Label          : string.Empty,
			a_L_Callback      : null,
			a_C_Active   : true,
			a_C_Label        : internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
			a_C_Callback    : () => {
				SA.m_CommonDialogCtrl.CloseRq();

				ModeChange(recoverMode);
			},
			a_R_Active    : false,
			a_R_Label         : string.Empty,
			a_R_Callback     : null
		);
	}

	/// <summary>
	/// Error dialog for an empty passphrase, routed back the same way.
	/// </summary>
	private void ShowInputErrorPassphrase(MODE recoverMode)
	{
		SA.m_CommonDialogCtrl.OpenRq(
			a_Type        : 1,
			a_Title                   : internal_text_mast_Proxy.Get_string("TEXT_ERROR"),
			a_Message                 : internal_text_mast_Proxy.Get_string("TAKEOVER_INVALID_PASSPHRASE"),
			a_L_Active     : false,
			a_L_Label          : string.Empty,
			a_L_Callback      : null,
			a_C_Active   : true,
			a_C_Label        : internal_text_mast_Proxy.Get_string("TEXT_CLOSE"),
			a_C_Callback    : () => {
				SA.m_CommonDialogCtrl.CloseRq();

				ModeChange(recoverMode);
			},
			a_R_Active    : false,
			a_R_Label         : string.Empty,
			a_R_Callback     : null
		);
	}

	/// <summary>
	/// Maps the view's button codes to flows: 1, 21 and 11 start Twitter link, unlink and restore;
	/// 2, 22 and 12 do the same for LINE; 3 issues a passphrase and 13 enters one. Taps outside
	/// CLICK_LOOP are ignored, so a second tap after a flow starts does nothing, and unknown codes
	/// leave the mode unchanged.
	/// </summary>
	private void OnCallbackLink(int type)
	{
		if (m_Mode != MODE.CLICK_LOOP)
		{
			return;
		}

		if (type == 1)
		{
			m_ProcessId = PROCESS_TWITTER;

			ModeChange(MODE.TWITTER_LINK_API_INIT);
			return;
		}
		if (type == 21)
		{
			m_ProcessId = PROCESS_TWITTER;

			ModeChange(MODE.TWITTER_UNLINK_CONFIRM_INIT);
			return;
		}
		if (type == 11)
		{
			m_ProcessId = PROCESS_TWITTER;

			ModeChange(MODE.SAKASHO_CREATE_PLAYER_FROM_TWITTER_INIT);
			return;
		}

		if (type == 2)
		{
			m_ProcessId = PROCESS_LINE;

			ModeChange(MODE.LINE_LINK_API_INIT);
			return;
		}
		if (type == 22)
		{
			m_ProcessId = PROCESS_LINE;

			ModeChange(MODE.LINE_UNLINK_CONFIRM_INIT);
			return;
		}
		if (type == 12)
		{
			m_ProcessId = PROCESS_LINE;

			ModeChange(MODE.SAKASHO_CREATE_PLAYER_FROM_LINE_INIT);
			return;
		}

		if (type == 3)
		{
			m_ProcessId = PROCESS_PASSPHRASE;

			ModeChange(MODE.PASSPHRASE_GET_CONFIRM_DIALOG_OPEN_INIT);
			return;
		}
		if (type == 13)
		{
			m_ProcessId = PROCESS_PASSPHRASE;

			// Only the passphrase input path moves sound from the view to the input dialog before
			// opening it.
			m_TakeoverViewCtrl.SetPlaySe(false);
			m_TakeoverInputPassphraseDialog.SetPlaySe(true);

			ModeChange(MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT);
		}
	}

	/// <summary>
	/// Closes the input dialog first, then validates in order: empty user id, empty passphrase,
	/// then a non-numeric id. Each error reopens the dialog through
	/// PASSPHRASE_INPUT_DIALOG_OPEN_INIT. Example: id "abc" with passphrase "x" passes both empty
	/// checks, but TryParse fails, so the user id error is shown.
	/// </summary>
	private void OnPassphraseDecideButton()
	{
		if (m_Mode != MODE.CLICK_LOOP)
		{
			return;
		}

		m_TakeoverInputPassphraseDialog.CloseRq();

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);

		if (StringExtension.IsNullOrNullStringOrEmpty(m_TakeoverInputPassphraseDialog.GetInputtedUserId()))
		{
			m_TakeoverInputPassphraseDialog.SetPlaySe(true);

			ShowInputErrorUserId(MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT);
			return;
		}

		if (StringExtension.IsNullOrNullStringOrEmpty(m_TakeoverInputPassphraseDialog.GetInputtedPassphrase()))
		{
			m_TakeoverInputPassphraseDialog.SetPlaySe(true);

			ShowInputErrorPassphrase(MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT);
			return;
		}

		// TryParse writes straight into m_SakashoUserId, so on failure it holds 0 until the next
		// attempt.
		if (Int32.TryParse(m_TakeoverInputPassphraseDialog.GetInputtedUserId(), out m_SakashoUserId) == false)
		{
			m_TakeoverInputPassphraseDialog.SetPlaySe(true);

			ShowInputErrorUserId(MODE.PASSPHRASE_INPUT_DIALOG_OPEN_INIT);
			return;
		}

		// Only input that passes every check reaches the confirmation dialog.
		m_SakashoPassphrase = m_TakeoverInputPassphraseDialog.GetInputtedPassphrase();

		ModeChange(MODE.PASSPHRASE_INPUT_CONFRIM_DIALOG_OPEN_INIT);
	}

	/// <summary>
	/// Ignored outside CLICK_LOOP; otherwise starts the close path that returns to the view.
	/// </summary>
	private void OnPassphraseCancelButton()
	{
		if (m_Mode != MODE.CLICK_LOOP)
		{
			return;
		}

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);

		ModeChange(MODE.PASSPHRASE_INPUT_DIALOG_CLOSE_INIT);
	}

	/// <summary>
	/// Only requests CLOSE; the unload happens on the next Update.
	/// </summary>
	private void SQClose()
	{
		ModeChange(MODE.CLOSE);
	}

	/// <summary>
	/// pauseStatus false is a resume; the time is recorded only in the four OAuth wait modes, which
	/// arms the delayed after-OAuth call in Update.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
			if (m_Mode == MODE.TWITTER_LINK_API_LOOP || m_Mode == MODE.SAKASHO_CREATE_PLAYER_FROM_TWITTER_LOOP)
			{
				m_IsReturnApplication = true;
				m_ReturnApplicationTime = Time.realtimeSinceStartup;
			}

			if (m_Mode == MODE.LINE_LINK_API_LOOP || m_Mode == MODE.SAKASHO_CREATE_PLAYER_FROM_LINE_LOOP)
			{
				m_IsReturnApplication = true;
				m_ReturnApplicationTime = Time.realtimeSinceStartup;
			}
		}
	}

	/*
	 * 開発環境 / 本番環境で分ける理由は、アプリ側のserver_define_typeを変えてデバッグする場合があるから。
	 */
	private void SetSakashoPlayerToken()
	{
		// Chooses the PlayerPrefs key from the server type; Stage and any unlisted type share
		// "sakasho_user_token".
		switch (SVO.server_define_type)
		{
			case ServerDefineType.Stage:
			{
				PlayerPrefs.SetString("sakasho_user_token", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Staging2: {
				PlayerPrefs.SetString("sakasho_user_tokenStaging2", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage2: {
				PlayerPrefs.SetString("sakasho_user_token2", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage3: {
				PlayerPrefs.SetString("sakasho_user_token3", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Dev3: {
				PlayerPrefs.SetString("sakasho_user_tokenDev3", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Dev4: {
				PlayerPrefs.SetString("sakasho_user_tokenDev4", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage4: {
				PlayerPrefs.SetString("sakasho_user_token4", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage5: {
				PlayerPrefs.SetString("sakasho_user_token5", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage6: {
				PlayerPrefs.SetString("sakasho_user_token6", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage7: {
				PlayerPrefs.SetString("sakasho_user_token7", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage8: {
				PlayerPrefs.SetString("sakasho_user_token8", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage9: {
				PlayerPrefs.SetString("sakasho_user_token9", SVO.sakasho_player_token);
				break;
			}

			case ServerDefineType.Stage10:
				PlayerPrefs.SetString("sakasho_user_token10", SVO.sakasho_player_token);
				break;

			case ServerDefineType.Asia:
				PlayerPrefs.SetString("sakasho_user_tokenAsia", SVO.sakasho_player_token);
				break;

			case ServerDefineType.Korea:
				PlayerPrefs.SetString("sakasho_user_tokenKorea", SVO.sakasho_player_token);
				break;

			case ServerDefineType.KoreaQA:
				PlayerPrefs.SetString("sakasho_user_tokenKoreaQA", SVO.sakasho_player_token);
				break;

			default:
			{
				PlayerPrefs.SetString("sakasho_user_token", SVO.sakasho_player_token);
				break;
			}
		}

		// Saves right away so the stored token is written out before the flow continues.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// セーブデータの初期化
	/// </summary>
	private void ResetSaveData()
	{
		// 共通設定（サウンド系）を戻す
		for (int i = 0; i < OutGameConst.settingSoundPrefsKeys.Length; i++)
		{
			// Restores each sound key to the default at the same index, so
			// settingSoundDefaultValues must have at least as many entries as
			// settingSoundPrefsKeys.
			PlayerPrefsEx.SetFloat(OutGameConst.settingSoundPrefsKeys[i], OutGameConst.settingSoundDefaultValues[i]);
		}

		// 共通設定（朝のイベント）を戻す
		PlayerPrefsEx.DeleteKey("SETTING_ADV_EVENT_SWITCH");

		// 共通設定（Push通知）を戻す
		PlayerPrefsEx.DeleteKey("SETTING_PUSH_NOTIFICATION_SWITCH");

		// 共通設定（エモートアニメーション）を戻す
		PlayerPrefsEx.DeleteKey("SETTING_EMOTE_ANIMATION_SWITCH");

		// 共通設定（シェイクで報酬受取）を戻す
		PlayerPrefsEx.DeleteKey("SETTING_ACCELEROMETER_SHAKE_SWITCH");

		// キャラリスト、コーデリストの並び直し中のソート条件を削除
		PlayerPrefsEx.DeleteKey(OutGameConst.charasortvo_info_pprefs_key);
		PlayerPrefsEx.DeleteKey(OutGameConst.charasortvo_party_pprefs_key);
		PlayerPrefsEx.DeleteKey(OutGameConst.charasortvo_request_pprefs_key);

		// キャラフォローの並び直し中のソート条件を削除
		PlayerPrefsEx.DeleteKey(OutGameConst.followsortvo_follow_pprefs_key);
		PlayerPrefsEx.DeleteKey(OutGameConst.followsortvo_search_pprefs_key);

		// キャラ/アクセサリソート/フィルタ設定クリア
		SVO.m_CharaSortVO = new CharaSortVO();

		// New！解除リスト削除
		PlayerPrefsEx.DeleteKey("NewCharaIds");
		PlayerPrefsEx.DeleteKey("NewAccessoryIds");
		PlayerPrefsEx.DeleteKey("NewAccessoryUniqueIDs");
		PlayerPrefsEx.DeleteKey("NewItemIds");
		PlayerPrefsEx.DeleteKey("NewExchangerItemIds");

		// 強化リストのソート状態のクリア
		PlayerPrefsEx.DeleteKey("AccessorySort_List_S");
		PlayerPrefsEx.DeleteKey("AccessorySort_List_E");
		PlayerPrefsEx.DeleteKey("AccessorySort_PowerUp_E");
		PlayerPrefsEx.DeleteKey("AccessorySort_PowerUp_S");
		PlayerPrefsEx.DeleteKey("AccessorySort_LimitOver_E");
		PlayerPrefsEx.DeleteKey("AccessorySort_LimitOver_S");
		PlayerPrefsEx.DeleteKey("AccessorySort_Sell_E");
		PlayerPrefsEx.DeleteKey("AccessorySort_Sell_S");
		PlayerPrefsEx.DeleteKey("AccessorySort_MaterialPowerUp_E");
		PlayerPrefsEx.DeleteKey("AccessorySort_MaterialPowerUp_S");
		PlayerPrefsEx.DeleteKey("AccessorySort_MaterialLimitOver_E");
		PlayerPrefsEx.DeleteKey("AccessorySort_MaterialLimitOver_S");

		// 交換所New解除リスト削除
		PlayerPrefsEx.DeleteKey("NewExchangerItemIds");

		// ログインボーナスデータを削除
		PlayerPrefsEx.DeleteKey("DailyLogin");
		PlayerPrefsEx.DeleteKey("DailyLoginPlayFatigueEvent");
		PlayerPrefsEx.DeleteKey("DailyLoginPlayLeftEvent");
		PlayerPrefsEx.DeleteKey("DailyLoginFirst");

		// 月の初めのログインかチェック用
		PlayerPrefsEx.DeleteKey(OutGameConst.key_LastLoginMonth);

		// 再生した「話しかけられ」依頼の通し番号リストを削除
		PlayerPrefsEx.DeleteKey("RenditionPlayedRequestNOs");

		// クエスト情報お削除
		PlayerPrefsEx.DeleteKey(OutGameConst.key_QuestRecordDatas);
		PlayerPrefsEx.DeleteKey(OutGameConst.key_GotRewardListDatas);
		PlayerPrefsEx.DeleteKey(OutGameConst.key_ClearAllQuest);

		// ジャンプクエスト情報お削除
		PlayerPrefsEx.DeleteKey(OutGameConst.key_SaveJumpQuestInfo);

		// キャラケーキになっているかお削除
		PlayerPrefsEx.DeleteKey(OutGameConst.ownCharaIds);

		// title背景image代入されているかの記録お削除
		PlayerPrefsEx.DeleteKey(OutGameConst.titleImageCostumeId);

		// gpgsのログイン連携時の設定を削除する
		PlayerPrefsEx.DeleteKey(OutGameConst.key_GpgsIsAutologinSkip);

		// 保存
		PlayerPrefsEx.Save();
	}

	#endregion
}
