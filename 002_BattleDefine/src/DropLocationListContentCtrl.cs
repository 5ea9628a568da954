/*
 * Fills one entry of a drop-location list for a battle quest or a request, setting the type, title
 * and name labels and the transition button. For a quest, UpdateContent reads the chapter, quest
 * and event master records, keeps the jump target in fields, and points the button at
 * TransitionQuestPageCallback, which stores that target as JSON in PlayerPrefsEx before calling
 * the given callback. For a request, the button calls the given callback directly and nothing is
 * saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using MiniJSON;

public class DropLocationListContentCtrl : MonoBehaviour
{
    #region Serialize Field

    [SerializeField]
    [Header("タイプ")]
    private Text m_TypeText;

    [SerializeField]
    [Header("タイトル")]
    private Text m_TitleText;

    [SerializeField]
    [Header("名前")]
    private Text m_NameText;

    [SerializeField]
    [Header("シーン遷移用ボタン")]
    private ButtonCtrl m_TransitionButton;

    #endregion

    /// <summary>
    /// Set by the quest overload of UpdateContent; if a null callback was passed there, a click
    /// only logs an error and saves nothing.
    /// </summary>
    private Action m_GoToQuestPageCallback;

    /// <summary>
    /// Jump target saved on click; chapterType is "N" for a normal chapter and "S" when the chapter
    /// has an event record, and eventId stays empty in the normal case.
    /// </summary>
    private string chapterId = string.Empty;
    private string chapterType = string.Empty;
    private string questId = string.Empty;
    private int difficulty;
    private string eventId = string.Empty;

    private BaseDebug m_BaseDebug = new BaseDebug();

    private void TransitionQuestPageCallback()
    {
        if (m_GoToQuestPageCallback == null)
        {
            m_BaseDebug.LogError("引数のコールバックがnullです");
            return;
        }

        // These key names are the stored format of the jump info under
        // OutGameConst.key_SaveJumpQuestInfo; renaming one changes what gets saved.
        string tJsonText = Json.Serialize(
            new Dictionary<string, object> {
                {"chapter_id",  chapterId},
                {"chapter_type", chapterType},
                {"quest_id", questId},
                {"difficulty", difficulty},
                {"event_id", eventId},
            });

        m_BaseDebug.LogFormat("遷移先情報 {0}", tJsonText);

        PlayerPrefsEx.SetString(OutGameConst.key_SaveJumpQuestInfo, tJsonText);
        // Saved before the callback runs so the jump info is already stored when the page change
        // starts.
        PlayerPrefsEx.Save();

        m_GoToQuestPageCallback.Invoke();
    }

    public void UpdateContent(DropLocationListToQuestVO vo, Action goToQuestPageCallback, string buttonName, string normalQuestName, string difficultyName)
    {
        battle_chapter_mast_VO t_battle_chapter_mast_VO = battle_chapter_mast_Proxy.Get_battle_chapter_VO_From_id(vo.chapter_id);
        battle_quest_mast_VO t_battle_quest_mast_VO = battle_quest_mast_Proxy.Get_battle_quest_VO_From_id(vo.chapter_id, vo.quest_id);
        event_control_mast_VO t_event_control_mast_VO = event_control_mast_Proxy.GetEventControlMastFromChapterId(vo.chapter_id);

        chapterId = vo.chapter_id;
        questId = vo.quest_id;
        difficulty = vo.dificality;

        // No event record for the chapter means a normal quest, labelled with the caller's
        // normalQuestName.
        if (t_event_control_mast_VO == null)
        {
            this.eventId = string.Empty;
            this.chapterType = "N";
            m_TypeText.text = normalQuestName;
        }
        else
        {
            this.eventId = t_event_control_mast_VO.event_id;
            this.chapterType = "S";
            m_TypeText.text = t_event_control_mast_VO.event_name;
            // For event types U, E5 and E6 the difficulty suffix is dropped, so the name line
            // shows the quest name followed by a single space.
            if (t_event_control_mast_VO.event_type == "U" ||
                t_event_control_mast_VO.event_type == "E5" ||
                t_event_control_mast_VO.event_type == "E6")
            {
                difficultyName = string.Empty;
            }
        }
        m_TitleText.text = t_battle_chapter_mast_VO.chapter_name;
        m_NameText.text = string.Format("{0} {1}", t_battle_quest_mast_VO.quest_name, difficultyName);

        m_GoToQuestPageCallback = goToQuestPageCallback;

        m_TransitionButton.SetOnPointerClickCallback(TransitionQuestPageCallback, null);
        m_TransitionButton.SetTitle(buttonName);
    }

    /// <summary>
    /// Request entries show no name line and save no jump info; the caller's callback is wired to
    /// the button as is.
    /// </summary>
    public void UpdateContent(DropLocationListToRequestVO vo, Action goToRequestPageCallback, string buttonName)
    {
        request_type_mast_VO t_request_type_mast_VO = request_type_mast_Proxy.Get_request_type_mast_VO(vo.request_type_id);
        request_mast_VO t_request_mast_VO = request_mast_Proxy.Get_request_mast_VO(vo.request_type_id, vo.request_id);

        m_TypeText.text = t_request_type_mast_VO.request_type_name;
        m_TitleText.text = t_request_mast_VO.request_name;

        m_NameText.text = string.Empty;

        m_TransitionButton.SetOnPointerClickCallback(goToRequestPageCallback, null);
        m_TransitionButton.SetTitle(buttonName);
    }
}
