/*
 * Game-over dialog for a battle. ShowGameOver(OPEN) builds the continue caption, drop-box and coin
 * counts and button labels from SVO data, greys out continue buttons the player cannot use, plays
 * the error sound and fires the window's Open trigger. CLOSE and FAILED_CLOSE only fire the Close
 * or Failed trigger. A second animator runs the mission-failed sequence: ShowMissionFailed opens
 * it, IsFinishedFailedAnim waits until its Failed state has played once, ShowMissionFailedEnd
 * fires End, and IsFailedEndEnd waits for EndLoop.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUIGameOver : BaseDialogCtrl
{
    public enum SHOW_MODE
    {
        OPEN,
        CLOSE,
        FAILED_CLOSE
    }

    [SerializeField]
    private Text			m_DialogCaption;
    [SerializeField]
    private Text			m_GameOverTitle;
    [SerializeField]
    private Text			m_Description;
    [SerializeField]
    private Text			m_GoldBoxNum;
    [SerializeField]
    private Text			m_BronzeBoxNum;
    [SerializeField]
    private Text			m_GoldCoinNum;
    [SerializeField]
    private Text			m_SilverCoinNum;
    [SerializeField]
    private Text			m_ReturnButtonText;
    [SerializeField]
    private Text			m_ContinueSilverButtonText;
    [SerializeField]
    private Text			m_DisableContinueSilverButtonText;
    [SerializeField]
    private Text			m_ContinueGoldButtonText;
    [SerializeField]
    private Text			m_DisableContinueGoldButtonText;

    [SerializeField]
    public	ButtonCtrl      m_GameOverReturnButton;
    [SerializeField]
    public	ButtonCtrl      m_GameOverContinueSilver;
    [SerializeField]
    public	ButtonCtrl      m_GameOverContinueGold;
	[SerializeField]
	public	ButtonCtrl      m_GameOverFailedClose;
	[SerializeField]
	public	SimpleButtonCtrl      m_GameOverFailedCloseScreen;

    [SerializeField]
    private Animator        m_GameOverWindowAnim;
    [SerializeField]
    private Animator        m_GameOverFailedAnim;
	[SerializeField]
	private	GameObject		m_GrayOutSilverButton;
	[SerializeField]
	private	GameObject		m_GrayOutGoldButton;
	[SerializeField]
	private Image			m_BlackImage;
	[SerializeField]
	private GameObject		m_IPhoneXBlack;
	[SerializeField]
	private RectTransform	m_FailedBackRectTransform;

    protected override void Awake()
    {
        base.Awake();

        // ShowGameOver reads SQ_BattleCtrl.Instance for co-op play, so without it the dialog
        // object removes itself.
        if( SQ_BattleCtrl.Instance == null )
        {
            new BaseDebug().LogError( "BattleUIGameOver : SQ_BattleCtrl is null !:" );
            Destroy( this.gameObject );
            return;
        }
    }

    public bool IsCloseEnd
    {
        get
        {
            if( m_GameOverWindowAnim.IsInTransition( 0 ) ) return false;
            AnimatorStateInfo state = m_GameOverWindowAnim.GetCurrentAnimatorStateInfo( 0 );
            // Both CloseLoop and StartLoop count as closed, so this is also true while the window
            // rests in StartLoop before any Open.
            if( ( state.IsName( "CloseLoop" ) || state.IsName( "StartLoop" ) ) ) return true;
            return false;
        }
    }

    public bool IsFailedEndEnd
    {
        get
        {
            if( m_GameOverFailedAnim.IsInTransition( 0 ) ) return false;
            AnimatorStateInfo state = m_GameOverFailedAnim.GetCurrentAnimatorStateInfo( 0 );
            if( ( state.IsName( "EndLoop" ) ) ) return true;
            return false;
        }
    }

    public void ShowGameOver( SHOW_MODE mode )
    {
        if( mode == SHOW_MODE.OPEN )
        {
            // The remaining count computed below is the quest's ContinueLimitNum minus the
            // continues already recorded in m_QuestRegisterBattleVO.
            bool isUnlmitedContinue = SVO.battle_quest.UnlimitedContinue;

            // コンティニュー回数
            int continueRemainCount = SVO.battle_quest.ContinueLimitNum - SVO.m_QuestRegisterBattleVO.m_QuestContinue;

            // コンティニュータイトルを作成し、ボタンも状態に応じてグレイアウトを切り替えます.
            string continue_caption = string.Empty;

            // When a continue is left or continues are unlimited, TITLE3 is formatted with the
            // silver cost and then the gold cost, followed by TITLE2. Otherwise TITLE2_END is
            // formatted with the remaining count, which is zero on that branch.
            if( isUnlmitedContinue || continueRemainCount != 0 )
            {
                // ゴールド
                int gold_cost = SVO.gold_shop.GetCost( GoldShopListVO.CATEGORY.CONTINUE_GAME );
                // シルバー
                int silver_cost = SVO.gold_shop.GetCostSilver( GoldShopListVO.CATEGORY.CONTINUE_GAME );

                //1 シルバー:ゴールド　どっちもコンティニュー可能.
                continue_caption = string.Format( text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_TITLE3" ), silver_cost, gold_cost );
                continue_caption += "\n";
                continue_caption += text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_TITLE2" );
            }
            else
            {
                // ゴールドのみコンティニュー可能.gold silverどっちも表示する
                continue_caption = string.Format( text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_TITLE2_END" ), SVO.battle_quest.ContinueLimitNum - SVO.m_QuestRegisterBattleVO.m_QuestContinue );
            }

            // Only a positive remaining count adds the TITLE1 line on top, and with unlimited
            // continues it is formatted with 0. Example with limit 3, 1 used and no unlimited
            // flag: TITLE1 with 2, then the cost line, then TITLE2.
            if( continueRemainCount > 0 )
            {
                int rest_count = isUnlmitedContinue ? 0 : SVO.battle_quest.ContinueLimitNum - SVO.m_QuestRegisterBattleVO.m_QuestContinue;
                continue_caption = string.Format( text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_TITLE1" ), rest_count ) + "\n" + continue_caption;
            }

            m_DialogCaption.text			    = text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_CAPTION" );
            m_GameOverTitle.text                = continue_caption;
            m_Description.text 			        = text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_DESC" );

            int gold_cnt = 0;
            int bronz_cnt = 0;
            // Counts the drops in m_Drop by box type; a drop that is neither gold nor bronze adds
            // to neither count.
            for( int i = 0; i < SVO.m_QuestRegisterBattleVO.m_Drop.Count; i++ )
            {
                DropVO drop = SVO.m_QuestRegisterBattleVO.m_Drop[ i ];
                if( drop.IsGold ) gold_cnt++;
                else if( drop.IsBronze ) bronz_cnt++;
            }
            m_GoldBoxNum.text   = "×" + gold_cnt;
            m_BronzeBoxNum.text = "×" + bronz_cnt;
            m_GoldCoinNum.text                  = SVO.user_data.gold_coin.ToStringNumberDigit( 6 );
            m_SilverCoinNum.text                = SVO.user_data.silver_coin.ToStringNumberDigit( 6 );
            m_ReturnButtonText.text             = text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_BUTTON_RETIRE" );
            m_ContinueSilverButtonText.text     = text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_BUTTON_CONTINUE_SILVER" );
            // The enabled and disabled copies of each continue button get the same label, so the
            // greyed-out copy reads like the live one.
            m_DisableContinueSilverButtonText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_BUTTON_CONTINUE_SILVER" );
            m_ContinueGoldButtonText.text       = text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_BUTTON_CONTINUE_GOLD" );
            m_DisableContinueGoldButtonText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_CONTINUE_BUTTON_CONTINUE_GOLD" );

            if( mode == SHOW_MODE.OPEN )
            {
                gameObject.SetActive( true );
            }

			//協力プレイ中はゴールドが足りなければコンティニュー出来ません.
            if ( SQ_BattleCtrl.Instance.IsCoop == true )
            {
                // Compares the same gold continue cost used in the caption against the user's gold
                // coins.
                if (SVO.gold_shop.GetCost(GoldShopListVO.CATEGORY.CONTINUE_GAME) > SVO.user_data.gold_coin)
                {
                    m_GrayOutGoldButton.SetActive(true);
                    m_GameOverContinueGold.gameObject.SetActive(false);
                }
            }
            // Silver needs a continue left (or unlimited continues) and enough silver coins. The count is compared
            // against exactly zero, so a negative count under unlimited continues still allows
            // silver.
            if ((!isUnlmitedContinue && continueRemainCount == 0) ||
                SVO.gold_shop.GetCostSilver(GoldShopListVO.CATEGORY.CONTINUE_GAME) > SVO.user_data.silver_coin)
            {
                m_GrayOutSilverButton.SetActive(true);
                m_GameOverContinueSilver.gameObject.SetActive(false);
            }
        }

        // The triggers fire after the OPEN content is filled in and the object is activated; only
        // OPEN plays the common error sound.
        if( mode == SHOW_MODE.OPEN )
        {
            SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_ERROR );
            m_GameOverWindowAnim.SetTrigger( "Open" );
        }
        else if( mode == SHOW_MODE.CLOSE )
        {
            m_GameOverWindowAnim.SetTrigger( "Close" );
        }
        else if( mode == SHOW_MODE.FAILED_CLOSE )
        {
            m_GameOverWindowAnim.SetTrigger( "Failed" );
        }
    }

    public void ShowMissionFailed()
    {
        m_GameOverFailedAnim.SetTrigger( "Open" );
    }

    /// <summary>
    /// normalizedTime reaches 1 when the Failed state finishes its first play, so this is true only
    /// after that and while the animator is not blending.
    /// </summary>
    public bool IsFinishedFailedAnim()
    {
        if( m_GameOverFailedAnim.IsInTransition( 0 ) ) return false;
        AnimatorStateInfo state = m_GameOverFailedAnim.GetCurrentAnimatorStateInfo( 0 );
        if( !state.IsName( "Failed" ) ) return false;
        if( state.normalizedTime < 1f ) return false;
        return true;
    }

    public void ShowMissionFailedEnd()
    {
        m_GameOverFailedAnim.SetTrigger( "End" );
    }

}
