/*
 * Shows the player's level and experience gauge on the result screen, all read from
 * SVO.m_QuestRegisterResponseVO and SVO.user_data. Init draws the before values, or the after
 * values at once when the quest has a guest character. Run animates the gauge from before to
 * after, and its callbacks update the level text at each rank-up and at the end. Skip stops the
 * gauge and shows the final values.
 */
using UnityEngine;
using UnityEngine.UI;



public class QuestResultUserInfoCtrl : MonoBehaviour
{
    [SerializeField]
    private Transform		m_GaugeCtrlEmitter;

    [SerializeField]
    private ExpGaugeCtrl	m_ExpGaugeCtrl;

	[SerializeField]
	private Text m_CharacterLevelText;

	[SerializeField]
	private Text m_PlayerLevelCaptionText;

    /// <summary>
    /// Duration passed to ExpGaugeCtrl.Run.
    /// </summary>
    private float m_GaugeTime = 2.0f;

    public bool m_IsMoving
    {
        // False when no gauge is assigned.
        get
        {
			if (m_ExpGaugeCtrl == null)
			{
				return false;
			}
            return m_ExpGaugeCtrl.m_IsMoving;
        }
    }

	public void Init( )
    {
		
        m_ExpGaugeCtrl.SetExp( SVO.m_QuestRegisterResponseVO.exp_before, SVO.m_QuestRegisterResponseVO.exp_after, SVO.m_QuestRegisterResponseVO.exp_table );
		m_PlayerLevelCaptionText.text = text_mast_Proxy.Get_string( "PLAYER_LEVEL" );

        // 前の数値を描く
		UpdateUITextBefore();
		// With a guest character the gauge is set straight to its final value, and Run returns
		// early for such quests.
		if ( !SVO.battle_quest.GetGuestCharaId().IsNullOrNullStringOrEmpty() )
        {
            // 後の数値を描く
			UpdateUITextAfter();
			float	exp	= OutGameUtility.GetExpToValue( SVO.m_QuestRegisterResponseVO.exp_table, SVO.m_QuestRegisterResponseVO.rank_before, SVO.m_QuestRegisterResponseVO.rank_after, SVO.m_QuestRegisterResponseVO.exp_after );
			m_ExpGaugeCtrl.Init( exp, null );
        }
    }

    public void Run()
    {
		// カンストならば、演出無し
		if ( OutGameUtility.IsLevelMax(SVO.m_QuestRegisterResponseVO.exp_table ) )
		{
			return;
		}

		// ゲストキャラがいるならば何もしない
		if ( !SVO.battle_quest.GetGuestCharaId().IsNullOrNullStringOrEmpty() )
		{
			return;
		}

		// 経験値は変化してないパターン
		float	fromExp	= OutGameUtility.GetExpFromValue( SVO.m_QuestRegisterResponseVO.exp_table, SVO.m_QuestRegisterResponseVO.exp_before );
		float	toExp		= OutGameUtility.GetExpToValue( SVO.m_QuestRegisterResponseVO.exp_table, SVO.m_QuestRegisterResponseVO.rank_after, SVO.m_QuestRegisterResponseVO.rank_before, SVO.m_QuestRegisterResponseVO.exp_after );
		// Nothing is animated when the start and end values match within float.Epsilon.
		if ( Mathf.Abs( (toExp - fromExp ) ) < float.Epsilon )
		{
			return;
		}

		m_ExpGaugeCtrl.Run( fromExp, toExp, m_GaugeTime,
			() =>
			{
				// レベルアップするタイミング
				if ( m_ExpGaugeCtrl.IsLastLevelUp() )
				{
					m_ExpGaugeCtrl.LevelUp();
					SA.m_SoundManagerCtrl.PlaySE( "se036", 1.0f, 1.0f );
				}
				// 数値の後部分表示
				UpdateUITextAfter();
				SA.m_SoundManagerCtrl.StopSE( "se035" );
			}, 
			// 指定経験値以上にグレードがあがったら呼ばれる
			() =>
			{
				m_ExpGaugeCtrl.LevelUp();
				// During the run the level text is rank_before plus the thresholds crossed so far:
				// rank 5 after two crossings shows 7/max.
				int		currentRank	= SVO.m_QuestRegisterResponseVO.rank_before + m_ExpGaugeCtrl.m_ThresholdCount;
				int		maxRank		= SVO.user_data.max_rank;
				m_CharacterLevelText.text = string.Format("{0}<size=20>/{1}</size>", currentRank, maxRank);
				SA.m_SoundManagerCtrl.PlaySE( "se036", 1.0f, 1.0f );
			},
			0f, OutGameConst.DefaultGaugeEaseType );
		// The se035 sound started here is stopped in the completion callback.
		SA.m_SoundManagerCtrl.PlaySE( "se035", 1.0f, 1.0f );

    }

    public void Skip()
    {
        m_ExpGaugeCtrl.Stop();

        // 数値の後部分表示
        UpdateUITextAfter();
        // If the stop left fewer thresholds crossed than ranks gained, one LevelUp plays. For
        // example, rank 5 to 7 with one crossing gives one extra LevelUp.
        int     level       = SVO.m_QuestRegisterResponseVO.rank_after - SVO.m_QuestRegisterResponseVO.rank_before;
        if (m_ExpGaugeCtrl.m_ThresholdCount < level)
        {
            m_ExpGaugeCtrl.LevelUp();
            SA.m_SoundManagerCtrl.PlaySE( "se036", 1.0f, 1.0f );
        }
    }

    private void UpdateUITextBefore()
	{
		m_CharacterLevelText.text = string.Format("{0}<size=20>/{1}</size>", SVO.m_QuestRegisterResponseVO.rank_before, SVO.user_data.max_rank);
		float	exp	= OutGameUtility.GetExpFromValue( SVO.m_QuestRegisterResponseVO.exp_table, SVO.m_QuestRegisterResponseVO.exp_before );
		m_ExpGaugeCtrl.Init( exp, null );
		m_ExpGaugeCtrl.UpdateUITextBefore();
    }

    private void UpdateUITextAfter()
	{
		m_CharacterLevelText.text = string.Format("{0}<size=20>/{1}</size>", SVO.m_QuestRegisterResponseVO.rank_after, SVO.user_data.max_rank);
		m_ExpGaugeCtrl.UpdateUITextAfter( true );
    }
}
