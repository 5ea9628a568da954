/*
 * Mirrors a player character across Photon clients. The owner streams six values: mode, position,
 * facing, skill index, attack press time and flick input. Other clients store them, and Update
 * copies them onto the local player each frame unless loading or a wave transition is under way.
 * Mode and position are forced only outside super skills, or when the incoming mode counts as a
 * clear mode. A mode change is applied only when it differs from the last one this component
 * applied.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの協力プレイの同期用処理
/// </summary>
public class BattleCoopNpc : Photon.MonoBehaviour
{
    /// <summary>
    /// プレイヤー本体
    /// </summary>
    BattlePlayer m_BattlePlayer;

    /// <summary>
    /// モードを補正.
    /// </summary>
    BattleDefine.CHARA_MODE m_CorrectMode;

    /// <summary>
    /// モードを補正.
    /// </summary>
    BattleDefine.CHARA_MODE m_BeforeMode;

    /// <summary>
    /// プレイヤーの位置.
    /// </summary>
    Vector3 m_CorrectPlayerPos = Vector3.zero;

    /// <summary>
    /// マスタークライアントでプレイヤーの向きを補正.
    /// </summary>
    bool m_CorrectPlayerLeft;

    /// <summary>
    /// 汎用デバッグ.
    /// </summary>
    BaseDebug m_BaseDebug = new BaseDebug();
    
    /// <summary>
    /// 補正値のフリック入力.
    /// </summary>
    Vector2 m_CorrectFlickInput = new Vector2();

    /// <summary>
    /// 補正値のスキルインデックス.
    /// </summary>
    int m_CorrectSkillIndex;

    /// <summary>
    /// 補正値の通常攻撃.
    /// </summary>
    float m_CorrectAttackButtonPressTime;

    /// <summary>
    /// 初期化.
    /// </summary>
    void Awake()
    {
        // Turns on debug logging for every player core.
        m_BaseDebug.on = true;
    }

    /// <summary>
    /// プレイヤーにアタッチする時に呼ぶ.
    /// </summary>
    public void Init()
    {
        this.gameObject.SetActive(true);
        // The player is looked up from the parents, so this core must sit under a BattlePlayer.
        m_BattlePlayer = GetComponentInParent<BattlePlayer>();
        this.gameObject.name += this.photonView.viewID;
    }

    /// <summary>
    /// プレイヤーの情報をシリアライズする
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="info"></param>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // With no player linked, nothing is written or read.
        if (m_BattlePlayer == null)
        {
            return;
        }
        // 移動モードと移動先座標を送る
        if (stream.isWriting)
        {
            // The six values written here must be read back below in the same order and types.
            stream.SendNext((int)m_BattlePlayer.Mode);
            stream.SendNext(m_BattlePlayer.gameObject.transform.position);
            stream.SendNext(m_BattlePlayer.IsLeft);
            stream.SendNext(m_BattlePlayer.CurrentSkillindex);
            stream.SendNext(m_BattlePlayer.AttackButtonPressTime);
            stream.SendNext(m_BattlePlayer.Input.FlickInput);
        }
        // モードをシンクロさせる
        else
        {
            this.m_CorrectMode = (BattleDefine.CHARA_MODE)stream.ReceiveNext();
            this.m_CorrectPlayerPos = (Vector3)stream.ReceiveNext();
            this.m_CorrectPlayerLeft = (bool)stream.ReceiveNext();
            this.m_CorrectSkillIndex = (int)stream.ReceiveNext();
            this.m_CorrectAttackButtonPressTime = (float)stream.ReceiveNext();
            this.m_CorrectFlickInput = (Vector2)stream.ReceiveNext();
        }

    }

    /// <summary>
    /// クライアントから呼ばれた.
    /// </summary>
    /// <param name="info"></param>
    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // Every client registers the core and keeps it inactive until Init.
        m_BaseDebug.Log("New PlayerCore is Instantiated by " + info.sender);
        // BattlePlayerControllerから呼ばれているので、PhotonViewは登録済みになっているはず
        SA.m_PhotonNetworkCtrl.AddCoopPlayerCoreObject(this.gameObject);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// プレイヤー情報をシンクロ
    /// </summary>
    private void Update()
    {
        if (m_BattlePlayer == null)
        {
            return;
        }

        // Only non-owners take corrections; the owner is the source.
        if (!this.photonView.isMine)
        {
            // 矯正しない条件
            if (SQ_BattleCtrl.Instance.IsLoadingOrWaveInOut) { return; }

            // Skill index, attack press time and flick input are copied every frame without any
            // mode check.
            m_BattlePlayer.CurrentSkillindex = m_CorrectSkillIndex;
            m_BattlePlayer.AttackButtonPressTime = m_CorrectAttackButtonPressTime;
            m_BattlePlayer.Input.FlickInput = m_CorrectFlickInput;
            
            // Facing is not forced while the player is dead.
            if (!m_BattlePlayer.IsDead)
            {
                m_BattlePlayer.IsLeft = m_CorrectPlayerLeft;
            }

            //ハードシンク
            bool isSuperSkill = m_BattlePlayer.IsSuperSkill || (BattleDefine.CHARA_MODE.NO_STOP_SUPER_SKILL_START <= m_CorrectMode && m_CorrectMode <= BattleDefine.CHARA_MODE.NO_STOP_SUPER_SKILL_END);

            // A super skill is running if the player flag is set or the incoming mode lies between
            // NO_STOP_SUPER_SKILL_START and NO_STOP_SUPER_SKILL_END. During one, mode and position
            // are left alone unless IsClear holds.
            if (!isSuperSkill || BattleDefine.CHARA_MODE_Extension.IsClear(m_CorrectMode))
            {
                // m_BeforeMode is the last mode applied here, not the player's live mode, so the
                // same incoming mode is not reapplied after a local change.
                if (m_BeforeMode != m_CorrectMode)
                {
                    m_BattlePlayer.ModeChange(m_CorrectMode);
                    m_BeforeMode = m_CorrectMode;
                }

                // Eases about 8% of the gap per frame at 60 fps.
                m_BattlePlayer.gameObject.transform.position =
                    Vector3.Lerp(m_BattlePlayer.gameObject.transform.position, m_CorrectPlayerPos,
                        Time.deltaTime*5);
            }
        }
    }
}
