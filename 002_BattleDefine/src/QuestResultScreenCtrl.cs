/*
 * Drives the quest result screen. Init fills the five record rows, the copper amount, the mission
 * panel, the evaluation and every character slot from result data read through SVO. It then saves
 * a jump-back record to PlayerPrefsEx. Callers then step through the public methods (copper bonus,
 * poses, experience and bonus gauges, mission openings, reward items, contribution) and poll the
 * Is... methods to learn when each animation has finished. m_Party is built in Init and indexed in
 * parallel with m_Characters and m_Effects, so Init must run before any of these steps. Mission
 * and reward panels slide in and out through request flags that Update resolves against Animator
 * states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;



public class QuestResultScreenCtrl : MonoBehaviour
{
	[SerializeField]
	private ButtonCtrl			nextButton;
	public ButtonCtrl			m_NextButton { get { return nextButton; } }

	[SerializeField]
	public QuestResultUserInfoCtrl		m_QuestResultUserInfoCtrl;

	[SerializeField]
	private Text				m_QuestChapter;
	[SerializeField]
	private Text				m_QuestTitle;
	[SerializeField]
	private Text				m_AcquisitionCopper;
	[SerializeField]
	private Animator			m_AcquisitionCopperBonus;

	/// <summary>
	/// Indexed in RECORD_TYPE order: 0 damage, 1 clear time, 2 combo, 3 total score, 4 high score.
	/// Init writes indices 0 to 4, so at least five entries are needed.
	/// </summary>
	[SerializeField]
	private QuestRecordCtrl[]	m_Records;
	[SerializeField]
	private Text				m_TextDescriptionCombo;
	[SerializeField]
	private Text				m_UserExpValue;

	/// <summary>
	/// Init sets this rect to one of the two sizes below, the mission-less size when the quest has
	/// no missions.
	/// </summary>
	[SerializeField]
	private RectTransform		m_RewardWindowRect;
	[SerializeField]
	private Vector2				m_DefaultRewardWindowSize;
	[SerializeField]
	private Vector2				m_MissionNoneRewardWindowSize;

	[SerializeField]
	private MissionDetailCtrl	m_MissionDetailCtrl;

	[SerializeField]
	private DropItemRewardCtrl		m_DropItemRewardCtrl;
	[SerializeField]
	private DropItemRewardListCtrl	m_DropItemRewardListCtrl;

	[SerializeField]
	private EvaluationCtrl		m_Evaluation;

	/// <summary>
	/// Panel animators indexed by CONTENTS (0 mission, 1 reward). The frame request and check
	/// methods reject any index outside 0 to MAX-1.
	/// </summary>
	[SerializeField]
	private Animator[]			m_Contents;

	public enum CONTENTS
	{
		MISSION = 0,
		REWARD,
		MAX
	}
	[SerializeField]
	private ButtonCtrl			_MissionWindow;
	[SerializeField]
	private ButtonCtrl			_RewardWindow;
	public ButtonCtrl			m_MissionWindow { get { return _MissionWindow; } }
	public ButtonCtrl			m_RewardWindow { get { return _RewardWindow; } }

	/// <summary>
	/// One per party position; Init sets up slots past m_Party.Count as empty.
	/// </summary>
	[SerializeField]
	private QuestResultCharacterInfoCtrl[]	m_Characters;
	/// <summary>
	/// ClearPose indexes these by party position, so there must be at least as many as m_Party
	/// entries (three after Init, or none if the response party was null).
	/// </summary>
	[SerializeField]
	private GameObject[]					m_Effects;

	public enum RECORD_TYPE
	{
		RECEIVE_DAMAGE,
		TIME,
		COMBO,
		TOTAL_SCORE,
		HIGH_SCORE,
		MAX
	}

	/// <summary>
	/// Panel index of the pending frame request. It is -1 after Init until FrameInRq or FrameOutRq
	/// stores a valid index. FrameIn and FlameOut read it directly, so a request method must have
	/// run before them.
	/// </summary>
	private int		m_ReqIndex;
	/// <summary>
	/// At most one of these two flags is true, because each request method sets its own flag and
	/// clears the other.
	/// </summary>
	private bool	m_FrameInRq;
	private bool	m_FrameOutRq;

	/// <summary>
	/// Copper before and after the bonus count-up: the base drop, and the base plus the buff. A
	/// drop of 100 with a buff of 50 gives 100 and 150.
	/// </summary>
	private long	m_StartGetCopperCoin;
	private long	m_FinishGetCopperCoin;

	/// <summary>
	/// Leader, friend1 and friend2 in that order, with null for an empty position. It stays null
	/// until Init runs.
	/// </summary>
	private List<CharaGrowthPatternResponseVO>	m_Party	= null;

    public bool m_IsCharaExpGaugeAllFinished { get { return IsCharacterExpGaugeAnimAllFinished();} }

	/// <summary>
	/// Rebuilds every display from the current result data. isMissionNone hides the mission panel
	/// and selects the smaller reward window. The screen takes its parent's sizeDelta and then
	/// saves the jump info.
	/// </summary>
	public void Init( bool isNewRecordClearTime, bool isNewRecordMaxCombo, QuestVO questVO, bool isMissionNone )
	{
		m_QuestChapter.text = battle_chapter_mast_Proxy.Get_battle_chapter_VO_From_id( SVO.battle_quest.chapter_id ).chapter_no;
		m_QuestTitle.text = SVO.battle_quest.m_battle_quest_mast_VO.quest_name;
		// Difficulty is 1-based, so difficulty 2 appends m_DifficultyStrings[1].
		if (OutGameUtility.IsAddDifficultyName( SVO.battle_quest_list_type, SVO.battle_quest ) )
		{
			m_QuestTitle.text += SVO.m_DifficultyStrings[SVO.battle_quest.difficulty - 1];
		}
		QuestRegisterResponseVO	responseVO = SVO.m_QuestRegisterResponseVO;
		int						receiveDamage = (int)SVO.m_QuestRegisterBattleVO.m_ReceiveDamage;
		int						maxHp = SVO.m_QuestRegisterBattleVO.GetTotalMaxHp();
        {
            m_Records[0].SetParam(text_mast_Proxy.Get_string("QUEST_RESULT_RECORD_DAMAGE"));
            m_Records[0].SetValue(receiveDamage.ToString(), false);
            // The gauge shows HP left: with maxHp 3000 and 1200 damage taken, it is set to 1800 of
            // 3000.
            m_Records[0].SetGauge(maxHp - receiveDamage, maxHp);
        }
		// m_ClearTime is read as milliseconds.
		TimeSpan	span = new TimeSpan( 0, 0, 0, 0, (int)SVO.m_QuestRegisterBattleVO.m_ClearTime);
        {
            // TimeSpan text is hh:mm:ss with an optional .fffffff part. Splitting on ':' and
            // dropping the fraction turns 83456 ms (00:01:23.4560000) into 00:01:23. A
            // whole-second time has no '.', and Split('.')[0] still returns the seconds.
            string[] spanString     = span.ToString().Split(':');
            string microSec         = spanString[2].Split('.')[0];
            m_Records[1].SetParam(text_mast_Proxy.Get_string("QUEST_RESULT_RECORD_CLEAR_TIME"));
            m_Records[1].SetValue(string.Format("{0}:{1}:{2}", spanString[0], spanString[1], microSec), true);
            m_Records[1].SetNewRecord(isNewRecordClearTime);
        }
        {
            m_Records[2].SetParam(text_mast_Proxy.Get_string("QUEST_RESULT_RECORD_COMBO"));
            // The text master format string receives the max combo as its {0}.
            m_Records[2].SetValue(string.Format(text_mast_Proxy.Get_string("QUEST_RESULT_COMBO"), SVO.m_QuestRegisterBattleVO.m_MaxCombo), false);
            m_Records[2].SetNewRecord(isNewRecordMaxCombo);
        }
		uint	totalScorePost = (uint)SVO.m_QuestRegisterBattleVO.m_Score;
        {
            m_Records[3].SetParam(text_mast_Proxy.Get_string("QUEST_RESULT_RECORD_TOTAL_SCORE"));
            m_Records[3].SetValue(totalScorePost.ToString(), false);
        }
        {
            m_Records[4].SetParam(text_mast_Proxy.Get_string( "QUEST_RESULT_RECORD_HIGH_SCORE"));
            // The high score shown is the server's value after this clear, not the local score.
            m_Records[4].SetValue(responseVO.highest_score_after.ToString(), false);
        }

		m_RewardWindowRect.sizeDelta = isMissionNone ? m_MissionNoneRewardWindowSize : m_DefaultRewardWindowSize;

		m_StartGetCopperCoin	= responseVO.drop_copper_coin;
		m_FinishGetCopperCoin	= responseVO.drop_copper_coin + responseVO.drop_copper_coin_buff;

		// The base amount is shown in white. AddCopperCoinBonus later counts it up and turns it
		// yellow.
		m_AcquisitionCopper.text = m_StartGetCopperCoin.ToString();
		m_AcquisitionCopper.color = Color.white;
		m_AcquisitionCopperBonus.gameObject.SetActive( false );

		m_MissionDetailCtrl.gameObject.SetActive( !isMissionNone );
		if (!isMissionNone)
		{
			m_MissionDetailCtrl.Init( SVO.battle_quest, SVO.m_QuestRegisterBattleVO.m_MissionClear, isMissionNone );
		}
		m_Evaluation.Init();

		// Clears any pending panel request, so Update does nothing until a new request is made.
		m_ReqIndex		= -1;
		m_FrameInRq		= false;
		m_FrameOutRq	= false;

		// パーティー取得
		m_Party	= GetSortedParty( responseVO.party );

		// キャラクター情報表示
		int		i = 0;
		for ( i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] != null )
			{
			    // Outside co-op the character form is looked up by chara_id; in co-op it is looked
			    // up by the member's user id as a string.
			    if (SVO.battle_coop_party == null)
			    {
				    m_Characters[i].Init( m_Party[i], questVO, SVO.m_QuestRegisterBattleVO.GetCharaForm(m_Party[i].chara_id) );
			    }
			    else
			    {
				    string	userID = m_Party[i].user_id.ToString();
				    m_Characters[i].Init( m_Party[i], questVO, SVO.m_QuestRegisterBattleVO.GetCharaForm(userID) );
			    }
			}
			else
			{
				// An empty position within the party still receives questVO, but no character.
				m_Characters[i].Init( null, questVO, 0 );
			}
		}
		// 残りは未所持扱い
		for ( ; i < m_Characters.Length ; i++ )
		{
			m_Characters[i].Init( null, null, 0 );
		}

		// クリアエフェクトは一旦オフ
		for ( i = 0 ; i < m_Effects.Length ; i++ )
		{
			// ClearPose later turns these back on, only for party positions that hold a member.
			m_Effects[i].SetActive( false );
		}
		RectTransform	parentRectTransform	= GetComponent<RectTransform>();
		parentRectTransform.SetParentAndReset( transform.parent );
		// Copies the parent's size so the screen covers the whole parent area.
		parentRectTransform.sizeDelta		= transform.parent.GetComponent<RectTransform>().sizeDelta;

		SaveJumpQuestInfo();
	}

	public bool IsExistCopperCoinBonus()
	{
		// Reads the response directly rather than the cached copper fields. Any nonzero buff
		// counts as a bonus.
		bool	isExistBonus = (SVO.m_QuestRegisterResponseVO.drop_copper_coin_buff != 0);
		return isExistBonus;
	}

	public void RunCopperCoinBonus()
	{
		// The bonus object is shown only when a buff exists, but the Open trigger and the sound
		// fire in every case.
		m_AcquisitionCopperBonus.gameObject.SetActive( IsExistCopperCoinBonus() );
		m_AcquisitionCopperBonus.SetTrigger( "Open" );
		SA.m_SoundManagerCtrl.PlaySE( "se036", 1.0f, 1.0f );
	}

	public void AddCopperCoinBonus( float ratio )
	{
		// Maps ratio onto the range from base copper to total copper. From ratio 1 on, the text
		// turns yellow, as with 150 in the 100 + 50 case.
		long	addCoin	= LerpUtil.Lerp( ratio, m_StartGetCopperCoin, m_FinishGetCopperCoin );
		m_AcquisitionCopper.text = addCoin.ToString();
		if ( ratio >= 1.0f )
		{
			m_AcquisitionCopper.color = Color.yellow;
		}
	}

	/// <summary>
	/// Each pending request waits until the panel rests in the opposite loop state, then fires its
	/// trigger once and clears its flag. While the Animator is in transition or in any other state,
	/// the request stays pending across frames.
	/// </summary>
	private void Update()
	{
		if ( m_FrameInRq )
		{
			if ( IsFrameOut( m_ReqIndex ) )
			{
				FrameIn();
				m_FrameInRq = false;
			}
		}

		if ( m_FrameOutRq )
		{
			if ( IsFrameIn( m_ReqIndex ) )
			{
				FlameOut();
				m_FrameOutRq = false;
			}
		}
	}

	/// <summary>
	/// True only when every slot, filled or empty, reports its mini character loaded. An empty
	/// m_Characters array also gives true.
	/// </summary>
	public bool IsLoadMinichara()
	{
		for ( int i = 0 ; i < m_Characters.Length ; ++i )
		{
			if ( !m_Characters[i].m_LoadComplete )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 立ち絵にポーズをとらせる
	/// </summary>
	public void StandPose()
	{
		for ( int i = 0 ; i < m_Characters.Length ; ++i )
		{
			m_Characters[i].StandPose();
		}
	}

	/// <summary>
	/// クリア時のポーズをとらせる
	/// </summary>
	public void ClearPose()
	{
		int	i = 0;
		for ( i = 0 ; i < m_Characters.Length ; ++i )
		{
			m_Characters[i].ClearPose();
		}
		// Effects follow party positions, so an empty position's effect stays off.
		for ( i = 0 ; i < m_Party.Count ; ++i )
		{
			m_Effects[i].SetActive( m_Party[i] != null );
		}
	}

	/// <summary>
	/// 加算されるかどうかを返す
	/// </summary>
	/// <returns><c>true</c> 加算される. <c>false</c> 加算されない.</returns>
	public bool HasExpBonus()
	{
		// Only filled positions are checked, and the method returns at the first one that has a
		// bonus.
		for ( int i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] == null )
			{
				continue;
			}
			if ( m_Characters[i].HasBonus() == true )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 男爆発開ける
	/// </summary>
	public void OpenCharacterExpBonusAnimation()
	{
		// Acts on the same set HasExpBonus tests: filled positions that have a bonus.
		for ( int i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] == null )
			{
				continue;
			}
			if ( m_Characters[i].HasBonus() == false )
			{
				continue;
			}
			m_Characters[i].OpenBonus();
		}
	}

	/// <summary>
	/// 男爆発閉める
	/// </summary>
	public void CloseCharacterExpBonusAnimation()
	{
		// Closes every filled position, whether or not it had a bonus.
		for ( int i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] == null )
			{
				continue;
			}

			m_Characters[i].CloseBonus();
		}
	}

	/// <summary>
	/// 男爆発
	/// </summary>
	/// <param name="ratio">Ratio.</param>
	public void RunCharacterAddExpBonusAnimation( float ratio )
	{
		for ( int i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] == null )
			{
				continue;
			}
			if ( m_Characters[i].HasBonus() == false )
			{
				continue;
			}

			// Each bonus slot receives the same ratio unchanged.
			m_Characters[i].AddExpBonusRun( ratio );
		}
	}

	public void RunCharacterExpGaugeAnimation()
	{
		for ( int i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] == null )
			{
				continue;
			}

			m_Characters[i].ExpRun();
		}
	}

	public void SkipExpAnimation()
	{
		for ( int i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] == null )
			{
				continue;
			}

			// Stops the gauges on filled positions. IsCharacterExpGaugeAnimAllFinished then
			// reports done once no character is still moving.
			m_Characters[i].ExpStop();
		}
	}

	private bool IsCharacterExpGaugeAnimAllFinished()
	{
	    // Checks every slot, empty ones included, unlike the party-position loops above.
	    foreach(var character in m_Characters)
	    {
            if (character.m_IsExpMoving)
            {
                return false;
            }
	    }
        return true;
	}

	#region フレームイン～フレームアウト

	public void FrameInRq( int index )
	{
		// An out-of-range index is ignored and leaves any earlier request in place.
		if ( index < 0 || index >= (int)CONTENTS.MAX )
		{
			return;
		}

		m_ReqIndex	= index;
		m_FrameInRq	= true;
		m_FrameOutRq	= false;
	}

	/// <summary>
	/// Fires at once with the stored index, without the state check that Update performs first.
	/// </summary>
	public void FrameIn()
	{
		m_Contents[m_ReqIndex].SetTrigger( "FrameIn" );
	}

	public bool IsFrameIn( int index )
	{
		if ( index < 0 || index >= (int)CONTENTS.MAX )
		{
			return false;
		}

		// A panel in transition counts as not yet settled, even while it is heading into
		// FrameInLoop.
		if ( m_Contents[index].IsInTransition( 0 ) )
		{
			return false;
		}

		if ( m_Contents[index].GetCurrentAnimatorStateInfo( 0 ).IsName( "FrameInLoop" ) )
		{
			return true;
		}

		return false;
	}

	public void FrameOutRq( int index )
	{
		if ( index < 0 || index >= (int)CONTENTS.MAX )
		{
			return;
		}

		m_ReqIndex		= index;
		m_FrameOutRq	= true;
		m_FrameInRq		= false;
	}

	public void FlameOut()
	{
		m_Contents[m_ReqIndex].SetTrigger( "FrameOut" );
	}

	public bool IsFrameOut( int index )
	{
		if ( index < 0 || index >= (int)CONTENTS.MAX )
		{
			return false;
		}

		if ( m_Contents[index].IsInTransition( 0 ) )
		{
			return false;
		}

		if ( m_Contents[index].GetCurrentAnimatorStateInfo( 0 ).IsName( "FrameOutLoop" ) )
		{
			return true;
		}

		return false;
	}
	#endregion

	public void StartRecordAnim()
	{
		for ( int i = 0 ; i < m_Records.Length ; i++ )
		{
			m_Records[i].Init();
		}
	}

	public void FinishCountUp( int iIndex )
	{
		// iIndex follows RECORD_TYPE order and is not range checked here.
		m_Records[iIndex].Finish();
	}

	public void StartEvaluation()
	{
		m_Evaluation.AnimStart();
	}

	public void SkipAnim()
	{
		// Skips only the evaluation animation. Missions, rewards and gauges have their own skip
		// methods.
		m_Evaluation.SkipAnim();
	}

	#region 演出

	/// <summary>
	/// Makes the same call as StartEvaluation.
	/// </summary>
	public void EvaluationStart()
	{
		m_Evaluation.AnimStart();
	}

	public bool IsEvaluationFinish()
	{
		return m_Evaluation.IsFinish();
	}

	public bool FirstClearOpen()
	{
		return m_MissionDetailCtrl.FirstClearOpen();
	}

	public bool IsFirstClearOpen()
	{
		return m_MissionDetailCtrl.IsFirstClearOpen();
	}

	public bool SubMissionOpen( int iIndex )
	{
		return m_MissionDetailCtrl.Open( iIndex );
	}

	public bool IsSubMissionOpen( int iIndex )
	{
		return m_MissionDetailCtrl.IsOpen( iIndex );
	}

	public void SubMissionSkip()
	{
		m_MissionDetailCtrl.Skip();
	}

	#region ドロップアイテム
	public void SetCallBack( Action callback )
	{
		m_DropItemRewardCtrl.SetCallBack( callback );
	}

	/// <summary>
	/// Only one reward view is active: the single view when the flag is false, the scrolling list
	/// when it is true. Later calls must pass the same flag and use the matching family of methods.
	/// </summary>
	public void CreateRewardItems( bool isRewardItemList )
	{
		m_DropItemRewardCtrl.gameObject.SetActive( !isRewardItemList );
		m_DropItemRewardListCtrl.gameObject.SetActive( isRewardItemList );

		if ( !isRewardItemList )
		{
			m_DropItemRewardCtrl.CreateRewardItems( SVO.m_QuestRegisterResponseVO.drop_reward );
		}
		else
		{
			m_DropItemRewardListCtrl.CreateRewardItems( SVO.m_QuestRegisterResponseVO.drop_reward );
		}
	}

	public void AdjustRewardItems( bool isRewardItemList )
	{
		if ( !isRewardItemList )
		{
			m_DropItemRewardCtrl.AdjustWithQuestResult();
		}
		else
		{
			m_DropItemRewardListCtrl.AdjustWithQuestResult();
		}
	}

	/// <summary>
	/// The methods from here down to SetOnLongPressDropItem act on the single view. The ones with
	/// List in their name act on the list view.
	/// </summary>
	public void RewardItemSetCallbackFinishedSpine( int iIndex, Action callback )
	{
		m_DropItemRewardCtrl.SetCallbackFinishedSpine( iIndex, callback );
	}

	public void RewardItemOpen( int iIndex )
	{
		m_DropItemRewardCtrl.Open( iIndex );
	}

	public void NewRewardOpen( int iIndex )
	{
		m_DropItemRewardCtrl.OpenNewItem( iIndex );
	}

	public bool IsOpen( int iIndex )
	{
		return m_DropItemRewardCtrl.IsOpen( iIndex );
	}

	public bool IsFinishNewEffect()
	{
		return	m_DropItemRewardCtrl.IsFinishEffect();
	}

	/// <summary>
	/// リストではないもの
	/// </summary>
	/// <param name="iIndex">I index.</param>
	public void DropItemAnimSkip( int iIndex )
	{
		m_DropItemRewardCtrl.DropItemAnimSkip( iIndex );
	}

	/// <summary>
	/// リストではないもの
	/// </summary>
	public void SetOnClickDropItem( Action<DropItemCtrl> callback )
	{
		m_DropItemRewardCtrl.SetOnClickItem( callback );
	}

	public void SetOnLongPressDropItem( Action<DropItemCtrl> callback )
	{
		m_DropItemRewardCtrl.SetOnLongPressItem( callback );
	}

	public void RewardItemListSetCallbackFinishedSpine( int iIndex, Action callback )
	{
		m_DropItemRewardListCtrl.SetCallbackFinishedSpine( iIndex, callback );
	}

	public void RewardItemListOpen( int iIndex )
	{
		m_DropItemRewardListCtrl.Open( iIndex );
	}

	public void RewardItemListSetScrollPos( int iIndex, bool isSkip )
	{
		m_DropItemRewardListCtrl.SetScrollPos( iIndex, isSkip );
	}

	public void RewardItemListAnimSkip( int iIndex )
	{
		m_DropItemRewardListCtrl.DropItemAnimSkip( iIndex );
	}

	public void RewardItemListNewRewardOpen( int iIndex )
	{
		m_DropItemRewardListCtrl.OpenNewItem( iIndex );
	}

	public bool IsFinishRewardItemListNewEffect()
	{
		return	m_DropItemRewardListCtrl.IsFinishEffect();
	}

	/// <summary>
	/// リスト制御
	/// </summary>
	public void SetOnClickDropItemList( Action<DropItemCtrl> callback )
	{
		m_DropItemRewardListCtrl.SetOnClickItem( callback );
	}

	/// <summary>
	/// リスト制御
	/// </summary>
	public void SetOnLongPressDropItemList( Action<DropItemCtrl> callback )
	{
		m_DropItemRewardListCtrl.SetOnLongPressItem( callback );
	}

	/// <summary>
	/// リスト制御
	/// </summary>
	public void SetOnClickRewardItemListMask( Action callback )
	{
		m_DropItemRewardListCtrl.SetOnClickScrollMask( callback );
	}

	public void RewardItemListEnable()
	{
		m_DropItemRewardListCtrl.ScrollEnable();
	}
	#endregion

	#endregion

	#region パーティー情報

	/// <summary>
	/// Returns leader, friend1 and friend2, with null for unfilled positions. A null input gives an
	/// empty list, which leaves every character slot empty.
	/// </summary>
	private	List<CharaGrowthPatternResponseVO> GetSortedParty( List<CharaGrowthPatternResponseVO> iParty )
	{
		List<CharaGrowthPatternResponseVO> ret	= new List<CharaGrowthPatternResponseVO>();

		if ( iParty == null )
		{
			return ret;
		}

		CharaGrowthPatternResponseVO leader;
		CharaGrowthPatternResponseVO friend1;
		CharaGrowthPatternResponseVO friend2;

		leader = null;
		friend1 = null;
		friend2 = null;

		if (SVO.battle_coop_party == null)
		{
			// Solo play: each member is placed by matching its chara_id against the party's leader
			// and sub ids. Members matching none are dropped, and a later member with the same id
			// overwrites an earlier one.
			for ( int i = 0 ; i < iParty.Count ; i++ )
			{
				if ( SVO.battle_party.leader_chara_id == iParty[i].chara_id  )
				{
					leader = iParty[i];

				} else if ( SVO.battle_party.sub1_chara_id == iParty[i].chara_id  ) {
					friend1 = iParty[i];

				} else if ( SVO.battle_party.sub2_chara_id == iParty[i].chara_id ) {
					friend2 = iParty[i];

				}
			}
		}
		else
		{
			// Co-op: the first response entry becomes the leader, tagged with the host's user id.
			// Friends are blank VOs filled with each sub player's user id and chara id, and
			// positions past the sub player count stay null.
			leader = iParty[0];
			leader.SetParamForCoop( SVO.battle_coop_party.player.user_id );
			if (SVO.battle_coop_party.sub_players.Count > 0)
			{
				friend1 = new CharaGrowthPatternResponseVO( string.Empty, string.Empty, 0, 0, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0, null );
				friend1.SetParamForTutorial( SVO.battle_coop_party.sub_players[0].user_id, SVO.battle_coop_party.sub_players[0].chara.chara_id );
			}
			if (SVO.battle_coop_party.sub_players.Count > 1)
			{
				friend2 = new CharaGrowthPatternResponseVO( string.Empty, string.Empty, 0, 0, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0, null );
				friend2.SetParamForTutorial( SVO.battle_coop_party.sub_players[1].user_id, SVO.battle_coop_party.sub_players[1].chara.chara_id );
			}
		}
		ret.Add( leader );
		ret.Add( friend1 );
		ret.Add( friend2 );

		return ret;
	}

	/// <summary>
	/// Linear search by chara_id: the first match wins, and null is returned when nothing matches.
	/// </summary>
	private	CharaGrowthPatternResponseVO GetChara( List<CharaGrowthPatternResponseVO> iList, string iCharaID )
	{
		foreach ( CharaGrowthPatternResponseVO character in iList )
		{
			if ( iCharaID == character.chara_id )
			{
				return character;
			}
		}
		return null;
	}

	#endregion

	/// <summary>
	/// Writes the chapter, chapter type, difficulty and event id as one JSON string under
	/// OutGameConst.key_SaveJumpQuestInfo, then saves at once.
	/// </summary>
	private void SaveJumpQuestInfo()
	{
		string chapterId	= SVO.battle_quest.chapter_id;
		string eventId		= "";
		// event_id stays empty when no event chapter lists this chapter; otherwise the first
		// matching event wins.
		for (int i = 0; i < SVO.event_chapters.Count; i++)
		{
			if (SVO.event_chapters[i].IsExistQuestListByChapterId(chapterId))
			{
				eventId	= SVO.event_chapters[i].event_id;
				break;
			}
		}

		// On difficulty 1, if the part of the next quest id before the first '-' differs from the
		// current chapter id, chapter_id is saved empty. Chapter 12 with next quest 13-1 stores an
		// empty value, while next quest 12-4 keeps 12.
		if (!SVO.m_QuestRegisterResponseVO.next_quest_id.IsNullOrNullStringOrEmpty() && SVO.battle_quest.difficulty == 1)
		{
			string	text	= SVO.m_QuestRegisterResponseVO.next_quest_id;
			string[]	texts	= text.Split('-');
			if (texts[0] != SVO.battle_quest.chapter_id)
			{
				chapterId = "";
			}
		}
		Dictionary<string, object> seDictionary = new Dictionary<string, object>();
		seDictionary.Add("chapter_id", chapterId);
		seDictionary.Add("chapter_type", SVO.battle_quest.chapter_type);
		seDictionary.Add("difficulty", SVO.battle_quest.difficulty);
		seDictionary.Add("event_id", eventId);
		PlayerPrefsEx.SetString(OutGameConst.key_SaveJumpQuestInfo, Json.Serialize( seDictionary ));
		PlayerPrefsEx.Save();
	}

	/// <summary>
	/// 貢献度表示切り替え
	/// </summary>
	public void ChangeContribution()
	{
		for ( int i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] == null )
			{
				continue;
			}
			// Each filled position's contribution count is looked up by its user id.
			int		count	= SVO.m_QuestRegisterBattleVO.GetRecordCnt( m_Party[i].user_id );
			m_Characters[i].ChangeContribution( count );
		}
	}

	public bool IsFinishChangeContribution()
	{
		// Done when every filled position reports finished; empty positions are skipped.
		for ( int i = 0 ; i < m_Party.Count ; i++ )
		{
			if ( m_Party[i] == null )
			{
				continue;
			}
			if ( !m_Characters[i].IsFinish() )
			{
				return false;
			}
		}
		return true;
	}

	public void PlayBalloonPopup(string text, int index, bool isSelf)
	{
		// index is a slot position and is not range checked here.
		m_Characters[index].PlayBalloonPopup(text, isSelf);
	}
}
