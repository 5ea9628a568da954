/*
 * Drives a sort-and-filter dialog for follow lists: it edits a working copy of the sort settings
 * and sorts lists of FollowDataVO by those settings. Init must supply the SQ_FollowCtrl first.
 * OpenSortDialog then copies that controller's live FollowSortVO into the edit copy, the checkbox
 * handlers change only that copy, and CopyTempSortVOToSVO writes it back and reports whether
 * anything differed. Open and close calls only set request flags. Update turns them into Animator
 * triggers once the animator has settled in CloseLoop or OpenLoop, and runs a single shared
 * completion callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary> フォロー並び替えダイアログ操作クラス  </summary>
public class FollowSortDialogCtrl : BaseDialogCtrl {
    /// <summary> 表示・非表示切り替え用アニメータ </summary>
    [SerializeField, Header("開閉アニメーター")]
    private Animator m_Animator;

    /// <summary> 並び替え方法選択タイトルテキスト </summary>
    [SerializeField, Header( "並び替え方法選択タイトルテキスト" )]
    private Text m_SortSelectorTitle;

    /// <summary> 表示設定選択タイトルテキスト </summary>
    [SerializeField, Header("並び替え方法選択タイトルテキスト")]
    private Text m_DisplaySelectorTitle;

    /// <summary> 並び替え方法種類 </summary>
    public enum SortType
    {
        PlayerLv = 0,           // プレイヤーレベル(レア度順)
        FavoriteCharaLv,        // 愛刀・巫剣レベル(レア度順)
        LastLogin,              // 最終ログイン順
        FollowRegistationOrder, // フォロー登録順

        /// <summary>
        /// Max is the number of sort kinds and sizes the sort checkbox arrays; Non lies past Max,
        /// so SortList matches no case for it and returns the list copy unsorted.
        /// </summary>
        Max,
        Non,
    }

    /// <summary> 表示方法 ON/OFF  </summary>
    public enum SwitchViewType
    {
        BlockList = 0,        // ブラックリスト登録者

        /// <summary>
        /// Max sizes the view-switch arrays; each value is also the index into
        /// FollowSortVO.m_ViewFilter.
        /// </summary>
        Max,
        Non,
    }

    /// <summary> チェックボックスの状態  </summary>
    private enum CheckBoxType
    {
        On = 0,                 // チェックされている
        Off,                    // チェックされていない

        /// <summary>
        /// Max sizes m_CheckBoxSprites, whose index 0 is the checked sprite and 1 the unchecked
        /// one.
        /// </summary>
        Max,
    }

    /// <summary> 戻るボタン </summary>
    public  ButtonCtrl backButton
    {
        get{ return this.m_BackButton; }
    }
    [SerializeField,Header( "戻るボタン" )]
    private ButtonCtrl        m_BackButton;

    /// <summary> リセットボタン </summary>
    public ButtonCtrl resetButton
    {
        get { return this.m_ResetButton; }
    }
    [SerializeField,Header( "リセットボタン" )]
    private ButtonCtrl        m_ResetButton;

    /// <summary> 決定ボタン </summary>
    public ButtonCtrl enterButton
    {
        get { return this.m_EnterButton; }
    }
    [SerializeField,Header( "決定ボタン" )]
    private ButtonCtrl        m_EnterButton;

    /// <summary> 並び替えチェックボックスボタン/
    ///           0:プレイヤーLv 1:愛刀巫剣Lv 2:最終ログイン 3:フォロー登録順 </summary>
    [SerializeField,Header( "並び替えチェックボックスボタン/ 0:プレイヤーLv 1:愛刀巫剣Lv 2:最終ログイン 3:フォロー登録順" )]
    private ButtonCtrl[]  m_SortCheckBoxButtons   = new ButtonCtrl[(int)SortType.Max];

    /// <summary> 並び替えチェックボックスボタンテキスト/
    ///           0:プレイヤーLv 1:愛刀巫剣Lv 2:最終ログイン 3:フォロー登録順 </summary>
    [SerializeField, Header("並び替えチェックボックスボタンテキスト/ 0:プレイヤーLv 1:愛刀巫剣Lv 2:最終ログイン 3:フォロー登録順")]
    private Text[]  m_SortCheckBoxButtonTexts   = new Text[(int)SortType.Max];

    /// <summary> フォロー登録順文字 </summary>
    [SerializeField, Header( "フォロー登録順文字" )]
    private GameObject  m_FollowRegistationOrder;

    /// <summary> 表示 ON/OFFチェックボックスボタン/ 0:ブラックリスト </summary>
    [SerializeField, Header("表示 ON/OFFチェックボックスボタン/ 0:ブラックリスト")]
    private ButtonCtrl[] m_SwitchViewCheckBoxButtons = new ButtonCtrl[(int)SwitchViewType.Max];

    /// <summary> 表示 ON/OFFチェックボックスボタンテキスト/ 0:ブラックリスト </summary>
    [SerializeField, Header("表示 ON/OFFチェックボックスボタンテキスト/ 0:ブラックリスト")]
    private Text[] m_SwitchViewCheckBoxButtonTexts = new Text[(int)SwitchViewType.Max];

    /// <summary> チェックボックスの画像/ 0:ON 1:OFF </summary>
    [SerializeField,Header( "チェックボックスの画像/ 0:ON 1:OFF" )]
    private Sprite[]      m_CheckBoxSprites = new Sprite[(int)CheckBoxType.Max];

    /// <summary> フォローＵＩコントローラ </summary>
    private SQ_FollowCtrl       m_SQ_FollowCtrl;

    // アニメーション終了時に行う処理
    private Action  m_OnAnimComplete;

    // 開くリクエスト
    private bool    m_OpenRq;

    // 閉じるリクエスト
    private bool    m_CloseRq;

    // 開く終了リクエスト
    private bool    m_OpenCompleteRq;

    // 閉じるの終了リクエスト
    private bool    m_CloseCompleteRq;


    /// <summary> 編集中のフォロー並び替え設定値 </summary>
    private FollowSortVO    m_EditingFollowSortVO;



    /// <summary> フォローＵＩコントローラを受け取る </summary>
    public void     Init( SQ_FollowCtrl sq_FollowCtrl )
    {
        // Must run before OpenSortDialog or CopyTempSortVOToSVO, which read the live sort settings
        // through this reference.
        this.m_SQ_FollowCtrl = sq_FollowCtrl;

        this.m_SortSelectorTitle.text = text_mast_Proxy.Get_string( "FOLLOW_SORT_KIND" );
        // Fixed indices 0 to 3 follow SortType order, so the serialized text array needs at least
        // four entries.
        this.m_SortCheckBoxButtonTexts[0].text = text_mast_Proxy.Get_string( "PLAYER_LEVEL" );
        this.m_SortCheckBoxButtonTexts[1].text = text_mast_Proxy.Get_string( "FOLLOW_FAVORITE_CHARA_LV" );
        this.m_SortCheckBoxButtonTexts[2].text = text_mast_Proxy.Get_string( "FOLLOW_LAST_LOGIN_TIME" );
        this.m_SortCheckBoxButtonTexts[3].text = text_mast_Proxy.Get_string( "FOLLOW_REGISTASION_ORDER" );

        this.m_DisplaySelectorTitle.text = text_mast_Proxy.Get_string( "FOLLOW_DISPLAY_ON/OFF" );
        this.m_SwitchViewCheckBoxButtonTexts[0].text = text_mast_Proxy.Get_string( "FOLLOW_DISPLAY_BLACKLIST_RAGISTRATION" );
    }




    //===============================================
    /**
    *  @brief      初期化
    */
    protected override void Awake()
    {
        // m_EditingFollowSortVO exists from Awake on, so SetDisplays and the checkbox handlers
        // have a VO to read even before the first open.
        base.Awake();

        /// インスタンスの初期化
        this.m_EditingFollowSortVO = new FollowSortVO();
    }


    /// <summary> ソートダイアログを開く </summary>
    public void OpenSortDialog()
    {
        // 編集中のソートＶＯに、現在のソートVOをコピー
        this.m_EditingFollowSortVO.Copy( this.m_SQ_FollowCtrl.m_FollowSortVO );

        // The registration-order choice is shown only on the Follow and Follower tabs; on any
        // other tab both its label and its checkbox are hidden.
        if( this.m_SQ_FollowCtrl.GetViewTabType() == FollowUICtrl.FollowViewType.Follow ||
            this.m_SQ_FollowCtrl.GetViewTabType() == FollowUICtrl.FollowViewType.Follower )
        {
            this.m_FollowRegistationOrder.SetActive( true );
            this.m_SortCheckBoxButtons[(int)SortType.FollowRegistationOrder].gameObject.SetActive( true );
        }
        else
        {
            this.m_FollowRegistationOrder.SetActive( false );
            this.m_SortCheckBoxButtons[(int)SortType.FollowRegistationOrder].gameObject.SetActive( false );
        }

        // Checkbox images are refreshed from the edit copy before the open animation is requested,
        // so the dialog appears already showing the current settings.
        this.SetDisplays();

        this.OpenRq();
    }


    /// <summary> 編集中のソートVOを初期値に戻し、表示を更新する </summary>
    public void ResetEditingSortVO()
    {
        // A fresh default VO replaces the edit copy; the settings held by SQ_FollowCtrl are
        // untouched until CopyTempSortVOToSVO runs.
        this.m_EditingFollowSortVO = new FollowSortVO();
        this.SetDisplays();
    }


    /// <summary> 表示更新 </summary>
    public void SetDisplays()
    {
        // 並び替え方法チェックボックスボタンの表示更新
        for( int i = 0; i < this.m_SortCheckBoxButtons.Length; ++i )
        {
            // m_SortKind is compared with the array index, which relies on SortType values
            // matching button order. The chosen kind is made non-interactive so pressing it again
            // does nothing, while every other button stays pressable. Example: m_SortKind 2 checks
            // LastLogin and unchecks 0, 1 and 3.
            if( i == this.m_EditingFollowSortVO.m_SortKind )
            {
                this.m_SortCheckBoxButtons[i].SetImageSprite( this.m_CheckBoxSprites[(int)CheckBoxType.On] );
                this.m_SortCheckBoxButtons[i].SetInteractiveNoChangeColor( false );
            }
            else
            {
                this.m_SortCheckBoxButtons[i].SetImageSprite( this.m_CheckBoxSprites[(int)CheckBoxType.Off] );
                this.m_SortCheckBoxButtons[i].SetInteractiveNoChangeColor( true );
            }
        }

        // 表示設定チェックボックスボタンの表示更新
        for( int i = 0; i < this.m_SwitchViewCheckBoxButtons.Length; ++i )
        {
            // View filters only swap sprites and stay clickable; m_ViewFilter must have at least
            // as many entries as there are switch buttons.
            if ( this.m_EditingFollowSortVO.m_ViewFilter[i] )
            {
                this.m_SwitchViewCheckBoxButtons[i].SetImageSprite(this.m_CheckBoxSprites[(int)CheckBoxType.On]);
            }
            else
            {
                this.m_SwitchViewCheckBoxButtons[i].SetImageSprite(this.m_CheckBoxSprites[(int)CheckBoxType.Off]);
            }
        }
    }



    /// <summary> 並び替えチェックボックスボタン取得 </summary>
    public ButtonCtrl GetSortCheckBoxButton( SortType type )
    {
        return this.m_SortCheckBoxButtons[(int)type];
    }

    /// <summary>表示設定切り替えチェックボックスボタン取得 </summary>
    public ButtonCtrl GetSwitchViewCheckBoxButton( SwitchViewType type )
    {
        return this.m_SwitchViewCheckBoxButtons[(int)type];
    }


    /// <summary> 指定したチェックボックスをアクティブ状態にする </summary>
    public void  SetSelectSortCheckBoxActive( SortType type )
    {
        // 選択した種類を編集中ソートVOに
        this.m_EditingFollowSortVO.m_SortKind = (int)type;

        // 選択した種類以外のチェックボックスに非アクティブ状態にする
        for ( int i = 0; i < this.m_SortCheckBoxButtons.Length; ++i )
        {
            // Same result as SetDisplays for the sort group, but the new kind is written into the
            // edit copy first, so exactly one checkbox in the group ends up checked.
            if ( i != (int)type )
            {
                this.m_SortCheckBoxButtons[i].SetImageSprite( this.m_CheckBoxSprites[(int)CheckBoxType.Off] );
                this.m_SortCheckBoxButtons[i].SetInteractiveNoChangeColor( true );
            }
        }

        // 指定したチェックボックスをアクティブ状態にする
        this.m_SortCheckBoxButtons[(int)type].SetImageSprite( this.m_CheckBoxSprites[(int)CheckBoxType.On] );
        this.m_SortCheckBoxButtons[(int)type].SetInteractiveNoChangeColor( false );
    }


    /// <summary> 指定した表示設定切り替えチェックボックスのON/OFF反転処理 </summary>
    public void  SetSelectSwitchViewCheckBoxActive( SwitchViewType type )
    {
        // ON/OFF反転
        if( this.m_EditingFollowSortVO.m_ViewFilter[(int)type] == true )
        {
            // Flipping changes only the edit copy and this button's sprite; the live filter in
            // SQ_FollowCtrl changes when CopyTempSortVOToSVO copies it.
            this.m_EditingFollowSortVO.m_ViewFilter[(int)type] = false;

            this.m_SwitchViewCheckBoxButtons[(int)type].SetImageSprite( this.m_CheckBoxSprites[(int)CheckBoxType.Off] );
        }
        else
        {
            this.m_EditingFollowSortVO.m_ViewFilter[(int)type] = true;

            this.m_SwitchViewCheckBoxButtons[(int)type].SetImageSprite( this.m_CheckBoxSprites[(int)CheckBoxType.On] );
        }
    }



    /// <summary> 引数のソート情報に合わせて、引き数ソート対象リストをソートし返す </summary>
    public List<FollowDataVO>   SortList( FollowSortVO followSortVO, List<FollowDataVO> targetList )
    {
        // ソート対象リストのインスタンス取得
        List<FollowDataVO>  wkList = new List<FollowDataVO>( targetList );

        // ソート方法別にソート処理
        switch ( (SortType)followSortVO.m_SortKind )
        {
            // プレイヤーLv順
            case SortType.PlayerLv:
                // m_SortOrderMode 0 means descending; any other value sorts ascending. The same
                // rule holds for every kind below.
                if ( followSortVO.m_SortOrderMode == 0 )
                {
                    // 降順
                    wkList.Sort( D_SORT_KIND_PLAYERLV );
                }
                else
                {
                    // 昇順
                    wkList.Sort( A_SORT_KIND_PLAYERLV );
                }
                break;

            // 愛刀巫剣Lv順
            case SortType.FavoriteCharaLv:
                if ( followSortVO.m_SortOrderMode == 0 )
                {
                    // 降順
                    wkList.Sort( D_SORT_KIND_FAVCHARALV );
                }
                else
                {
                    // 昇順
                    wkList.Sort( A_SORT_KIND_FAVCHARALV );
                }
                break;

            // ログイン順
            case SortType.LastLogin:
                if ( followSortVO.m_SortOrderMode == 0 )
                {
                    // 降順
                    wkList.Sort( D_SORT_KIND_LASTLOGIN );
                }
                else
                {
                    // 昇順
                    wkList.Sort( A_SORT_KIND_LASTLOGIN );
                }
                break;
            // フォロー登録順
            case SortType.FollowRegistationOrder:
                if ( followSortVO.m_SortOrderMode == 0 )
                {
                    // 降順
                    wkList.Sort( D_SORT_KIND_FOLLOWORDER );
                }
                else
                {
                    // 昇順
                    wkList.Sort( A_SORT_KIND_FOLLOWORDER );
                }
                break;
        }

        // The caller's list is never reordered: sorting works on the copy made at the top, and
        // that copy is returned even when m_SortKind matches no case.
        return wkList;
    }


    /// <summary> 基本の常用データ型ソート関数 </summary>
    private int Base_Sort( long first, long second )
    {
        // Returns only the sign instead of subtracting, since the difference of two longs cast to
        // int could overflow or lose its sign. Example: 5 and 3 give 1, 3 and 5 give -1.
        if( first > second )
        {
            return 1;
        }
        else if( first < second )
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary> 昇順：プレイヤーの階級等による並び順 </summary>
    private int A_SORT_KIND_PLAYERLV( FollowDataVO a, FollowDataVO b )
    {
        // 階級昇順で 同レベルだったらＩＤで並び順
        int    ret = this.Base_Sort( a.rank, b.rank );
        // Equal ranks fall back to ascending user_id, so the result does not depend on List.Sort,
        // which is not a stable sort.
        if ( ret == 0 )
        {
            return this.A_SORT_KIND_ID( a, b );
        }

        return ret;
    }

    /// <summary> 降順：プレイヤーの階級等による並び順 </summary>
    private int D_SORT_KIND_PLAYERLV( FollowDataVO a, FollowDataVO b )
    {
        // Negating the whole ascending result also reverses the user_id tie-break. Example: ranks
        // 10 and 20 give -1 ascending, so here the result is 1 and the rank 20 entry comes first.
        return this.A_SORT_KIND_PLAYERLV( a, b ) * -1;
    }


    /// <summary> 昇順：愛刀・巫剣のレベルによる並び順 </summary>
    private int A_SORT_KIND_FAVCHARALV( FollowDataVO a, FollowDataVO b )
    {
        // 巫剣・愛刀レベル昇順で 同レベルだったらＩＤで並び順
        int    ret = this.Base_Sort( a.favorite_chara.level, b.favorite_chara.level );
        // Same pattern as the rank comparison: level first, then ascending user_id on ties.
        if ( ret == 0 )
        {
            return this.A_SORT_KIND_ID( a, b );
        }

        return ret;
    }

    /// <summary> 降順：愛刀・巫剣のレベルによる並び順 </summary>
    private int D_SORT_KIND_FAVCHARALV( FollowDataVO a, FollowDataVO b )
    {
        return this.A_SORT_KIND_FAVCHARALV( a, b ) * -1;
    }


    /// <summary> 昇順：最終ログインの日時による並び順 </summary>
    private int A_SORT_KIND_LASTLOGIN( FollowDataVO a, FollowDataVO b )
    {
        // 最終ログイン事の日時昇順で 同レベルだったらＩＤで並び順
        int    ret = this.Base_Sort( a.last_login_dt, b.last_login_dt );
        // Login times are compared as numbers through Base_Sort, so in this ascending form smaller
        // values come first.
        if ( ret == 0 )
        {
            return this.A_SORT_KIND_ID( a, b );
        }

        return ret;
    }

    /// <summary> 降順：最終ログインの日時による並び順 </summary>
    private int D_SORT_KIND_LASTLOGIN( FollowDataVO a, FollowDataVO b )
    {
        return this.A_SORT_KIND_LASTLOGIN( a, b ) * -1;
    }


    /// <summary> 昇順：フォローした日時による並び順 </summary>
    private int A_SORT_KIND_FOLLOWORDER(FollowDataVO a, FollowDataVO b)
    {
        // フォロー事の日時昇順で 同レベルだったらＩＤで並び順
        int ret = this.Base_Sort(a.follow_dt, b.follow_dt);
        // follow_dt is compared the same way; the dialog offers this kind only on the Follow and
        // Follower tabs, but SortList accepts it for any list.
        if (ret == 0)
        {
            return this.A_SORT_KIND_ID(a, b);
        }

        return ret;
    }

    /// <summary> 降順：フォローした日時による並び順 </summary>
    private int D_SORT_KIND_FOLLOWORDER(FollowDataVO a, FollowDataVO b)
    {
        return this.A_SORT_KIND_FOLLOWORDER(a, b) * -1;
    }

    /// <summary> 共通：ＩＤによる並び順 </summary>
    private int A_SORT_KIND_ID( FollowDataVO a, FollowDataVO b )
    {
        // The final tie-break; two entries with the same user_id compare as equal and may end in
        // either order.
        return this.Base_Sort( a.user_id, b.user_id );
    }


    /// <summary> テンポラリのソートVOの修正がSVOと違うかどうか、コピーしSVOに代入 </summary>
    public bool CopyTempSortVOToSVO()
    {
        // Starts true and becomes false when any setting differs, so the return value means the
        // edited settings matched the live ones.
        bool    retf = true;

        // 並び替え種類が変わっているか
        if ( this.m_EditingFollowSortVO.m_SortKind != this.m_SQ_FollowCtrl.m_FollowSortVO.m_SortKind )
        {
            retf = false;
        }

        // 並び替え順が変わっているか
        if ( this.m_EditingFollowSortVO.m_SortOrderMode != this.m_SQ_FollowCtrl.m_FollowSortVO.m_SortOrderMode )
        {
            retf = false;
        }

        // フィルター設定が変わっているか
        for( int i = 0; i < this.m_EditingFollowSortVO.m_ViewFilter.Count; ++ i )
        {
            // Indexes the live filter by the edit copy's count, so both lists must be at least
            // that long; every entry is checked even after a difference is found.
            if ( this.m_EditingFollowSortVO.m_ViewFilter[i] != this.m_SQ_FollowCtrl.m_FollowSortVO.m_ViewFilter[i] )
            {
                retf = false;
            }
        }
       

        // The copy happens whether or not anything differed, so after this call both VOs hold the
        // same settings.
        this.m_SQ_FollowCtrl.m_FollowSortVO.Copy( this.m_EditingFollowSortVO );

        return retf;
    }



    /// <summary> リクエスト開く　※アニメーション状態に依存した動作処理を行わない時に使用 </summary>
    public void OpenRq( Action onComplete = null )
    {
        // Plays a common sound effect and pushes a back-key callback; CloseRq pops it, so each
        // OpenRq needs one matching CloseRq to keep the back-key stack balanced.
        SA.m_SoundManagerCtrl.PlayCommonSE( 5 );

        // バックキーで閉じる
        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback( () =>
        {
            SA.m_SoundManagerCtrl.PlayCommonSE( 6 );
            this.CloseRq();
        } );

        // Only flags are set here; Update fires the Open trigger once the animator has settled in
        // CloseLoop. Clearing m_CloseRq cancels a close that has not started yet.
        this.m_OpenRq = true;
        this.m_CloseRq = false;

        // The callback slot is shared with CloseRq, so a later request replaces a callback that
        // has not fired yet.
        this.m_OnAnimComplete = onComplete;
        this.m_OpenCompleteRq = true;
    }

    /// <summary> すでに開いているか </summary>
    public bool IsOpen()
    {
        // Any transition on layer 0 counts as not open, so this is true only when the animator has
        // settled in the OpenLoop state.
        if ( this.m_Animator.IsInTransition(0) == true )
        {
            return false;
        }

        if ( this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName( "OpenLoop" ) == true )
        {
            return true;
        }

        return false;
    }


    /// <summary> 開く </summary>
    public void Open()
    {
        // Fires the trigger without checking state; Update calls it only after IsClose has
        // returned true.
        this.m_Animator.SetTrigger( "Open" );
    }

    /// <summary> リクエスト閉じる　※アニメーション状態に依存した動作処理を行わない時に使用 </summary>
    public void CloseRq( Action onComplete = null )
    {
        // Pops the back-key callback pushed by OpenRq, also when this call comes from that
        // callback itself.
        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();

        this.m_CloseRq = true;
        this.m_OpenRq = false;

        this.m_OnAnimComplete = onComplete;
        this.m_CloseCompleteRq = true;
    }

    /// <summary> すでに閉じているか </summary>
    public bool IsClose()
    {
        if ( this.m_Animator.IsInTransition( 0 ) == true )
        {
            return false;
        }

        // Closed means settled in CloseLoop; a transition or any other state returns false.
        if ( this.m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "CloseLoop" ) == true )
        {
            return true;
        }

        return false;
    }

    /// <summary> 閉じる </summary>
    public void Close()
    {
        // Called by Update only once IsOpen has returned true.
        this.m_Animator.SetTrigger( "Close" );
    }



    /// <summary> 開く閉じるリクエスト対応　※アニメーション状態に依存した動作処理を行わない時に使用 </summary>
    private void Update()
    {
        // Each frame, a pending open waits for the settled CloseLoop state and a pending close
        // waits for OpenLoop, so a request made mid-animation is deferred rather than dropped.
        if ( this.m_OpenRq == true )
        {
            if ( this.IsClose() == true )
            {
                this.Open();

                this.m_OpenRq = false;
            }
        }

        if ( this.m_CloseRq == true )
        {
            if ( this.IsOpen() == true )
            {
                this.Close();

                this.m_CloseRq = false;
            }
        }

        if( this.m_OpenCompleteRq == true )
        {
            // With no callback the completion flag is cleared at once; otherwise the callback runs
            // once, on the first frame the dialog is fully open, and is then cleared.
            if( this.m_OnAnimComplete != null )
            {
                if ( this.IsOpen() == true )
                {
                    this.m_OnAnimComplete();
                    this.m_OnAnimComplete = null;
                    this.m_OpenCompleteRq = false;
                }
            }
            else
            {
                this.m_OpenCompleteRq = false;
            }
        }

        if( this.m_CloseCompleteRq == true )
        {
            // Close completion mirrors the open case: it waits for IsClose before running the
            // shared callback and clearing it.
            if( this.m_OnAnimComplete != null )
            {
                if ( this.IsClose() == true )
                {
                    this.m_OnAnimComplete();
                    this.m_OnAnimComplete = null;
                    this.m_CloseCompleteRq = false;
                }
            }
            else
            {
                this.m_CloseCompleteRq = false;
            }
        }
    }
}
