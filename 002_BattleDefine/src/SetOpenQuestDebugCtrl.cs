/*
 * Debug panel with chapter ID and quest ID input fields and a Set button. Awake registers it in SA
 * and hides it, OnOffToggle flips its visibility and IsShow reports whether it is visible.
 */
using UnityEngine;
using UnityEngine.UI;

//  クエストのアンロックデバッグ
public class SetOpenQuestDebugCtrl : MonoBehaviour
{
  //chapter_idの入力するフィールド
  [SerializeField]
  [Header("chapter_idの入力欄")]
  InputField m_ChapterInputField;

  //quest_idの入力するフィールド
  [SerializeField]
  [Header("quest_idの入力欄")]
  InputField m_QuestInputField;

  //Setボタン
  [SerializeField]
  [Header("Setボタン")]
  private Button m_SetButton;

  //--------------------------------------------------.

  // Use this for initialization
  void Awake ()
  {
    //キャッシュに登録
    SA.m_SetOpenQuestDebugCtrl = this;

    //初期化は非アクティブ状態で
    gameObject.SetActive (false);
    return;
  }//Awake ()
  //--------------------------------------------------.

  //表示状態を変える
  public void OnOffToggle ()
  {
    // Checks activeInHierarchy, so under an inactive parent the toggle activates this object
    // instead of hiding it, and IsShow stays false.
    if ( gameObject.activeInHierarchy == true )
    {
      gameObject.SetActive (false);
    }
    else
    {
      gameObject.SetActive (true);
    }
    return;
  }//OnOffToggle

  public bool IsShow ()
  {
    return gameObject.activeInHierarchy;
  }

}//SetOpenQuestDebugCtrl
