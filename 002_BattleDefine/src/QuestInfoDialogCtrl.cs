/*
 * Fills a quest information dialog from a QuestVO: title, description, cost, recommended force,
 * rewards, missions, clear target and up to ten enemy icons. For chapters whose event type is
 * "E6", it also shows either a defending party taken from pooled icons or the current sortie
 * party. Update holds back the base dialog while an open request is pending, until m_IsLoaded
 * reports that the first-clear item, every mission entry and the enemy list have finished loading,
 * or until the skip flag is set. Enemy icons come either straight from a comma-separated
 * enemy_list or, when that is empty, from a coroutine that loads each map's stage prefab, then
 * collects, de-duplicates, ranks and caps the enemies. SetupForBattle must run before SetDisplay
 * and OpenRq, because m_IsForBattle picks the party panel and the back-key handling.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfoDialogCtrl : StandardDialogCtrl
{
    /// <summary>
    /// Slot parents for the defending party; index n lines up with entry n of the cleared-party
    /// list and with m_DefendingPartyIcons[n].
    /// </summary>
    [SerializeField] private RectTransform[] m_DefendingPartyIconParents = new RectTransform[3];
    [SerializeField] private Text[] m_SortieCharaText = new Text[3];
    [SerializeField] private Text[] m_SortieCharaLevelText = new Text[3];
    [SerializeField] private Text m_QuestTitleText;
    [SerializeField] private Text m_QuestDescText;
    [SerializeField] private Text m_CostParamText;
    [SerializeField] private Text m_CostValueText;
    [SerializeField] private Text m_RecommendedForceValueText;
    [SerializeField] private Text m_RecommendedForcePrefix;
    [SerializeField] private Text m_FirstClearText;                         //!< 初回クリア表示
    [SerializeField] private Text m_AchievementTargetValueText;             //!< 達成目標
    [SerializeField] private QuestRewardPrefabCtrl m_FirstClearItemCtrl;
    [SerializeField] private GameObject m_FirstClearMark;
    [SerializeField] private MissionDescriptionCtrl[] m_MissionDescriptionCtrlList;	//!< クエストミッションリスト
    [SerializeField] private QuestRewardPrefabCtrl[] m_QuestRewardPrefabCtrlList;	//!< ドロップ報酬
    [SerializeField] private EnemyIcon[] m_EnemyIconList;				            //!< 敵アイコンprefabのリスト
    [SerializeField] private UnityEngine.GameObject m_FirstClearObject;				//!< 初回クリアオブジェ
    [SerializeField] private UnityEngine.GameObject m_RewardTextObject;				//!< 報酬表記オブジェ
    [SerializeField] private ButtonCtrl m_ResumeButton;                             //!< 継続ボタン
    [SerializeField] private ButtonCtrl m_RetireButton;                             //!< リタイアボタン
    [SerializeField] private ButtonCtrl m_ReTryButton;                              //!< リトライボタン
    [SerializeField] private ButtonCtrl m_CloseButton;                              //!< 閉じるボタン
    [SerializeField] private Text m_TextResumeButton;                               //!< 継続ボタンのテキスト
    [SerializeField] private Text m_TextRetryButton;                                //!< リトライボタンのテキスト
    [SerializeField] private Text m_TextRetireButton;                               //!< リタイアボタンのテキスト
    [SerializeField] private Text m_TextCloseButton;                                //!< 閉じるボタンのテキスト
    [SerializeField] private GameObject m_TouchMaskObj;                             //!< タッチマスクオブジェクト
    [SerializeField] private GameObject m_ContinualBattleRoomPartyObj;              //!< 連戦編成
    [SerializeField] private GameObject m_DefendingPartyObj;                        //!< 防衛メンバー
    [SerializeField] private GameObject m_SortieCharaObj;                           //!< 出撃キャラ
    [SerializeField] private Text m_ContinualBattleRoomPartyHeaderText;             //!< 連戦編成-ヘッダー
    private BaseDebug m_BaseDebug = new BaseDebug();

    private bool m_IsForBattle = false;                 //!< 進行中のゲームがある場合のオープンであるかどうか
    /// <summary>
    /// When true, m_IsLoaded reports ready at once. SetDisplay resets it, and it is set again by a
    /// null first-clear list or a quest whose map_num is zero.
    /// </summary>
    private bool m_IsLoadSkip = false;                  //!< ロード完了扱いにスキップするフラグ
    /// <summary>
    /// Cleared at the start of MakeEnemyIconPrefabs. It is set once master-data icons are built, or
    /// only after the stage-data coroutine has gathered every map.
    /// </summary>
    private bool m_IsEnemyListLoad = false;             //!< 敵アイコンのロード完了フラグ
    private System.Action m_ResumeCallback;             //!< 再開コールバック
    private System.Action m_RetireCallback;             //!< リタイアコールバック
	/// <summary>
	/// Drives the blank-fill loops, the cap in SortEnemyList and the race weighting in
	/// EnemyIconParam.Grade.
	/// </summary>
	private const int MAX_ENEMY_ICON_NUM = 10;			//!< ダイアログ上に表示できる敵アイコンの最大数(Prefab上に作ったアイコン数 準拠)
    /// <summary>
    /// Requested lazily from SA.m_ItemIconPoolCtrl and reused across SetDisplay calls;
    /// ReturnPoolIcon hands them back and nulls each slot.
    /// </summary>
    private cItemIconController[] m_DefendingPartyIcons = new cItemIconController[3];    // 防衛編成アイコンのリスト
    private string m_DefendingCharaHeaderText = string.Empty;       // 防衛編成カラム名テキスト
    private string m_SortieCharaHeaderText = string.Empty;          // 出撃キャラカラム名テキスト
    private string m_SortieCharaLevel = string.Empty;               // 出撃キャラレベル文字列
    
    /// <summary>
	/// タッチマスクの表示順取得
	/// </summary>
	/// <returns>タッチマスクの表示順</returns>
	public int GetTouchMaskObjIndex()
    {
        // A dialog without an assigned touch mask reports index 0.
        if( m_TouchMaskObj != null )
        {
		    return m_TouchMaskObj.transform.GetSiblingIndex();
        }

        return 0;
	}

    /// <summary>
    /// クエスト情報を全てのデータが出そろうまでfalseで返却するプロパティ
    /// </summary>
    /// <value>クエスト情報を全てのデータが出そろうまでfalseで返却します。</value>
    public bool m_IsLoaded
    {
        get
        {
            if (m_IsLoadSkip == true) return true;
            // All() over an empty mission array yields true, so a quest with no mission entries
            // waits only on the first-clear item and the enemy list.
            return (m_FirstClearItemCtrl.IsLoadCompleted() && m_MissionDescriptionCtrlList.All(m => { return m.m_IsLoadCompleted; }) && m_IsEnemyListLoad);
        }
    }
	
	#region - unity methods -

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
    {
        // The base dialog initialises first; the header and level strings are cached here because
        // SetDisplay and SetCharaNameAndLevelText reuse them on every call.
        base.Awake();

        // テキストは予め取得しておく
        m_DefendingCharaHeaderText = text_mast_Proxy.Get_string( "CONTINUAL_BATTLE_ROOM_QUEST_INFO_DEFENDING_CHARA_HEADER_TEXT" );
        m_SortieCharaHeaderText = text_mast_Proxy.Get_string( "CONTINUAL_BATTLE_ROOM_QUEST_INFO_SORTIE_CHARA_HEADER_TEXT" );
        m_SortieCharaLevel = text_mast_Proxy.Get_string( "CONTINUAL_BATTLE_ROOM_QUEST_INFO_SORTIE_CHARA_LEVEL_TEXT" );

        // 「推奨戦力」タイトルの設定
        m_RecommendedForcePrefix.text = text_mast_Proxy.Get_string("RECOMMENDED_STRENGTH_TEXT");
    }
    void OnDestroy()
    {
        // Hands the defending-party icons back to the pool when this dialog is destroyed.
        ReturnPoolIcon();
    }
    #endregion

    /// <summary>
    /// 敵アイコン生成用のパラメータ構造体
	/// 一定のソートルールに従って並び替えできる
	/// ∵敵ID、属性、位置という情報を一つのintにまとめて、そのオブジェクト同士の比較としてソートしているため
    /// </summary>
    private class EnemyIconParam
    {
		private string m_EnemyId;	//!< 敵キャラID
        private int m_Race;			//!< 種族
		private int m_Rank;			//!< ノーマル/メイン/サブエネミーの別
		private int m_Level;		//!< 敵キャラのレベル
		private int m_RaceInGrade;	//!< ボス属性（ボス属性だった場合は１億が立つ）、敵属性、敵位置を集約した数値

        // コンストラクタ
        public EnemyIconParam( string id, int race, int rank, int level, bool isBoss )
        {
            m_EnemyId = id;
            m_Race = race;
            m_Rank = rank;
            m_Level = level;
			// Example: boss, rank 2, level 35, sixth ID character '3' gives 100000000 + 20000000 +
			// 350000 + 3 = 120350003. Level keeps its own band only while below 1000, and rank
			// only while below 10.
			m_RaceInGrade = 0;						//!< ボス属性＞敵属性＞敵位置の優先順位でまとめる
			m_RaceInGrade += isBoss ? 100000000 : 0;
			m_RaceInGrade += m_Rank * 10000000;
			m_RaceInGrade += m_Level * 10000;
			// int.Parse throws if the sixth character is not a digit, and Substring throws if the
			// ID is shorter than six characters.
			m_RaceInGrade += int.Parse( m_EnemyId.Substring( 5 , 1 ) );	//!< 敵ＩＤの６文字目は  「(同じ種類の)敵」と「アイコンの場所」を区別する接尾番号ですので、実質敵位置番号になります。

        }

        public string Id { get { return m_EnemyId; } }
		public int Race { get { return m_Race; } }
		public int Level { get { return m_Level; } }

		// 上限数以上の敵の中から上限数（MAX_ENEMY_ICON_NUM）表示させるための計算式を使ってソート
		// 属性の順位を上限数（MAX_ENEMY_ICON_NUM）倍して、グレード（ボス属性＞敵属性＞敵の位置）に足した値
		public int Grade { get { return m_RaceInGrade + (9 - m_Race) * MAX_ENEMY_ICON_NUM; } }
		/// <summary>
		/// Leaves out the race term; used to order enemies within a group that all share one race.
		/// </summary>
		public int GradeInRace { get { return m_RaceInGrade; } }
    }

    /// <summary>
    /// 再生の準備を行います
    /// </summary>
    public void SetDisplay(QuestVO a_QuestVO, bool isStartedCostCampaign)
    {
        // Reset so a skip left over from a previous quest does not mark this one as loaded. Later
        // steps may set it again.
        m_IsLoadSkip = false;
        // Hidden by default; only the "E6" event branch turns the party panel back on.
        m_ContinualBattleRoomPartyObj.SetActive( false );

        // ダイアログタイトル
        m_QuestTitleText.text = a_QuestVO.m_battle_quest_mast_VO.quest_name;
        if (OutGameUtility.IsAddDifficultyName(SVO.battle_quest_list_type, a_QuestVO))
        {
            // Difficulty is 1-based, so difficulty 1 reads m_DifficultyStrings[0].
            m_QuestTitleText.text += SVO.m_DifficultyStrings[a_QuestVO.difficulty - 1];  
        }

        // ダイアログの説明文
        string m_Desc = a_QuestVO.Desc;
        m_QuestDescText.text = m_Desc;

        if (a_QuestVO.IsLimitQuest())
        {
            // The localized key is built from the numeric group value. An undefined value appends
            // nothing and is only logged.
            if (System.Enum.IsDefined(typeof(CharacterType), a_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group))
            {
                string key = "QUEST_INFO_CHARACTER_TYPE_TEXT_" + a_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group;
                m_QuestDescText.text = string.Format("{0}\n{1}", m_QuestDescText.text, text_mast_Proxy.Get_string(key));
            }
            else
            {
                m_BaseDebug.LogError("未定義のキャラクタータイプが設定されています：" + a_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group);
            }
        }

        // 初回報酬(先頭のみ)
        MakeFirstClearItemIconPrefab(a_QuestVO.m_FirstClearList);

        // AP消化テキスト
        m_CostParamText.text = text_mast_Proxy.Get_string("QUEST_INFO_USE_ACT_POINT_LABEL");
        // The campaign cost replaces the normal cost while the cost campaign is running.
        if (isStartedCostCampaign == true)
        {
            m_CostValueText.text = a_QuestVO.campaign_cost.ToString();
        }
        else
        {
            m_CostValueText.text = a_QuestVO.cost.ToString();
        }

        // n周年イベントのモンハンコラボとの差異判定
        event_control_mast_VO iOneAnniversaryEventControlVO = event_control_mast_Proxy.GetEventControlMastFromChapterId(a_QuestVO.chapter_id);
        if (iOneAnniversaryEventControlVO != null)
        {
            // 周年イベントかつ無料ボスクエストの場合
            if (iOneAnniversaryEventControlVO.event_type == "E1" && a_QuestVO.IsFreeBossQuest() == true)
            {
                // ラベル置き換え
                m_CostParamText.text = text_mast_Proxy.Get_string("QUEST_INFO_USE_ITEM_COUNT_LABEL");

                // 消費チケット数表示
                m_CostValueText.text = a_QuestVO.GetConsumeItemCnt().ToString();
            }
            // 連戦イベントの場合
            if (iOneAnniversaryEventControlVO.event_type == "E6" )
            {
                m_ContinualBattleRoomPartyObj.SetActive( true );

                // 防衛クエスト時は、防衛編成を表示
                if( m_IsForBattle == false )
                {
                    m_DefendingPartyObj.SetActive( true );
                    m_SortieCharaObj.SetActive( false );
                    m_ContinualBattleRoomPartyHeaderText.text = m_DefendingCharaHeaderText;
                    // Key is "chapter-quest", e.g. chapter 12 and quest 3 give "12-3".
                    var battle_quest_key = string.Format( "{0}-{1}" , a_QuestVO.chapter_id , a_QuestVO.quest_id );
                    var partyList = SVO.continual_battle_room.GetClearParty( a_QuestVO.chapter_id , battle_quest_key );
                    
                    if( partyList != null )
                    {
                        for( var num = 0 ; num < partyList.Count ; num++ )
                        {
                            var charaId = partyList[num];

                            // An empty slot hides only its parent; any pooled icon stays assigned
                            // for reuse.
                            if( charaId.IsNullOrNullStringOrEmpty() )
                            {
                                m_DefendingPartyIconParents[num].gameObject.SetActive( false );
                            }
                            else
                            {
                                m_DefendingPartyIconParents[num].gameObject.SetActive( true );

                                // A pool icon is requested only for an empty slot, so reopening
                                // the dialog reuses the same icons.
                                if( m_DefendingPartyIcons[num] == null )
                                {
                                    m_DefendingPartyIcons[num] = SA.m_ItemIconPoolCtrl.Request( m_DefendingPartyIconParents[num] );
                                }
                                
                                m_DefendingPartyIcons[num].Initialize( 
                                    0 , 
                                    charaId , 
                                    null ,
                                    RarityType.UR ,
                                    Element.NON , 
                                    CharacterType.UNDEFINED ,
                                    CharacterStatusType.None ,
                                    string.Empty ,
                                    "normal" ,
                                    false );

                                // The rarity frame is hidden even though Initialize was passed UR.
                                m_DefendingPartyIcons[num].SetActiveRarity( false );
                            }
                        }
                    }
                    else
                    {
                        // With no cleared party recorded, all slot parents are hidden.
                        for( var num = 0 ; num < m_DefendingPartyIconParents.Length ; num++ )
                        {
                            m_DefendingPartyIconParents[num].gameObject.SetActive( false );
                        }
                    }
                }
                // 出撃クエスト時は、出撃キャラを表示
                else
                {
                    m_ContinualBattleRoomPartyHeaderText.text = m_SortieCharaHeaderText;
                    m_SortieCharaObj.SetActive( true );
                    m_DefendingPartyObj.SetActive( false );

                    // A missing party member hides that row's container. When a member is present,
                    // the name and level are written without reactivating the container.
                    if( SVO.battle_party.leader_chara == null )
                    {
                        m_SortieCharaLevelText[0].transform.parent.gameObject.SetActive( false );
                    }
                    else
                    {
                        SetCharaNameAndLevelText( m_SortieCharaText[0] , m_SortieCharaLevelText[0] , SVO.battle_party.leader_chara );
                    }

                    if( SVO.battle_party.sub1_chara == null )
                    {
                        m_SortieCharaText[1].transform.parent.gameObject.SetActive( false );
                    }
                    else
                    {
                        SetCharaNameAndLevelText( m_SortieCharaText[1] , m_SortieCharaLevelText[1] , SVO.battle_party.sub1_chara );
                    }

                    if( SVO.battle_party.sub2_chara == null )
                    {
                        m_SortieCharaText[2].transform.parent.gameObject.SetActive( false );
                    }
                    else
                    {
                        SetCharaNameAndLevelText( m_SortieCharaText[2] , m_SortieCharaLevelText[2] , SVO.battle_party.sub2_chara );
                    }
                }
            }
        }

        // 推奨戦力
        m_RecommendedForceValueText.text = OutGameUtility.GetRecommendedForce(a_QuestVO, SVO.battle_quest_list_type).ToString();

        // 報酬一覧
        MakeQuestRewardPrefabs(a_QuestVO);

        // 敵一覧
        MakeEnemyIconPrefabs(a_QuestVO);

        // ミッション一覧
        MakeMissionDescriptionPrefabs(a_QuestVO);

        // クリア目標
        {
            // The first-clear mark is shown only when the quest's clear type is CLEARED.
            m_AchievementTargetValueText.text = a_QuestVO.m_battle_quest_dificality_VO.condition_desc;

            if( a_QuestVO.m_QuestClearType == QuestClearType.CLEARED)
            {
                m_FirstClearMark.SetActive(true); // 初回クエストオブジェ表示
            }
            else
            {
                m_FirstClearMark.SetActive(false); // 初回クエストオブジェ非表示
            }
        }

        // 初回クエスト表記
        m_FirstClearText.text = text_mast_Proxy.Get_string("QUEST_INFO_DIALOG_FIRST_CLEAR");

        //ボタンテキスト
        m_TextResumeButton.text = text_mast_Proxy.Get_string("QUEST_INFO_RESUME_BUTTON_TEXT");
        m_TextRetireButton.text = text_mast_Proxy.Get_string("QUEST_INFO_RETIRE_BUTTON_TEXT");
        m_TextCloseButton.text = text_mast_Proxy.Get_string("TEXT_CLOSE");
        m_TextRetryButton.text = text_mast_Proxy.Get_string("TEXT_BATTLE_RETRY");

        //ミッション報酬・初回クリアどちらも無ければ枠ごと非表示
        if (a_QuestVO.IsNullAllMission())
        {
            m_FirstClearObject.SetActive(false);
            m_RewardTextObject.SetActive(false);
        }
        else
        {
            m_FirstClearObject.SetActive(true);
            m_RewardTextObject.SetActive(true);
        }
    }

    /// <summary>
    /// 再生の準備を行います
    /// </summary>
    public void SetDisplay(QuestVO a_QuestVO, bool isStartedCostCampaign, System.Action a_ResumeCallback, System.Action a_RetireCallback)
    {
        // SetTime runs after the base SetDisplay and overwrites the quest description text with
        // the elapsed battle time.
        SetDisplay(a_QuestVO, isStartedCostCampaign);

        // 経過時間
        SetTime();

        // 継続ボタン、リタイアボタンを表示
        m_ResumeButton.gameObject.SetActive(true);
        m_RetireButton.gameObject.SetActive(true);
        m_ReTryButton.gameObject.SetActive(true);
        m_CloseButton.gameObject.SetActive(false);

        // ボタンを3つ対応
        m_DecisionButton = m_ResumeButton;
        m_CancellButton = m_RetireButton;


        // Stored for OnResumeButton and OnRetaireButton, which Init receives as the button
        // handlers.
        m_ResumeCallback = a_ResumeCallback;
        m_RetireCallback = a_RetireCallback;
        Init(OnResumeButton, OnRetaireButton, false);

        m_ReTryButton.SetInteractive(true);

        // リトライ押下時の処理
        m_ReTryButton.SetOnPointerClickCallback(
            () => {
                SQ_BattleCtrl.Instance.ModeChange(SQ_BattleCtrl.MODE.RETRY_INIT);
            },
            null);
    
    }

    /// <summary>
    /// 表示するミッション情報を生成する
    /// </summary>
    private void MakeMissionDescriptionPrefabs(QuestVO a_QuestVO)
    {
        // i is shared by both loops: the first activates and initialises one entry per mission,
        // and the second hides every remaining entry.
        int i = 0;
        for (; i < a_QuestVO.mission_clear.Count; ++i)
        {
            m_MissionDescriptionCtrlList[i].gameObject.SetActive(true);
            m_MissionDescriptionCtrlList[i].Initialize(i, a_QuestVO);
        }
        if(i == 0)
        {
            m_IsLoadSkip = m_IsLoadSkip ? true : false;
        }

        for(; i <  m_MissionDescriptionCtrlList.Length; ++i)
        {
            m_MissionDescriptionCtrlList[i].gameObject.SetActive(false);
        }
        return;
    }

    /// <summary>
    /// 報酬Prefab群の生成
    /// </summary>
    /// <param name="a_QuestVO"></param>
    private void MakeQuestRewardPrefabs(QuestVO a_QuestVO)
    {
        int i = 0;
        // Four reward slots. Example: two rewards fill slots 0 and 1, and the second loop clears
        // slots 2 and 3 with null.
        int reward_max_num = 4;
        if(a_QuestVO != null && a_QuestVO.m_RewardList != null)
        {
        	foreach(var item in a_QuestVO.m_RewardList)
        	{
        		CreateRewardIcon(item, i);
        		i++;
        	}
        }

        for(; i < reward_max_num; ++i)
        {
        	CreateRewardIcon(null, i);
        }

        return;
    }

    /// <summary>
    /// 敵アイコン群の生成
    /// </summary>
    /// <param name="a_QuestVO"></param>
    private void MakeEnemyIconPrefabs(QuestVO a_QuestVO)
    {
		// Marked not loaded first. All ten slots are blanked at once, so icons from a previous
		// quest do not remain visible while the coroutine runs.
		m_IsEnemyListLoad = false;

		//とりあえず表示できるだけのザコを作っておく
		for (int j = 0; j < MAX_ENEMY_ICON_NUM; ++j)
		{
			CreateEnemyIcon(string.Empty, string.Empty, j);
		}
            
        // 中継データのenemy_listの指定が無い場合はステージデータから取得
        if (a_QuestVO.m_battle_quest_dificality_VO.enemy_list.IsNullOrNullStringOrEmpty() == true)
        {
            // The coroutine sets m_IsEnemyListLoad only when it finishes, so Update keeps the
            // dialog waiting until then.
            StartCoroutine(CoCreateEnemyIconsFromStageData(a_QuestVO));
            return;
        }           

		//! 敵リストが提供されていたら、ソートの必要性なし
		string [] iEnemyTable = a_QuestVO.m_battle_quest_dificality_VO.enemy_list.Split( new[] { ',' } );
		CreateEnemyIconsFromMastData(a_QuestVO, iEnemyTable);       
    }

	//! 敵リストから敵アイコンを生成する。ここでは個数が敵アイコンの上限数を超えていないことを前提とする。
	private void CreateEnemyIconsFromMastData(QuestVO a_QuestVO, string [] enemyTable)
	{
		// Every entry must contain a colon, because index 1 of the split is read. The list is
		// marked loaded before the icons are made, since no asynchronous step follows.
		var j = 0;
		m_IsEnemyListLoad = true;	//!< そのまま反映すれば問題ない

		for (j = 0; j < enemyTable.Length; ++j)
		{
			string[] enemyNPCandLV = enemyTable[j].Split( new[] { ':' } );
			CreateEnemyIcon(enemyNPCandLV[0], enemyNPCandLV[1], j);
		}
		for (; j < MAX_ENEMY_ICON_NUM; ++j)
		{
			CreateEnemyIcon(string.Empty,string.Empty, j);
		}
	}

    /// <summary>
    /// ステージデータから敵リストを取得するコルーチン
    /// </summary>
    private IEnumerator CoCreateEnemyIconsFromStageData(QuestVO a_QuestVO)
    {
        //マップ数が０の場合はコルーチンをスキップ
        if (a_QuestVO.m_battle_quest_rarity_VO.map_num == 0)
        {
            // With no maps there is nothing to load, so the skip flag releases the dialog and the
            // blank icons stay.
            m_IsLoadSkip = true;
            yield break;
        }
        var chapterId = a_QuestVO.m_battle_quest_rarity_VO.chapter_id;
        var questId = a_QuestVO.m_battle_quest_rarity_VO.quest_id;
        var difficulty = a_QuestVO.m_battle_quest_rarity_VO.dificality;
       
        // 敵アイコン
        var rarityNumList = battle_quest_rarity_mast_Proxy.Get_battle_quest_rarity_List_From_id(chapterId, questId, difficulty);
        m_IsEnemyListLoad = false;


		List<QuestInfoDialogCtrl.EnemyIconParam> m_EnemyListOfQuest = new List<QuestInfoDialogCtrl.EnemyIconParam>();

        for (int rarityIndex = 0; rarityIndex < rarityNumList.Count; rarityIndex++)
        {
            var mapNum =
                battle_quest_rarity_mast_Proxy.Get_battle_quest_rarity_VO_From_id(
                    chapterId,
                    questId,
                    difficulty,
                    rarityNumList[rarityIndex]).map_num;

            // Map indices are 1-based, up to and including mapNum.
            for (int mapIndex = 1; mapIndex <= mapNum; mapIndex++)
            {
                {
                    // A fresh flag for each map. The coroutine yields one frame at a time until
                    // the loader's callback fires, so maps are read one after another. If the
                    // callback runs synchronously, the wait loop never executes.
                    bool isLoadEnd = false;
                    GetEnemyListFromStageData(
                        a_QuestVO,
                        rarityNumList[rarityIndex],
                        mapIndex,
                        (List<QuestInfoDialogCtrl.EnemyIconParam> enemyListOfMap) =>
                        {
                            isLoadEnd = true;

                            m_EnemyListOfQuest.AddRange(enemyListOfMap);
                        });
                    while (!isLoadEnd)
                    {
                        yield return null;
                    }
                }
            }
        }

		// Set before the icons are built. The rest of the coroutine runs without yielding, so the
		// icons are in place before Update next reads m_IsLoaded.
		m_IsEnemyListLoad = true;

		//! ロードされた敵リストから敵アイコンを生成する
		{
			// The sorted list is de-duplicated and holds at most MAX_ENEMY_ICON_NUM entries. The
			// break below still bounds the slot index.
			List<QuestInfoDialogCtrl.EnemyIconParam> resultList = SortEnemyList(m_EnemyListOfQuest);	//!< ※ここでソート
			int enemyIndex = 0;
			for (int j = 0; j < resultList.Count; j++)
			{
				if (MAX_ENEMY_ICON_NUM <= enemyIndex)
				{
					break;
				}
				CreateEnemyIcon(resultList[j].Id, resultList[j].Level.ToString(), enemyIndex);
				enemyIndex++;
                
			}
			//!< 上限数に達していなかったらここで表示だけできる数を生成 
			while (enemyIndex < MAX_ENEMY_ICON_NUM)
			{
				CreateEnemyIcon(string.Empty,string.Empty, enemyIndex);
				enemyIndex++;
			}
		}
    }

    /// <summary>
    /// 敵リストのデータをリソースロードによって取得
    /// </summary>
    /// <param name="a_QuestVO"></param>
    private void GetEnemyListFromStageData( QuestVO a_QuestVO, int rarityNum, int stageNum, System.Action<List<QuestInfoDialogCtrl.EnemyIconParam>> callbackLoadFinished)
    {
        List<QuestInfoDialogCtrl.EnemyIconParam> enemyList = new List<QuestInfoDialogCtrl.EnemyIconParam>();
        // 中継データのmap_enemy_list(マップの中に出てくるエネミーを全て列挙)にIDの指定がある場合
        string battleMapEnemyName = a_QuestVO.GetBattleMapEnemyName(rarityNum);
        ResourceUtil.LoadBattleMapEnemyPrefab(battleMapEnemyName, stageNum, (GameObject prefab_) =>
        {
            var param = prefab_.GetComponent<BattleStageParam>();
            // Init is called on the loaded stage parameters before their map, wave and enemy
            // arrays are walked.
            param.Init(null);

            for (int i = 0; i < param.MapParams.Length; ++i)
            {
                var mapparam = param.MapParams[i];
                for (int j = 0; j < mapparam.WaveParams.Length; ++j)
                {
                    var waveparam = mapparam.WaveParams[j];
                    for (int k = 0; k < waveparam.EnemyParams.Length; ++k)
                    {
                        var enemyparam = waveparam.EnemyParams[k];

                        // ギミックはスキップ
                        if (enemyparam.IsGimmick) continue;

                        string charaID = enemyparam.m_EnemyId;
                        // The race digit is the third character of the enemy ID, so no table
                        // lookup is needed. int.Parse throws if it is not a digit.
                        int race = int.Parse(enemyparam.m_EnemyId.Substring(2, 1));	//!< 何属性敵かDBの参照無しで取得できるため、ここから
                        int rank = BattleUtili.GetEnemyRank(enemyparam.m_EnemyId);
                        // Integer math truncates. Example: m_Lv 40, map_mul_lv 50 and MapAddLv 5
                        // give 40 * 150 / 100 + 5 = 65.
                        int level = enemyparam.m_Lv * (100 + a_QuestVO.m_battle_quest_rarity_VO.map_mul_lv) / 100 + a_QuestVO.MapAddLv;
                        bool is_boss = enemyparam.m_BossFlag;

                        enemyList.Add(new QuestInfoDialogCtrl.EnemyIconParam(charaID, race, rank, level, is_boss));
                    }
                }
            }

            // Clears only the local parameter; the collected list is then passed to the waiting
            // coroutine.
            prefab_ = null;
            callbackLoadFinished(enemyList);
        });
    }

	/// <summary>
	/// 上限数以上の敵キャラをソートして同じ種族が続かないように各属性の上位キャラだけを選出するメソッド
	/// </summary>
	/// <returns>指定したフォーマットにソートされたenemyListの中にあるenemyList</returns>
	/// <param name="enemyList">Enemy list.</param>
	private List<QuestInfoDialogCtrl.EnemyIconParam> SortEnemyList(List<QuestInfoDialogCtrl.EnemyIconParam> enemyList)
	{
		// A null input gives null, but the only caller always passes a list.
		if (enemyList == null)
		{
			return null;
		}

		//! 敵の中で、重複しているやつは２個分を数えないように１個にする
		List<QuestInfoDialogCtrl.EnemyIconParam> eliminateLeftOverList = new List<EnemyIconParam>();
		// Keeps one entry per enemy ID, holding the highest level seen at the position of the
		// first occurrence. Example: A lv10, B lv5, A lv15, A lv12 gives A lv15, B lv5.
		for (int iFirstCheckerNum = 0; iFirstCheckerNum < enemyList.Count; iFirstCheckerNum++)
		{
			bool isSameEnemyNothing = true;
			int iRegisteredPosition = -1;
			string comparingSourceEnemyId = enemyList[iFirstCheckerNum].Id;
			int comparingSourceEnemyLevel = enemyList[iFirstCheckerNum].Level;
			for (int i = 0; i < eliminateLeftOverList.Count;i++)
			{
				string comparingDestEnemyId = eliminateLeftOverList[i].Id;
				int comparingDestEnemyLevel = eliminateLeftOverList[i].Level;
				if (comparingSourceEnemyId == comparingDestEnemyId)
				{
					// A strictly higher level replaces the kept entry. An equal or lower level is
					// dropped.
					if (comparingSourceEnemyLevel > comparingDestEnemyLevel)
					{
						iRegisteredPosition = i;
					}
					else
					{
						isSameEnemyNothing = false;
					}
					break;
				}
			}
			if (isSameEnemyNothing)
			{
				if (iRegisteredPosition != -1)
				{
					eliminateLeftOverList[iRegisteredPosition] = enemyList[iFirstCheckerNum];
				}
				else
				{
					eliminateLeftOverList.Add(enemyList[iFirstCheckerNum]);
				}
			}
		}

		//! 敵の個数が敵アイコンの上限を超えていた場合
		if (MAX_ENEMY_ICON_NUM < eliminateLeftOverList.Count)
		{
			//! 表示される敵アイコンの大体の優先順位を作る ※ここではそれぞれの属性の最強のメンバーだけを選出することまでしか考えられていないので
			//  もっと優先したいメンバーがボスじゃない場合であったり、たとえばルージュ属性なのに高レベルではないルージュ敵が被って選出される場合がある。そこは次のステップで同じ属性のものを並び変える
			eliminateLeftOverList.Sort((QuestInfoDialogCtrl.EnemyIconParam a, QuestInfoDialogCtrl.EnemyIconParam b) => { return b.Grade - a.Grade; });
			eliminateLeftOverList.RemoveRange(MAX_ENEMY_ICON_NUM, eliminateLeftOverList.Count - MAX_ENEMY_ICON_NUM);
		}

		// 残った敵をそれぞれの属性に分ける
		List<List<QuestInfoDialogCtrl.EnemyIconParam>> categoriedList = new List<List<QuestInfoDialogCtrl.EnemyIconParam>>();
		// Groups by race in order of first appearance. RemoveAt followed by j-- keeps the scan
		// from skipping the element that shifts into slot j.
		while (0 < eliminateLeftOverList.Count)
		{
			int catagoryRace = eliminateLeftOverList[0].Race;
			List<QuestInfoDialogCtrl.EnemyIconParam> sameCategoryEnemyList = new List<QuestInfoDialogCtrl.EnemyIconParam>();
			for (int j = 0; j < eliminateLeftOverList.Count; j++)
			{
				if (eliminateLeftOverList[j].Race == catagoryRace)
				{
					sameCategoryEnemyList.Add(eliminateLeftOverList[j]);
					eliminateLeftOverList.RemoveAt(j);
					j--;
				}
			}
			//! 同じ属性をまとめたリスト内のメンバーを、優先度順に並べる
			sameCategoryEnemyList.Sort((QuestInfoDialogCtrl.EnemyIconParam a, QuestInfoDialogCtrl.EnemyIconParam b) => { return b.GradeInRace - a.GradeInRace; });
			categoriedList.Add(sameCategoryEnemyList);
		}
		List<QuestInfoDialogCtrl.EnemyIconParam> resultList = new List<EnemyIconParam>();
		//! 属性ごとに優先順位が決まったので、メンバーの優先度が高い属性順に並び直す
		categoriedList.Sort((List<QuestInfoDialogCtrl.EnemyIconParam> a, List<QuestInfoDialogCtrl.EnemyIconParam> b) => { return b[0].Grade - a[0].Grade; });
		for (int j = 0; j < categoriedList.Count; j++)
		{
			List<QuestInfoDialogCtrl.EnemyIconParam> catagorizedList = categoriedList[j];
			for (int i = 0; i < catagorizedList.Count; i++)
			{
				resultList.Add(catagorizedList[i]);
			}
		}
		return resultList;
	}

    /// <summary>
    /// 初回報酬Prefabの生成
    /// </summary>
    /// <param name="iItemData"></param>
    private void MakeFirstClearItemIconPrefab(List<RewardBase> iItemData)
    {
        // Only the first reward of the list is shown. A null list releases the load wait and
        // clears the item control.
        if (iItemData == null)
        {
            m_IsLoadSkip = true;
            m_FirstClearItemCtrl.Init(null);
        }
        else
        {
            m_FirstClearItemCtrl.Init(iItemData[0]);
        }
    }

    /// <summary>
	/// Open this instance.
	/// </summary>
	public override void OpenRq(System.Action a_CalleBackAfterOpening = null)
    {
        // The base request runs first. During battle, the battle's back-key handler is popped and
        // replaced with this dialog's handler.
        base.OpenRq(a_CalleBackAfterOpening);
        if(m_IsForBattle)
        {
            // 戦闘中でオープンされた場合は戦闘のバックキーを外す
            SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
            // このダイアログのバックキーを設定
            SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnAndroidBackKey);
        }
    }

    /// <summary>
    /// Open this instance.
    /// </summary>
    public override void Open()
    {
        //手動指定
        SA.m_SoundManagerCtrl.PlayCommonSE(5);
        base.Open();
    }

	/// <summary>
	/// Close this instance.
	/// </summary>
	public override void Close()
    {
        // 戦闘中のOPEN & CLOSEではSEを鳴らさない
        if(m_IsForBattle == false)
        {
            //手動指定
            SA.m_SoundManagerCtrl.PlayCommonSE(6);
        }
        base.Close();
    }

    protected override void Update()
    {
        // 読み込みが完了していなかったら何もしない
        if (m_OpenRq == true && m_IsLoaded == false)
        {
            return;
        }
        base.Update();
    }

    public void SetTime()
    {
        // Example: 125.7 seconds gives minute 2 and sec 5, formatted as "02" and "05" into the
        // localized template.
        float elapsetime = SQ_BattleCtrl.Instance.GameTime;
        int sec = (int)(elapsetime % 60);
        int minute = (int)(elapsetime / 60);
        m_QuestDescText.text = string.Format(text_mast_Proxy.Get_string("QUEST_INFO_ELAPSE_TIME_FORMAT") , minute.ToString("D2"), sec.ToString("D2"));
    }
    #region -- button --

    /// <summary>
    /// 再開ボタン
    /// </summary>
    private void OnResumeButton()
    {
        // Sound 2 plays only when the dialog was opened in battle; the stored callback then runs
        // if one was given.
        if (m_IsForBattle)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(2);
        }

        if (m_ResumeCallback != null)
        {
            m_ResumeCallback();
        }
    }

    /// <summary>
    /// 再開ボタンを介することなくダイアログを
    /// 閉じてしまう可能性がある、
    /// androidのバックキーをケアする。
    /// （DebugWindowが開いている状態でバックキーを押したら、
    ///  再開ボタンと同じ扱いにする、など。）
    /// </summary>
    private void OnAndroidBackKey()
    {
        // The back key is ignored while the dialog is closed; otherwise it acts like the resume
        // button.
        if (!IsOpen())
        {
            return;
        }
        OnResumeButton();
    }

    /// <summary>
    /// リタイアボタン
    /// </summary>
    private void OnRetaireButton()
    {
        // Sound 0 plays only in battle before the stored retire callback runs.
        if (m_IsForBattle)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(0);
        }

        if (m_RetireCallback != null)
        {
            m_RetireCallback();
        }
    }

    #endregion
    #region -- 動的に生成する系UIパーツの生成処理 --

    /// <summary>
    /// 敵アイコンの生成
    /// </summary>
    /// <param name="iEnemy_id"></param>
    private void CreateEnemyIcon(string iEnemy_id, string iEnemy_lv, int iIndex)
    {
		// Callers pass empty ID and level strings for the slots they leave blank.
		m_EnemyIconList[iIndex].Make(iEnemy_id, iEnemy_lv, 74f);
    }

	/// <summary>
	/// 報酬アイコンの生成
	/// </summary>
	/// <param name="iReward"></param>
	private void CreateRewardIcon(RewardBase iReward, int iIndex)
	{
		// Callers pass null for unused reward slots.
		m_QuestRewardPrefabCtrlList[iIndex].Init(iReward);
	}
    #endregion

    /// <summary>
	///戦闘中かどうかのフラグセット戦闘中ならtrue
	/// </summary>
    /// <param name="isForBattle"></param>
    public void SetupForBattle(bool isForBattle)
    {
        // The flag decides the party panel in SetDisplay, the back-key swap in OpenRq and the
        // close sound, and it also turns the custom sound setting on or off.
        m_IsForBattle = isForBattle;
        if( m_IsForBattle )
        {
            SetUseCustomSE( true );
        }
        else
        {
            SetUseCustomSE( false );
        }
    }

    private void SetCharaNameAndLevelText( Text nameText , Text levelText , CharaVO charaVO )
    {
        // The level string is formatted into the template cached in Awake.
        if( charaVO == null ) return;

        nameText.text = charaVO.m_chara_mast_VO.chara_name;
        levelText.text = string.Format( m_SortieCharaLevel , charaVO.level.ToString() );
    }
    public void ReturnPoolIcon()
    {
        // If the pool is already gone, nothing is returned and the slots keep their references.
        // Otherwise each returned slot is nulled, so the next SetDisplay requests fresh icons.
        if (SA.m_ItemIconPoolCtrl == null) return;
        for( var num = 0 ; num < m_DefendingPartyIcons.Length ; num++ )
        {
            if( m_DefendingPartyIcons[num] != null )
            {
                SA.m_ItemIconPoolCtrl.Return( m_DefendingPartyIcons[num] );
                m_DefendingPartyIcons[num] = null;
            }
        }
    }
}
