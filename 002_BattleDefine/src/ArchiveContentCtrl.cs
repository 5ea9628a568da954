/*
 * Drives one sound or movie row in the archive content list. Set stores the entry, asks the sound
 * manager whether its file is already playing, and applies that state through
 * UpdateViewByPlayState. That method swaps the play icon, background and subtitle outline color
 * using index 0 for stopped and 1 for playing, and starts or stops both telops. While playing,
 * Update restarts the two telops together once neither is still scrolling. Click handling passes
 * the row itself back, so the listener can read ContentVO and call UpdateViewByPlayState.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchiveContentCtrl : MonoBehaviour
{
    // スライドコンテンツ
    [SerializeField]
    private SlideContentCtrl m_SlideCtrl = null;

    // ボタンコントローラー
    [SerializeField]
    private ButtonCtrl m_ButtonCtrl = null;

    // 背景Sprite
    [SerializeField]
    private Sprite[] m_BackGroundSprites = null;
    // 背景画像
    [SerializeField]
    private Image m_BackGroundImage = null;

    // ボタンSpriteリスト
    [SerializeField]
    private Sprite[] m_PlayImageSprites = null;
    // ボタン画像
    [SerializeField]
    private Image m_PlayImage = null;

    // カテゴリSpriteリスト
    [SerializeField]
    private Sprite[] m_CategorySprites = null;
    // カテゴリ画像
    [SerializeField]
    private Image m_CategoryImage = null;

    // ミニタイトルテキスト
    [SerializeField]
    private Text m_SubTitleText = null;
    // ミニタイトルのアウトライン
    [SerializeField]
    private UiOutline2D m_SubTitleTextOutline = null;

    /// <summary>タイトルトランスフォーム</summary>
    [SerializeField]
    private RectTransform m_TitleTransform = null;

    /// <summary>テロップ範囲のトランスフォーム</summary>
    [SerializeField]
    private RectTransform m_TickerRangeTransform = null;

    /// <summary>タイトルのテロップ</summary>
    [SerializeField]
    private TelopCtrl m_TitleTelopCtrl = null;
    /// <summary>ミニタイトルのテロップ</summary>
    [SerializeField]
    private TelopCtrl m_SubTitleTelopCtrl = null;

    // ミニタイトルのマスク
    [SerializeField]
    private RectMask2D m_SubTitleMask = null;

    /// <summary>ミニタイトルのアウトライン色リスト</summary>
    [SerializeField]
    private Color32[] m_SubTitleTextOutlineColor = new Color32[2];

    // 再生状態
    private bool m_IsPlay = false;

    /// <summary>
    /// ArchiveContentVO
    /// </summary>
    public ArchiveContentVO ContentVO { get; private set; }

    private void Awake()
    {
        // The subtitle mask is switched on at startup so the scrolling subtitle is clipped to its
        // area.
        m_SubTitleMask.enabled = true;
    }

    /// <summary>
    ///  セッティング
    /// </summary>
    public void Set(ArchiveContentVO vo, System.Action<ArchiveContentCtrl> callback)
    {
        ContentVO = vo;

        m_IsPlay = false;
        if (vo.IsBGM)
        {
            // BGM and SE are checked separately; if an entry counts as both, the SE result below
            // replaces this one.
            m_IsPlay = SA.m_SoundManagerCtrl.IsPlayBGMbyName(vo.filename);
        }

        if (vo.IsSE)
        {
            m_IsPlay = SA.m_SoundManagerCtrl.IsPlaySEbyName(vo.filename);
        }

        // The view is refreshed before the category and titles are set, covering rows reused from
        // other entries.
        UpdateViewByPlayState(m_IsPlay);

        // カテゴリセッティング
        if (vo.IsSoundContent)
        {
            // サウンド
            m_CategoryImage.sprite = m_CategorySprites[0];
        }
        else if (vo.IsMovieContent)
        {
            // ムービー
            m_CategoryImage.sprite = m_CategorySprites[1];
        }
        else
        {
            m_CategoryImage.enabled = false;
        }

        m_ButtonCtrl.SetTitle(vo.main_title_text);
        // The subtitle is cleared first so a reused row does not keep the previous entry's text
        // when the new one has none.
        m_SubTitleText.text = string.Empty;
        if (vo.sub_title_text.IsNullOrNullStringOrEmpty() == false)
        {
            m_SubTitleText.text = vo.sub_title_text;
        }

        // ボタンの押下を行った場合の動作設定
        m_ButtonCtrl.SetOnPointerClickCallback(() =>
        {
            // The row passes itself rather than its data so the listener can update this row's
            // play state.
            callback(this);
        });
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // 再生していなければ、何もしない
        if (!m_IsPlay)
        {
            return;
        }

        // タイトルテロップが動いているければ、何もしない
        if (m_TitleTelopCtrl.IsNeedsScroll() && m_TitleTelopCtrl.MoveState != TelopCtrl.STATE.END)
        {
            return;
        }

        // サブタイトルテロップが動いているければ、何もしない
        if (m_SubTitleTelopCtrl.IsNeedsScroll() && m_SubTitleTelopCtrl.MoveState != TelopCtrl.STATE.END)
        {
            return;
        }

        // テロップを動かす
        m_TitleTelopCtrl.Play();
        m_SubTitleTelopCtrl.Play();
    }

    /// <summary>
    /// 再生状態によって、表示を更新
    /// </summary>
    public void UpdateViewByPlayState(bool isPlay)
    {
        m_IsPlay = isPlay;
        // 再生ボタン
        m_PlayImage.sprite = m_IsPlay ? m_PlayImageSprites[1] : m_PlayImageSprites[0];
        // 背景
        m_BackGroundImage.sprite = m_IsPlay ? m_BackGroundSprites[1] : m_BackGroundSprites[0];
        // ミニタイトルのテキスト
        m_SubTitleTextOutline.Color = m_IsPlay == false ? m_SubTitleTextOutlineColor[0] : m_SubTitleTextOutlineColor[1];

        // テロップの処理
        if (m_IsPlay)
        {
            m_TitleTelopCtrl.Play();
            m_SubTitleTelopCtrl.Play();
        }
        else
        {
            m_TitleTelopCtrl.Stop();
            m_SubTitleTelopCtrl.Stop();
        }
    }

    /// <summary>
    /// スライドコンテンツ情報を取得
    /// </summary>
    public SlideContentCtrl GetSlideContent()
    {
        return m_SlideCtrl;
    }
}
