using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チップ説明
/// </summary>
public class TipDescriptionCtrl : MonoBehaviour
{
    //=====================================================
    // SerializeField
    //=====================================================

    /// <summary>
    /// Tipタイトル
    /// </summary>
    [SerializeField]
    private Text m_TextTipTitle = null;

    /// <summary>
    /// Tip説明
    /// </summary>
    [SerializeField]
    private Text m_TextTipDescription = null;


    //=====================================================
    // Method
    //=====================================================

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="vo"></param>
    public void Init(
         loading_tips_mast_VO vo
        )
    {
        // タイトル
        m_TextTipTitle.text = vo.title.ToCorrectLine();
        // 説明
        m_TextTipDescription.text = vo.message.ToCorrectLine();
    }

}
