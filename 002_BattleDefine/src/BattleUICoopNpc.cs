/*
 * Shows one co-op party member: Init sets the player number, name, HP gauge and character icon
 * once, and after that Update only toggles the NPC flag each frame from the co-op data's npc
 * field.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <ingroup ui_battle_be>
/// 協力バトル専用NPC用のUI居どうせい
/// </summary>
public class BattleUICoopNpc : MonoBehaviour
{
    /// <summary>キャラクター画像</summary>
    [SerializeField]
    public Image m_Image = null;

    /// <summary>HP表示用ゲージ</summary>
    [SerializeField]
    public BattleUICharacterHp m_HpGauge = null;

    /// <summary>プレイヤー番号表示</summary>
    [SerializeField]
    public Text m_PlayerNo = null;

    /// <summary>プレイヤー名表示</summary>
    [SerializeField]
    public Text m_PlayerName = null;

    /// <summary>NPCフラグ表示</summary>
    [SerializeField]
    public GameObject m_NpcFlag = null;

    /// <summary>
    /// This stays null until Init runs, so Update does nothing before then.
    /// </summary>
    BattlePlayer m_Player;
    CoopPlayerVO m_CoopPlayer;

    public void Init(BattlePlayer player, CoopPlayerVO coopPlayer)
    {
        m_CoopPlayer = coopPlayer;

        // プレイヤー情報
        m_PlayerNo.text = coopPlayer.index.ToString();
        m_PlayerName.text = coopPlayer.user_name;

        // プレイヤー情報
        m_Player = player;
        m_HpGauge.Init(player);

        if (m_Player.IsPinch)
        {
            // The pinch or normal icon is chosen only here from IsPinch, so later pinch changes do
            // not swap it.
            m_Image.sprite = player.CutInParam.m_SwitchBreakIcon;
        }
        else
        {
            m_Image.sprite = player.CutInParam.m_SwitchIcon;
        }
    }

    void Update()
    {
        if (m_Player == null)
        {
            return;
        }

        // NPCフラグの表示・非表示
        m_NpcFlag.gameObject.SetActive(m_CoopPlayer.npc);
    }
}
