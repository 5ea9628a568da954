/*
 * Drives one chapter row in the archive chapter list. Set fills the number, title and description
 * from the chapter master record found by id, and makes the button interactive or not. The three
 * color setters restyle the outline and gradient of each text. ArchiveChapterListCtrl calls the
 * color setters and Set on every recycled row, so each call overwrites what an earlier item left
 * behind.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchiveChapterContentCtrl : MonoBehaviour
{
    // スライドコンテンツ
    [SerializeField]
    private SlideContentCtrl m_SlideCtrl = null;

    // ボタンコントローラー
    [SerializeField]
    private ButtonCtrl m_ButtonCtrl = null;

    // 章番号テキスト
    [SerializeField]
    private Text m_ChapterNumberText = null;
    // 章番号のアウトライン
    [SerializeField]
    private UiOutline2D m_NumberOutline = null;
    // 章番号のグラデーション
    [SerializeField]
    private GradientColor m_NumberGradient = null;

    // 章のタイトル
    [SerializeField]
    private Text m_ChapterTitleText = null;
    // アウトライン
    [SerializeField]
    private UiOutline2D m_TitleOutline = null;
    // グラデーション
    [SerializeField]
    private GradientColor m_TitleGradient = null;

    // 章のテキスト
    [SerializeField]
    private Text m_ChapterDescText = null;
    // アウトライン
    [SerializeField]
    private UiOutline2D m_DescOutline = null;


    /// <summary>
    ///  章番号
    /// </summary>
    public int index { get; private set; }


    /// <summary>
    /// セッティング
    /// </summary>
    public void Set(int indexNo, string chapterId, bool enable, System.Action<int> callback)
    {
        index = indexNo;

        // All three texts come from the master record matched by chapterId.
        var chapterVo = battle_chapter_mast_Proxy.Get_battle_chapter_VO_From_id(chapterId);
        m_ChapterNumberText.text = chapterVo.chapter_no;
        m_ChapterTitleText.text = chapterVo.chapter_name;
        m_ChapterDescText.text = chapterVo.chapter_desc;

        m_ButtonCtrl.SetInteractive(enable);
        // The click callback is attached only for enabled rows; locked chapters get a
        // non-interactive button and no new handler.
        if (enable)
        {
            m_ButtonCtrl.SetOnPointerClickCallback(() =>
            {
                // The handler reads the index property when clicked, so it reports the index from
                // the most recent Set.
                callback(index);
            });
        }
    }

    /// <summary>
    /// 章番号のカラーセッティング
    /// </summary>
    public void SetNumberColor(Color32 outline, Color top, Color bottom)
    {
        m_NumberOutline.Color = outline;
        m_NumberGradient.colorTop = top;
        m_NumberGradient.colorBottom = bottom;
    }
    
    /// <summary>
    /// 章のタイトルのカラーセッティング
    /// </summary>
    public void SetTitleColor(Color32 outline, Color top, Color bottom)
    {
        m_TitleOutline.Color = outline;
        m_TitleGradient.colorTop = top;
        m_TitleGradient.colorBottom = bottom;
    }

    /// <summary>
    /// 章のテキストのカラーセッティング
    /// </summary>
    public void SetDescColor(Color32 outline, Color text)
    {
        m_ChapterDescText.color = text;
        m_DescOutline.Color = outline;
    }

    /// <summary>
    /// スライドコンテンツ情報を取得
    /// </summary>
    public SlideContentCtrl GetSlideContent()
    {
        return m_SlideCtrl;
    }
}
