/*
 * Runs the daily login bonus screen as a state machine that Update advances one step per frame,
 * keyed on m_Mode. It first checks whether a daily login call is needed, sends it, and reads from
 * the response which pages to show: a comeback reward, each parallel bonus sheet, the regular
 * sheet, its next sheet and a campaign reward. Loading then moves through header, UI, background
 * and emote states. Screen clicks enter the CLICK states, and UI_CLOSE_LOOP picks the next page
 * from the remaining flags in a fixed priority. Fade helpers store the state to resume in
 * m_RecoverMode, and the screen ends by loading the my-page scene.
 */
using System;
using System.Collections.Generic;
using AdBrixRmAOS;

public class SQ_LoginBonusCtrl : SQ_LoginBonusBase
{
	private readonly string BGM_NAME = "bgm002001";

	/// <summary>
	/// Set by AfterNextLoginBonusMode so the next UI open goes straight to MESSAGE_INIT instead of
	/// MARK_ANIME_INIT; cleared as soon as that open uses it.
	/// </summary>
	private bool m_IsSkipMarkAnimation;

	/// <summary>
	/// True only while this screen waits for a header close that it requested itself in
	/// LAYER_CREATE_INIT.
	/// </summary>
	private bool m_IsHeaderOpen;

	private bool m_HasComebackBonus;

	private bool m_OpenedParallelLoginBonus;

	/// <summary>
	/// Index in parallelLoginBonusVoList of the parallel sheet to open next. It is incremented once
	/// that sheet has finished opening, so lookups for the sheet on screen use index - 1.
	/// </summary>
	private int m_ParallelLoginBonusIndex;

	private bool m_IsParallelCampaignBonus;

	private bool m_IsNextParallelLoginBonus;

	/// <summary>
	/// Starts as the result of the daily-login-needed check and is cleared when the response has no
	/// regular sheet; CLOSE_INIT copies it into the loading screen's comic image flag.
	/// </summary>
	private bool m_IsShowLoginBonusSheet;

	/// <summary>
	/// Both start true and are cleared from the daily login response when there is no next sheet id
	/// or no added reward. UI_CLOSE_LOOP clears each one again after showing its page, so each page
	/// appears at most once.
	/// </summary>
	private bool m_IsNextLoginBonus = true;

	private bool m_IsCampaignBonus = true;

	private void Awake()
	{
	}

	private void Start()
	{
		Run();
		SA.m_HadoopLogManager.Add("LOGIN_BONUS_START");
	}

	private void Update()
	{
		// The null check skips frames before an emote controller exists; after that the shake
		// position is pushed to the emote every frame, whatever the state.
		if (m_EmoteCtrl != null)
		{
			m_EmoteCtrl.SetOuterForceDirectly(SA.m_ShakePhysicsCtrl.GetShakedPos());
		}
		m_StateTime += UnityEngine.Time.deltaTime;
		switch (m_Mode)
		{
		case MODE.START:
			// When no daily login call is needed, the machine goes straight to CLOSE_INIT and no
			// bonus page is shown.
			m_IsShowLoginBonusSheet = OutGameUtility.IsNeedDailyLoginAPI();
			if (m_IsShowLoginBonusSheet)
			{
				// This state moves to DAILY_LOGIN_API_INIT without waiting for these three
				// callbacks. Each parses a yyyyMMdd string: characters 0–3 give the year, 4–5 the
				// month and 6–7 the day, at midnight.
				HalfMonthBoostProxy.Select_Call(SVO.user_id, delegate(string lastday, string limitday)
				{
					// A record whose last day equals its limit day is deleted; otherwise it is
					// updated only when the offset server date falls on a different calendar day
					// than the last day.
					if (lastday.Equals(limitday))
					{
						HalfMonthBoostProxy.Delete_Call(SVO.user_id);
					}
					else
					{
						DateTime serverDate = TimeUtil.UnixTimeToDateTime(SVO.server_time + 18000000);
						DateTime lastDate = new DateTime(int.Parse(lastday.Substring(0, 4)), int.Parse(lastday.Substring(4, 2)), int.Parse(lastday.Substring(6, 2)), 0, 0, 0);
						if (serverDate.Day != lastDate.Day || serverDate.Month != lastDate.Month || serverDate.Year != lastDate.Year)
						{
							HalfMonthBoostProxy.Update_Call(SVO.user_id);
						}
					}
				});
				// The record is deleted when the month or year of the purchase differs from the
				// offset server date; the day is ignored. A purchase in month 3 checked in month 4
				// of the same year is deleted, and one checked later in month 3 is kept.
				MonthLimitProductProxy.Select_Call(SVO.user_id, delegate(string buyday)
				{
					DateTime serverDate = TimeUtil.UnixTimeToDateTime(SVO.server_time + 18000000);
					DateTime buyDate = new DateTime(int.Parse(buyday.Substring(0, 4)), int.Parse(buyday.Substring(4, 2)), int.Parse(buyday.Substring(6, 2)), 0, 0, 0);
					if (serverDate.Month != buyDate.Month || serverDate.Year != buyDate.Year)
					{
						MonthLimitProductProxy.Delete_Call(SVO.user_id);
					}
				});
				// Same month-or-year rule as the block above, applied to Mitama records.
				MitamaProxy.Select_Call(SVO.user_id, delegate(string buyday)
				{
					DateTime serverDate = TimeUtil.UnixTimeToDateTime(SVO.server_time + 18000000);
					DateTime buyDate = new DateTime(int.Parse(buyday.Substring(0, 4)), int.Parse(buyday.Substring(4, 2)), int.Parse(buyday.Substring(6, 2)), 0, 0, 0);
					if (serverDate.Month != buyDate.Month || serverDate.Year != buyDate.Year)
					{
						MitamaProxy.Delete_Call(SVO.user_id);
					}
				});
				ModeChange(MODE.DAILY_LOGIN_API_INIT);
			}
			else
			{
				ModeChange(MODE.CLOSE_INIT);
			}
			break;
		case MODE.DAILY_LOGIN_API_INIT:
			m_BaseDebug.Log("デイリーログイン");
			MemberProxy.DailyLogin();
			// m_RecoverMode is pointed at the state that issues the login call.
			m_RecoverMode = MODE.DAILY_LOGIN_API_INIT;
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange(MODE.DAILY_LOGIN_API_LOOP);
			break;
		case MODE.DAILY_LOGIN_API_LOOP:
			// Polls once per frame until the login task's callback has finished, keeping the API
			// loading indicator open until then.
			if (!MemberProxy.m_DailyLogin.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			// A status code of 1 goes to HandleError, and none of the response is read.
			if (MemberProxy.m_DailyLogin.GetStatusCode() == 1)
			{
				HandleError(MemberProxy.m_DailyLogin.GetErrorCode());
				break;
			}
			// Stores the server time as a DateTime binary string and the day's two character ids,
			// writing "NULL" for an id that is null.
			UnityEngine.PlayerPrefs.SetString("DailyLogin", TimeUtil.UnixTimeToDateTime(SVO.server_time).ToBinary().ToString());
			UnityEngine.PlayerPrefs.SetString("DailyLoginFirst", "true");
			UnityEngine.PlayerPrefs.SetString("DailyLoginPlayFatigueEvent", (SVO.user_data.today_fatigue_chara_id != null) ? SVO.user_data.today_fatigue_chara_id : "NULL");
			UnityEngine.PlayerPrefs.SetString("DailyLoginPlayLeftEvent", (SVO.user_data.today_left_chara_id != null) ? SVO.user_data.today_left_chara_id : "NULL");
			if (SVO.user_data.loginBonusVo.nextLoginBonusSheet.sheet_id.IsNullOrNullStringOrEmpty())
			{
				m_IsNextLoginBonus = false;
			}
			if (SVO.user_data.loginBonusVo.loginBonusAddReward.Count == 0)
			{
				m_IsCampaignBonus = false;
			}
			m_HasComebackBonus = SVO.user_data.loginBonusVo.comebackBonusReward.Count > 0;
			// m_ParallelLoginBonusIndex is still 0 here, so both parallel flags describe the first
			// parallel entry.
			m_OpenedParallelLoginBonus = SVO.user_data.parallelLoginBonusVoList.Count > 0;
			if (m_OpenedParallelLoginBonus)
			{
				m_IsParallelCampaignBonus = SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex].loginBonusAddReward.Count != 0;
				m_IsNextParallelLoginBonus = !SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex].nextLoginBonusSheet.sheet_id.IsNullOrNullStringOrEmpty();
			}
			// Without a regular sheet id the screen closes even when comeback or parallel rewards
			// exist, and the comic image flag is cleared.
			if (SVO.user_data.loginBonusVo.loginBonusSheet.sheet_id.IsNullOrNullStringOrEmpty())
			{
				m_IsShowLoginBonusSheet = false;
				ModeChange(MODE.CLOSE_INIT);
			}
			else
			{
				// Analytics events are sent only on the path that shows a sheet.
				AdBrixRm.events("Get_Login_Bonus");
				AppsFlyer.trackRichEvent("Get_Login_Bonus", (Dictionary<string, string>)null);
				ModeChange(MODE.LAYER_CREATE_INIT);
			}
			break;
		case MODE.LAYER_CREATE_INIT:
			SetNavigationCharacter();
			// LAYER_CREATE_LOOP waits for the header to close only if it was open here; otherwise
			// it moves on at once.
			if (SA.m_HeaderCtrl.IsOpen())
			{
				SA.m_HeaderCtrl.CloseRq();
				m_IsHeaderOpen = true;
			}
			ModeChange(MODE.LAYER_CREATE_LOOP);
			break;
		case MODE.LAYER_CREATE_LOOP:
			if (!m_IsHeaderOpen || SA.m_HeaderCtrl.IsClose())
			{
				m_IsHeaderOpen = false;
				ModeChange(MODE.UI_CREATE_INIT);
			}
			break;
		case MODE.UI_CREATE_INIT:
			m_LoginBonusMessageCtrl.Init();
			// The first page is chosen in this order: comeback reward, first parallel sheet, then
			// the regular sheet. The bonus UI root stays disabled while the comeback page is
			// shown.
			if (!m_HasComebackBonus)
			{
				if (!m_OpenedParallelLoginBonus)
				{
					InitLoginBonusSheet(SVO.user_data.loginBonusVo.loginBonusSheet, text_mast_Proxy.Get_string("LOGIN_BONUS_MESSAGE_ONE"));
				}
				else
				{
					InitParallelLoginBonussheet(SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex].loginBonusSheet);
					m_LoginBonusMessageCtrl.ParallelLoginBonusSetMessage(SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex].loginBonusSheet, false);
				}
			}
			else
			{
				m_LoginBonusUICtrl.InitComebackCampaign();
				m_LoginBonusMessageCtrl.SetComebackMessage();
			}
			m_LoginBonusUICtrl.EnabledUIRoot(!m_HasComebackBonus);
			m_ScreenButtonCtrl.Init(OnClickScreenButton);
			m_BackgroundCtrl.Init(OutGameConst.loginBonusBackgroundId);
			m_FrontBackgroundCtrl.Init(OutGameConst.loginBonusFrontBackgroundId);
			if (m_OpenedParallelLoginBonus)
			{
				// UI_CREATE_LOOP also waits on isParallelImageDownloaded, which this coroutine
				// provides.
				StartCoroutine(m_BackgroundCtrl.ParallelBackGroundDownload());
			}
			ModeChange(MODE.UI_CREATE_LOOP);
			break;
		case MODE.UI_CREATE_LOOP:
			((UnityEngine.Component)m_LoginBonusUICtrl).transform.SetAsLastSibling();
			// Loading finishes only when both backgrounds are loaded and, if parallel sheets
			// exist, their images have downloaded.
			if (m_BackgroundCtrl.isLoaded && m_FrontBackgroundCtrl.isLoaded && (!m_OpenedParallelLoginBonus || m_BackgroundCtrl.isParallelImageDownloaded))
			{
				ModeChange(MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK);
			}
			break;
		case MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK:
			if (m_BackgroundCtrl.ErrorUrlList.Count > 0)
			{
				ModeChange(MODE.BANNER_LOAD_ERROR_DIALOG_OPEN);
			}
			else
			{
				ModeChange(MODE.EMOTE_CREATE_INIT);
			}
			break;
		case MODE.BANNER_LOAD_ERROR_DIALOG_OPEN:
		{
			// Failed banner URLs are shown one dialog at a time. The first entry is removed before
			// its dialog opens, and the dialog callback returns to LISTCHECK, which repeats until
			// the list is empty.
			string url = m_BackgroundCtrl.ErrorUrlList[0];
			m_BackgroundCtrl.ErrorUrlList.RemoveAt(0);
			SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(delegate
			{
				ModeChange(MODE.BANNER_LOAD_ERROR_DIALOG_LISTCHECK);
			}, url);
			ModeChange(MODE.BANNER_LOAD_ERROR_DIALOG_LOOP);
			break;
		}
		// Does nothing on purpose: only the dialog callback above leaves this state.
		case MODE.BANNER_LOAD_ERROR_DIALOG_LOOP:
			break;
		case MODE.EMOTE_CREATE_INIT:
			CreateEmote();
			ModeChange(MODE.EMOTE_CREATE_LOOP);
			break;
		case MODE.EMOTE_CREATE_LOOP:
			// Once the emote file is loaded, the emote is shown and the BGM starts unless it is
			// already playing. The comeback and regular pages fade out the loading screen here;
			// the parallel path does its own fade after loading its background.
			if (m_EmoteCtrl.IsLoadedFile())
			{
				((UnityEngine.Component)m_EmoteRenderImageCtrl).gameObject.SetActive(true);
				m_EmoteRenderImageCtrl.OpenRq();
				m_EmoteCtrl.PlayArmAppearAnimation();
				if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
				{
					SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);
				}
				if (!m_HasComebackBonus)
				{
					if (!m_OpenedParallelLoginBonus)
					{
						SetFadeOut(MODE.UI_OPEN_INIT);
					}
					else
					{
						ModeChange(MODE.PARALLEL_LOGIN_BONUS_UI_LOAD_INIT);
					}
				}
				else
				{
					SetFadeOut(MODE.COMEBACK_CAMPAIGN_OPEN_INIT);
				}
			}
			break;
		case MODE.COMEBACK_CAMPAIGN_OPEN_INIT:
			m_LoginBonusUICtrl.OpenRq();
			ModeChange(MODE.COMEBACK_CAMPAIGN_OPEN_LOOP);
			break;
		case MODE.COMEBACK_CAMPAIGN_OPEN_LOOP:
			if (!m_LoginBonusUICtrl.isAnimating)
			{
				ModeChange(MODE.MESSAGE_INIT);
			}
			break;
		case MODE.UI_OPEN_INIT:
			m_LoginBonusUICtrl.OpenRq();
			SA.m_SoundManagerCtrl.PlaySE(OutGameConst.loginBonusFallListSEKey);
			ModeChange(MODE.UI_OPEN_LOOP);
			break;
		case MODE.UI_OPEN_LOOP:
			if (m_LoginBonusUICtrl.isAnimating)
			{
				break;
			}
			m_EmoteCtrl.PlayAppearAnimation();
			// A next-sheet page skips the icon mark animation and goes straight to its message.
			if (m_IsSkipMarkAnimation)
			{
				m_IsSkipMarkAnimation = false;
				ModeChange(MODE.MESSAGE_INIT);
			}
			else
			{
				ModeChange(MODE.MARK_ANIME_INIT);
			}
			break;
		case MODE.CAMPAIGN_OPEN_INIT:
			m_LoginBonusUICtrl.OpenRq();
			ModeChange(MODE.CAMPAIGN_OPEN_LOOP);
			break;
		case MODE.CAMPAIGN_OPEN_LOOP:
			if (!m_LoginBonusUICtrl.isAnimating)
			{
				ModeChange(MODE.MESSAGE_INIT);
			}
			break;
		case MODE.MARK_ANIME_INIT:
			m_LoginBonusUICtrl.PlayIconAnimation();
			SA.m_SoundManagerCtrl.PlaySE(OutGameConst.loginBonusGetItemSEKey);
			ModeChange(MODE.MARK_ANIME_LOOP);
			break;
		case MODE.MARK_ANIME_LOOP:
			if (!m_LoginBonusUICtrl.isMarkisAnimating)
			{
				ModeChange(MODE.MESSAGE_INIT);
			}
			break;
		case MODE.MESSAGE_INIT:
			m_LoginBonusMessageCtrl.MessageOpen();
			ModeChange(MODE.MESSAGE_LOOP);
			break;
		case MODE.MESSAGE_LOOP:
			// Clicks unlock only once the message is running. Each frame advances the text, and
			// OnClickScreenButton ignores clicks until this state is reached again.
			m_ClickLock = false;
			m_LoginBonusMessageCtrl.UpdateTextSending(isSkip: false);
			break;
		case MODE.PARALLEL_LOGIN_BONUS_UI_LOAD_INIT:
			((UnityEngine.Component)m_EmoteCtrl).gameObject.SetActive(value: false);
			SetBackGroundActive(false, true, false);
			m_LoginBonusUICtrl.SetRollImageActive(isActive: false);
			m_BackgroundCtrl.ParallleBgSpriteLoad(m_ParallelLoginBonusIndex);
			m_IsParallelCampaignBonus = SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex].loginBonusAddReward.Count != 0;
			m_IsNextParallelLoginBonus = !SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex].nextLoginBonusSheet.sheet_id.IsNullOrNullStringOrEmpty();
			ModeChange(MODE.PARALELLE_LOGIN_BONUS_UI_LOAD_LOOP);
			break;
		case MODE.PARALELLE_LOGIN_BONUS_UI_LOAD_LOOP:
			if (!m_BackgroundCtrl.isParallelImageLoaded)
			{
				break;
			}
			// When the parallel entry has no sprite, the regular emote and backgrounds come back.
			if (m_BackgroundCtrl.isNullParallelSprite)
			{
				((UnityEngine.Component)m_EmoteCtrl).gameObject.SetActive(value: true);
				SetBackGroundActive(true, false, true);
				m_LoginBonusUICtrl.SetRollImageActive(isActive: true);
			}
			// The loading screen is still open on the first entry from EMOTE_CREATE_LOOP, so it is
			// closed normally. Later parallel sheets arrive through a white fade in and leave
			// through the matching white fade out.
			if (SA.m_ChangeViewLoadingCtrl.IsOpen())
			{
				SetFadeOut(MODE.PARALLEL_LOGIN_BONUS_UI_OPEN_INIT);
			}
			else
			{
				SetWhiteFadeOut(MODE.PARALLEL_LOGIN_BONUS_UI_OPEN_INIT);
			}
			break;
		case MODE.PARALLEL_LOGIN_BONUS_UI_OPEN_INIT:
			m_LoginBonusUICtrl.OpenRq();
			SA.m_SoundManagerCtrl.PlaySE(OutGameConst.loginBonusFallListSEKey);
			ModeChange(MODE.PARALLEL_LOGIN_BONUS_UI_OPEN_LOOP);
			break;
		case MODE.PARALLEL_LOGIN_BONUS_UI_OPEN_LOOP:
		{
			if (m_LoginBonusUICtrl.isAnimating || m_BackgroundCtrl.IsPlayingSlideInAnimation())
			{
				break;
			}
			if (m_BackgroundCtrl.isNullParallelSprite)
			{
				m_EmoteCtrl.PlayAppearAnimation();
			}
			// After this increment, the close logic refers to the sheet on screen as index - 1.
			// With 2 entries: after the first opens the index is 1, and UI_CLOSE_LOOP sees 1 < 2
			// and loads entry 1. After that one opens the index is 2, so the next close reaches
			// ParallelLoginBonusAfterMode.
			m_ParallelLoginBonusIndex++;
			if (m_IsSkipMarkAnimation)
			{
				m_IsSkipMarkAnimation = false;
				ModeChange(MODE.MESSAGE_INIT);
			}
			else
			{
				ModeChange(MODE.MARK_ANIME_INIT);
			}
			break;
		}
		case MODE.LOGIN_BONUS_UI_LOAD_INIT:
			((UnityEngine.Component)m_EmoteCtrl).gameObject.SetActive(value: true);
			SetBackGroundActive(true, false, true);
			m_LoginBonusUICtrl.SetRollImageActive(isActive: true);
			m_BackgroundCtrl.Init(OutGameConst.loginBonusBackgroundId);
			ModeChange(MODE.LOGIN_BONUS_UI_LOAD_LOOP);
			break;
		case MODE.LOGIN_BONUS_UI_LOAD_LOOP:
			if (m_BackgroundCtrl.isLoaded)
			{
				SetWhiteFadeOut(MODE.UI_OPEN_INIT);
			}
			break;
		case MODE.CLICK_INIT:
			ModeChange(MODE.CLICK_LOOP);
			break;
		case MODE.CLICK_LOOP:
			// A click while text is still sending completes it and returns to MESSAGE_LOOP. A
			// later click closes the UI if any page is still pending, or closes the screen.
			if (m_LoginBonusMessageCtrl.isPlay)
			{
				m_BaseDebug.Log("SKIP MESSAGE");
				m_LoginBonusMessageCtrl.UpdateTextSending(isSkip: true);
				ModeChange(MODE.MESSAGE_LOOP);
			}
			else if (m_HasComebackBonus || m_IsNextLoginBonus || m_IsCampaignBonus || m_OpenedParallelLoginBonus)
			{
				ModeChange(MODE.UI_CLOSE_INIT);
			}
			else
			{
				ModeChange(MODE.CLOSE_INIT);
			}
			break;
		case MODE.UI_CLOSE_INIT:
			m_LoginBonusMessageCtrl.Init();
			m_LoginBonusUICtrl.CloseRq();
			ModeChange(MODE.UI_CLOSE_LOOP);
			break;
		case MODE.UI_CLOSE_LOOP:
			if (m_LoginBonusUICtrl.isAnimating)
			{
				break;
			}
			// Branches run in priority order, and each clears its flag so its page appears once.
			// Comeback leads on to the first parallel or regular sheet. Each parallel sheet is
			// followed by its campaign, then its next sheet, then the next parallel entry. After
			// the last parallel entry the regular sheet is shown, then its next sheet, then its
			// campaign.
			if (m_HasComebackBonus)
			{
				m_HasComebackBonus = false;
				ComebackBonusAfterMode();
			}
			else if (m_IsParallelCampaignBonus)
			{
				m_IsParallelCampaignBonus = false;
				AfterCampaignMode(SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex - 1]);
			}
			else if (m_IsNextParallelLoginBonus)
			{
				m_LoginBonusUICtrl.EnabledUIRoot(isLoginBonus: true);
				m_IsNextParallelLoginBonus = false;
				AfterNextLoginBonusMode(SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex - 1].nextLoginBonusSheet);
			}
			else if (m_ParallelLoginBonusIndex < SVO.user_data.parallelLoginBonusVoList.Count)
			{
				m_LoginBonusUICtrl.EnabledUIRoot(isLoginBonus: true);
				InitParallelLoginBonussheet(SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex].loginBonusSheet);
				SetWhiteFadeIn(MODE.PARALLEL_LOGIN_BONUS_UI_LOAD_INIT);
			}
			else if (m_OpenedParallelLoginBonus)
			{
				ParallelLoginBonusAfterMode();
			}
			else if (m_IsNextLoginBonus)
			{
				m_IsNextLoginBonus = false;
				AfterNextLoginBonusMode(SVO.user_data.loginBonusVo.nextLoginBonusSheet);
			}
			else if (m_IsCampaignBonus)
			{
				m_IsCampaignBonus = false;
				AfterCampaignMode(SVO.user_data.loginBonusVo);
			}
			else
			{
				ModeChange(MODE.CLOSE_INIT);
			}
			break;
		case MODE.CLOSE_INIT:
			// Resets the fade to black and fades in the loading screen. CLOSE_LOOP destroys this
			// screen's objects, and CLOSE loads the my-page scene once and moves to NONE.
			SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.IsShowComicImage = m_IsShowLoginBonusSheet;
			SA.m_CommonCanvasCtrl.ResetFade2DPerSeconds();
			SA.m_CommonCanvasCtrl.SetFade2DColor(0f, 0f, 0f);
			SetFadeIn(MODE.CLOSE_LOOP);
			break;
		case MODE.CLOSE_LOOP:
			AllDestroyGameObjectAndCtrl();
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			ModeChange(MODE.CLOSE);
			break;
		case MODE.FADE_IN_INIT:
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			ModeChange(MODE.FADE_IN_LOOP);
			break;
		case MODE.FADE_IN_LOOP:
			if (SA.m_ChangeViewLoadingCtrl.IsOpen())
			{
				ModeChange(m_RecoverMode);
			}
			break;
		case MODE.WHITE_FADE_IN_INIT:
			// White fade at a rate of 2. When it ends, the API loading indicator covers the next
			// content load until WHITE_FADE_OUT_INIT closes it.
			SA.m_CommonCanvasCtrl.SetFade2DPerSeconds(2f, 2f);
			SA.m_CommonCanvasCtrl.SetFade2DColor(1f, 1f, 1f);
			SA.m_CommonCanvasCtrl.Fade2DIn();
			ModeChange(MODE.WHITE_FADE_IN_LOOP);
			break;
		case MODE.WHITE_FADE_IN_LOOP:
			if (!SA.m_CommonCanvasCtrl.IsFade())
			{
				SA.m_APILoadingCtrl.OpenRq();
				ModeChange(m_RecoverMode);
			}
			break;
		case MODE.FADE_OUT_INIT:
			SA.m_ChangeViewLoadingCtrl.CloseRq();
			// The parallel background slide-in starts with the fade out, and
			// PARALLEL_LOGIN_BONUS_UI_OPEN_LOOP waits for it to finish.
			if (m_BackgroundCtrl.enabledParallelLoginBonusBg)
			{
				m_BackgroundCtrl.PlayParallelBgSlideInAnimation();
			}
			ModeChange(MODE.FADE_OUT_LOOP);
			break;
		case MODE.FADE_OUT_LOOP:
			if (SA.m_ChangeViewLoadingCtrl.IsClose())
			{
				ModeChange(m_RecoverMode);
			}
			break;
		case MODE.WHITE_FADE_OUT_INIT:
			SA.m_CommonCanvasCtrl.Fade2DOut();
			SA.m_APILoadingCtrl.CloseRq();
			if (m_BackgroundCtrl.enabledParallelLoginBonusBg)
			{
				m_BackgroundCtrl.PlayParallelBgSlideInAnimation();
			}
			ModeChange(MODE.WHITE_FADE_OUT_LOOP);
			break;
		case MODE.WHITE_FADE_OUT_LOOP:
			if (!SA.m_CommonCanvasCtrl.IsFade())
			{
				ModeChange(m_RecoverMode);
			}
			break;
		case MODE.CLOSE:
			SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE);
			ModeChange(MODE.NONE);
			break;
		case MODE.ERROR_FINISH:
			break;
		}
	}

	/// <summary>
	/// Each fade helper stores the state to enter after the fade in m_RecoverMode, and the fade's
	/// LOOP state switches to it when the fade finishes.
	/// </summary>
	private void SetFadeIn(MODE iMode)
	{
		m_RecoverMode = iMode;
		ModeChange(MODE.FADE_IN_INIT);
	}

	private void SetWhiteFadeIn(MODE iMode)
	{
		m_RecoverMode = iMode;
		ModeChange(MODE.WHITE_FADE_IN_INIT);
	}

	private void SetFadeOut(MODE iMode)
	{
		m_RecoverMode = iMode;
		ModeChange(MODE.FADE_OUT_INIT);
	}

	private void SetWhiteFadeOut(MODE iMode)
	{
		m_RecoverMode = iMode;
		ModeChange(MODE.WHITE_FADE_OUT_INIT);
	}

	/// <summary>
	/// m_ClickLock drops repeated clicks until MESSAGE_LOOP clears it. The click sound plays only
	/// when the click advances the page, not when it completes sending text.
	/// </summary>
	private void OnClickScreenButton()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_BaseDebug.Log("OnClickScreenButton");
		m_ClickLock = true;
		if (!m_LoginBonusMessageCtrl.isPlay)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
		}
		ModeChange(MODE.CLICK_INIT);
	}

	/// <summary>
	/// After the comeback page, shows the first parallel sheet behind a white fade if parallel
	/// sheets exist; otherwise it opens the regular sheet directly.
	/// </summary>
	private void ComebackBonusAfterMode()
	{
		if (!m_OpenedParallelLoginBonus)
		{
			InitLoginBonusSheet(SVO.user_data.loginBonusVo.loginBonusSheet, text_mast_Proxy.Get_string("LOGIN_BONUS_MESSAGE_ONE"));
			m_LoginBonusUICtrl.EnabledUIRoot(isLoginBonus: true);
			ModeChange(MODE.UI_OPEN_INIT);
		}
		else
		{
			InitParallelLoginBonussheet(SVO.user_data.parallelLoginBonusVoList[m_ParallelLoginBonusIndex].loginBonusSheet);
			m_LoginBonusUICtrl.EnabledUIRoot(isLoginBonus: true);
			SetWhiteFadeIn(MODE.PARALLEL_LOGIN_BONUS_UI_LOAD_INIT);
		}
	}

	/// <summary>
	/// Clearing m_OpenedParallelLoginBonus, with the index already at Count, lets UI_CLOSE_LOOP
	/// reach the regular next-sheet and campaign branches afterwards.
	/// </summary>
	private void ParallelLoginBonusAfterMode()
	{
		m_LoginBonusUICtrl.EnabledUIRoot(isLoginBonus: true);
		InitLoginBonusSheet(SVO.user_data.loginBonusVo.loginBonusSheet, text_mast_Proxy.Get_string("LOGIN_BONUS_MESSAGE_ONE"));
		m_IsSkipMarkAnimation = false;
		m_OpenedParallelLoginBonus = false;
		SetWhiteFadeIn(MODE.LOGIN_BONUS_UI_LOAD_INIT);
	}

	/// <summary>
	/// Used for both regular and parallel campaign rewards; the campaign page is shown with the
	/// bonus UI root disabled.
	/// </summary>
	private void AfterCampaignMode(LoginBonusVO loginBonusVo)
	{
		m_LoginBonusUICtrl.EnabledUIRoot(isLoginBonus: false);
		m_LoginBonusMessageCtrl.CampaignSetMessage();
		m_LoginBonusUICtrl.InitCampaign(loginBonusVo);
		ModeChange(MODE.CAMPAIGN_OPEN_INIT);
	}

	/// <summary>
	/// Shows the next sheet over the same UI and sets the skip flag, so UI_OPEN_LOOP goes straight
	/// to the message.
	/// </summary>
	private void AfterNextLoginBonusMode(LoginBonusSheetVO nextLoginBonusSheet)
	{
		m_LoginBonusUICtrl.Refresh(nextLoginBonusSheet);
		m_LoginBonusMessageCtrl.NextLoginBonusSetMessage(text_mast_Proxy.Get_string("NEXT_LOGIN_BONUS_MESSAGE_ONE"), text_mast_Proxy.Get_string("NEXT_LOGIN_BONUS_MESSAGE_THREE"), nextLoginBonusSheet);
		m_IsSkipMarkAnimation = true;
		ModeChange(MODE.UI_OPEN_INIT);
	}

	private void InitLoginBonusSheet(LoginBonusSheetVO loginBonusSheet, string meesage)
	{
		m_LoginBonusUICtrl.Init(loginBonusSheet, isParallel: false);
		m_LoginBonusMessageCtrl.LoginBonusSetMessage(meesage, loginBonusSheet, true);
	}

	/// <summary>
	/// Every caller here leaves isDrawTalkName at its default of false.
	/// </summary>
	private void InitParallelLoginBonussheet(LoginBonusSheetVO loginBonusSheet, bool isDrawTalkName = false)
	{
		m_LoginBonusUICtrl.Init(loginBonusSheet, isParallel: true);
		m_LoginBonusMessageCtrl.ParallelLoginBonusSetMessage(loginBonusSheet, isDrawTalkName);
	}
}
