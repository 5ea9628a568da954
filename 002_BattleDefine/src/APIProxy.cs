/*
 * Sends named game API requests to a server picked by SVO.server_define_type and routes each reply
 * to a success or error callback. SetServerDefine must run before Call, because it sets the shared
 * base URL and builds the name-to-URL table that Call looks up. Call nests the caller's parameters
 * under "data", adds client, transaction, session and digest fields, and hands the payload to a
 * new APICallCtrl prefab instance, whose completion lands in OnPostFinish. OnPostFinish turns raw
 * failure text into status strings, offers a retry dialog for connection failures, and withholds
 * success when an app or asset update is needed or play time is restricted. One instance holds one
 * call's state at a time, and a retry re-sends from that stored state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MiniJSON;

public class APIProxy : MonoBehaviour
{
	/// <summary>
	/// Static, so every instance shares it; every table URL is this value plus a path, so while it
	/// stays empty the URLs start with "/" and Call refuses them.
	/// </summary>
	public static string m_baseUrl = string.Empty;
	/// <summary>
	/// Maps API name to full URL; null until SetServerDefine runs, so calling Call first throws on
	/// the lookup.
	/// </summary>
	private Dictionary<string,string> m_API_urls;	// APIURL用。	
	/// <summary>
	/// Written by the TryGetValue out parameter in Call; holds the URL of the request currently in
	/// flight.
	/// </summary>
	private string m_API_url;						// 接続するAPIURL。
	private string m_session;						// セッション情報。
	/// <summary>
	/// Stored by Call and invoked by CheckRetryDialog before a retry dialog opens; it must be
	/// non-null by then or invoking it throws.
	/// </summary>
	private Action m_retryCallback;					// リトライコールバック
	
	/// <summary>
	/// The 36-character alphabet GeneratePassword draws from.
	/// </summary>
	private static readonly string passwordChars = "0123456789abcdefghijklmnopqrstuvwxyz";
			
	private BaseDebug m_BaseDebug = new BaseDebug();
	
	// 各種情報--------------------------------------
	
	/// <summary>
	/// API名。
	/// </summary>
	public string m_apiName
	{
		get;
		set;
	}
	
	/// <summary>
	/// パラメーター。
	/// </summary>
	public Dictionary<string,object> m_param
	{
		get;
		set;
	}
	
	/// <summary>
	/// API終了時に呼ばれるコールバック。
	/// </summary>
	public Action<Dictionary<string,object>> m_callback
	{
		get;
		set;
	}
	/// <summary>
	/// error時に呼ばれるコールバック。
	/// </summary>
	public Action<Dictionary<string,object>> m_errorCallback
	{
		get;
		set;
	}
	
	/// <summary>
	/// 呼び出した時間。
	/// </summary>
	public float m_callTime
	{
		// Time.time, in seconds since startup, at the moment Call last ran.
		get;
		set;
	}
	
	/// <summary>
	/// APIのPOST送信時に送られるパラメーター。
	/// </summary>
	public Dictionary<string,object> m_apiParam
	{
		get;
		set;
	}
	
	/// <summary>
	/// 現在のAPIは、生きているかどうか。
	/// </summary>
	public bool m_enable
	{
		// True from Awake and at the start of each Call; set false only when Call rejects the name
		// or an empty base URL, and returned from Call.
		get;
		set;
	}
	
	/// <summary>
	/// 帰ってきたデータ。
	/// </summary>
	public Dictionary<string,object> m_response
	{
		// Either the parsed reply or, when OnPostFinish synthesizes an error, a new dictionary
		// holding only a "status" entry.
		get;
		set;
	}
	
	/// <summary>
	/// 帰ってきたデータのstatus。
	/// </summary>
	public string m_responseStatus
	{
		// "0" marks success; any other value sends OnPostFinish down the error path.
		get;
		set;
	}
	
	/// <summary>
	/// Turns on debug logging and marks the proxy usable when Unity creates the component.
	/// </summary>
	private void Awake()
	{
		this.m_BaseDebug.on = true;
		
		// 有効にする。
		this.m_enable = true;
	}
	
	/// <summary>
	/// サーバー定義切り替え。
	/// </summary>
	public void SetServerDefine()
	{
		// A server type with no case here leaves m_baseUrl at its previous value, which is empty
		// on the first run.
		switch (SVO.server_define_type)
		{
		case ServerDefineType.Live:
			m_baseUrl = "https://api.game-server.example";
			break;

		case ServerDefineType.Stage:
			m_baseUrl = "https://stg1-api.game-server.example";
			break;

		case ServerDefineType.Staging2:
			m_baseUrl = "https://stg2-api.game-server.example";
			break;

		case ServerDefineType.Stage2:
			m_baseUrl = "https://dev1-api.game-server.example";
			break;
			
		case ServerDefineType.Stage3:
			m_baseUrl = "https://dev2-api.game-server.example";
			break;

		case ServerDefineType.Dev3:
			m_baseUrl = "https://dev3-api.game-server.example";
			break;

		case ServerDefineType.Dev4:
			m_baseUrl = "https://dev4-api.game-server.example";
			break;
			
		case ServerDefineType.Stage4:
			m_baseUrl = "https://qa4-api.game-server.example";
			break;

		case ServerDefineType.Stage5:
			m_baseUrl = "https://qa5-api.game-server.example";
			break;

		case ServerDefineType.Stage6:
			m_baseUrl = "https://qa6-api.game-server.example";
			break;

		case ServerDefineType.Stage7:
			m_baseUrl = "https://qa7-api.game-server.example";
			break;

		case ServerDefineType.Stage8:
			m_baseUrl = "https://qa8-api.game-server.example";
			break;

		case ServerDefineType.Stage9:
			m_baseUrl = "https://qa9-api.game-server.example";
			break;

		case ServerDefineType.Stage10:
			m_baseUrl = "https://qa10-api.game-server.example";
			break;

		case ServerDefineType.Asia:
			m_baseUrl = "https://asia-api.game-server.example";
			break;

		case ServerDefineType.Korea:
			m_baseUrl = "https://api.game-server-kr.example";
			break;

		case ServerDefineType.KoreaQA:
			m_baseUrl = "https://api.game-server-kr-qa.example";
			break;
		}
		
		
		// サーバー定義タイプが、本番サーバーかつ審査用サーバーのサブドメインが設定されているならば、それを利用する
		if (SVO.server_define_type == ServerDefineType.Live
			|| SVO.server_define_type == ServerDefineType.Asia)
		{
			// Only for Live and Asia with apple_flag set, the configured review subdomain replaces
			// the base URL, with a fixed review host used when that setting is reported unset.
			if (SVO.common_defines.apple_flag == true)
			{
				m_baseUrl = SVO.common_defines.review_server_subdomain;
				if (m_baseUrl.IsNullOrNullStringOrEmpty() == true)
				{
					m_baseUrl = "https://review-api.game-server.example";
				}
			}
		}

		// Logs the resolved base URL before the table is built from it.
		Debug.Log("m_baseUrl:" + m_baseUrl);

		// Rebuilt on every call, replacing the previous table; the collection initializer uses
		// Add, so a duplicated key would throw, and a base URL ending in "/" would yield double
		// slashes.
		this.m_API_urls = new Dictionary<string, string>()
		{
			{
				"Debug_CreateSession",
				m_baseUrl + "/api/debug/createsession"
			},
			{
				"CreateUUID",
				m_baseUrl + "/api/auth/uuid"
			},
			{
				"CreateSession",
				m_baseUrl + "/api/auth/session"
			},
			{
				"UpdateSakashoToken",
				m_baseUrl + "/api/auth/updatesakashotoken"
			},
			{
				"ActivateDevice",
				m_baseUrl + "/api/auth/activatedevice"
			},
			{
				"DailyLogin",
				m_baseUrl + "/api/member/dailylogin"
			},
			{
				"GetUserData",
				m_baseUrl + "/api/member/getuserdata"
			},
			{
				"GetFriendData",
				m_baseUrl + "/api/member/getfrienddata"
			},
			{
				"Record",
				m_baseUrl + "/api/member/record"
			},
			{
				"SetName",
				m_baseUrl + "/api/member/setname"
			},
			{
				"SetBase",
				m_baseUrl + "/api/member/setbase"
			},
			{
				"SetProfile",
				m_baseUrl + "/api/member/setprofile"
			},
			{
				"TutorialProgress",
				m_baseUrl + "/api/member/tutorialprogress"
			},
			{
				"GetTutorialSkipReward",
				m_baseUrl + "/api/member/gettutorialskipreward"
			},
			{
				"SNSLink",
				m_baseUrl + "/api/member/snslink"
			},
			{
				"Mypage",
				m_baseUrl + "/api/home"
			},
			{
				"QuestList",
				m_baseUrl + "/api/quest/alllist"
			},
			{
				"QuestHelper",
				m_baseUrl + "/api/quest/helper"
			},
			{
				"QuestStart",
				m_baseUrl + "/api/quest/start"
			},
			{
				"QuestResult",
				m_baseUrl + "/api/quest/register"
			},
			{
				"QuestEventList",
				m_baseUrl + "/api/quest/eventlist"
			},
			{
				"QuestRanking",
				m_baseUrl + "/api/quest/ranking"
			},
			{
				"QuestEventRewardList",
				m_baseUrl + "/api/quest/eventrewardlist"
			},
			{
				"QuestScenarioRead",
				m_baseUrl + "/api/quest/scenarioread"
			},
			{
				"TrialQuestStart",
				m_baseUrl + "/api/quest/trialstart"
			},
			{
				"TrialQuestResult",
				m_baseUrl + "/api/quest/trialregister"
			},
			{
				"CoopSearchRoomList",
				m_baseUrl + "/api/coopquest/searchquest"
			},
			{
				"CoopCreateRoom",
				m_baseUrl + "/api/coopquest/create"
			},
			{
				"CoopChangeOwner",
				m_baseUrl + "/api/coopquest/changeowner"
			},
			{
				"CoopQuestStart",
				m_baseUrl + "/api/coopquest/start"
			},
			{
				"CoopQuestReady",
				m_baseUrl + "/api/coopquest/ready"
			},
			{
				"CoopQuestResult",
				m_baseUrl + "/api/coopquest/register"
			},
			{
				"CoopGoldShopContinueGame",
				m_baseUrl + "/api/goldshop/continuecoopgame"
			},
			{
				"ContinuousBattleResetStatus",
				m_baseUrl + "/api/continuousbattle/resetstatus"
			},
			{
				"ContinuousBattleSortieHistory",
				m_baseUrl + "/api/continuousbattle/status"
			},
			{
				"RequestCheck",
				m_baseUrl + "/api/request/check"
			},
			{
				"RequestProposal",
				m_baseUrl + "/api/request/proposal"
			},
			{
				"RequestList",
				m_baseUrl + "/api/request/list"
			},
			{
				"RequestStart",
				m_baseUrl + "/api/request/start"
			},
			{
				"RequestPickup",
				m_baseUrl + "/api/request/pickup"
			},
			{
				"RequestTimeReduction",
				m_baseUrl + "/api/request/timereduction"
			},
			{
				"RequestAbort",
				m_baseUrl + "/api/request/abort"
			},
			{
				"RequestSupport",
				m_baseUrl + "/api/request/support"
			},
			{
				"CharaList",
				m_baseUrl + "/api/chara/list"
			},
			{
				"Visit",
				m_baseUrl + "/api/chara/visit"
			},
			{
				"SetFavorite",
				m_baseUrl + "/api/chara/setfavorite"
			},
			{
				"SetSlot",
				m_baseUrl + "/api/chara/setslot"
			},
			{
				"CsRead",
				m_baseUrl + "/api/chara/csread"
			},
			{
				"Burnish",
				m_baseUrl + "/api/chara/burnish"
			},
			{
				"CharaReviseCheck",
				m_baseUrl + "/api/chara/revisecheck"
			},
			{
				"CharaRevise",
				m_baseUrl + "/api/chara/revise"
			},
			{
				"CharaRankUp",
				m_baseUrl + "/api/chara/rankup"
			},
			{
				"SetCostume",
				m_baseUrl + "/api/chara/setcostume"
			},
			{
				"SetBackground",
				m_baseUrl + "/api/chara/setbackground"
			},
			{
				"ChangeChara",
				m_baseUrl + "/api/chara/changechara"
			},
			{
				"GetIdList",
				m_baseUrl + "/api/chara/getidlist"
			},
			{
				"SetTrustState",
				m_baseUrl + "/api/chara/settruststate"
			},
			{
				"PartyList",
				m_baseUrl + "/api/party/list"
			},
			{
				"PartySetParty",
				m_baseUrl + "/api/party/setparty"
			},
			{
				"SetDefault",
				m_baseUrl + "/api/party/setdefault"
			},
			{
				"GetPresentList",
				m_baseUrl + "/api/presentbox/list"
			},
			{
				"ReceivePresent",
				m_baseUrl + "/api/presentbox/receive"
			},
			{
				"ReceiveAllPresent",
				m_baseUrl + "/api/presentbox/receiveall"
			},
			{
				"GetReceiveHistoryList",
				m_baseUrl + "/api/presentbox/histlist"
			},
			{
				"DirectSale",
				m_baseUrl + "/api/presentbox/sale"
			},
			{
				"AccessoryList",
				m_baseUrl + "/api/accessory/list"
			},
			{
				"AccessoryPowerUpCheck",
				m_baseUrl + "/api/accessory/powerupcheck"
			},
			{
				"AccessoryPowerup",
				m_baseUrl + "/api/accessory/powerup"
			},
			{
				"AccessoryProtect",
				m_baseUrl + "/api/accessory/protect"
			},
			{
				"AccessoryLimitOverCheck",
				m_baseUrl + "/api/accessory/limitovercheck"
			},
			{
				"AccessoryLimitOver",
				m_baseUrl + "/api/accessory/limitover"
			},
			{
				"AccessorySale",
				m_baseUrl + "/api/accessory/sale"
			},
			{
				"ItemList",
				m_baseUrl + "/api/itembox/list"
			},
			{
				"ItemboxQuestkey",
				m_baseUrl + "/api/itembox/questkey"
			},
			{
				"GoldShopList",
				m_baseUrl + "/api/goldshop/list"
			},
			{
				"GoldShopContinueGame",
				m_baseUrl + "/api/goldshop/continuegame"
			},
			{
				"GoldShopQuestKey",
				m_baseUrl + "/api/goldshop/questkey"
			},
			{
				"GoldShopAddSklAccessoryBox",
				m_baseUrl + "/api/goldshop/addsklaccessorybox"
			},
			{
				"GoldShopAddEquAccessoryBox",
				m_baseUrl + "/api/goldshop/addequaccessorybox"
			},
			{
				"GoldShopExpBoost",
				m_baseUrl + "/api/goldshop/expboost"
			},
			{
				"Gifting",
				m_baseUrl + "/api/chara/gift"
			},
			{
				"MaxGiftCnt",
				m_baseUrl + "/api/chara/maxgiftcnt"
			},
			{
				"Search",
				m_baseUrl + "/api/friend/search"
			},
			{
				"Followlist",
				m_baseUrl + "/api/friend/followlist"
			},
			{
				"Follow",
				m_baseUrl + "/api/friend/follow"
			},
			{
				"Unfollow",
				m_baseUrl + "/api/friend/unfollow"
			},
			{
				"Followerlist",
				m_baseUrl + "/api/friend/followerlist"
			},
			{
				"Blocklist",
				m_baseUrl + "/api/friend/blocklist"
			},
			{
				"Block",
				m_baseUrl + "/api/friend/block"
			},
			{
				"Unblock",
				m_baseUrl + "/api/friend/unblock"
			},
			{
				"GachaList",
				m_baseUrl + "/api/gacha/list"
			},
			{
				"GachaBoxCheck",
				m_baseUrl + "/api/gacha/boxcheck"
			},
			{
				"GachaBoxReset",
				m_baseUrl + "/api/gacha/boxreset"
			},
			{
				"GachaSpin",
				m_baseUrl + "/api/gacha/spin"
			},
			{
				"GachaHistory",
				m_baseUrl + "/api/gacha/history"
			},
			{
				"ExchangerList",
				m_baseUrl + "/api/exchange/list"
			},
			{
				"ExchangerExecute",
				m_baseUrl + "/api/exchange/execute"
			},
			{
				"DailyMissionList",
				m_baseUrl + "/api/dailymission/list"
			},
			{
				"DailyMissionReceive",
				m_baseUrl + "/api/dailymission/receive"
			},
			{
				"DailyMissionReceiveAll",
				m_baseUrl + "/api/dailymission/receiveall"
			},
			{
				"AchievementList",
				m_baseUrl + "/api/achievement/list"
			},
			{
				"EventAchievementList",
				m_baseUrl + "/api/achievement/eventlist"
			},
			{
				"AchievementReceive",
				m_baseUrl + "/api/achievement/receive"
			},
			{
				"AchievementReceiveAll",
				m_baseUrl + "/api/achievement/receiveall"
			},
			{
				"ShopList",
				m_baseUrl + "/api/shop/list"
			},
			{
				"ShopBuy",
				m_baseUrl + "/api/shop/buy"
			},
			{
				"PurchaseSync",
				m_baseUrl + "/api/purchase/sync"
			},
			{
				"PurchaseSyncKorea",
				m_baseUrl + "/api/purchase/synckorea"
			},
			{
				"GetStaticData",
				m_baseUrl + "/api/common/getstaticdata"
			},
			{
				"GetNoticeList",
				m_baseUrl + "/api/newsbox/list"
			},
			{
				"DetailNotice",
				m_baseUrl + "/api/newsbox/detail"
			},
			{
				"ReadNotice",
				m_baseUrl + "/api/newsbox/read"
			},
			{
				"ReadNoticeAll",
				m_baseUrl + "/api/newsbox/readall"
			},
			{
				"DeleteNotice",
				m_baseUrl + "/api/newsbox/delete"
			},
			{
				"DeleteNoticeAll",
				m_baseUrl + "/api/newsbox/deleteall"
			},
			{
				"DropList",
				m_baseUrl + "/api/drop/list"
			},
			{
				"CleardScenarioQuestList",
				m_baseUrl + "/api/quest/progress"
			},
			{
				"LoadingImageList",
				m_baseUrl + "/api/resource/loadinglist"
			},
	        {
	            "ArchiveContentsList",
	            m_baseUrl + "/api/resource/picturebooklist"
	        },
	        {
	        	"AwardList",
	        	m_baseUrl + "/api/award/list"
	        },
	        {
	        	"AwardAttach",
	        	m_baseUrl + "/api/award/attach"
	        },
	        {
	        	"AwardRemove",
	        	m_baseUrl + "/api/award/remove"
	        },
	        {
	        	"GoogleLoginSearch",
	        	m_baseUrl + "/api/google/search"
	        },
	        {
	        	"GoogleLoginCreate",
	        	m_baseUrl + "/api/google/create"
	        },
	        {
	        	"GoogleLoginUpdate",
	        	m_baseUrl + "/api/google/update"
	        },
	        {
	        	"GoogleLoginDelete",
	        	m_baseUrl + "/api/google/delete"
	        },
	        {
	        	"HalfMonthBoostSelect",
	        	m_baseUrl + "/api/halfmonthboost/select"
	        },
	        {
	        	"HalfMonthBoostInsert",
	        	m_baseUrl + "/api/halfmonthboost/insert"
	        },
	        {
	        	"HalfMonthBoostUpdate",
	        	m_baseUrl + "/api/halfmonthboost/update"
	        },
	        {
	        	"HalfMonthBoostDelete",
	        	m_baseUrl + "/api/halfmonthboost/delete"
	        },
	        {
	        	"MonthLimitProductSelect",
	        	m_baseUrl + "/api/monthlimitproduct/select"
	        },
	        {
	        	"MonthLimitProductInsert",
	        	m_baseUrl + "/api/monthlimitproduct/insert"
	        },
	        {
	        	"MonthLimitProductDelete",
	        	m_baseUrl + "/api/monthlimitproduct/delete"
	        },
	        {
	        	"MitamaSelect",
	        	m_baseUrl + "/api/mitama/select"
	        },
	        {
	        	"MitamaInsert",
	        	m_baseUrl + "/api/mitama/insert"
	        },
	        {
	        	"MitamaDelete",
	        	m_baseUrl + "/api/mitama/delete"
	        },
	        {
	        	"OnceLimitProductSelect",
	        	m_baseUrl + "/api/oncelimitproduct/select"
	        },
	        {
	        	"OnceLimitProductInsert",
	        	m_baseUrl + "/api/oncelimitproduct/insert"
	        },
	        {
	        	"StartPackageSelect",
	        	m_baseUrl + "/api/startpackage/select"
	        },
	        {
	        	"StartPackageInsert",
	        	m_baseUrl + "/api/startpackage/insert"
	        },
	        {
	        	"OnceGoldLimitSelect",
	        	m_baseUrl + "/api/oncegoldlimit/select"
	        },
	        {
	        	"OnceGoldLimitInsert",
	        	m_baseUrl + "/api/oncegoldlimit/insert"
	        },
	        {
	        	"CbtRewardSearch",
	        	m_baseUrl + "/api/cbtreward/search"
	        },
	        {
	        	"CbtRewardDelete",
	        	m_baseUrl + "/api/cbtreward/delete"
	        },
	        {
	        	"ReceiptInsert",
	        	m_baseUrl + "/api/receipt/insert"
	        },
			{
				"End",
				m_baseUrl + "end"
			}
		};
	}

    /// <summary>
    /// APIをコールする。
    /// </summary>
    /// <param name="apiName">API名。</param>
    /// <param name="param">パラメータ。</param>
    /// <param name="callback">コールバック。</param>
    /// <param name="errorCallback">エラーコールバック。</param>
    /// <param name="retryCallback">リトライコールバック。</param>
	public bool Call(string apiName, Dictionary<string, object> param, Action<Dictionary<string, object>> callback, Action<Dictionary<string, object>> errorCallback, Action retryCallback)
	{
		// Every argument is kept on the instance so OnPostFinish and a retry can reach it; a
		// second Call before the first reply overwrites it.
		this.m_callTime = Time.time;
		this.m_enable = true;
		this.m_apiName = apiName;
		this.m_param = param;
		this.m_callback = callback;
		this.m_errorCallback = errorCallback;
		this.m_retryCallback = retryCallback;
		
		// APIのPOSTで送信するパラメーターを格納する。
		this.m_apiParam = new Dictionary<string, object>();
		// The caller's dictionary is sent nested under "data"; the other fields sit beside it at
		// the top level.
		this.m_apiParam.Add( "data", this.m_param );
		
		// APIのURLリストの中から、現在のAPI名に対応したURLがあるか検索する。
		if (this.m_API_urls.TryGetValue(this.m_apiName, out this.m_API_url))
		{
			// URLが、「/」から始まっている場合、ベースURLが空。
			if (this.m_API_url.StartsWith("/"))
			{
				// 無効にする。
				this.m_enable = false;
				// A URL starting with "/" means the base URL was empty; nothing is sent, no
				// callback ever fires, and false is returned.
				this.m_BaseDebug.LogError(" BaseURL is Empty. ");
				return this.m_enable;				
			}
			
			// Sent with every request; the version literal is the same one IsNeedUpdatedAppVersion
			// compares against.
			this.m_apiParam.Add("os", "A");
			this.m_apiParam.Add("version", "2.13.8");
			
			// リトライ中ではないならば、トランザクションIDを作成する
			if (SA.m_APIErrorDialogCtrl.IsRetried == false || SVO.transaction_id.IsNullOrNullStringOrEmpty() == true)
			{
				// Takes the form "<unix timestamp>-<8 random chars>"; while a retry is in progress
				// and an id already exists, the old id is kept so the re-sent request carries the
				// same one.
				SVO.transaction_id = TimeUtil.GetNowUnixTimeStamp() + "-" + GeneratePassword();
			}
			// Read from SVO at send time, so a session change between a failure and its retry is
			// picked up.
			this.m_apiParam.Add("transaction_id", SVO.transaction_id);
			this.m_apiParam.Add("session", SVO.session);
			this.m_apiParam.Add("code_digest", SVO.m_CodeDigest_SecureLib);

			// Backslashes are stripped from the serialized parameters only for the log line.
			this.m_BaseDebug.Log ("APIProxy Call:" + this.m_apiName + " param = " + Json.Serialize(this.m_param).Replace ("\\", string.Empty));
			
			// 通信用プレハブをインスタンスして、通信する。
			GameObject instance = Instantiate( Resources.Load( "API/APICallCtrlPrefab" ) ) as GameObject;
			// Each call instantiates its own prefab; Init must receive the name and URL before
			// Call, which posts the payload and later reports back to OnPostFinish.
			APICallCtrl apiCallCtrl = instance.GetComponent<APICallCtrl>();
			apiCallCtrl.Init(this.m_apiName, this.m_API_url);
			apiCallCtrl.Call(this.m_apiParam, this.OnPostFinish);
		}
		else
		{
			// 無効にする。
			this.m_enable = false;
			// Unknown API name: nothing is sent, neither callback will fire, and false is
			// returned.
			this.m_BaseDebug.LogError(" APIName is disabled. ");
			return this.m_enable;
		}
		
		if (this.m_enable == false)
		{
			this.m_BaseDebug.LogError("APIProxy Call : " + this.m_apiName + " : param = " + Json.Serialize(this.m_param));
		}
		
		// True here means the request was handed off; the outcome arrives later through the
		// callbacks.
		return this.m_enable;
	}

	/// <summary>
	/// トランザクションID生成
	/// </summary>
	private string GeneratePassword() {
		// Builds 8 characters, each drawn independently from passwordChars with replacement, using
		// a new System.Random per call.
		var chars = new System.Text.StringBuilder (8);
		var random = new System.Random (); 
		for (int i=0; i<8; i++) {
			var index = random.Next (passwordChars.Length); 
			var nextChar = passwordChars [index]; 
			chars.Append (nextChar);
		} 
		return chars.ToString();
	}

	/// <summary>
	/// Post終了時。
	/// </summary>
	/// <param name="response">Response.</param>
	public void OnPostFinish(string response)
	{
		// Completion handler for APICallCtrl; an empty string, or text that is not a JSON object,
		// leaves m_response null because of the "as" cast.
		this.m_BaseDebug.Log("<color=magenta>Post Response</color> : " + response);
	
		// 返ってきたデータをパースする。
		this.m_response = 
			response == string.Empty ? 
				null : 
				Json.Deserialize(response) as Dictionary<string, object>;
		
		// サーバーエラーの場合
		if (response.Contains("Server Error") || response.Contains("internal server error"))
		{
			// The raw-text checks run before the status is read and override any parsed body; each
			// replaces m_response with a synthesized status and goes straight to the error
			// callback, skipping the retry dialog.
			this.m_response = new Dictionary<string, object> ();
			this.m_response.Add ("status", "errors.server.500error");
			this.m_errorCallback (this.m_response);
			return;
		}
		// 502エラーの場合
		if (response.Contains("502 Bad Gateway"))
		{
			// Same handling for a gateway error page, with its own status string.
			this.m_response = new Dictionary<string, object> ();
			this.m_response.Add ("status", "errors.server.502error");
			this.m_errorCallback (this.m_response);
			return;
		}
		// SSLの証明書にエラーがあった場合
		if (response.Contains("このサーバの証明書は無効です") || response.Contains("javax.net.ssl.SSLHandshakeException"))
		{
			// Matches either a Japanese certificate message or the Java SSL handshake exception
			// name in the raw text.
			this.m_response = new Dictionary<string, object> ();
			this.m_response.Add ("status", "errors.sslcertificate.invalid");
			this.m_errorCallback (this.m_response);
			return;
		}
		
		// An unparsable or empty reply counts as a connection failure; the retry dialog handles it
		// and neither callback fires for now.
		if (this.m_response == null)
		{
			this.CheckRetryDialog("errors.server.connect");
		}
		else
		{
			// The status key decides success; only the exact string "0" counts.
			this.m_responseStatus = DictionaryUtil.GetString(this.m_response, "status");	
			if (this.m_responseStatus != "0")
			{
				// Connection, timeout and empty statuses are fully handled by the retry dialog, so
				// the error callback is skipped for them.
				if (this.CheckRetryDialog(this.m_responseStatus) == true)
				{
					return;
				}
				
				// メンテナンス中のエラーならば、メンテナンスでのリターンメッセージを覚えておく
				if (this.m_responseStatus == "errors.maintenance")
				{
					// Stored on SVO before the error callback so the error handler can show the
					// server's maintenance text.
					SVO.m_MaintenanceMessage = DictionaryUtil.GetString(this.m_response, "message").ToCorrectLine();
				}
				
				// NGステータスならば、エラーコールバック。
				this.m_errorCallback(this.m_response);
			}
			else
			{
				// 必要なアプリバージョンが、現在のアプリバージョンより大きい場合
				if (this.IsNeedUpdatedAppVersion() == true)
				{
					// 強制アップデートさせる
					this.m_response = new Dictionary<string, object> ();
					// Checked before the restriction and asset steps; the server data is discarded
					// so the success callback never sees it.
					this.m_response.Add ("status", "errors.appversion.update");
					this.m_errorCallback (this.m_response);
					return;
				}

				// ユーザーデータがあり、規制時間が有効ならば
				if (SVO.user_data.accountBanVo != null
					&& SVO.user_data.accountBanVo.IsTimeRestriction() == true)
				{
					// Applies only when ban data exists and IsTimeRestriction reports an active
					// restriction.
					this.m_response = new Dictionary<string, object> ();
					this.m_response.Add ("status", "errors.playtime.restriction");
					this.m_errorCallback (this.m_response);
					return;
				}

				// バージョン取得
				Dictionary<string, object> asset_version = DictionaryUtil.GetDictionary(this.m_response, "asset_version");				
				// マスターのバージョン
				SVO.masterVersion = DictionaryUtil.GetInt(asset_version, "master");
				// ファイルリスト名
				SVO.fileListName = DictionaryUtil.GetString(asset_version, "file_list");
				
				// アセットの更新が必要な場合
				if (this.IsNeedUpdateAsset() == true)
				{
					// 強制アップデートさせる
					this.m_response = new Dictionary<string, object> ();
					// IsNeedUpdateAsset compares SVO.fileListName, which the lines above just set
					// from this reply, so those assignments must come first; they stay stored even
					// when this update error is raised.
					this.m_response.Add ("status", "errors.assetbundle.need.update");
					this.m_errorCallback (this.m_response);
					return;
				}
				
				// OKステータスならば、コールバック。
				this.m_callback(this.m_response);
			}
		}
	}

	/// <summary>
	/// リトライするかのダイアログを出すかどうか
	/// </summary>
	private bool CheckRetryDialog(string errorCode)
	{
		// Returns true only for an empty code, "errors.server.connect" or "errors.timeout", after
		// running the retry callback, closing the API loading overlay and opening the error
		// dialog; other codes return false with no side effects.
		if (errorCode.IsNullOrNullStringOrEmpty() == true
			|| errorCode == "errors.server.connect"
			|| errorCode == "errors.timeout")
		{
			this.m_retryCallback();
			SA.m_APILoadingCtrl.CloseRq();

			// リトライするかどうか
			SA.m_APIErrorDialogCtrl.OpenErrorDialog(errorCode, (errorType) =>
			{
				// The API loading overlay is reopened for the retry unless the view-change loading
				// screen is already showing.
				if (SA.m_ChangeViewLoadingCtrl.IsOpen() == false)
				{
					SA.m_APILoadingCtrl.OpenRq();
				}
				// Re-sends using the stored name, parameters and callbacks; Call keeps the earlier
				// transaction id when SA.m_APIErrorDialogCtrl.IsRetried is true.
				this.Call(m_apiName, m_param, m_callback, m_errorCallback, m_retryCallback);
			}, string.Empty, true);          
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 必要なアプリバージョンが、現在のアプリバージョンより大きい場合
	/// </summary>
	private bool IsNeedUpdatedAppVersion()
	{
		// 静的データ取得だけ、確認しない
		if (this.m_apiName == "GetStaticData")
		{
			// Exemptions run first: GetStaticData, no required version, an exact version match,
			// QuestResult, QuestStart and the battle scene all skip the check.
			return false;
		}

		// 必要なアプリバージョンが設定されていないならば、なにもしない
		if (SVO.requiredAppVersion.IsNullOrNullStringOrEmpty() == true)
		{
			return false;
		}

		// アプリバージョンが最新ならば、なにもしない
		if (SVO.requiredAppVersion == "2.13.8")
		{
			return false;
		}
        
		// 報酬受取API中ならば、なにもしない（大きなバージョンアップでバグが発生するのを防ぐ）
		if (this.m_apiName == "QuestResult")
		{
			return false;
		}

		// バトル開始データ取得API中ならば、なにもしない（大きなバージョンアップでバグが発生するのを防ぐ）
		if (this.m_apiName == "QuestStart")
		{
			return false;
		}
		
		// バトルシーンならば、なにもしない（大きなバージョンアップでバグが発生するのを防ぐ）
		if (SA.m_SQManager.IsSameScene(SQManager.SQ.BATTLE) == true)
		{
			return false;
		}
		
		// アプリバージョンを文字列でわけて、数値かどうか判定
		string[] currentVersionArray = "2.13.8".Split(new char[1] { '.' });
		// Both versions are split on '.'; differing part counts, such as a two-part required
		// version against the three-part current one, end with no update.
		string[] nextVersionArray = SVO.requiredAppVersion.Split(new char[1] { '.' });
		if (currentVersionArray.Length != nextVersionArray.Length)
		{
			return false;
		}

		// Parts are compared left to right and the first unequal pair decides; with required
		// 2.14.0, the first parts tie and 13 against 14 decides. Parts reported empty are skipped.
		for (int i = 0, count = currentVersionArray.Length; i < count; ++i)
		{
			if (currentVersionArray[i].IsNullOrNullStringOrEmpty() == false
				&& nextVersionArray[i].IsNullOrNullStringOrEmpty() == false)
			{
				// 現在のバージョンの方が大きい場合は、アップデートしない
				if (SVO.IsMoreThanVersion(currentVersionArray[i], nextVersionArray[i]) == true)
				{
					return false;
				}
				// 現在のバージョンの方が小さい場合は、アップデートする
				else if (SVO.IsLessThanVersion(currentVersionArray[i], nextVersionArray[i]) == true)
				{
					return true;
				}
			}
		}

		// Reached when every compared pair ties, so no update is forced.
		return false;
	}

	/// <summary>
	/// アセットの更新が必要な場合
	/// </summary>
	private bool IsNeedUpdateAsset()
	{
		// 日に跨がっていて、アセットのリストが変化することがあるので、必要
	
		// 比較元のアセットファイルがないならば、なにもしない。
		if (SVO.prevFileListName.IsNullOrNullStringOrEmpty() == true)
		{
			// Without a previous file list name there is nothing to compare against, so no update
			// is forced.
			return false;
		}
		
		// 現在のアセットファイルがないならば、なにもしない。
		if (SVO.fileListName.IsNullOrNullStringOrEmpty() == true)
		{
			return false;
		}
		
		// 報酬受取API中ならば、なにもしない（大きなの更新でバグが発生するのを防ぐ）
		if (this.m_apiName == "QuestResult")
		{
			// QuestResult, QuestStart, the game-start scene and the battle scene are all exempt,
			// as listed below.
			return false;
		}
		
		// バトル開始データ取得API中ならば、なにもしない（大きなバージョンアップでバグが発生するのを防ぐ）
		if (this.m_apiName == "QuestStart")
		{
			return false;
		}
		
		// 初期化前ならば、なにもしない（なぜなら、ログイン関連で更新が発生した場合に
		// ダウンロードを要求するが、ダウンロード一覧が初期化前に呼ばれたコールバックだと不整合が発生する）
		if (SA.m_SQManager.IsSameScene(SQManager.SQ.GAME_START) == true)
		{
			return false;
		}
		
		// バトル中ならば、なにもしない。（なぜなら、新規アセットを使ったタイミングで読み込みが発生する場合があるので不正が発生する
		// そのため、バトルが終わるたびに、アセットの整合性を見るようになっている）
		if (SA.m_SQManager.IsSameScene(SQManager.SQ.BATTLE) == true)
		{
			// When none of the exemptions apply, an update is needed exactly when the current and
			// previous file list names differ under string.CompareTo.
			return false;
		}
		
		// ファイルリスト名が違っている場合、リストが更新されている
		return !(SVO.fileListName.CompareTo(SVO.prevFileListName) == 0);
	}
}
