/*
 * Runs the archive screen as a state machine: each frame Update performs one step for the current
 * m_Mode, and most steps advance by calling ModeChange. On start it fetches cleared story quests
 * and archive contents from two APIs, loads the UI prefab and background, and sets up the part and
 * event lists, reporting failed banner loads one dialog at a time, then opens the main list. From
 * there, list clicks and the header back button move through paired open and close states for the
 * main, part, event, chapter, quest and content lists. m_ReturnButtonState decides where back
 * leads, and m_ClickLock blocks input while a transition runs. A quest click plays that quest's
 * scenarios in an additively loaded adventure scene, a movie click downloads the file if needed
 * and plays it, and a sound click toggles BGM or SE; leaving unloads the archive and loads the my
 * page scene.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;
using System;
using MiniJSON;

public class SQ_ArchiveCtrl : MonoBehaviour
{
	private const string BGM_NAME = "bgm002001";

	/// <summary>
	/// MAIN_LIST_TYPE values are what m_SelectMainListType holds after a main list click, with -1
	/// meaning none; START adds the main list labels in this same order.
	/// </summary>
	private const int MAIN_LIST_TYPE_NORMAL_QUEST = 0;

	private const int MAIN_LIST_TYPE_EVENT_QUEST = 1;

	private const int MAIN_LIST_TYPE_SOUND = 2;

	private const int MAIN_LIST_TYPE_MOVIE = 3;

	/// <summary>
	/// SUB_LIST_TYPE values are what m_SelectSubListType holds after a sound category click;
	/// OPEN_CONTENT_LIST_INIT adds 1 to get the content sub_category_type, so 0 looks up category 1
	/// and 1 looks up category 2.
	/// </summary>
	private const int SUB_LIST_TYPE_SOUND_CHARACTER_SONG = 0;

	private const int SUB_LIST_TYPE_SOUND_SPECIAL_VOICE = 1;

	//=====================================================
	// 状態定義.
	//=====================================================
	public enum MODE
	{
		/// <summary>
		/// Most steps come in INIT/LOOP pairs: INIT runs once and starts the work, LOOP is polled
		/// each frame until it ends. Several LOOP states do nothing and are left only when a
		/// callback calls ModeChange.
		/// </summary>
		NONE = 0,

		START,

		ARCHIVE_QUEST_API_INIT,
		ARCHIVE_QUEST_API_LOOP,

		ARCHIVE_CONTENTS_LIST_API_INIT,
		ARCHIVE_CONTENTS_LIST_API_LOOP,

		UI_LOAD_INIT,
		UI_LOAD_LOOP,
		DATA_LOAD_INIT,
		DATA_LOAD_LOOP,

		// 部リストの初期化と処理.
		PART_LIST_SETUP_INIT,
		PART_LIST_SETUP_LOOP,

		// 部リストのアセットバンドルロードのエラーリストチェック.
		PART_LIST_ERROR_DIALOG_LISTCHECK,

		// 部リストのアセットバンドルロードのエラーダイアログオープン.
		PART_LIST_ERROR_DIALOG_OPEN,

		// 部リストのアセットバンドルロードのエラーダイアログのループ処理.
		PART_LIST_ERROR_DIALOG_LOOP,

		// イベントリストの初期化と処理.
		EVENT_LIST_SETUP_INIT,
		EVENT_LIST_SETUP_LOOP,

		// イベントリストのアセットバンドルロードのエラーリストチェック.
		EVENT_LIST_ERROR_DIALOG_LISTCHECK,

		// イベントリストのアセットバンドルロードのエラーダイアログオープン.
		EVENT_LIST_ERROR_DIALOG_OPEN,

		// イベントリストのアセットバンドルロードのエラーダイアログのループ処理.
		EVENT_LIST_ERROR_DIALOG_LOOP,

		UI_OPEN_INIT,
		UI_OPEN_LOOP,

		OPEN_MAIN_LIST_INIT,
		OPEN_MAIN_LIST_LOOP,
		CLOSE_MAIN_LIST_INIT,
		CLOSE_MAIN_LIST_LOOP,
		OPEN_PART_LIST_INIT,
		OPEN_PART_LIST_LOOP,
		CLOSE_PART_LIST_INIT,
		CLOSE_PART_LIST_LOOP,
		OPEN_EVENT_LIST_INIT,
		OPEN_EVENT_LIST_LOOP,
		CLOSE_EVENT_LIST_INIT,
		CLOSE_EVENT_LIST_LOOP,
		OPEN_CHAPTER_LIST_INIT,
		OPEN_CHAPTER_LIST_LOOP,
		CLOSE_CHAPTER_LIST_INIT,
		CLOSE_CHAPTER_LIST_LOOP,
		OPEN_QUEST_LIST_INIT,
		OPEN_QUEST_LIST_LOOP,
		CLOSE_QUEST_LIST_INIT,
		CLOSE_QUEST_LIST_LOOP,
		OPEN_CONTENT_LIST_INIT,
		OPEN_CONTENT_LIST_LOOP,
		CLOSE_CONTENT_LIST_INIT,
		CLOSE_CONTENT_LIST_LOOP,

		MOVIE_FADE_IN_INIT,
		MOVIE_FADE_IN_LOOP,
		MOVIE_PLAY_INIT,
		MOVIE_PLAY_PREPARE_WAIT,
		MOVIE_PLAY_LOOP,
		MOVIE_FADE_OUT_INIT,
		MOVIE_FADE_OUT_LOOP,

		// ムービーダウンロード用ダイアログ
		MOVIE_DOWNLOAD_GUIDE_DIALOG_INIT,
		MOVIE_DOWNLOAD_GUIDE_DIALOG_LOOP,
		// ムービーダウンロード処理
		MOVIE_DOWNLOAD_INIT,
		MOVIE_DOWNLOAD_LOOP,
		// 保存完了ダイアログ
		MOVIE_DOWNLOAD_FINISH_INIT,
		MOVIE_DOWNLOAD_FINISH_LOOP,

		ADVENTURE_PART_INIT,
		ADVENTURE_PART_WAIT,
		ADVENTURE_PART_LOOP,
		ADVENTURE_FINISH,

		CLICK_INIT,
		CLICK_LOOP,

		CLOSE_INIT,
		CLOSE_LOOP,

		ERROR_FINISH,

		RETURN_MY_PAGE,
	};

	/// <summary>
	/// Pairs a raw sub_category_type number with the contents of that type, filled and sorted by no
	/// in GetContentsListAPICallback; the number is cast to the enum only on request.
	/// </summary>
	private class ArchiveCategoryList
	{
		public ArchiveCategoryList(int category, List<ArchiveContentVO> list)
		{
			subCategory = category;
			contentsList = list;
		}

		public int subCategory { get; private set; }

		public List<ArchiveContentVO> contentsList { get; private set; }

		public ArchiveContentVO.ARCHIVE_CONTENT_SUB_CATEGORY GetSubCategoryEnum()
		{
			return (ArchiveContentVO.ARCHIVE_CONTENT_SUB_CATEGORY)subCategory;
		}
	}

	//=====================================================
	// メンバ変数.
	//=====================================================
	private enum ReturnButtonState
	{
		/// <summary>
		/// Where the header back button leads, read by CallbackHeaderBackButton;
		/// SetListAnimationInit never stores NONE, which there means keep the current value.
		/// </summary>
		NONE,
		MY_PAGE,
		MAIN_LIST,
		PART_LIST,
		EVENT_LIST,
		QUEST_CHAPTER_LIST,
		SOUND_CATEGORY_LIST,
	}

	[SerializeField]
	private MODE m_Mode = MODE.NONE;

	/// <summary>
	/// アーカイブUIの親
	/// </summary>
	[SerializeField]
	private Transform m_ArchiveUIParent = null;

	/// <summary>
	/// Parent under which the loaded archive UI prefab is instantiated.
	/// </summary>
	[SerializeField]
	private Transform m_BaseContainer = null;

	/// <summary>
	/// Handed to m_MovieDownloader in MOVIE_DOWNLOAD_INIT before each download run.
	/// </summary>
	[SerializeField]
	private CommonDownloader m_CommonDownloader = null;

	[SerializeField]
	private MovieDownloader m_MovieDownloader = null;

	/// <summary>
	/// JSON text from PlayerPrefs mapping each movie file name to whether its download finished,
	/// for example {"a.usm":true}.
	/// </summary>
	private string m_FinishedMovieFileDownloadStr = null;

	private ArchiveUI m_ArchiveUI = null;

	private CommonBGCtrl m_CommonBGCtrl = null;

	private MoviePlayerCtrl m_MoviePlayerCtrl = null;

	/// <summary>
	/// Both story lists are replaced by the quest API callback; the count of m_MainStoryList
	/// decides whether the part list is shown or skipped.
	/// </summary>
	private List<ArchivePartVO> m_MainStoryList = new List<ArchivePartVO>();

	private List<ArchiveEventVO> m_EventStoryList = new List<ArchiveEventVO>();

	/// <summary>
	/// Filled by GetContentsListAPICallback with two sound buckets, for sub categories 1 and 2, and
	/// one movie bucket for 101.
	/// </summary>
	private List<ArchiveCategoryList> m_SoundCategoryContentsList = new List<ArchiveCategoryList>();

	private List<ArchiveCategoryList> m_MovieCategoryContentsList = new List<ArchiveCategoryList>();

	private string m_SceneNameText = string.Empty;

	private List<string> m_MainContentTextList = new List<string>();

	private List<string> m_SoundContentTextList = new List<string>();

	/// <summary>
	/// -1 means nothing chosen; OPEN_MAIN_LIST_INIT resets both to -1 after reading them, so a
	/// value set by a click lasts until the main list opens again.
	/// </summary>
	private int m_SelectMainListType = -1;

	private int m_SelectSubListType = -1;

	/// <summary>
	/// The content item and its data whose sound is playing; they are set and cleared together, and
	/// the end of Update uses them to notice an SE that has ended.
	/// </summary>
	private ArchiveContentCtrl m_PlayingContentCtrl = null;

	private ArchiveContentVO m_PlayingSoundContent = null;

	/// <summary>
	/// Content filename plus MOVIE_FILE_EXTENSION; it is the PlayerPrefs key, the download request
	/// and the player's file name.
	/// </summary>
	private string m_MovieFileName = null;

	private const string MOVIE_FILE_EXTENSION = ".usm";

	/// <summary>
	/// Scenarios of the clicked quest in scenario_id order, played one after another;
	/// m_NowPlayScenarioIndex points at the one playing.
	/// </summary>
	private List<ArchiveScenarioStruct> m_SelectADVScenarioStructList = new List<ArchiveScenarioStruct>();

	private int m_NowPlayScenarioIndex = -1;

	/// <summary>
	/// The API INIT state to re-enter when the public HandleError dialog is confirmed, so the
	/// failed request is sent again.
	/// </summary>
	private MODE m_RecoverMode = MODE.NONE;

	private ReturnButtonState m_ReturnButtonState = ReturnButtonState.MY_PAGE;

	private ArchivePartVO m_SelectPartVO = null;
	private ArchiveEventVO m_SelectEventVO = null;

	private ArchiveChapterVO m_SelectChapterVO = null;

	private ArchiveQuestVO m_SelectQuestVO = null;

	private battle_quest_mast_VO m_SelectQuestMastVO = null;

	/// <summary>
	/// Starts true, so no list or back click is taken before the first CLICK_INIT clears it.
	/// </summary>
	[SerializeField]
	private bool m_ClickLock = true;

	/// <summary>
	/// Elapsed time passed to the opening or closing list's SetTime; SetListAnimationInit resets it
	/// to 0 at every open or close.
	/// </summary>
	private float m_CurrentTime = 0.0f;

	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Splits the API result by sub_category_type: types 1 and 2 go to the sound buckets, 101 to
	/// the movie bucket, and any other type is dropped. Each bucket is added even when empty, so
	/// input types {1, 1, 101} give sound buckets [1: two items, 2: none] and movie bucket [101:
	/// one item].
	/// </summary>
	private void GetContentsListAPICallback(List<ArchiveContentVO> list)
	{
		for(int i = 1; i < 3; ++i)
		{
			var contentsList = list.FindAll(x => x.sub_category_type == i);
			m_SoundCategoryContentsList.Add(new ArchiveCategoryList(i, contentsList));
		}
		SortCategoryContenstList(m_SoundCategoryContentsList);

		for(int i = 101; i < 102; ++i)
		{
			var contentsList = list.FindAll(x => x.sub_category_type == i);
			m_MovieCategoryContentsList.Add(new ArchiveCategoryList(i, contentsList));
		}
		SortCategoryContenstList(m_MovieCategoryContentsList);
	}

	/// <summary>
	/// Sorts each bucket ascending by no using the difference a.no - b.no; no values 3, 1, 2 become
	/// 1, 2, 3.
	/// </summary>
	private void SortCategoryContenstList(List<ArchiveCategoryList> categoryContentsList) 
	{
		for (int i = 0; i < categoryContentsList.Count; i++)
		{
			categoryContentsList[i].contentsList.Sort((a, b) => a.no - b.no);
		}
	}

	/// <summary>
	/// True only with two or more parts; with exactly one part the part list is skipped and that
	/// part's chapter list opens directly.
	/// </summary>
	private bool CanMoveToNormalQuestPartOneOrLater
	{
		get
		{
			return m_MainStoryList.Count > 1;
		}
	}

	/// <summary>
	/// ステートの変更.
	/// </summary>
	private void ModeChange(MODE mode)
	{
		// Every state change goes through here, so the scene manager, when present, also receives
		// the mode's name.
		m_Mode = mode;

		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	/// <summary>
	/// Toggles the UI's click blocker together with the flag the click callbacks check, so
	/// m_ArchiveUI must exist before the first call.
	/// </summary>
	private void SetClickLock(bool enable)
	{
		m_ArchiveUI.m_ClickLockObject.SetActive(enable);
		m_ClickLock = enable;
	}

	//=====================================================
	// メソッド.
	//=====================================================
	/// <summary>
	/// 起動.
	/// </summary>
	private void Awake()
	{
		ModeChange(MODE.NONE);
	}

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
	{
		// Update does nothing until START is set here, since NONE has no case.
		ModeChange(MODE.START);
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// Runs one step of the current mode per frame, then checks whether a playing SE has ended.
		// The ADVENTURE_FINISH branch that starts the next scenario returns early and skips that
		// check for that frame.
		switch (m_Mode)
		{
			// 開始.
			case MODE.START:

				m_BaseDebug.Log("図鑑Start");

				// Back key callbacks are cleared only when this scene is not loaded additively;
				// the header back handler is pushed in either case.
				if(false == SVO.m_IsSceneAdditive)
				{
					SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
				}
				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(CallbackHeaderBackButton);

				m_SceneNameText = text_mast_Proxy.Get_string("ARCHIVE_TITLE");
				// Added in MAIN_LIST_TYPE order: normal quest, event quest, sound, movie.
				m_MainContentTextList.Add(text_mast_Proxy.Get_string("ARCHIVE_MAIN_STORY"));
				m_MainContentTextList.Add(text_mast_Proxy.Get_string("ARCHIVE_EVENT_STORY"));
				m_MainContentTextList.Add(text_mast_Proxy.Get_string("ARCHIVE_MAIN_CATEGORY_SOUND"));
				m_MainContentTextList.Add(text_mast_Proxy.Get_string("ARCHIVE_MAIN_CATEGORY_MOVIE"));

				// Added in SUB_LIST_TYPE order: character song, then special voice.
				m_SoundContentTextList.Add(text_mast_Proxy.Get_string("ARCHIVE_SOUND_SUB_CATEGORY_CHARA_SONG"));
				m_SoundContentTextList.Add(text_mast_Proxy.Get_string("ARCHIVE_SOUND_SUB_CATEGORY_VOICE"));

				ModeChange(MODE.ARCHIVE_QUEST_API_INIT);
				break;

			// 図鑑閲覧用クエスト情報取得初期化
			case MODE.ARCHIVE_QUEST_API_INIT:
				m_BaseDebug.Log("図鑑閲覧用クエスト情報一覧取得");
				// Recorded so an error dialog confirmed by the player restarts this request.
				m_RecoverMode = MODE.ARCHIVE_QUEST_API_INIT;
				// The callback only stores the two lists; completion and failure are read by
				// polling the proxy in the next state.
				QuestProxy.ArchiveCleardScenarioQuestListCall((List<ArchivePartVO> partVOList, List<ArchiveEventVO> eventVOList) =>
				{
					m_MainStoryList = partVOList;
					m_EventStoryList = eventVOList;
				});
				ModeChange(MODE.ARCHIVE_QUEST_API_LOOP);
				break;

			// 図鑑閲覧用クエスト情報取得ループ
			case MODE.ARCHIVE_QUEST_API_LOOP:
				if (QuestProxy.m_ArchiveCleardScenarioQuestListProxy.m_callback_task_finish == false)
				{
					break;
				}
				// Status code 1 is treated as failure and opens the error dialog; any other code
				// goes on to the contents request.
				if (QuestProxy.m_ArchiveCleardScenarioQuestListProxy.GetStatusCode() == 1)
				{
					HandleError(QuestProxy.m_ArchiveCleardScenarioQuestListProxy.GetErrorCode());
				}
				else
				{
					ModeChange(MODE.ARCHIVE_CONTENTS_LIST_API_INIT);
				}
				break;

			// 図鑑コンテンツ一覧取得初期化
			case MODE.ARCHIVE_CONTENTS_LIST_API_INIT:
				m_BaseDebug.Log("図鑑コンテンツ一覧取得");
				m_RecoverMode = MODE.ARCHIVE_CONTENTS_LIST_API_INIT;
				// GetContentsListAPICallback fills the sound and movie buckets; the LOOP state
				// polls this proxy the same way as the quest request.
				ResourceProxy.ArchiveContentsList(GetContentsListAPICallback);
				ModeChange(MODE.ARCHIVE_CONTENTS_LIST_API_LOOP);
				break;

			// 図鑑コンテンツ一覧取得ループ
			case MODE.ARCHIVE_CONTENTS_LIST_API_LOOP:
				if (ResourceProxy.m_ArchiveContentsList.m_callback_task_finish == false)
				{
					break;
				}
				if (ResourceProxy.m_ArchiveContentsList.GetStatusCode() == 1)
				{
					HandleError(ResourceProxy.m_ArchiveContentsList.GetErrorCode());
				}
				else
				{
					ModeChange(MODE.UI_LOAD_INIT);
				}
				break;

			// UIロード開始.
			case MODE.UI_LOAD_INIT:
				m_BaseDebug.Log("UIロード");
				// The mode moves to LOOP before the load starts, so a callback that finishes at
				// once can set DATA_LOAD_INIT without being overwritten.
				ModeChange(MODE.UI_LOAD_LOOP);

				ResourceUtil.LoadArchivePrefab("ArchiveUI_2-2-1", (name, obj) => 
				{
					m_BaseDebug.Log("LoadArchiveUIPrefab Finish");
					m_ArchiveUI = PrefabHolder.InstantiatePrefabTo<ArchiveUI>(obj, m_BaseContainer);
					// Clicks stay locked, and every list controller stays active until
					// EVENT_LIST_SETUP_LOOP turns them all off again.
					SetClickLock(true);
					m_ArchiveUI.SetAllListCtrlActive(true);

					ModeChange(MODE.DATA_LOAD_INIT);
				});
				break;

			// UIロード待機.
			case MODE.UI_LOAD_LOOP:
				break;

			// データロード開始.
			case MODE.DATA_LOAD_INIT:
				m_BaseDebug.Log("データロード");
				// The background controller is optional; without it only a log is written and
				// DATA_LOAD_LOOP does not wait.
				if (m_ArchiveUI.m_ArchiveBackGroundCtrl != null)
				{
					m_ArchiveUI.m_ArchiveBackGroundCtrl.Init();
				}
				else
				{
					m_BaseDebug.Log("m_ArchiveBackGroundCtrl NotSetting");
				}

				InitHeaderCtrl();

				// Chapter, quest and content lists get their click handlers here; the part and
				// event lists get theirs through Init during setup, and the main list gets its
				// handler each time it opens.
				m_ArchiveUI.m_ArchiveChapterListCtrl.SetClickCallback(CallbackChapterListContent);
				m_ArchiveUI.m_ArchiveQuestListCtrl.SetClickCallback(CallbackQuestListContent);
				m_ArchiveUI.m_ArchiveContentListCtrl.SetClickCallback(CallbackMediaContent);

				// Started only when not already playing, so a running track is not interrupted.
				if (false == SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
				{
					SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);
				}

				ModeChange(MODE.DATA_LOAD_LOOP);
				break;

			// データロード待機.
			case MODE.DATA_LOAD_LOOP:
				if ((m_ArchiveUI.m_ArchiveBackGroundCtrl != null) && (!m_ArchiveUI.m_ArchiveBackGroundCtrl.IsFinishedLoad()))
				{
					break;
				}

				ModeChange(MODE.PART_LIST_SETUP_INIT);
				break;

			// 部リスト初期化.
			case MODE.PART_LIST_SETUP_INIT:
				// Init starts the part list's loading; bundle paths that fail collect in
				// ErrorUrlList, checked once IsLoadCompleted is true.
				m_ArchiveUI.m_ArchivePartListCtrl.Init(m_MainStoryList, CallbackPartListContent);
				ModeChange(MODE.PART_LIST_SETUP_LOOP);
				break;

			// 部リスト初期化待機.
			case MODE.PART_LIST_SETUP_LOOP:
				if (!(m_ArchiveUI.m_ArchivePartListCtrl.IsLoadCompleted))
				{
					break;
				}
				ModeChange(MODE.PART_LIST_ERROR_DIALOG_LISTCHECK);
				break;

			case MODE.PART_LIST_ERROR_DIALOG_LISTCHECK:
				// Failed paths are shown one dialog at a time: OPEN takes the first path off the
				// list and the dialog callback returns here. With two failed paths OPEN runs twice
				// before the event list is set up.
				if (m_ArchiveUI.m_ArchivePartListCtrl.ErrorUrlList.Count > 0)
				{
					ModeChange(MODE.PART_LIST_ERROR_DIALOG_OPEN);
					break;
				}else
				{
					ModeChange(MODE.EVENT_LIST_SETUP_INIT);
				}
				break;

			case MODE.PART_LIST_ERROR_DIALOG_OPEN:
				// ダイアログに表示するパスをリストから取得
				string bundlePath = m_ArchiveUI.m_ArchivePartListCtrl.ErrorUrlList[0];

				// エラーリストから取得済みのパスを取り除く
				m_ArchiveUI.m_ArchivePartListCtrl.ErrorUrlList.RemoveAt(0);

				// 画像読み込みに失敗したのでダイアログを表示する
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
				{
					ModeChange(MODE.PART_LIST_ERROR_DIALOG_LISTCHECK);
				}, bundlePath);
				// LOOP idles until the player closes the dialog.
				ModeChange(MODE.PART_LIST_ERROR_DIALOG_LOOP);
				break;

			// エラーダイアログのループ処理
			case MODE.PART_LIST_ERROR_DIALOG_LOOP:
				break;


			case MODE.EVENT_LIST_SETUP_INIT:
				// Same setup and one-at-a-time error handling as the part list, ending in
				// UI_OPEN_INIT instead.
				m_ArchiveUI.m_ArchiveEventListCtrl.Init(m_EventStoryList, CallbackEventListContent);

				ModeChange(MODE.EVENT_LIST_SETUP_LOOP);
				break;

			// イベントリスト初期化待機.
			case MODE.EVENT_LIST_SETUP_LOOP:
				if (!m_ArchiveUI.m_ArchiveEventListCtrl.IsLoadCompleted)
				{
					break;
				}

				// All list controllers are deactivated once both lists have loaded; each open
				// state activates its own list again.
				m_ArchiveUI.SetAllListCtrlActive(false);

				ModeChange(MODE.EVENT_LIST_ERROR_DIALOG_LISTCHECK);
				break;



			case MODE.EVENT_LIST_ERROR_DIALOG_LISTCHECK:
				if (m_ArchiveUI.m_ArchiveEventListCtrl.ErrorUrlList.Count > 0)
				{
					ModeChange(MODE.EVENT_LIST_ERROR_DIALOG_OPEN);
				}
				else
				{
					ModeChange(MODE.UI_OPEN_INIT);
				}
				break;

			case MODE.EVENT_LIST_ERROR_DIALOG_OPEN:
				// ダイアログに表示するパスをリストから取得
				string bundlePath2 = m_ArchiveUI.m_ArchiveEventListCtrl.ErrorUrlList[0];

				// エラーリストから取得済みのパスを取り除く
				m_ArchiveUI.m_ArchiveEventListCtrl.ErrorUrlList.RemoveAt(0);

				// 画像読み込みに失敗したのでダイアログを表示する
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
				{
					ModeChange(MODE.EVENT_LIST_ERROR_DIALOG_LISTCHECK);
				}, bundlePath2);
				ModeChange(MODE.EVENT_LIST_ERROR_DIALOG_LOOP);
				break;

			// エラーダイアログのループ処理
			case MODE.EVENT_LIST_ERROR_DIALOG_LOOP:
				break;


			// UI表示開始.
			case MODE.UI_OPEN_INIT:
				// Closes the loading screen and opens the header; the main list opens only once
				// the loading screen reports closed.
				m_BaseDebug.Log("UI表示");

				// ローディング画面クローズ.
				SA.m_ChangeViewLoadingCtrl.CloseRq();

				// ヘッダーオープン.
				SA.m_HeaderCtrl.OpenRq();
				ModeChange(MODE.UI_OPEN_LOOP);
				break;

			// UI表示待機.
			case MODE.UI_OPEN_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsClose())
				{
					break;
				}

				ModeChange(MODE.OPEN_MAIN_LIST_INIT);
				break;

			// メインリストオープン
			case MODE.OPEN_MAIN_LIST_INIT:
				m_BaseDebug.Log("メインリストオープン");

				// Shows the sound sub categories, with back leading to the main list, when sound
				// was chosen without a sub category; otherwise shows the four main entries, with
				// back leading to my page. Example: a sound click sets type 2,
				// CLOSE_MAIN_LIST_LOOP sends it back here through SetModeAfterMainListClosed, and
				// the sub categories appear.
				if(m_SelectMainListType == MAIN_LIST_TYPE_SOUND &&
				   m_SelectSubListType < 0)
				{
					SetListAnimationInit(ReturnButtonState.MAIN_LIST);
					m_ArchiveUI.m_ArchiveMainListCtrl.Init(m_SoundContentTextList, CallbackSoundCategoryListContent);
				}
				else
				{
					SetListAnimationInit(ReturnButtonState.MY_PAGE);
					m_ArchiveUI.m_ArchiveMainListCtrl.Init(m_MainContentTextList, CallbackMainListContent);
				}
				// Both selections are cleared once read, so the next click on this list alone
				// decides where to go.
				m_SelectMainListType = -1;
				m_SelectSubListType = -1;

				m_ArchiveUI.m_ArchiveMainListCtrl.gameObject.SetActive(true);

				m_ArchiveUI.m_ArchiveMainListCtrl.Open();
				ModeChange(MODE.OPEN_MAIN_LIST_LOOP);
				break;

			// メインリストオープン完了待ち.
			case MODE.OPEN_MAIN_LIST_LOOP:
				// The time is passed before it is advanced, so the first frame after
				// SetListAnimationInit passes 0; at a steady smoothDeltaTime of 0.02 the fourth
				// frame passes 0.06.
				m_ArchiveUI.m_ArchiveMainListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				// Input is unlocked only when the list reports both open and slide finished; every
				// list's open and close loop follows this pattern.
				if (!m_ArchiveUI.m_ArchiveMainListCtrl.IsOpen())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveMainListCtrl.IsCompleteSlide())
				{
					break;
				}

				ModeChange(MODE.CLICK_INIT);
				break;

			// メインリストクローズ
			case MODE.CLOSE_MAIN_LIST_INIT:
				// NONE keeps the current back target and only resets the animation time.
				SetListAnimationInit(ReturnButtonState.NONE);
				m_ArchiveUI.m_ArchiveMainListCtrl.CloseRq();
				ModeChange(MODE.CLOSE_MAIN_LIST_LOOP);
				break;

			// メインリストクローズ完了待ち.
			case MODE.CLOSE_MAIN_LIST_LOOP:
				m_ArchiveUI.m_ArchiveMainListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveMainListCtrl.IsClose())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveMainListCtrl.IsCompleteSlide())
				{
					break;
				}

				m_ArchiveUI.m_ArchiveMainListCtrl.gameObject.SetActive(false);

				// Three outcomes: a main entry chosen without a sub category goes to
				// SetModeAfterMainListClosed; a sound sub category opens the content list; nothing
				// chosen, as after back on the sub category list, reopens the main list with its
				// four main entries.
				if (m_SelectMainListType >= MAIN_LIST_TYPE_NORMAL_QUEST &&
				   m_SelectSubListType < 0)
				{
					SetModeAfterMainListClosed();
				}
				else if (m_SelectSubListType >= 0)
				{
					ModeChange(MODE.OPEN_CONTENT_LIST_INIT);
				}
				else
				{
					ModeChange(MODE.OPEN_MAIN_LIST_INIT);
				}
				break;

			// 部リストオープン
			case MODE.OPEN_PART_LIST_INIT:
				m_BaseDebug.Log("部リストオープン");
				SetListAnimationInit(ReturnButtonState.MAIN_LIST);

				// Cleared so that closing without a part click leads back to the main list in
				// SetModeAfterPartListClosed.
				m_SelectPartVO = null;

				m_ArchiveUI.m_ArchivePartListCtrl.gameObject.SetActive(true);

				m_ArchiveUI.m_ArchivePartListCtrl.Open();
				ModeChange(MODE.OPEN_PART_LIST_LOOP);
				break;

			// 部リストオープン完了待ち.
			case MODE.OPEN_PART_LIST_LOOP:
				m_ArchiveUI.m_ArchivePartListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchivePartListCtrl.IsOpen())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchivePartListCtrl.IsCompleteSlide())
				{
					break;
				}

				ModeChange(MODE.CLICK_INIT);
				break;

			// 部リストクローズ
			case MODE.CLOSE_PART_LIST_INIT:
				m_BaseDebug.Log("部リストクローズ");
				SetListAnimationInit(ReturnButtonState.NONE);
				m_ArchiveUI.m_ArchivePartListCtrl.CloseRq();
				ModeChange(MODE.CLOSE_PART_LIST_LOOP);
				break;

			// 部リストクローズ完了待ち.
			case MODE.CLOSE_PART_LIST_LOOP:
				m_ArchiveUI.m_ArchivePartListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchivePartListCtrl.IsClose())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchivePartListCtrl.IsCompleteSlide())
				{
					break;
				}

				m_ArchiveUI.m_ArchivePartListCtrl.gameObject.SetActive(false);

				SetModeAfterPartListClosed();
				break;
				
			
			// イベントリストオープン
			case MODE.OPEN_EVENT_LIST_INIT:
				m_BaseDebug.Log("イベントリストオープン");
				SetListAnimationInit(ReturnButtonState.MAIN_LIST);

				// Cleared so that closing without an event click leads back to the main list in
				// SetModeAfterEventListClosed.
				m_SelectEventVO = null;

				m_ArchiveUI.m_ArchiveEventListCtrl.gameObject.SetActive(true);

				m_ArchiveUI.m_ArchiveEventListCtrl.Open();
				ModeChange(MODE.OPEN_EVENT_LIST_LOOP);
				break;

			// イベントリストオープン完了待ち.
			case MODE.OPEN_EVENT_LIST_LOOP:
				m_ArchiveUI.m_ArchiveEventListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveEventListCtrl.IsOpen())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveEventListCtrl.IsCompleteSlide())
				{
					break;
				}

				ModeChange(MODE.CLICK_INIT);
				break;

			// イベントリストクローズ
			case MODE.CLOSE_EVENT_LIST_INIT:
				m_BaseDebug.Log("イベントリストクローズ");
				SetListAnimationInit(ReturnButtonState.NONE);
				m_ArchiveUI.m_ArchiveEventListCtrl.CloseRq();
				ModeChange(MODE.CLOSE_EVENT_LIST_LOOP);
				break;

			// イベントリストクローズ完了待ち.
			case MODE.CLOSE_EVENT_LIST_LOOP:
				m_ArchiveUI.m_ArchiveEventListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveEventListCtrl.IsClose())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveEventListCtrl.IsCompleteSlide())
				{
					break;
				}

				m_ArchiveUI.m_ArchiveEventListCtrl.gameObject.SetActive(false);

				SetModeAfterEventListClosed();
				break;


			// 章リストオープン
			case MODE.OPEN_CHAPTER_LIST_INIT:
				m_BaseDebug.Log("章リストオープン");

				// Cleared so a back press, which closes without a chapter click, returns to the
				// list above in SetModeAfterChapterListClosed.
				m_SelectChapterVO = null;

				// A selected part is checked before an event. Back from a part's chapters targets
				// the part list only with two or more parts; with a single part, whose list was
				// skipped, back targets the main list.
				if (m_SelectPartVO != null)
				{
					if (CanMoveToNormalQuestPartOneOrLater)
					{
						SetListAnimationInit(ReturnButtonState.PART_LIST);
					}
					else
					{
						SetListAnimationInit(ReturnButtonState.MAIN_LIST);
					}

					m_ArchiveUI.m_ArchiveChapterListCtrl.Init(m_SelectPartVO.chapter_list);
				}
				else if (m_SelectEventVO != null)
				{
					SetListAnimationInit(ReturnButtonState.EVENT_LIST);
					m_ArchiveUI.m_ArchiveChapterListCtrl.Init(m_SelectEventVO.chapter_list);
				}
				else
				{
					m_BaseDebug.LogError("不正なフローで章リストオープンが実行されています");
					m_ArchiveUI.m_ArchiveChapterListCtrl.Init(null);   					
				}

				m_ArchiveUI.m_ArchiveChapterListCtrl.gameObject.SetActive(true);

				m_ArchiveUI.m_ArchiveChapterListCtrl.Open();
				ModeChange(MODE.OPEN_CHAPTER_LIST_LOOP);
				break;

			// 章リストオープン完了待ち.
			case MODE.OPEN_CHAPTER_LIST_LOOP:
				m_ArchiveUI.m_ArchiveChapterListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveChapterListCtrl.IsOpen())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveChapterListCtrl.IsCompleteSlide())
				{
					break;
				}

				ModeChange(MODE.CLICK_INIT);
				break;

			// 章リストクローズ
			case MODE.CLOSE_CHAPTER_LIST_INIT:
				m_BaseDebug.Log("章リストクローズ");
				SetListAnimationInit(ReturnButtonState.NONE);
				m_ArchiveUI.m_ArchiveChapterListCtrl.CloseRq();
				ModeChange(MODE.CLOSE_CHAPTER_LIST_LOOP);
				break;

			// 章リストクローズ完了待ち.
			case MODE.CLOSE_CHAPTER_LIST_LOOP:
				m_ArchiveUI.m_ArchiveChapterListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveChapterListCtrl.IsClose())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveChapterListCtrl.IsCompleteSlide())
				{
					break;
				}

				m_ArchiveUI.m_ArchiveChapterListCtrl.gameObject.SetActive(false);

				SetModeAfterChapterListClosed();

				break;

			// 話リストオープン
			case MODE.OPEN_QUEST_LIST_INIT:
				m_BaseDebug.Log("話リストオープン");

				// m_SelectChapterVO must be set here; only SetModeAfterChapterListClosed enters
				// this state, and only when a chapter was clicked.
				m_SelectQuestVO = null;

				SetListAnimationInit(ReturnButtonState.QUEST_CHAPTER_LIST);			
				m_ArchiveUI.m_ArchiveQuestListCtrl.Init(m_SelectChapterVO.quest_list);

				m_ArchiveUI.m_ArchiveQuestListCtrl.gameObject.SetActive(true);

				m_ArchiveUI.m_ArchiveQuestListCtrl.Open();
				ModeChange(MODE.OPEN_QUEST_LIST_LOOP);
				break;

			// 話リストオープン完了待ち.
			case MODE.OPEN_QUEST_LIST_LOOP:
				m_ArchiveUI.m_ArchiveQuestListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveQuestListCtrl.IsOpen())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveQuestListCtrl.IsCompleteSlide())
				{
					break;
				}

				ModeChange(MODE.CLICK_INIT);
				break;

			// 話リストクローズ
			case MODE.CLOSE_QUEST_LIST_INIT:
				m_BaseDebug.Log("話リストクローズ");
				SetListAnimationInit(ReturnButtonState.NONE);
				m_ArchiveUI.m_ArchiveQuestListCtrl.CloseRq();
				ModeChange(MODE.CLOSE_QUEST_LIST_LOOP);
				break;

			// 話リストクローズ完了待ち.
			case MODE.CLOSE_QUEST_LIST_LOOP:
				m_ArchiveUI.m_ArchiveQuestListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveQuestListCtrl.IsClose())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveQuestListCtrl.IsCompleteSlide())
				{
					break;
				}

				m_ArchiveUI.m_ArchiveQuestListCtrl.gameObject.SetActive(false);

				SetModeAfterQuestListClosed();

				break;

			case MODE.OPEN_CONTENT_LIST_INIT:
				if (m_SelectMainListType == MAIN_LIST_TYPE_SOUND)
				{
					// Sub list type 0 looks up category 1 and type 1 looks up category 2; when no
					// bucket matches, Init is skipped.
					int subCategoryType = 1 + m_SelectSubListType;
					var list = m_SoundCategoryContentsList.Find(x => x.subCategory == subCategoryType);
					if(list != null)
					{
						m_ArchiveUI.m_ArchiveContentListCtrl.Init(list.contentsList);
					}
					SetListAnimationInit(ReturnButtonState.SOUND_CATEGORY_LIST);
				}
				else if (m_SelectMainListType == MAIN_LIST_TYPE_MOVIE)
				{
					// Movies use the single bucket built for category 101, and back from the movie
					// list targets the main list.
					m_ArchiveUI.m_ArchiveContentListCtrl.Init(m_MovieCategoryContentsList[0].contentsList);
					SetListAnimationInit(ReturnButtonState.MAIN_LIST);
				}
				m_ArchiveUI.m_ArchiveContentListCtrl.gameObject.SetActive(true);

				m_ArchiveUI.m_ArchiveContentListCtrl.Open();

				ModeChange(MODE.OPEN_CONTENT_LIST_LOOP);

				break;

			// メディア（一覧・タイムライン）リストオープン完了待ち.
			case MODE.OPEN_CONTENT_LIST_LOOP:
				m_ArchiveUI.m_ArchiveContentListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveContentListCtrl.IsOpen())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveContentListCtrl.IsCompleteSlide())
				{
					break;
				}

				ModeChange(MODE.CLICK_INIT);
				break;

			case MODE.CLOSE_CONTENT_LIST_INIT:
				// Back from a sound content list restores the sound selection, so the main list
				// reopens on the sub categories; for movies the selection is left as is and the
				// main list reopens on the four main entries.
				if(m_ReturnButtonState == ReturnButtonState.SOUND_CATEGORY_LIST)
				{
					m_SelectMainListType = MAIN_LIST_TYPE_SOUND;
				}
				SetListAnimationInit(ReturnButtonState.NONE);
				m_SelectSubListType = -1;

				m_ArchiveUI.m_ArchiveContentListCtrl.CloseRq();
				ModeChange(MODE.CLOSE_CONTENT_LIST_LOOP);
				break;

			// メディア（一覧・タイムライン）リストクローズ完了待ち.
			case MODE.CLOSE_CONTENT_LIST_LOOP:
				m_ArchiveUI.m_ArchiveContentListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_ArchiveUI.m_ArchiveContentListCtrl.IsClose())
				{
					break;
				}

				if (!m_ArchiveUI.m_ArchiveContentListCtrl.IsCompleteSlide())
				{
					break;
				}

				m_ArchiveUI.m_ArchiveContentListCtrl.gameObject.SetActive(false);

				ModeChange(MODE.OPEN_MAIN_LIST_INIT);
				break;

				
			// ムービーダウンロードガイドダイアログ表示
			case MODE.MOVIE_DOWNLOAD_GUIDE_DIALOG_INIT:
				// Asks whether to download the movie: No returns to click waiting, Yes starts the
				// download, and LOOP idles until a button is pressed.
				SA.m_CommonDialogCtrl.OpenRq
				(
					a_Type:1,
					a_Title:null,
					a_Message:text_mast_Proxy.Get_string("ARCHIVE_MOVIE_DOWNLOAD_TEXT"),
					a_L_Active:true,

					a_L_Label: text_mast_Proxy.Get_string("TEXT_NO"),
					a_L_Callback: () => 
					{	
						SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(1);
						ModeChange(MODE.CLICK_INIT);
					},
					a_C_Active:false,
					a_C_Label:string.Empty,
					a_C_Callback:null,
					a_R_Active:true,
					a_R_Label:text_mast_Proxy.Get_string("TEXT_YES"),
					a_R_Callback:() => 
					{
						SA.m_CommonDialogCtrl.CloseRq();
						SA.m_SoundManagerCtrl.PlayCommonSE(0);
						ModeChange(MODE.MOVIE_DOWNLOAD_INIT);
					}
				);
				ModeChange(MODE.MOVIE_DOWNLOAD_GUIDE_DIALOG_LOOP);
				break;

			case MODE.MOVIE_DOWNLOAD_GUIDE_DIALOG_LOOP:
				break;

			// ムービーダウンロード初期化
			case MODE.MOVIE_DOWNLOAD_INIT:
				// The finish callback decides what follows. On success the loading screen opened
				// here is requested again at MOVIE_FADE_IN_INIT and closed in MOVIE_PLAY_INIT.
				m_MovieDownloader.Init(m_CommonDownloader);
				m_MovieDownloader.SetCallbackFinished(OnMovieDownloadFinishedCallback);
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				m_MovieDownloader.Run(m_MovieFileName);
				ModeChange(MODE.MOVIE_DOWNLOAD_LOOP);
				break;

			//　ムービーダウンロード中
			case MODE.MOVIE_DOWNLOAD_LOOP:
				break;

			// ムービーダウンロード成功
			case MODE.MOVIE_DOWNLOAD_FINISH_INIT:
				// The finish pair passes straight on to the movie fade-in over two frames.
				ModeChange(MODE.MOVIE_DOWNLOAD_FINISH_LOOP);
				break;

			//　ムービーダウンロード成功(待機）
			case MODE.MOVIE_DOWNLOAD_FINISH_LOOP:
				ModeChange(MODE.MOVIE_FADE_IN_INIT);
				break;

			case MODE.MOVIE_FADE_IN_INIT:
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.MOVIE_FADE_IN_LOOP);
				break;

			case MODE.MOVIE_FADE_IN_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
				{
					break;
				}

				// The archive UI is hidden only after the loading screen is fully open.
				m_ArchiveUI.gameObject.SetActive(false);
				ModeChange(MODE.MOVIE_PLAY_INIT);
				break;

			case MODE.MOVIE_PLAY_INIT:
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				// The loading screen is closed, any player left from an earlier run is destroyed,
				// a new one is created from the MoviePlayerPrefab resource, and all BGM stops
				// before playback.
				if(m_MoviePlayerCtrl != null)
				{	
					Destroy(m_MoviePlayerCtrl.gameObject);
					m_MoviePlayerCtrl = null;
				}
				GameObject moviePlayer = Instantiate(Resources.Load("MoviePlayerPrefab")) as GameObject;
				m_MoviePlayerCtrl = moviePlayer.GetComponent<MoviePlayerCtrl>();
				SA.m_SoundManagerCtrl.StopAllBGM();
				m_MoviePlayerCtrl.Init(m_MovieFileName, 800, 450);
				m_MoviePlayerCtrl.Play();
				ModeChange(MODE.MOVIE_PLAY_PREPARE_WAIT);
				break;

			case MODE.MOVIE_PLAY_PREPARE_WAIT:
				// Input is unlocked once playback has started, which lets the back button reach
				// the player's skip dialog.
				if (m_MoviePlayerCtrl.IsStarted())
				{
					SetClickLock(false);
					ModeChange(MODE.MOVIE_PLAY_LOOP);
				}
				break;

			case MODE.MOVIE_PLAY_LOOP:
				if (!m_MoviePlayerCtrl.IsEnd())
				{
					break;
				}

				// Clicks are locked again for the fade out.
				SetClickLock(true);
				ModeChange(MODE.MOVIE_FADE_OUT_INIT);
				break;

			case MODE.MOVIE_FADE_OUT_INIT:
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.MOVIE_FADE_OUT_LOOP);
				break;

			case MODE.MOVIE_FADE_OUT_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
				{
					break;
				}

				// With the loading screen open, the UI and header return, the player is destroyed
				// and the archive BGM restarts; the content list then reopens for the same movie
				// selection.
				m_ArchiveUI.gameObject.SetActive(true);
				SA.m_HeaderCtrl.Open();

				Destroy(m_MoviePlayerCtrl.gameObject);
				m_MoviePlayerCtrl = null;

				SA.m_ChangeViewLoadingCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);

				ModeChange(MODE.OPEN_CONTENT_LIST_INIT);
				break;

			// Waits for the loading screen opened by the quest click or the previous scenario
			// before setting the scenario parameters.
			case MODE.ADVENTURE_PART_INIT:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
				{
					break;
				}
				InitADVParam();

				// The adventure scene is loaded additively and told to run once loaded; WAIT polls
				// for its instance, which is null until the scene is up.
				SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, () =>
				{
					SQ_AdventureCtrl.Instance.Run(false, true, false);
				});
				ModeChange(MODE.ADVENTURE_PART_WAIT);
				break;

			case MODE.ADVENTURE_PART_WAIT:
				if (SQ_AdventureCtrl.Instance == null)
				{
					break;
				}

				if (!SQ_AdventureCtrl.Instance.IsLoadFinish())
				{
					break;
				}

				// The loading screen closes only after the adventure reports its load finished,
				// then playback starts.
				SA.m_ChangeViewLoadingCtrl.CloseRq();

				SQ_AdventureCtrl.Instance.StartAdv(false);
				ModeChange(MODE.ADVENTURE_PART_LOOP);
				break;

			case MODE.ADVENTURE_PART_LOOP:
				// On finish the loading screen opens again; ADVENTURE_FINISH unloads only once it
				// is fully open.
				if (SQ_AdventureCtrl.Instance.IsFinish())
				{
					SA.m_ChangeViewLoadingCtrl.OpenRq();
					ModeChange(MODE.ADVENTURE_FINISH);
				}
				break;

			case MODE.ADVENTURE_FINISH:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
				{
					break;
				}

				// The adventure scene and loaded voices are unloaded after each scenario.
				SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);
				SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);

				// Scenarios play in list order: with three scenarios the index goes 0, 1, 2, and
				// only after index 2 does the screen return to the quest list.
				if (IsPlayAllADVToSelectQuest() == false)
				{
					++m_NowPlayScenarioIndex;
					ModeChange(MODE.ADVENTURE_PART_INIT);
					return;
				}

				SA.m_ChangeViewLoadingCtrl.CloseRq();

				if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
				{
					SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);
				}

				ModeChange(MODE.CLICK_INIT);
				break;

			// クリック入力待ち初期化.
			case MODE.CLICK_INIT:
				// Ends every completed transition; apart from movie playback this is the one place
				// that unlocks clicks.
				m_BaseDebug.Log("入力待機");
				SetClickLock(false);
				ModeChange(MODE.CLICK_LOOP);
				break;

			// クリック入力待ち戻る.
			case MODE.CLICK_LOOP:
				break;

			// 終了.
			case MODE.CLOSE_INIT:
			{
				m_BaseDebug.Log("図鑑終了");

				// All back key callbacks are removed before leaving, so the back key no longer
				// reaches this scene.
				SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();

				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.CLOSE_LOOP);
				break;
			}

			// 終了処理.
			case MODE.CLOSE_LOOP:
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
				{
					break;
				}

				// With the loading screen covering everything, the archive prefab is unloaded and
				// the my page scene is requested; RETURN_MY_PAGE then idles.
				ResourceUtil.UnLoadArchivePrefab();

				SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE);
				ModeChange(MODE.RETURN_MY_PAGE);
				break;

			case MODE.RETURN_MY_PAGE:
				break;
		}    

		// Watches a playing SE: when the tracked item still has the same resource_id and its file
		// is no longer playing, the item's view is reset, tracking is cleared, and the BGM
		// category volume that SoundPlay lowered is faded back to 1.0.
		if(m_PlayingContentCtrl != null && m_PlayingSoundContent != null)
		{
			if(true == m_PlayingSoundContent.IsSE)
			{
				if(m_PlayingContentCtrl.ContentVO.resource_id == m_PlayingSoundContent.resource_id &&
				   false == SA.m_SoundManagerCtrl.IsPlaySEbyName(m_PlayingSoundContent.filename))
				{
					m_PlayingSoundContent = null;
					m_PlayingContentCtrl.UpdateViewByPlayState(false);
					m_PlayingContentCtrl = null;
					SA.m_SoundManagerCtrl.SetFadeCategoryVolume(Adx2Const.CATEGORY.BGM, 1.0f, 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Stops a still-playing archive SE and restores the BGM volume, then cleans up back key
	/// callbacks and unloads voices.
	/// </summary>
	void OnDestroy()
	{
		m_PlayingContentCtrl = null;
		if(m_PlayingSoundContent != null)
		{
			if(SA.m_SoundManagerCtrl.IsPlaySEbyName(m_PlayingSoundContent.filename))
			{
				SA.m_SoundManagerCtrl.StopSE(m_PlayingSoundContent.filename);
				SA.m_SoundManagerCtrl.SetFadeCategoryVolume(Adx2Const.CATEGORY.BGM, 1.0f, 0.5f);
			}
		}
		SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
		SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
	}

	/// <summary>
	/// API失敗のエラー処理
	/// エラーコードを受け取って、ダイアログ表示させる
	/// </summary>
	/// <param name="responceCode">エラーコード</param>
	public void HandleError(string responceCode)
	{
		// Used for the API failures: closes the API loading indicator and parks the mode in
		// ERROR_FINISH, which no Update case handles. On OK it returns to m_RecoverMode to resend
		// the request.
		SA.m_APILoadingCtrl.CloseRq();

		// 状態をエラー状態に遷移
		ModeChange(MODE.ERROR_FINISH);

		// エラーダイアログを開く
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode,

		// OKを押したとき
		(errorType) =>
		{
			ModeChange(m_RecoverMode);
		}, string.Empty, true);
	}

	/// <summary>
	/// Opens the same error dialog without changing the mode and runs the given callback on OK;
	/// callers choose the next mode there.
	/// </summary>
	private void HandleError(string errorMessage, System.Action callback, string optionMessage = "" )
	{
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(errorMessage,

		(errorType) =>
		{
			callback();
		},optionMessage,true);
	}

	private bool IsRetryError(string errorMessage)
	{
		// Only these two messages count as retryable for the movie download.
		return errorMessage == "errors.assetbundle.network" || errorMessage == "errors.timeout";
	}

	private void CallbackHeaderBackButton()
	{
		// Ignored while locked; otherwise clicks stay locked until the target state reaches
		// CLICK_INIT.
		if (m_ClickLock)
		{
			return;
		}

		SetClickLock(true);

		SA.m_SoundManagerCtrl.PlayCommonSE(1);

		// m_ReturnButtonState picks the close step; the close states and the SetModeAfter methods
		// then choose which list opens.
		switch (m_ReturnButtonState)
		{
			case ReturnButtonState.MY_PAGE:
				ModeChange(MODE.CLOSE_INIT);
				break;

			case ReturnButtonState.MAIN_LIST:
				// For a normal quest, back closes the part list when it was shown (two or more
				// parts, or none), otherwise the chapter list that replaced it.
				if (m_SelectMainListType == MAIN_LIST_TYPE_NORMAL_QUEST)
				{
					if(CanMoveToNormalQuestPartOneOrLater || m_MainStoryList.Count == 0)
					{
						ModeChange(MODE.CLOSE_PART_LIST_INIT);
					}
					else
					{
						ModeChange(MODE.CLOSE_CHAPTER_LIST_INIT);	
					}
				}
				else if(m_SelectMainListType == MAIN_LIST_TYPE_EVENT_QUEST)
				{
					ModeChange(MODE.CLOSE_EVENT_LIST_INIT);
				}
				else if (m_SelectMainListType == MAIN_LIST_TYPE_MOVIE)
				{
					// During movie playback, back shows the player's skip dialog instead of
					// leaving, and the lock taken above stays on.
					if (m_Mode == MODE.MOVIE_PLAY_LOOP &&
						m_MoviePlayerCtrl != null)
					{
						m_MoviePlayerCtrl.ShowSkipDialog();
					}
					else
					{
						ModeChange(MODE.CLOSE_CONTENT_LIST_INIT);
					}
				}
				else
				{
					// Otherwise, as on the sound sub category list where the selection was reset
					// to -1, back closes the main list.
					ModeChange(MODE.CLOSE_MAIN_LIST_INIT);
				}
				break;

			case ReturnButtonState.PART_LIST:
			case ReturnButtonState.EVENT_LIST:
				ModeChange(MODE.CLOSE_CHAPTER_LIST_INIT);
				break;

			case ReturnButtonState.QUEST_CHAPTER_LIST:
				ModeChange(MODE.CLOSE_QUEST_LIST_INIT);
				break;

			case ReturnButtonState.SOUND_CATEGORY_LIST:
				// Leaving a sound content list restarts the archive BGM if another track replaced
				// it, and stops a still-playing SE and restores the BGM volume.
				if(false == SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
				{	
					SA.m_SoundManagerCtrl.StopAllBGM();
					SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);
				}
				if(m_PlayingSoundContent != null)
				{
					if(SA.m_SoundManagerCtrl.IsPlaySEbyName(m_PlayingSoundContent.filename))
					{
						SA.m_SoundManagerCtrl.StopSE(m_PlayingSoundContent.filename);
						m_PlayingContentCtrl = null;
						m_PlayingSoundContent = null;
						SA.m_SoundManagerCtrl.SetFadeCategoryVolume(Adx2Const.CATEGORY.BGM, 1.0f, 0.5f);
					}
				}

				ModeChange(MODE.CLOSE_CONTENT_LIST_INIT);
				break;
		}
	}

	private void InitADVParam()
	{
		// Builds the scenario name from the quest data and the current scenario's type;
		// m_NowPlayScenarioIndex must lie within m_SelectADVScenarioStructList.
		string scenarioName = AdventureConst.mfGetMainScenarioName(m_SelectQuestMastVO, m_SelectADVScenarioStructList[m_NowPlayScenarioIndex].scenario_type);
		m_BaseDebug.LogFormat("ADV再生開始 name:{0}", scenarioName);

		// スクリプトが変わっていたらパースし直し
		SVO._AdventureScriptParsed = null;

		// シナリオファイル読込開始指示.
		SVO._AdventureIsReady = true;

		// キャラID.
		SVO._AdventureCharaID = string.Empty;

		// シナリオIDを設定.
		SVO._AdventureScenarioID = scenarioName;

		// CSデータを扱う
		SVO._AdventureCallCsRead = true;
	}

	private bool IsPlayAllADVToSelectQuest()
	{
		// True when the current index is the last one; with two scenarios, index 0 gives false and
		// index 1 gives true.
		return ((m_SelectADVScenarioStructList.Count - 1) == m_NowPlayScenarioIndex);//last change index
	}

	void CallbackMainListContent(int type)
	{
		if (m_ClickLock)
		{
			return;
		}

		SetClickLock(true);

		SA.m_SoundManagerCtrl.PlayCommonSE(0);

		// The type is stored and the main list closes; CLOSE_MAIN_LIST_LOOP then routes by it.
		m_SelectMainListType = type;

		ModeChange(MODE.CLOSE_MAIN_LIST_INIT);
	}

	void CallbackSoundCategoryListContent(int type)
	{
		if (m_ClickLock)
		{
			return;
		}

		SetClickLock(true);

		SA.m_SoundManagerCtrl.PlayCommonSE(0);

		// Sound stays the main selection, and after the list closes the sub category picks the
		// content bucket.
		m_SelectMainListType = MAIN_LIST_TYPE_SOUND;		        

		m_SelectSubListType = type;

		ModeChange(MODE.CLOSE_MAIN_LIST_INIT);
	}

	//　部クリック
	void CallbackPartListContent(ArchivePartVO partVO)
	{
		if (m_ClickLock)
		{
			return;
		}

		SetClickLock(true);

		SA.m_SoundManagerCtrl.PlayCommonSE(0);

		// The part list closes, and SetModeAfterPartListClosed opens this part's chapters because
		// a part is now set.
		m_SelectPartVO = partVO;

		ModeChange(MODE.CLOSE_PART_LIST_INIT);
	}

	//　イベントクリック
	void CallbackEventListContent(ArchiveEventVO eventVO)
	{
		if (m_ClickLock)
		{
			return;
		}

		SetClickLock(true);

		SA.m_SoundManagerCtrl.PlayCommonSE(0);

		// The event list closes, and SetModeAfterEventListClosed opens this event's chapters.
		m_SelectEventVO = eventVO;

		ModeChange(MODE.CLOSE_EVENT_LIST_INIT);
	}

	//　章クリック
	void CallbackChapterListContent(ArchiveChapterVO chapterVO)
	{
		if (m_ClickLock)
		{
			return;
		}

		SetClickLock(true);

		SA.m_SoundManagerCtrl.PlayCommonSE(0);

		// The chapter list closes, and SetModeAfterChapterListClosed opens this chapter's quests.
		m_SelectChapterVO = chapterVO;

		ModeChange(MODE.CLOSE_CHAPTER_LIST_INIT);
	}

	//　話クリック
	void CallbackQuestListContent(ArchiveQuestVO questVO)
	{
		if (m_ClickLock)
		{
			return;
		}

		SetClickLock(true);

		SA.m_SoundManagerCtrl.PlayCommonSE(0);

		m_SelectQuestVO = questVO;

		//API使わずに作れるので搭載
		m_SelectQuestMastVO = battle_quest_mast_Proxy.Get_battle_quest_VO_From_id(m_SelectQuestVO.chapter_id, m_SelectQuestVO.quest_id);
		
		//Scenarioデータ
		m_SelectADVScenarioStructList.Clear();
		// The list is rebuilt on each click, and play starts at index 0.
		m_NowPlayScenarioIndex = 0;

		// Each non-empty scenario_id except indices 3 and 6 becomes a scenario whose type is the
		// index cast to enBattleScenario. Example: eight entries filled at 0, 3 and 5 give two
		// scenarios, of types 0 and 5.
		for (int i = 0; i < m_SelectQuestMastVO.scenario_id.Count; i++)
		{
			// グレードシナリオ非対応
			bool gradeScenario = i == 3 ||
								 i == 6;

			if (false == m_SelectQuestMastVO.scenario_id[i].IsNullOrNullStringOrEmpty() && !gradeScenario)
			{
				m_SelectADVScenarioStructList.Add(new ArchiveScenarioStruct((AdventureConst.enBattleScenario)i, m_SelectQuestMastVO.scenario_id[i]));
			}
		}

		// With no playable scenario, or no main scenario for the first one, only an error is
		// logged and clicks unlock again; otherwise the loading screen opens and
		// ADVENTURE_PART_INIT waits for it.
		if (m_SelectADVScenarioStructList.Count <= 0)
		{
			m_BaseDebug.LogErrorFormat("シナリオIDが見つかりませんでした chapterId:{0}, questId:{1}", m_SelectQuestVO.chapter_id, m_SelectQuestVO.quest_id);
			ModeChange(MODE.CLICK_INIT);
			return;
		}

		if (AdventureConst.mfIsExistMainScenario(m_SelectQuestMastVO, m_SelectADVScenarioStructList[m_NowPlayScenarioIndex].scenario_type))
		{
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			ModeChange(MODE.ADVENTURE_PART_INIT);
		}
		else
		{
			m_BaseDebug.LogErrorFormat("該当するシナリオがありません!! chapterId:{0}, questId:{1}", m_SelectQuestVO.chapter_id, m_SelectQuestVO.quest_id);
			ModeChange(MODE.CLICK_INIT);
		}
	}

	void CallbackMediaContent(ArchiveContentCtrl content)
	{
		if (m_ClickLock)
		{
			return;
		} 

		// Sound clicks do not take the click lock and toggle play at once; movie clicks take it
		// and change state.
		if (content.ContentVO.IsSoundContent)
		{
			SoundPlay(content);
		}
		else if (content.ContentVO.IsMovieContent)
		{
			SetClickLock(true);
			// An empty content filename opens an error dialog whose OK unlocks clicks through
			// CLICK_INIT.
			m_MovieFileName = null;
			string filePath = null;
			if(content.ContentVO.filename.IsNullOrNullStringOrEmpty())
			{
				m_BaseDebug.LogError("選択されたムービーのファイル名が空です。");
				HandleError("errors.assetbundle.notexist", () =>
				{
					ModeChange(MODE.CLICK_INIT);
				});
				return;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append(content.ContentVO.filename);
			sb.Append(MOVIE_FILE_EXTENSION);
			// Example: filename op01 gives op01.usm, which is looked for at Path.Combine of Movies
			// and op01.usm.
			m_MovieFileName = sb.ToString();//movieName はファイル名にpath込みとなる
			filePath = Path.Combine("Movies", m_MovieFileName);

			bool isDownload = false;

			// An empty stored entry is replaced by an object holding this name as false; an
			// existing object is read for this name, and a missing name is added as false. Only a
			// stored true, with the file present, skips the download dialog.
			m_FinishedMovieFileDownloadStr = PlayerPrefs.GetString(OutGameConst.finishedLibraryMovieDownload);
			if (m_FinishedMovieFileDownloadStr.IsNullOrNullStringOrEmpty())
			{
				//空の場合にJsonに変える処理を挿し込みます
				string json = "{\"" + m_MovieFileName + "\":false}";
				PlayerPrefs.SetString(OutGameConst.finishedLibraryMovieDownload,json);
				PlayerPrefs.Save();
			}
			else
			{//すでにダウンロードした情報があります

				var jsonDic = Json.Deserialize(m_FinishedMovieFileDownloadStr) as Dictionary<string, object>;

				if (jsonDic.ContainsKey(m_MovieFileName))
				{	//ダウンロード情報が見つかった場合は参照して取得します
					isDownload = (bool)jsonDic[m_MovieFileName];
				}
				else
				{//Jsonキーが無い場合は作ってあげます
					m_FinishedMovieFileDownloadStr = OutGameUtility.AddFinishedMovieDownload(m_MovieFileName, false);
					PlayerPrefs.SetString(OutGameConst.finishedLibraryMovieDownload, m_FinishedMovieFileDownloadStr);
					PlayerPrefs.Save();
				}
			}

			// A missing file or a false flag leads to the download guide dialog; otherwise
			// playback starts at once.
			if(LocalFileManager.Exists(filePath) == false || isDownload == false)
			{
				m_FinishedMovieFileDownloadStr = OutGameUtility.ChangeFinishedMovieDownload(m_MovieFileName,false);
				ModeChange(MODE.MOVIE_DOWNLOAD_GUIDE_DIALOG_INIT);
			}
			else
			{
				ModeChange(MODE.MOVIE_FADE_IN_INIT);//ファイルが存在する場合はそのまま再生
			}
		}
	}

	void SoundPlay(ArchiveContentCtrl newContent)
	{ 
		// BGM items toggle: the first branch starts the clicked item while the archive BGM plays,
		// the second restores the archive BGM when the tracked item's track is playing, and the
		// third switches from any other state to the clicked item.
		if(newContent.ContentVO.IsBGM)
		{
			if(SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
			{

				//違うパートをクリックした時
				m_PlayingContentCtrl = newContent;
				m_PlayingSoundContent = m_PlayingContentCtrl.ContentVO;
				m_PlayingContentCtrl.UpdateViewByPlayState(true);
				SA.m_SoundManagerCtrl.PlayBGM(m_PlayingSoundContent.filename);

			}
			else if(m_PlayingSoundContent != null && SA.m_SoundManagerCtrl.IsPlayBGMbyName(m_PlayingSoundContent.filename))
			{

				// すでにクリックしていた場合
				if (m_PlayingContentCtrl != null)
				{
					m_PlayingContentCtrl.UpdateViewByPlayState(false);
				}
				//元に戻す
				SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);
				m_PlayingContentCtrl = null;
				m_PlayingSoundContent = null;

			}
			else
			{
				if (m_PlayingContentCtrl != null)
				{
					m_PlayingContentCtrl.UpdateViewByPlayState(false);
				}

				m_PlayingContentCtrl = newContent;
				m_PlayingSoundContent = m_PlayingContentCtrl.ContentVO;
				SA.m_SoundManagerCtrl.PlayBGM(m_PlayingContentCtrl.ContentVO.filename);
				m_PlayingContentCtrl.UpdateViewByPlayState(true);

			}				
		}
		else if(newContent.ContentVO.IsSE)
		{
			// For SE items, any tracked SE is stopped and its view reset first. Clicking the same
			// resource_id again ends there and restores the BGM volume; another item starts its SE
			// and fades the BGM category volume to 0 until the SE ends.
			if(m_PlayingSoundContent != null)
			{						
				SA.m_SoundManagerCtrl.StopSE(m_PlayingSoundContent.filename);

				// SE（キャラクターボイス）再生中ならステート変更	
				if (m_PlayingContentCtrl != null)
				{
					m_PlayingContentCtrl.UpdateViewByPlayState(false);
				}

				if(m_PlayingSoundContent.resource_id == newContent.ContentVO.resource_id)
				{								
					m_PlayingSoundContent = null;

					m_PlayingContentCtrl = null;		
					SA.m_SoundManagerCtrl.SetFadeCategoryVolume(Adx2Const.CATEGORY.BGM, 1.0f, 0.5f);
					return;
				}
			}	

			m_PlayingContentCtrl = newContent;
			m_PlayingSoundContent = newContent.ContentVO;
			m_PlayingContentCtrl.UpdateViewByPlayState(true);					
			SA.m_SoundManagerCtrl.PlaySE(m_PlayingSoundContent.filename);	
			SA.m_SoundManagerCtrl.SetFadeCategoryVolume(Adx2Const.CATEGORY.BGM, 0f, 0.5f);
		}    
	}

	private void InitHeaderCtrl()
	{
		// Shows the header and its background, sets its title, routes its return button to the
		// back key handler, and parents it under the UI's header layer, so m_ArchiveUI must be
		// loaded first.
		SA.m_HeaderCtrl.SetActiveUiObject(true);
		SA.m_HeaderCtrl.SetActiveBgObject(true);

		SA.m_HeaderCtrl.Init(true,false);
		SA.m_HeaderCtrl.SetTitleName(m_SceneNameText);
		SA.m_HeaderCtrl.SetCallbackReturnButton(CallbackHeaderBackButton);
		SA.m_HeaderCtrl.SetParent(m_ArchiveUI.m_HeaderLayer);
	}

	/// <summary>
	/// リストのカウントを初期化します。
	/// </summary>
	private void SetListAnimationInit(ReturnButtonState returnButtonState = ReturnButtonState.NONE)
	{
		// Stores a non-NONE back target and always resets m_CurrentTime, so each open or close
		// animation starts from 0.
		if(returnButtonState != ReturnButtonState.NONE &&
		   m_ReturnButtonState != returnButtonState)
		{
			m_ReturnButtonState = returnButtonState;
		}

		m_CurrentTime = 0.0f;
	}

	private void SetModeAfterMainListClosed()
	{		
		switch(m_SelectMainListType)
		{
			case MAIN_LIST_TYPE_NORMAL_QUEST:
				// With no parts the part list still opens with no part selected; with two or more
				// it opens normally; with one part that part is selected and the chapter list
				// opens directly.
				if(m_MainStoryList.Count == 0)
				{
					m_SelectPartVO = null;
					ModeChange(MODE.OPEN_PART_LIST_INIT);
				}
				else if(CanMoveToNormalQuestPartOneOrLater)
				{
					ModeChange(MODE.OPEN_PART_LIST_INIT);
				}
				else
				{
					//部が一個しかない場合は飛ばしてリストを開く
					m_SelectPartVO = m_MainStoryList[0];
					ModeChange(MODE.OPEN_CHAPTER_LIST_INIT);
				}
				break;
				
			case MAIN_LIST_TYPE_EVENT_QUEST:					
				ModeChange(MODE.OPEN_EVENT_LIST_INIT);
				break;
				
			// Sound returns to OPEN_MAIN_LIST_INIT, which shows the sub categories because the sub
			// type is still -1.
			case MAIN_LIST_TYPE_SOUND:
				ModeChange(MODE.OPEN_MAIN_LIST_INIT);
				break;

			case MAIN_LIST_TYPE_MOVIE:
				ModeChange(MODE.OPEN_CONTENT_LIST_INIT);
				break;
		}		
	}

	private void SetModeAfterPartListClosed()
	{		
		// No part set means back was pressed, so the main list returns.
		if(m_SelectPartVO == null)
		{
			ModeChange(MODE.OPEN_MAIN_LIST_INIT);
		}
		else
		{
			ModeChange(MODE.OPEN_CHAPTER_LIST_INIT);
		}					
	}

	private void SetModeAfterEventListClosed()
	{
		if(m_SelectEventVO == null)
		{
			ModeChange(MODE.OPEN_MAIN_LIST_INIT);
		}
		else
		{
			ModeChange(MODE.OPEN_CHAPTER_LIST_INIT);
		}		
	}

	private void SetModeAfterChapterListClosed()
	{
		// A clicked chapter opens its quests. Otherwise back was pressed and the list above
		// reopens: the part list with two or more parts, the main list for a single part with its
		// selection cleared, or the event list.
		if(m_SelectChapterVO != null)
		{
			ModeChange(MODE.OPEN_QUEST_LIST_INIT);
		}
		else if(m_SelectPartVO != null)
		{
			if(CanMoveToNormalQuestPartOneOrLater)
			{
				ModeChange(MODE.OPEN_PART_LIST_INIT);
			}
			else
			{
				m_SelectPartVO = null;
				ModeChange(MODE.OPEN_MAIN_LIST_INIT);
			}			
		}
		else if(m_SelectEventVO != null)
		{
			ModeChange(MODE.OPEN_EVENT_LIST_INIT);
		}
		else
		{
			m_BaseDebug.LogErrorFormat("メインとイベントが選択されていません");
			ModeChange(MODE.CLICK_INIT);
		}		
	}

	private void SetModeAfterQuestListClosed()
	{
		// Back from the quest list reopens the chapter list of the same part or event, whose open
		// then clears the chapter.
		if(m_SelectChapterVO != null)
		{
			ModeChange(MODE.OPEN_CHAPTER_LIST_INIT);
		}
		else
		{
			m_BaseDebug.LogErrorFormat("異常フロー：章が選択されていません");
			ModeChange(MODE.CLICK_INIT);
		}		
	}

	private void OnMovieDownloadFinishedCallback(string errorMessage)
	{
		// On success the file's flag is set to true in PlayerPrefs, so later clicks play without
		// asking, and FINISH leads into the fade-in.
		if(errorMessage.IsNullOrNullStringOrEmpty())
		{//エラーメッセージがない場合		
			string movieDownloadStr = OutGameUtility.ChangeFinishedMovieDownload(m_MovieFileName,true);
			PlayerPrefs.SetString(OutGameConst.finishedLibraryMovieDownload, movieDownloadStr);
			PlayerPrefs.Save();
			ModeChange(MODE.MOVIE_DOWNLOAD_FINISH_INIT);
		}
		else
		{	//リトライ対象のエラー
			// Network and timeout errors reopen the dialog with a retry that resumes the
			// downloader and stays in the download loop; any other error closes the loading
			// screen on OK and returns to waiting for clicks.
			if(IsRetryError(errorMessage))
			{
				HandleError(errorMessage,() =>
				{
					m_MovieDownloader.Retry();
					ModeChange(MODE.MOVIE_DOWNLOAD_LOOP);
				},string.Empty);
			}
			else
			{
				HandleError(errorMessage, () =>
				{
					SA.m_ChangeViewLoadingCtrl.CloseRq();
					ModeChange(MODE.CLICK_INIT);
				}, string.Empty);
			}
		}
	}
}
