/*
 * Fills a sortie-history row for one quest: the quest name, plus up to three character icons each
 * for the last party and the clearing party. Make looks up both parties' character ID lists and
 * passes each one to CharaIconSetting, which takes icon controllers from the shared pool the first
 * time a slot needs one and keeps them for later calls. ReturnPoolIcon hands every held icon back
 * to the pool, and OnDestroy calls it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SortieHistoryContentCtrl : MonoBehaviour
{
    //エリア名
    [SerializeField] private Text m_AreaText = null;
    //前回編成用ヘッダーテキスト
    [SerializeField] private Text m_LastPartyHeaderText = null;
    //クリア編成用ヘッダーテキスト
    [SerializeField] private Text m_ClearPartyHeaderText = null;
    //アイコンを生成する親(前回編成)
    [SerializeField] private RectTransform[] m_LastPartyIconParents = new RectTransform[3];
    //アイコンを生成する親(クリア編成)
    [SerializeField] private RectTransform[] m_ClearPartyIconParents = new RectTransform[3];

    //キャラアイコン群(前回編成)
    private cItemIconController[] m_LastPartyIcons = new cItemIconController[3];
    //キャラアイコン群(クリア編成)
    private cItemIconController[] m_ClearPartyIcons = new cItemIconController[3];

    private void Awake()
    {
        // The header labels are set once here, so later calls to Make never change them.
        m_LastPartyHeaderText.text = text_mast_Proxy.Get_string("SORTIE_HISTORY_DIALOG_LAST_PARTY_HEADER");
        m_ClearPartyHeaderText.text = text_mast_Proxy.Get_string("SORTIE_HISTORY_DIALOG_CLEAR_PARTY_HEADER");
    }

    private void OnDestroy()
    {
        ReturnPoolIcon();
    }

    /// <summary>
    /// 出撃履歴のコンテンツを作成
    /// </summary>
    /// <param name="chapter_id">章id</param>
    /// <param name="quest_id">クエストid</param>
    public void Make(string chapter_id, string quest_id)
    {
        // If either ID is missing, nothing is updated and any icons from an earlier call stay
        // visible.
        if (chapter_id.IsNullOrNullStringOrEmpty() || quest_id.IsNullOrNullStringOrEmpty()) return;

        m_AreaText.text = battle_quest_mast_Proxy.Get_battle_quest_VO_From_id(chapter_id, quest_id).quest_name;
        // For example, chapter "3" and quest "12" give the key "3-12", which both party lookups
        // use.
        var quest_key = $"{chapter_id}-{quest_id}";
        var last_party_chara_ids = SVO.continual_battle_room.GetLastParty(chapter_id, quest_key);
        var clear_party_chara_ids = SVO.continual_battle_room.GetClearParty(chapter_id, quest_key);

        CharaIconSetting(last_party_chara_ids, m_LastPartyIcons, m_LastPartyIconParents);
        CharaIconSetting(clear_party_chara_ids, m_ClearPartyIcons, m_ClearPartyIconParents);
    }

    /// <summary>
    /// キャラアイコンを追加
    /// </summary>
    private void CharaIconSetting(List<string> charaIDList, cItemIconController[] iconCtrls, RectTransform[] iconParents)
    {
        //nullならアイコンを全て非表示
        if (charaIDList == null)
        {
            // A null list hides every slot for this party. Any pooled icons stay held until
            // ReturnPoolIcon runs.
            for (var i = 0; i < iconParents.Length; i++)
                iconParents[i].gameObject.SetActive(false);

            return;
        }

        for (var i = 0; i < charaIDList.Count; i++)
        {
            // Entries after the third are ignored, since each party has three slots.
            if (i >= m_ClearPartyIcons.Length) return;

            //空文字列ならアイコンを非表示
            if (charaIDList[i].IsNullOrNullStringOrEmpty()) iconParents[i].gameObject.SetActive(false);
            else
            {
                iconParents[i].gameObject.SetActive(true);

                // A slot takes an icon from the pool only the first time. Later calls
                // re-initialize the same controller.
                if (iconCtrls[i] == null)
                {
                    iconCtrls[i] = SA.m_ItemIconPoolCtrl.Request(iconParents[i]);
                }

                iconCtrls[i].Initialize(0, charaIDList[i], null,RarityType.UR, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
                iconCtrls[i].SetActiveRarity(false);
            }
        }
    }

    /// <summary>
    /// アイコンを全てプールに返却
    /// </summary>
    public void ReturnPoolIcon()
    {
        // With no pool, nothing is returned and the references are kept.
        if (SA.m_ItemIconPoolCtrl == null) return;

        for (var i = 0; i < m_LastPartyIcons.Length; i++)
        {
            if (m_LastPartyIcons[i] != null)
            {
                SA.m_ItemIconPoolCtrl.Return(m_LastPartyIcons[i]);
                // Clearing the reference means a second call does not return the same icon twice.
                m_LastPartyIcons[i] = null;
            }
        }
        for (var i = 0; i < m_ClearPartyIcons.Length; i++)
        {
            if (m_ClearPartyIcons[i] != null)
            {
                SA.m_ItemIconPoolCtrl.Return(m_ClearPartyIcons[i]);
                m_ClearPartyIcons[i] = null;
            }
        }
    }
}
