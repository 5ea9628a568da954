/*
 * Shows a player's profile on a summary page and a detail page, and switches between the two with
 * Animator-driven transitions. Create fills the text and images from SVO.user_data when the
 * profile is the player's own and from SVO.friend_data otherwise. It also starts an asynchronous
 * bust-up image load, whose callback runs the caller's onComplete once, and sets the follow and
 * block buttons. OpenRq records the target page and an open/close animator pair; Update then plays
 * Close, waits for it to finish, swaps the header title, plays Open and waits again. The name and
 * profile input fields stay locked until an Activate method unlocks them, and their end-edit
 * handlers correct the text, run the stored callback, relock the field and play a sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserInfoPageDialog : MonoBehaviour
{
    #region 定数

    // フォロー状態
    public enum FollowAction{
        /// <summary>
        /// In this class only SetFollowState reads these values, mapping each one to the matching
        /// SVO.friend_data setter; the numbers themselves are not used as indexes here.
        /// </summary>
        Follow = 0,
        Block,
        Unfollow,
        Unblock
    };

    // 表示ページ
    public enum PageType{
        /// <summary>
        /// OpenRq uses this to pick the animator pair: USER_INFO opens m_InfoUIAnimator and closes
        /// m_DetailUIAnimator, and USER_INFO_DETAIL does the reverse.
        /// </summary>
        USER_INFO = 0,
        USER_INFO_DETAIL
    };

    // ランクアイコン
    [System.Serializable]
    struct RankIcon
    {
        /// <summary>
        /// Filled by SetRankUpIcons; because the fields are Image references, setting a sprite
        /// through a copy of this struct still changes the real images.
        /// </summary>
        public Image left;
        public Image right;
    };

    /// <summary>
    /// Groups several Animators that always play the same state name, so all elements of one page
    /// animate and are checked as a unit.
    /// </summary>
    [System.Serializable]
    public class UITransitionAnimator
    {
        [SerializeField]
        private Animator[] m_AnimatorArray;

        /// <summary>
        /// Remembers the last state name given to Play so that IsPlay can test against it.
        /// </summary>
        private string m_AnimName = string.Empty;

        public void Play(string a_AnimName)
        {
            m_AnimName = a_AnimName;
            // Every animator in the group gets the same state name; an empty array makes the call
            // do nothing.
            for (int i = 0; i < m_AnimatorArray.Length; i++)
            {
                m_AnimatorArray[i].Play(m_AnimName);
            }
        }

        /// <summary>
        /// Returns true if at least one animator that is not in a transition on layer 0 is
        /// currently in the state last passed to Play. For example, if animator A is transitioning
        /// and B is in "Close", the result is true; if both are transitioning, it is false. Update
        /// treats false as "finished".
        /// </summary>
        public bool IsPlay()
        {
            bool isPlay = false;

            for (int i = 0; i < m_AnimatorArray.Length; ++i)
            {
                // Animators that are mid-transition are skipped, so an animator cross-fading out
                // of the named state no longer counts as playing.
                if (m_AnimatorArray[i].IsInTransition(0)) continue;

                if (m_AnimatorArray[i].GetCurrentAnimatorStateInfo(0).IsName(m_AnimName))
                {
                    isPlay = true;
                }
            }
            return isPlay;
        }
    }
    #endregion //定数

    #region 変数

    // フォローフォロワー画像
    [SerializeField, Header("フォローフォロワー画像")]
    private Sprite[] m_FollowSprites = new Sprite[8];

    // ユーザー情報のUIアニメーター
    [SerializeField, Header("ユーザー情報/愛刀・護刀UIアニメーター")] private UITransitionAnimator m_InfoUIAnimator = null;

    // ユーザー情報詳細のUIアニメーター
    [SerializeField, Header("ユーザー情報詳細UIアニメーター")] private UITransitionAnimator m_DetailUIAnimator = null;

    // キャラ立ち絵
    [SerializeField, Header("巫剣立ち絵")] private Image m_CharaImage = null;

    // ローディングアイコン
    [SerializeField, Header("ローディングアイコン")] private Image m_LoadingIcon = null;

    // キャラ情報の背景画像
    [SerializeField, Header("キャラ情報の背景画像")] private Image m_CharaInfoBG = null;

    // ユーザーID
    [SerializeField, Header("ユーザーID")] private Text m_UserIDText = null;

    // 最終ログイン日
    [SerializeField, Header("最終ログイン日の親オブジェクト")] private GameObject m_LastLoginParent = null;

    // 最終ログイン日
    [SerializeField, Header("最終ログイン日")] private Text m_LastLoginNumberText = null;

    // フォロー状態アイコン
    [SerializeField, Header("フォロー状態アイコン")] private Image m_FollowIconImage = null;

    // ユーザー名ウィンドウ
    [SerializeField, Header("ユーザーデータ")] private RectTransform m_UserDataRectTransform = null;

    // ユーザー名
    [SerializeField, Header("ユーザー名")] private CustomInputField m_UserNameText = null;

    // ユーザー名変更ボタン
    [SerializeField, Header("ユーザー名変更ボタン")] private ButtonCtrl m_UserNameChangeButton = null;

    // ユーザーレベル
    [SerializeField, Header("ユーザーレベル")] private Text m_UserLevelText = null;

    // 戦績
    [SerializeField, Header("戦績")] private ButtonCtrl m_RecordButton = null;

    // 自己紹介文
    [SerializeField, Header("自己紹介文")] private CustomInputField m_ProfileText = null;

    // 自己紹介文変更ボタン
    [SerializeField, Header("自己紹介文変更ボタン")] private ButtonCtrl m_ProfileChangeButton = null;

    // 所持巫剣数
    [SerializeField, Header("所持巫剣数")] private Text m_HaveCharasText = null;

    // 所持技数
    [SerializeField, Header("所持技数")] private Text m_HaveSkillsText = null;

    // 所持装備数
    [SerializeField, Header("所持装備数")] private Text m_HaveEquipsText = null;

    // フォロー数
    [SerializeField, Header("フォロー数")] private Text m_FollowText = null;

    // フォロワー数
    [SerializeField, Header("フォロワー数")] private Text m_FollowerText = null;

    // 共闘参加数
    [SerializeField, Header("共闘参加数")] private Text m_JoinedBattleText = null;

    // フォロー関係のボタンの親オブジェクト
    [SerializeField, Header("フォロー関係のボタンの親オブジェクト")] private GameObject m_FollowButtonsParent = null;

    // フォローボタン
    [SerializeField, Header("フォローボタン")] private ButtonCtrl m_FollowButton = null;

    // ブロックボタン
    [SerializeField, Header("ブロックボタン")] private ButtonCtrl m_BlockButton = null;

    // フォロー解除ボタン
    [SerializeField, Header("フォロー解除ボタン")] private ButtonCtrl m_UnFollowButton = null;

    // ブロック解除ボタン
    [SerializeField, Header("ブロック解除ボタン")] private ButtonCtrl m_UnBlockButton = null;

    // ユーザー情報表示
    [SerializeField, Header("ユーザー情報表示")] private GameObject m_UserInfoObject = null;

    // 愛刀/護刀表示管理
    [SerializeField, Header("愛刀/護刀表示管理")] private UserInfoFavoritePageCtrl m_FavoritePageCtrl = null;

    // ユーザー情報詳細表示
    [SerializeField, Header("ユーザー情報詳細表示")] private UserInfoPageRecordWindow m_UserInfoPageRecordWindow = null;

    // 愛刀設定ボタン
    [SerializeField, Header("愛刀設定ボタン")] private ButtonCtrl m_SetMainFavoriteButton = null;

    // ユーザーID（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 ユーザーID")] private Text m_UserID = null;

    // ユーザー名（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 ユーザー名")] private CustomInputField m_PlayerDetailUserNameText = null;

    // レベル（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 ユーザーレベル")] private Text m_UserLevel = null;

    // 最終ログイン日（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 最終ログイン日")] private Text m_LastLoginNumber = null;

    // 最終ログイン日の親オブジェクト（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 最終ログイン日 親オブジェクト")] private GameObject m_LastLoginNumberParentObject = null;

    // 次のレベルまでの経験値（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 次のレベルまでの経験値")] private Text m_ExpUpToNextLevel = null;

    // 経験値ゲージ（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 経験値ゲージ")] private Image m_ExpGauge = null;

    // 経験値ゲージの親オブジェクト（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 経験値ゲージ 親オブジェクト")] private GameObject m_ExpGaugeParentObject = null;

    // フォローの状態（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 フォローの状態")] private Image m_FollowIcon = null;

    // フォローの状態の親オブジェクト（ユーザ情報詳細）
    [SerializeField, Header("キャラクター情報/詳細 フォローの状態 親オブジェクト")] private GameObject m_FollowIconParentObject = null;

    /// <summary>
    /// Awake gives this placeholder text from text_mast_Proxy, and SetAwardDataTextFromAwardID
    /// replaces it when the shown user has an award id.
    /// </summary>
    [SerializeField, Header("キャラクター情報/詳細 セットしている称号の名称")]
    private Text m_AwardName;

    /// <summary>
    /// Follows the same rule as m_AwardName: a placeholder from Awake, then the award description
    /// when an award id is set.
    /// </summary>
    [SerializeField, Header("キャラクター情報/詳細 セットしている称号の説明分")]
    private Text m_AwardDesc;

    /// <summary>
    /// This class never assigns this image's sprite; callers reach it through AwardIconImage, and
    /// MakeAwardIcon hands the loaded sprite to the caller's callback.
    /// </summary>
    [SerializeField, Header("キャラクター情報/詳細 セットしている称号のアイコン")]
    private Image m_AwardIconImage;
    
    /// <summary>
    /// Exposed through AwardListButton; its label m_AwardListButtonText is set once in Awake.
    /// </summary>
    [SerializeField, Header("キャラクター情報/詳細 称号一覧画面へ遷移するボタン")]
    private ButtonCtrl m_AwardListButtonCtrl;
    
    [SerializeField, Header("キャラクター情報/詳細 称号一覧画面へ遷移するボタンに表示するテキスト")]
    private Text m_AwardListButtonText;

    /// <summary>
    /// This sprite and m_DisableRankIconSprite are read only by SetRankUpIcons.
    /// </summary>
    [SerializeField, Header("アクティブランクアイコン")]
    Sprite m_EnableRankIconSprite;

    [SerializeField, Header("非アクティブランクアイコン")]
    Sprite m_DisableRankIconSprite;

    // 自分のときのキャラ文字背景画像
    [SerializeField, Header("自分のときのキャラ文字背景画像")] private Sprite m_MyCharaBG = null;

    // 自分以外のときのキャラ文字背景画像
    [SerializeField, Header("自分以外のときのキャラ文字背景画像")] private Sprite m_OtherCharaBG = null;

    // 自分のときのユーザーデータ表示位置
    [SerializeField, Header("自分のときのユーザーデータ表示位置")] private Vector2 m_MyUserDataPosition = Vector2.zero;

    // 自分以外のときのユーザーデータ表示位置
    [SerializeField, Header("自分以外のときのユーザーデータ表示位置")] private Vector2 m_OtherUserDataPosition = Vector2.zero;

    /// <summary>
    /// The page group still to be opened or still opening. It is non-null while the open animation
    /// is pending or playing; Update clears it when the animation ends, and OpenRq clears it at
    /// once for a non-animated switch.
    /// </summary>
    private UITransitionAnimator m_OpenAnim = null;
    /// <summary>
    /// The page group being closed. Update waits on this group before it starts m_OpenAnim, so the
    /// two pages never animate at the same time.
    /// </summary>
    private UITransitionAnimator m_CloseAnim = null;
    /// <summary>
    /// Set by OpenRq when it is asked for an animated switch; Update consumes it on its next call
    /// to start the Close animation.
    /// </summary>
    private bool m_TransitionRq = false;
    /// <summary>
    /// Header title for the target page, applied after the close animation ends, or at once when
    /// there is no animation.
    /// </summary>
    private string m_HeaderTitle = string.Empty;
    /// <summary>
    /// Built once in Awake from the shared title format; this field and m_UserInfoDetailTitle
    /// differ only in their suffix text.
    /// </summary>
    private string m_UserInfoTitle = string.Empty;
    private string m_UserInfoDetailTitle = string.Empty;
    /// <summary>
    /// Defaults to USER_INFO and survives disabling, so OnEnable re-shows the last selected page
    /// without animation.
    /// </summary>
    private PageType m_PageType = PageType.USER_INFO;
    /// <summary>
    /// One-shot callback: LoadTextureCallback invokes it and then clears it, so later image reloads
    /// do not fire it again.
    /// </summary>
    private Action m_OnComplete = null;
    /// <summary>
    /// Shared by username and profile editing; the latest Activate call replaces it, and it is not
    /// cleared after it runs.
    /// </summary>
    private Action m_CallbackEndEdit = null;
    /// <summary>
    /// Holds the corrected username that OnEndEditUserName writes back into the field; it is seeded
    /// by the profile setters and updated by OnValueChangedUserName.
    /// </summary>
    private string m_InputUserNameString = null;
    /// <summary>
    /// Used as the format string with one argument, the experience still needed for the next level.
    /// </summary>
    private string m_ReachNextLevelLabel;
    #endregion //変数

    #region プロパティ

    public CustomInputField userNameText{
        get { return m_UserNameText; }
    }
    public CustomInputField profileText{
        get { return m_ProfileText; }
    }
    public ButtonCtrl userNameChangeButton{
        get { return m_UserNameChangeButton; }
    }
    public ButtonCtrl profileChangeButton{
        get { return m_ProfileChangeButton; }
    }
    public ButtonCtrl RecordButton {
        get { return m_RecordButton; }
    }
    public ButtonCtrl followButton{
        get { return m_FollowButton; }
    }
    public ButtonCtrl blockButton{
        get { return m_BlockButton; }
    }
    public ButtonCtrl unFollowButton{
        get { return m_UnFollowButton; }
    }
    public ButtonCtrl unBlockButton{
        get { return m_UnBlockButton; }
    }
    public UserInfoFavoritePageCtrl FavoritePage{
        get { return m_FavoritePageCtrl; }
    } 
    /// <summary>
    /// True only when no open or close animation is pending and the detail page is selected; during
    /// a transition both this and IsUserInfo are false.
    /// </summary>
    public bool IsUserInfoDetail
    {
        get { return (m_OpenAnim == null && m_CloseAnim == null && m_PageType == PageType.USER_INFO_DETAIL); }
    }
    public bool IsUserInfo
    {
        get { return (m_OpenAnim == null && m_CloseAnim == null && m_PageType == PageType.USER_INFO); }
    }
    /// <summary>
    /// True while either animator reference is still set, from the OpenRq request until Update sees
    /// the open animation finish.
    /// </summary>
    public bool IsAnimation
    {
        get { return (m_OpenAnim != null || m_CloseAnim != null); }
    }
    public ButtonCtrl SetMainFavoriteButton{
        get { return m_SetMainFavoriteButton; }
    }
    
    public Image AwardIconImage{
        get{ return m_AwardIconImage; }
    }
    
    public ButtonCtrl AwardListButton
    {
        get{ return m_AwardListButtonCtrl; }
    }

    /// <summary>
    /// MakeAwardIcon sets this to true immediately for an empty id and to false when it starts a
    /// load; no code here sets it back to true after a load.
    /// </summary>
    public bool IsFinishAwardIconLoad { get; set; }
    #endregion //プロパティ

    #region System
    /// <summary>
    /// 終了
    /// </summary>
    private void OnDestroy()
    {
        // Drops the sprite reference from the image and clears the field; the null check makes the
        // cleanup skip an unassigned image.
        if ( null != m_CharaImage )
        {
            m_CharaImage.sprite = null;
            m_CharaImage = null;
        }
    }

    /// <summary>
    /// OnEnable
    /// </summary>
    private void OnEnable()
    {
        // Re-shows the current page immediately, without animation, so the dialog never reappears
        // stuck mid-transition. Unity runs Awake before this on first activation, so the titles
        // OpenRq needs already exist.
        m_RecordButton.gameObject.SetActive( true );
        OpenRq( m_PageType, false );
    }

    /// <summary>
    /// OnDisable
    /// </summary>
    void OnDisable()
    {
        m_RecordButton.gameObject.SetActive( false );
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // Both page titles use the same format and title text and differ only in the page-specific
        // suffix.
        m_UserInfoTitle = string.Format( text_mast_Proxy.Get_string("USER_INFO_TITLE_FORMAT"), text_mast_Proxy.Get_string("USER_INFO_TITLE"), text_mast_Proxy.Get_string( "USER_INFO_FAVORITE_TEXT" ) );
        m_UserInfoDetailTitle = string.Format( text_mast_Proxy.Get_string( "USER_INFO_TITLE_FORMAT" ), text_mast_Proxy.Get_string( "USER_INFO_TITLE" ), text_mast_Proxy.Get_string( "USER_INFO_DETAIL_TEXT" ) );
        m_ReachNextLevelLabel = text_mast_Proxy.Get_string( "CHARACTER_INFO_BOARD_NEXT_LEVEL_LABEL" );
        m_AwardListButtonText.text = text_mast_Proxy.Get_string("AWARD_LIST_BUTTON_TEXT");
        // Placeholder award texts; they stay in place until SetAwardDataTextFromAwardID receives a
        // non-empty id.
        m_AwardName.text = text_mast_Proxy.Get_string("NOT_SET_AWARD_NAME");
        m_AwardDesc.text = text_mast_Proxy.Get_string("NOT_SET_AWARD_DESC");

        // 自己紹介文とユーザー名のInputFieldを修正不可状態で初期化
        SetEnableInputProfile( false );
        SetEnableInputUserName( false );
        // The detail page's name field is never unlocked anywhere in this class; it only mirrors
        // the summary name.
        m_PlayerDetailUserNameText.IsEnableTouch = false;
    }

    #endregion //System

    #region public

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="userId">ユーザーID</param>
    /// <param name="_userProfile">プロフィールメッセージ</param>
    /// <param name="onComplete">表示完了コールバック</param>
    /// <param name="hasFollowButtons">フォローボタン群(ブロック関係を含む)を表示するかどうか</param>
    public void Create( long userId = -1, string _userProfile = "", Action onComplete = null, bool hasFollowButtons = true )
    {
        // Stored so that LoadTextureCallback can call it once the bust-up image load reports back,
        // whether the load succeeded or failed.
        m_OnComplete = onComplete;
        // Initialises the favorite page before the profile setters call ContentUpdate on it.
        m_FavoritePageCtrl.Init();
        
        // The default -1 means "own profile". This branch chooses the data source, the layout
        // position of the user data, and whether favorite-editing controls are shown.
        if ( userId == -1 || userId == SVO.user_data.user_id )
        {
            SetMyUserProfileData( _userProfile );
            // 自分自身の場合はユーザーデータの表示位置を左詰でセット
            m_UserDataRectTransform.anchoredPosition = m_MyUserDataPosition;
            m_FavoritePageCtrl.SetButtonActive( true );
            m_SetMainFavoriteButton.gameObject.SetActive( true );
        }
        else
        {
            SetOtherUserProfileData( _userProfile, hasFollowButtons );
            // 他ユーザーの場合はユーザーデータの表示位置を右詰でセット
            m_UserDataRectTransform.anchoredPosition = m_OtherUserDataPosition;
            m_FavoritePageCtrl.SetButtonActive( false );
            m_SetMainFavoriteButton.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// 愛刀プロフィールをメインの愛刀を設定して更新
    /// </summary>
    public void UpdateMyFavoriteCharaProfile()
    {
        // Public so callers can refresh the picture after changing the main favorite; on such a
        // refresh m_OnComplete has usually been cleared already, so it does not fire again.
        CharaVO mainCharaVo = SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN, false);
        mainCharaVo.GetClientMaster();
        m_FavoritePageCtrl.ContentUpdate( SVO.user_data.favorite );
        // The image id is always chara_id, while the costume id falls back to chara_id when
        // StringExtension reports costume_id as unset. For example, chara_id "X" with an empty
        // costume_id loads image "X" with costume "X".
        string imageId = mainCharaVo.chara_id;
        string costumeId = mainCharaVo.chara_id;
        if (!StringExtension.IsNullOrNullStringOrEmpty(mainCharaVo.costume_id))
        {
            costumeId = mainCharaVo.costume_id;
        }
        // The loading icon stays visible until LoadTextureCallback hides it.
        m_LoadingIcon.enabled = true;
        ResourceUtil.LoadBustupCharaImage(imageId, costumeId, LoadTextureCallback);
        // Looks up the position with the costume id, the same key used for the image load.
        SetCharacterPosition(costumeId);
        m_CharaInfoBG.sprite = m_MyCharaBG;
    }

    /// <summary>
    /// 愛刀プロフィールを設定して更新（自分）
    /// </summary>
    /// <param name="_userProfile">自己紹介テキスト</param>
    private void SetMyUserProfileData( string _userProfile )
    {
        // 愛刀プロフィールを更新
        UpdateMyFavoriteCharaProfile();

        // ユーザーID
        m_UserIDText.text = SVO.user_data.user_uqid.ToString();
        // 最終ログイン日
        m_LastLoginParent.SetActive( false );
        // フォロー状態
        m_FollowIconImage.gameObject.SetActive( false );
        
        // ユーザー名
        m_UserNameText.text = SVO.user_data.user_name;
        // Seeded with the current name so that an end-edit with no typing writes the same name
        // back.
        m_InputUserNameString = SVO.user_data.user_name;
        SetEnableInputUserName( false );
        // Only the player's own profile shows the name and profile change buttons.
        m_UserNameChangeButton.gameObject.SetActive( true );
        // ユーザーレベル
        m_UserLevelText.text = SVO.user_data.rank.ToString();

        // 自己紹介テキスト
        m_ProfileText.text = _userProfile;
        SetEnableInputProfile( false );
        m_ProfileChangeButton.gameObject.SetActive( true );

        // ユーザー情報詳細更新処理
        m_UserID.text = SVO.user_data.user_uqid.ToString();
        m_PlayerDetailUserNameText.text = SVO.user_data.user_name;
        m_UserLevel.text = SVO.user_data.rank.ToString();
        m_ExpGaugeParentObject.SetActive( true );
        m_PlayerDetailUserNameText.IsEnableTouch = false;

        // Uses exp_table[0] as the current level's threshold and exp_table[1] as the next one.
        // With fewer than two entries, the remaining-exp text is hidden and the gauge is drawn
        // full. For example, with [100, 250] and exp 160, remaining is 250-100-(160-100)=90 and
        // fill is 60/150=0.4.
        if (SVO.user_data.exp_table.Count > 1)
        {
            m_ExpUpToNextLevel.gameObject.SetActive(true);

            // 次のレベルになるまで
            m_ExpUpToNextLevel.text = string.Format(m_ReachNextLevelLabel, SVO.user_data.exp_table[1] - SVO.user_data.exp_table[0] - (SVO.user_data.exp - SVO.user_data.exp_table[0]));
            m_ExpGauge.fillAmount = (float)(SVO.user_data.exp - SVO.user_data.exp_table[0]) / (float)(SVO.user_data.exp_table[1] - SVO.user_data.exp_table[0]);
        }
        else
        {
            m_ExpUpToNextLevel.gameObject.SetActive(false);
            m_ExpGauge.fillAmount = 1.0f;
        }

        // 所持キャラ数
        m_HaveCharasText.text = SVO.user_data.curr_chara_cnt.ToString();
        // 所持技数
        m_HaveSkillsText.text = string.Format( text_mast_Proxy.Get_string( "USER_INFO_NUMBER_PERCENTAGE" ),
                                                    SVO.user_data.curr_skl_accessory_cnt,
                                                    SVO.user_data.max_skl_accessory_cnt );
        // 所持装備数
        m_HaveEquipsText.text = string.Format( text_mast_Proxy.Get_string( "USER_INFO_NUMBER_PERCENTAGE" ),
                                                    SVO.user_data.curr_equ_accessory_cnt,
                                                    SVO.user_data.max_equ_accessory_cnt );
        // フォロー数・上限
        m_FollowText.text = string.Format( text_mast_Proxy.Get_string( "USER_INFO_NUMBER_PERCENTAGE" ),
                                                    SVO.user_data.curr_follow_cnt,
                                                    SVO.user_data.max_follow_cnt );
        // フォロワー数
        m_FollowerText.text = SVO.user_data.curr_follower_cnt.ToString();
        // フォローボタン表示
        m_FollowButtonsParent.SetActive( false );

        // Updates the award name and description from the player's own award id.
        SetAwardDataTextFromAwardID(SVO.user_data.award_id);
    }

    /// <summary>
    /// 愛刀プロフィールを設定して更新（他ユーザー）
    /// </summary>
    /// <param name="_userProfile">自己紹介テキスト</param>
    private void SetOtherUserProfileData( string _userProfile, bool hasFollowButtons )
    {
        // 愛刀プロフィールを更新
        CharaVO mainCharaVo = SVO.friend_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN, false);
        // Same image-loading steps as UpdateMyFavoriteCharaProfile, but reads SVO.friend_data and
        // uses the other-user background.
        mainCharaVo.GetClientMaster();
        m_FavoritePageCtrl.ContentUpdate( SVO.friend_data.favorite );

        string imageId = mainCharaVo.chara_id;
        string costumeId = mainCharaVo.chara_id;
        if (!StringExtension.IsNullOrNullStringOrEmpty(mainCharaVo.costume_id))
        {
            costumeId = mainCharaVo.costume_id;
        }
        m_LoadingIcon.enabled = true;
        ResourceUtil.LoadBustupCharaImage(imageId, costumeId, LoadTextureCallback);
        SetCharacterPosition(costumeId);
        m_CharaInfoBG.sprite = m_OtherCharaBG;

        // ユーザーID
        m_UserIDText.text = SVO.friend_data.user_uqid.ToString();
        // 最終ログイン日
        DateTime nowTime = TimeUtil.GetNowDateTimeForSv();
        DateTime loginTime = TimeUtil.UnixTimeToDateTime( SVO.friend_data.last_login_dt ).ToLocalTime();
        TimeSpan pastTime = nowTime - loginTime;
        m_LastLoginNumberText.text = TimeUtil.GetLoginTimeString( pastTime );
        // フォロー状態
        m_FollowIconImage.gameObject.SetActive( true );
        
        // ユーザー名
        m_UserNameText.text = SVO.friend_data.user_name;
        m_InputUserNameString = SVO.user_data.user_name;
        SetEnableInputUserName( false );
        // Another user's profile hides both change buttons, and its fields stay locked.
        m_UserNameChangeButton.gameObject.SetActive( false );
        // ユーザーレベル
        m_UserLevelText.text = SVO.friend_data.rank.ToString();

        // 自己紹介テキスト
        m_ProfileText.text = _userProfile;
        SetEnableInputProfile( false );
        m_ProfileChangeButton.gameObject.SetActive( false );

        // ユーザー情報詳細更新処理
        m_UserID.text = SVO.friend_data.user_uqid.ToString();
        m_PlayerDetailUserNameText.text = SVO.friend_data.user_name;
        m_UserLevel.text = SVO.friend_data.rank.ToString();
        // Shows the detail page's follow icon and last-login blocks, which only apply to other
        // users.
        m_FollowIconParentObject.SetActive( true );
        m_LastLoginNumberParentObject.SetActive( true );
        m_LastLoginNumber.text = TimeUtil.GetLoginTimeString( pastTime );

        // 所持キャラ数
        m_HaveCharasText.text = SVO.friend_data.curr_chara_cnt.ToString();
        // 所持技数
        m_HaveSkillsText.text = string.Format( text_mast_Proxy.Get_string( "USER_INFO_NUMBER_PERCENTAGE" ),
                                                    SVO.friend_data.curr_skl_accessory_cnt,
                                                    SVO.friend_data.max_skl_accessory_cnt_limit );
        // 所持装備数
        m_HaveEquipsText.text = string.Format( text_mast_Proxy.Get_string( "USER_INFO_NUMBER_PERCENTAGE" ),
                                                    SVO.friend_data.curr_equ_accessory_cnt,
                                                    SVO.friend_data.max_equ_accessory_cnt_limit );
        // フォロー数・上限
        m_FollowText.text = string.Format( text_mast_Proxy.Get_string( "USER_INFO_NUMBER_PERCENTAGE" ),
                                                    SVO.friend_data.curr_follow_cnt,
                                                    SVO.friend_data.max_follow_cnt );
        // フォロワー数
        m_FollowerText.text = SVO.friend_data.curr_follower_cnt.ToString();

        // フォローボタン表示
        m_FollowButtonsParent.SetActive( hasFollowButtons );
        // Runs even when the parent is hidden, so the individual button states are already correct
        // if the parent is shown later.
        SetFollowButtonActive( SVO.friend_data.GetFollowType() );

        SetAwardDataTextFromAwardID(SVO.friend_data.award_id);
    }

    /// <summary>
    /// ユーザー戦績表示
    /// </summary>
    /// <param name="memberRecordVO">戦績情報</param>
    public void ShowMemberRecordData( MemberRecordVO memberRecordVO )
    {
        // Passes the record data straight to the detail record window.
        m_UserInfoPageRecordWindow.SetUp( memberRecordVO );
    }

    /// <summary>
    /// ランクアップアイコン設定
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="rank"></param>
    private void SetRankUpIcons( RankIcon icon, int rank )
    {
        // Rank 1 shows both icons disabled, rank 2 only the left one enabled, and rank 3 both
        // enabled; any other rank leaves the sprites unchanged.
        switch ( rank )
        {
            case 1:
                icon.left.sprite = m_DisableRankIconSprite;
                icon.right.sprite = m_DisableRankIconSprite;
                break;

            case 2:
                icon.left.sprite = m_EnableRankIconSprite;
                icon.right.sprite = m_DisableRankIconSprite;
                break;

            case 3:
                icon.left.sprite = m_EnableRankIconSprite;
                icon.right.sprite = m_EnableRankIconSprite;
                break;
        }
    }
    #endregion //public

    #region フォロー / ブロック

    /// <summary>
    /// フォロー / ブロック / 解除 ステート設定
    /// </summary>
    /// <param name="state"></param>
    public void SetFollowState( FollowAction state )
    {
        // Changes the follow state held in SVO.friend_data, then reads the resulting type back so
        // the buttons and icons match it.
        switch ( state )
        {
            case FollowAction.Follow:
                SVO.friend_data.SetFollow();
                break;

            case FollowAction.Unfollow:
                SVO.friend_data.SetUnfollow();
                break;

            case FollowAction.Block:
                SVO.friend_data.SetBlock();
                break;

            case FollowAction.Unblock:
                SVO.friend_data.SetUnblock();
                break;
        }

        SetFollowButtonActive( SVO.friend_data.GetFollowType() );
    }

    /// <summary>
    /// フォロー / ブロックボタンのアクティブ状態更新
    /// </summary>
    /// <param name="type"></param>
    private void SetFollowButtonActive( eFollowType type )
    {
        // Follow and Unfollow are mutually exclusive, as are Block and Unblock. Types in which the
        // player follows the user (Follow, MutualFollow and their Block forms) show Unfollow, and
        // the Block forms show Unblock. For example, FollowerBlock shows Follow plus Unblock. A
        // type not listed here leaves the buttons as they were.
        switch ( type )
        {
            case eFollowType.Non:
            case eFollowType.Follower:
                m_FollowButton.gameObject.SetActive( true );
                m_UnFollowButton.gameObject.SetActive( false );
                m_BlockButton.gameObject.SetActive( true );
                m_UnBlockButton.gameObject.SetActive( false );
                break;

            case eFollowType.Follow:
            case eFollowType.MutualFollow:
                m_FollowButton.gameObject.SetActive( false );
                m_UnFollowButton.gameObject.SetActive( true );
                m_BlockButton.gameObject.SetActive( true );
                m_UnBlockButton.gameObject.SetActive( false );
                break;

            case eFollowType.NonBlock:
            case eFollowType.FollowerBlock:
                m_FollowButton.gameObject.SetActive( true );
                m_UnFollowButton.gameObject.SetActive( false );
                m_BlockButton.gameObject.SetActive( false );
                m_UnBlockButton.gameObject.SetActive( true );
                break;

            case eFollowType.FollowBlock:
            case eFollowType.MutualFollowBlock:
                m_FollowButton.gameObject.SetActive( false );
                m_UnFollowButton.gameObject.SetActive( true );
                m_BlockButton.gameObject.SetActive( false );
                m_UnBlockButton.gameObject.SetActive( true );
                break;
        }

        // Indexed directly by the numeric eFollowType value, so the serialized sprite order must
        // match that enum and the array must be longer than its largest value.
        m_FollowIconImage.sprite = m_FollowSprites[(int)type];
        m_FollowIcon.sprite = m_FollowSprites[(int)type];
    }

    #endregion //フォロー / ブロック

    #region ユーザー情報

    /// <summary>
    /// ログイン日時の更新
    /// </summary>
    /// <param name="time">日時</param>
    /// <returns></returns>
    private int GetLastLoginTime( TimeSpan time)
    {
        // Returns the value of the largest non-zero unit: days, else hours, minutes or seconds.
        // For example, 2h30m gives 2 and a zero span gives 0; the unit itself is not returned.
        int time_count  = 0;

        if ( time.Days != 0 )
        {
            time_count  = time.Days;
        }
        else if( time.Hours != 0 )
        {
            time_count = time.Hours;
        }
        else if ( time.Minutes != 0 )
        {
            time_count = time.Minutes;
        }
        else if ( time.Seconds != 0 )
        {
            time_count = time.Seconds;
        }

        return time_count;
    }

    #endregion //ユーザー情報

    #region LoadImage

    /// <summary>
    /// キャラ立ち絵のロードコールバック
    /// </summary>
    /// <param name="a_Texture"></param>
    private void LoadTextureCallback( Texture2D a_Texture )
    {
        // A null texture hides the image rather than leaving a previous character visible.
        if ( a_Texture != null )
        {
            // Spriteの作成
            Sprite sprite = Sprite.Create( a_Texture, new Rect( 0, 0, a_Texture.width, a_Texture.height ), new Vector2( 0, 0.5f ) );

            // 表示
            m_CharaImage.sprite = sprite;
            m_CharaImage.gameObject.SetActive( true );
        }
        else
        {
            m_CharaImage.gameObject.SetActive( false );
        }
        // Runs whether or not a texture arrived, then clears the callback so it fires at most once
        // per Create.
        if ( m_OnComplete != null )
        {
            m_OnComplete();
            m_OnComplete = null;
        }
        m_LoadingIcon.enabled = false;
    }

    /// <summary>
    /// キャラ立ち絵の表示位置を設定する
    /// </summary>
    /// <param name="loadCharaCostumeId"> コスチュームキャラID </param>
    private void SetCharacterPosition( string loadCharaCostumeId )
    {
        // 初期化
        Vector2 pos = Vector2.zero;

        // Keyed by costume id; when there is no master entry, the position stays (0, 0).
        chara_image_position_mast_VO charaImagePositionMastVO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id( loadCharaCostumeId );

        if ( charaImagePositionMastVO != null )
        {
            pos.x = charaImagePositionMastVO.favorite_position[0];
            pos.y = charaImagePositionMastVO.favorite_position[1] ;
        }
        // 座標更新
        m_CharaImage.rectTransform.anchoredPosition = pos;
    }

    #endregion //LoadImage

    #region AnimationControl

    /// <summary>
    /// ユーザー情報ページを開く
    /// </summary>
    public void InfoUIOpenRq()
    {
        // Animated switch to the summary page; the work happens over the next Update calls.
        OpenRq( PageType.USER_INFO, true );
    }

    /// <summary>
    /// ユーザー情報詳細ページを開く
    /// </summary>
    public void InfoDetailUIOpenRq()
    {
        OpenRq( PageType.USER_INFO_DETAIL, true );
    }

    /// <summary>
    /// アニメーションを行わず表示するページを設定
    /// </summary>
    /// <param name="_pageType"></param>
    public void SetPage( PageType _pageType )
    {
        // Switches page immediately, with no animation, and updates the header at once.
        OpenRq( _pageType, false );
    }

    /// <summary>
    /// 表示するページを開く
    /// </summary>
    /// <param name="pageType">開くページ</param>
    private void OpenRq( PageType pageType, bool isTransition )
    {
        m_PageType = pageType;
        var isUserInfo = (m_PageType == PageType.USER_INFO);

        // The page that is not being opened becomes the close group. For example, USER_INFO_DETAIL
        // gives open = detail animator, close = info animator and title = detail title. A new
        // request during a transition replaces the pair and restarts the sequence.
        m_HeaderTitle = isUserInfo ? m_UserInfoTitle : m_UserInfoDetailTitle;
        m_OpenAnim = isUserInfo ? m_InfoUIAnimator : m_DetailUIAnimator;
        m_CloseAnim = isUserInfo ? m_DetailUIAnimator : m_InfoUIAnimator;
        m_TransitionRq = isTransition;

        // 遷移するとき以外(最初にオブジェクトを生成したときなど)はアニメーションせずそのページを表示する
        if ( !m_TransitionRq )
        {
            // The loop states show the pages at their final opened or closed pose, and clearing
            // both references makes IsAnimation false at once.
            SA.m_HeaderCtrl.SetTitleName( m_HeaderTitle, true );
            m_OpenAnim.Play( "OpenLoop" );
            m_OpenAnim = null;

            m_CloseAnim.Play( "CloseLoop" );
            m_CloseAnim = null;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        //=== 遷移リクエストあればリクエスト処理 ===
        if ( m_TransitionRq )
        {
            // Returning here means the first IsPlay check happens on a later frame, after the
            // Close animation has been started.
            m_CloseAnim.Play( "Close" );
            m_TransitionRq = false;
            return;
        }

        //=== 画面 "閉じ" アニメーション終了判定 ===
        if( m_CloseAnim != null )
        {
            // Waits until no close animator is still in "Close"; only then does the header change
            // and the new page start opening.
            if( m_CloseAnim.IsPlay() ) return;
            m_CloseAnim = null;

            // ヘッダー表示変更
            SA.m_HeaderCtrl.SetTitleName( m_HeaderTitle, true );

            //=== 画面 "開け" アニメーション ===
            m_OpenAnim.Play( "Open" );
            return;
        }

        //=== 画面 "開け" アニメーション終了判定 ===
        if( m_OpenAnim != null )
        {
            if( m_OpenAnim.IsPlay() ) return;
            // Clearing this ends the transition, which makes IsUserInfo or IsUserInfoDetail true
            // again.
            m_OpenAnim = null;
        }
    }

    #endregion //AnimationControl

    #region 自己紹介文の変更

    /// <summary>
    /// ユーザー名変更InputField編集可能状態更新
    /// </summary>
    /// <param name="_enable"></param>
    private void SetEnableInputUserName( bool _enable )
    {
        // This setter and SetEnableInputProfile only flip the field's IsEnableTouch flag; focus
        // and selection are handled by the Activate methods.
        m_UserNameText.IsEnableTouch = _enable;
    }

    /// <summary>
    /// 自己紹介InputField編集可能状態更新
    /// </summary>
    /// <param name="_enable"></param>
    private void SetEnableInputProfile( bool _enable )
    {
        m_ProfileText.IsEnableTouch = _enable;
    }

    /// <summary>
    /// ユーザー名InputFieldに入力した文字列を取得
    /// </summary>
    /// <returns></returns>
    public string GetInputtedUserName()
    {
        // After OnEndEditUserName this holds the corrected name, because the handler writes
        // m_InputUserNameString back into the field first.
        return m_UserNameText.text;
    }

    /// <summary>
    /// 自己紹介InputFieldに入力した文字列を取得
    /// </summary>
    /// <returns></returns>
    public string GetInputtedProfile()
    {
        return m_ProfileText.text;
    }

    /// <summary>
    /// ユーザー名InputFieldを修正可能状態にしてフォーカスを合わせる
    /// </summary>
    /// <param name="callbackEndEdit"></param>
    public void ActivateUserNameInputField( Action callbackEndEdit )
    {
        // Unlocks, activates and selects the field, then stores the callback, replacing any
        // callback stored by an earlier profile or name edit.
        SetEnableInputUserName( true );
        m_UserNameText.ActivateInputField();
        m_UserNameText.Select();
        m_CallbackEndEdit = callbackEndEdit;
    }

    /// <summary>
    /// 自己紹介InputFieldを修正可能状態にしてフォーカスを合わせる
    /// </summary>
    /// <param name="callbackEndEdit"></param>
    public void ActivateProfileInputField( Action callbackEndEdit )
    {
        SetEnableInputProfile( true );
        m_ProfileText.ActivateInputField();
        m_ProfileText.Select();
        m_CallbackEndEdit = callbackEndEdit;
    }

    /// <summary>
    /// 文字列を変更したときのコールバック
    /// </summary>
    public void OnValueChangedUserName()
    {
        // The correction runs on every change, but the field text itself is only rewritten at
        // end-edit.
        m_InputUserNameString = RegexUtil.GetCorrectionUserName( m_UserNameText.text );
    }

    /// <summary>
    /// 文字列の変更(修正)を確定したときのコールバック
    /// </summary>
    public void OnEndEditUserName()
    {
        // Writes the corrected name back before calling the callback, so the callback sees the
        // final text.
        m_UserNameText.text = m_InputUserNameString;

        if ( m_CallbackEndEdit != null )
        {
            m_CallbackEndEdit();
        }

        // Relocks the field; the sound plays only if the resulting name is non-empty.
        SetEnableInputUserName( false );
        if ( !string.IsNullOrEmpty( m_UserNameText.text ) )
        {
            SA.m_SoundManagerCtrl.PlayCommonSE( 6 );
        }
    }

    /// <summary>
    /// 自己紹介文の変更(修正)を確定したときのコールバック
    /// </summary>
    public void OnEndEditProfile()
    {
        string str = m_ProfileText.text;
        // Unlike the username, the profile text is corrected only once, when editing ends.
        m_ProfileText.text = RegexUtil.GetCorrectionProfile( str );

        if ( m_CallbackEndEdit != null )
        {
            m_CallbackEndEdit();
        }

        SetEnableInputProfile( false );

        if ( !string.IsNullOrEmpty( m_ProfileText.text ) )
        {
            SA.m_SoundManagerCtrl.PlayCommonSE( 6 );
        }
    }

    /// <summary>
    /// ユーザー名変更ボタンでユーザー名を変更する
    /// </summary>
    /// <param name="setText"></param>
    public void SetUsername( string setText )
    {
        // Updates the names on both pages; m_InputUserNameString is left as it was.
        m_UserNameText.text = setText;
        m_PlayerDetailUserNameText.text = setText;
    }
    #endregion //自己紹介文の変更

    #region 称号

    public void MakeAwardIcon(string award_id, Action<Sprite, string> callback)
    {
        // An empty id marks loading as finished at once, and the callback is never called.
        if (StringExtension.IsNullOrNullStringOrEmpty(award_id))
        {
            IsFinishAwardIconLoad = true;
            return;
        }
        IsFinishAwardIconLoad = false;
        // The loaded sprite goes only to the caller's callback; this class does not apply it.
        ResourceUtil.LoadAwardIconImage(award_id, callback);
    }

    private void SetAwardDataTextFromAwardID(string awardID)
    {
        // An empty id leaves the current texts in place, which on first use are Awake's
        // placeholders.
        if (!StringExtension.IsNullOrNullStringOrEmpty(awardID))
        {
            // Looks up the award master by id and copies its name and description into the detail
            // page.
            award_mast_VO awardVo = award_mast_proxy.Get_award_mast_VO_From_Id(awardID);
            m_AwardName.text = awardVo.award_name;
            m_AwardDesc.text = awardVo.description;
        }
    }
    #endregion //称号
}
