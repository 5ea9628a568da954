/*
 * One row of the chapter list. Init shows a chapter's id and name on two lines and keeps the id.
 * Pressing the row passes that id to the callback supplied by the list, and does nothing if no
 * callback was supplied.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チャプター選択肢Content
/// </summary>
public class BattleChapterContentDebugCtrl : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    private System.Action<string> m_CallbackContent;

    private string m_ChapterId;

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(battle_chapter_mast_VO mast, System.Action<string> callbackContent)
    {
        m_ChapterId = mast.chapter_id;
        m_Text.text = mast.chapter_id + "\n" + mast.chapter_name;
        m_CallbackContent = callbackContent;
    }
    /// <summary>
    /// コンテンツを押下したとき
    /// </summary>
    public void OnClickContent()
    {
        if (m_CallbackContent == null)
        {
            return;
        }
        m_CallbackContent(m_ChapterId);
    }
}
