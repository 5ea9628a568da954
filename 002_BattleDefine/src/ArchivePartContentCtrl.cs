/*
 * Drives one part row with an image: Set shows the given sprite and binds the button to report
 * this row's index to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchivePartContentCtrl : MonoBehaviour
{
    // スライドコンテンツ
    [SerializeField]
    private SlideContentCtrl m_SlideCtrl = null;

    // ボタンコントローラー
    [SerializeField]
    private ButtonCtrl m_ButtonCtrl = null;

    // 内容イメージ
    [SerializeField]
    private Image m_ContentImage = null;


    /// <summary>
    ///  番号
    /// </summary>
    public int index { get; private set; }


    /// <summary>
    /// セッティング
    /// </summary>
    public void Set(int indexNo, Sprite sprite, System.Action<int> callback)
    {
        index = indexNo;
        // スプライト
        m_ContentImage.sprite = sprite;

        m_ButtonCtrl.SetOnPointerClickCallback(() =>
        {
            // The handler reads the index property when clicked, so it reports whatever the latest
            // Set assigned to this row.
            callback(index);
        });
    }

    /// <summary>
    /// スライドコンテンツ情報を取得
    /// </summary>
    public SlideContentCtrl GetSlideContent()
    {
        return m_SlideCtrl;
    }
}
