/*
 * Drives one main archive button: Init sets its label and makes a click report the stored type
 * number to the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchiveMainContentCtrl : MonoBehaviour
{
    // ボタンコントローラー
    [SerializeField]
    private ButtonCtrl m_ButtonCtrl = null;
    
    // タイプ
    private int m_Type;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int type, string buttonText, System.Action<int> callback)
    {
        // タイプ
        m_Type = type;

        // ボタン生成
        m_ButtonCtrl.SetTitle(buttonText);
        m_ButtonCtrl.SetOnPointerClickCallback(() =>
        {
            // m_Type is read at click time, so a later Init on the same button changes what is
            // reported.
            callback(m_Type);
        });
    }
}
