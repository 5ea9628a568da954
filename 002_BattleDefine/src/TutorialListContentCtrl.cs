/*
 * One tutorial list row: it shows a text and, when clicked, passes the index given in Init back to
 * the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialListContentCtrl : MonoBehaviour {
  [SerializeField]
  private Text m_Text;

  private int m_Index;
  private System.Action<int> m_CallbackButton;

  //--------------------------------------------------.

  public void Init(int index, string text, System.Action<int> callbackButton) {
    m_Index = index;
    m_Text.text = text;
    m_CallbackButton = callbackButton;
  }//Init ( , , )
  //--------------------------------------------------.

  public void OnClickButton() {
    // Clicks do nothing until Init has supplied a non-null callback.
    if (m_CallbackButton != null) {
      m_CallbackButton(m_Index);
    }
  }//OnClickButton
}//TutorialListContentCtrl
