/*
 * One row of the tips list: Init labels it with its tips ID and keeps a callback, which a click
 * calls with that same ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsContentDebugCtrl : MonoBehaviour {
  [SerializeField]
  private Text m_Text;

  private System.Action<uint> m_CallbackContent;
  private uint m_TipsId;

  //--------------------------------------------------.

  //情報を設定する
  public void Init (uint tips_id , System.Action<uint> callbackContent)
  {
    m_TipsId = tips_id;
    // A tips_id of 12 displays as tips_id_12.
    m_Text.text = string.Format ("tips_id_{0}", tips_id);

    m_CallbackContent = callbackContent;
  }

  /// <summary>
  /// 押下処理
  /// </summary>
  public void OnClickContent()
  {
    // コールバックが登録されていれば呼び出す
    if (m_CallbackContent == null){return;}
    m_CallbackContent(m_TipsId);
  }//OnClickContent
  //--------------------------------------------------.
}// TipsContentDebugCtrl
