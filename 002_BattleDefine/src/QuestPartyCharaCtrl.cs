/*
 * Shows one party slot: either a regular party character, a co-op player's character, or an
 * empty-slot view chosen by event type. MakeInfo first clears the previous slot content and then
 * fills in labels, level text, name, element and type icons; MakeMiniChara then loads the animated
 * mini character asynchronously. The load is keyed by a reserved character id, so a load that
 * finishes after the slot has changed is handed back to MiniCharaManagerCtrl instead of being
 * shown. m_IsLoaded and the loading UI stay in the loading state from SetCommonCharaInfo until
 * that load callback finishes. Button callbacks report the slot index stored by MakeInfo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestPartyCharaCtrl : MonoBehaviour
{
    [SerializeField]
    private Transform m_MiniCharaEmitter = null;
    [SerializeField]
    private Transform m_CharaStatusEmitter = null;
    [SerializeField]
    private Text m_CharaName = null;
    [SerializeField]
    private Text m_Level = null;
    [SerializeField]
    private GameObject m_ElementIconPrefab = null;
    [SerializeField]
    private Transform m_ElementEmitter = null;
    [SerializeField]
    private GameObject m_CharaTypePrefab = null;
    [SerializeField]
    private Transform m_CharaTypeEmitter = null;
    [SerializeField]
    private GameObject m_LoadingUI = null;
    [SerializeField]
    private Image m_SpecialRoleTypeDesplay = null;
    [SerializeField]
    private GameObject m_CharaInfo = null;
    [SerializeField]
    private Transform m_LevelInfo = null;
    [SerializeField]
    private GameObject m_RequestTagObject = null;
    [SerializeField]
    private GameObject m_SpecialEffect = null;
    [SerializeField]
    private GameObject m_LimitQuestIcon = null;
    [SerializeField]
    private Sprite m_LeaderLabel = null;
    [SerializeField]
    private Sprite m_HelperLabel = null;
    [SerializeField]
    private QuestPartyCharaCoopLabelCtrl m_QuestPartyCharaCoopLabelCtrl = null;
    [SerializeField]
    private Text m_UserName = null;
    [SerializeField]
    private CoopMatchingWaitViewCtrl m_CoopMatchingWaitViewCtrl = null;
    [SerializeField]
    private Text m_TrialQuestEmptyText = null;
    [SerializeField]
    private BalloonPopupCtrl m_BalloonPopupCtrl = null;
    [SerializeField]
    private GameObject m_EmptyObject = null;
    [SerializeField]
    private ButtonCtrl m_CharaSelectButtonCtrl = null;
    [SerializeField]
    private ButtonCtrl m_ChangeEquipButtonCtrl = null;
    [SerializeField]
    private GameObject m_ExclamationMark = null;

    /// <summary>
    /// Mini character object borrowed from MiniCharaManagerCtrl.Instance; it must go back through
    /// ReturnSpineGameObject rather than be destroyed.
    /// </summary>
    private GameObject m_SpineGameObject;
    /// <summary>
    /// False while a slot has been filled but its mini character has not finished loading; Load
    /// flips it.
    /// </summary>
    private bool m_IsLoaded = false;

    /// <summary>
    /// Used both as the mini character's X/Y scale and as the size passed to the Y offset lookup.
    /// </summary>
    private const float MINI_CHARA_SIZE = 110;
    /// <summary>
    /// Layout position of the level info captured in Awake; full-party slots reset to it, and
    /// helper slots sit 40 units to the right of it.
    /// </summary>
    private Vector3 m_LevelInfoPosition;
    /// <summary>
    /// Both icon controllers are instantiated on first use and then reused by re-initialising them.
    /// </summary>
    private ElementIconCtrl m_ElementIconCtrl;
    private CharaTypeIconCtrl m_CharaTypeCtrl;

    // タッチ時のコールバック
    private Action<int> m_CharaSelectButtonClickCallback = null;
    private Action<int> m_ChangeEquipButtonClickCallback = null;

    // 自身がindex何番目かを保持
    private int m_Index = 0;

    // ミニキャラ再生の予約ID
    private string m_ExpectationCharaId = string.Empty;

    // デバッグ
    private BaseDebug m_BaseDebug = new BaseDebug();

    // Loadを終えた判定
    public bool IsLoaded()
    {
        return m_IsLoaded;
    }

    // キャラを持っているかどうか
    public bool IsEmpty()
    {
        // Emptiness is read from whether the character info object is shown, which SetNotCharaView
        // turns off and SetCommonCharaInfo turns on.
        return !m_CharaInfo.activeSelf;
    }

    public bool IsActiveForcedSortieLimitTime()
    {
        return m_CoopMatchingWaitViewCtrl.IsActiveForcedSortieLimitTime;
    }

    // 破棄時に行う
    void OnDestroy()
    {
        // Clearing the reservation means a mini character load that completes later no longer
        // matches and is handed back instead of attached.
        m_ExpectationCharaId = string.Empty;

        ReturnSpineGameObject();
        m_ElementIconPrefab = null;
        m_CharaTypePrefab = null;

        if (m_ElementIconCtrl != null)
        {
            // The reused icons are unparented, so they are not destroyed along with this object's
            // hierarchy.
            m_ElementIconCtrl.transform.SetParent(null);
        }

        if (m_CharaTypeCtrl != null)
        {
            m_CharaTypeCtrl.transform.SetParent(null);
        }


        MemUtil.SafeDestroyImage(ref m_SpecialRoleTypeDesplay);
        MemUtil.SafeReleaseSprite(ref m_LeaderLabel);
        MemUtil.SafeReleaseSprite(ref m_HelperLabel);
    }

    // 非表示して個別に持っていたPrefabを返す
    private void ObjectHideAndReturn()
    {
        // Resets everything a previous MakeInfo may have turned on. The mini character reservation
        // is also cleared, so requesting the same character again reloads it.
        m_SpecialRoleTypeDesplay.gameObject.SetActive(false);
        m_QuestPartyCharaCoopLabelCtrl.SetActive(false, 0, 0);
        m_UserName.gameObject.SetActive(false);
        UITextExtension.SetActive(m_TrialQuestEmptyText, false);
        ReturnSpineGameObject();

        // ミニキャラ再生予約解除
        m_ExpectationCharaId = string.Empty;
    }

    private void ReturnSpineGameObject()
    {
        // Returns the current mini character to the pool at most once; the field is nulled, so
        // repeated calls do nothing.
        if (m_SpineGameObject != null)
        {
            m_BaseDebug.Log("SpineGameObject Return!");
            MiniCharaManagerCtrl.Instance.Return(m_SpineGameObject);
            m_SpineGameObject = null;
        }
    }

    private void SetNotCharaView(string eventType, bool isPrologue, bool isForceSortieCountDownRunning)
    {
        // All empty-state views are hidden first, so that exactly the one chosen below (or none)
        // is left visible.
        m_CoopMatchingWaitViewCtrl.SetActive(false);
        m_CoopMatchingWaitViewCtrl.SetActiveForcedSortieLimitTime(false);
        UITextExtension.SetActive(m_TrialQuestEmptyText, false);
        m_EmptyObject.SetActive(false);


        // 初期表示が空のケース
        switch (eventType)
        {
            // 救援スロットに対しての表示
            case "U":
                m_CoopMatchingWaitViewCtrl.SetActive(true);
                m_CoopMatchingWaitViewCtrl.SetActiveForcedSortieLimitTime(isForceSortieCountDownRunning);
                break;
            // 固定メンバー向けのイベント貴族冒険
            case "G":
                UITextExtension.SetActive(m_TrialQuestEmptyText, true);
                break;
            case "E6":
                // フレンドヘルパースロット
                m_EmptyObject.SetActive(true);
                break;
            default:
                // 通常のパーティ編成での体験版なら表示
                if (isPrologue)
                {
                    UITextExtension.SetActive(m_TrialQuestEmptyText, true);
                }
                break;
        }

        // An empty slot has nothing to load, so the loading state is ended here.
        Load(false);

        // キャラを持たないなら処理しない
        m_CharaInfo.SetActive(false);
    }

    /// <summary>
    /// In a normal party, indexes 0 to 2 show "level/max" (for example 45 and 80 give "45/80") at
    /// the base position. Index 3 and above show only the level, the helper label and the shifted
    /// position. In co-op, only index 0 gets the full form; other indexes are shifted but get no
    /// helper label.
    /// </summary>
    private void SetCharaLevelView(int a_Index, int level, int maxLevel, bool isCoop)
    {
        if (isCoop)
        {
            if (a_Index == 0)
            {
                // マルチマターなら
                m_Level.text = level + "/" + maxLevel;
                m_LevelInfo.localPosition = m_LevelInfoPosition;
            }
            else
            {
                // マルチマター(ヘルパー専用描画)
                m_Level.text = level.ToString();

                SetHelperDesplay(isCoop);
            }

        }
        else
        {
            if (a_Index < 3)
            {
                m_Level.text = level + "/" + maxLevel;
                m_LevelInfo.localPosition = m_LevelInfoPosition;
            }
            else
            {
                // AP回復用ヘルパー
                m_Level.text = level.ToString();

                SetHelperDesplay(isCoop);
            }
        }
    }


    // キャラの共通情報を描画
    private void SetCommonCharaInfo(int a_Index, CharaVO a_CharaVO)
    {
        m_EmptyObject.SetActive(false);
        m_CharaInfo.SetActive(true);
        Load(true);

        m_CharaName.text = a_CharaVO.m_chara_mast_VO.chara_name;
        // Font size is picked by name length: under 9 characters gives 30, over 11 gives 19, and 9
        // to 11 (for example 10) gives 23.
        if (m_CharaName.text.Length < 9)
            m_CharaName.fontSize = 30;
        else
        if (m_CharaName.text.Length > 11)
            m_CharaName.fontSize = 19;
        else
            m_CharaName.fontSize = 23;

        if (m_ElementIconCtrl == null)
        {
            m_ElementIconCtrl = PrefabHolder.InstantiatePrefabTo<ElementIconCtrl>(m_ElementIconPrefab, m_ElementEmitter);
        }
        m_ElementIconCtrl.Init(a_CharaVO.element);

        if (m_CharaTypeCtrl == null)
        {
            m_CharaTypeCtrl = PrefabHolder.InstantiatePrefabTo<CharaTypeIconCtrl>(m_CharaTypePrefab, m_CharaTypeEmitter);
        }
        m_RequestTagObject.SetActive(a_CharaVO.is_salvage);
        m_CharaTypeCtrl.Init(a_CharaVO);
    }


    //レギュラーキャラ
    public void MakeInfo(int a_Index, CharaVO a_CharaVO, string a_EventType, bool isPrologue)
    {
        // Must run first; it also clears the reservation, so a following MakeMiniChara call
        // reloads even for the same character.
        ObjectHideAndReturn();

        // 自分のIndexを保持
        m_Index = a_Index;

        // 右上の変更アイコン
        m_ChangeEquipButtonCtrl.gameObject.SetActive(a_EventType == "E6");

        // 変更ボタン無効化(固定パーティー、でくの坊、救援サポートキャラも含む)
        m_CharaSelectButtonCtrl.SetInteractive(a_EventType == "E6");


        // 空判定ならここまで
        if (a_CharaVO == null)
        {
            // Empty regular slot: the event type picks which placeholder is shown, and the slot
            // ends up with IsEmpty true.
            SetNotCharaView(a_EventType, isPrologue, false);
            return;
        }

        m_CoopMatchingWaitViewCtrl.SetActive(false);

        // パートナー判定なら表記する
        if (a_CharaVO.IsLeader)
        {
            m_SpecialRoleTypeDesplay.gameObject.SetActive(true);
            m_SpecialRoleTypeDesplay.sprite = m_LeaderLabel;
        }

        // レベル関係
        SetCharaLevelView(a_Index, a_CharaVO.level, a_CharaVO.max_level, false);

        // キャラ描画
        SetCommonCharaInfo(a_Index, a_CharaVO);
    }

    // 救援キャラ
    public void MakeInfo(int a_Index, CoopPlayerVO a_CoopPlayerVO, bool isForceSortieCountDownRunning)
    {
        // Co-op slots never allow character swapping or equipment change, whatever the player data
        // is.
        ObjectHideAndReturn();

        // キャラ交換ボタンを無効にする
        m_CharaSelectButtonCtrl.SetInteractive(false);

        // 変更アイコン
        m_ChangeEquipButtonCtrl.gameObject.SetActive(false);

        // 救援キャラ描画 切り替え時に虫眼鏡アイコンを非表示
        m_ExclamationMark.SetActive(false);


        // 空判定ならここまで
        if (a_CoopPlayerVO == null)
        {
            SetNotCharaView("U", false, isForceSortieCountDownRunning);
            return;
        }

        m_CoopMatchingWaitViewCtrl.SetActive(false);

        m_QuestPartyCharaCoopLabelCtrl.SetActive(true, a_Index, a_CoopPlayerVO.phase);

        // Index 0 is the local player, so only other players' slots show a user name.
        if (a_Index > 0)
        {
            // 他のプレイヤー（自分以外）だったら、ユーザー名を表示する
            SetCoopSubPlayerName(a_CoopPlayerVO.user_name);
        }

        // レベル関係
        SetCharaLevelView(a_Index, a_CoopPlayerVO.chara.level, a_CoopPlayerVO.chara.max_level, true);

        // キャラ描画
        SetCommonCharaInfo(a_Index, a_CoopPlayerVO.chara);
    }

    // 特別演出横に出すエフェクトの表示を変更
    public void SpecialEffectDisp(bool isEnable)
    {
        m_SpecialEffect.SetActive(isEnable);
    }

    // 限定クエスト中に着けているアビリティのアイコンだと伝えるアイコンの表示を変更
    public void LimitQuestIconDisp(bool isEnable)
    {
        m_LimitQuestIcon.SetActive(isEnable);
    }

    public void MakeMiniChara(int a_Index, CharaVO a_CharaVO)
    {
        if (a_CharaVO == null)
        {
            return;
        }

        MakeMiniCharaByIdAndFileName(a_Index, a_CharaVO.chara_id, a_CharaVO.MiniCharaFileName);
    }

    /// <summary>
    /// The reservation is set before the asynchronous load starts. Repeated calls for the same id
    /// while it loads, or after it is shown, are therefore ignored until ObjectHideAndReturn or
    /// OnDestroy clears it.
    /// </summary>
    public void MakeMiniCharaByIdAndFileName(int a_Index, string chara_id, string fileName)
    {
        // 絶対に同じキャラを再生させないように予約check
        if (m_ExpectationCharaId == chara_id)
        {
            // 予約通りならここまで
            return;
        }

        m_ExpectationCharaId = chara_id;

        // 返却する
        ReturnSpineGameObject();

        // By the time this runs, the slot may have been hidden, destroyed or given a different
        // character. The reservation and the shown state are checked again here for that reason.
        ResourceUtil.LoadMiniCharaLightByIdAndFileName(chara_id, fileName, (obj) =>
        {
            // キャンセルフラグ
            bool isCancel = false;

            // なにかしらの理由で再生できないで非表示状態or同じ時刻に再呼出しされた
            if (m_MiniCharaEmitter == null || !m_CharaInfo.activeSelf)
            {
                isCancel = true;
            }

            // 戻す
            if (isCancel || m_ExpectationCharaId == chara_id)
            {
                // When cancelled, or when this load is still the expected one, any mini character
                // already attached is returned so that at most one stays attached.
                ReturnSpineGameObject();
            }

            // キャンセルになるケースは戻して判定処理へ
            if (isCancel || m_ExpectationCharaId != chara_id)
            {
                // Either the slot can no longer show it or a newer request replaced the
                // reservation, so the freshly loaded object goes back to the pool; the newer
                // request's object is left untouched.
                m_BaseDebug.Log("Unnecessary Load!");
                MiniCharaManagerCtrl.Instance.Return(obj);
                Load(false);
                return;
            }

            // Only Y is adjusted, using a per-character offset computed at MINI_CHARA_SIZE; X and
            // Z stay at the emitter origin.
            Vector3 m_pos = Vector3.zero;

            // Y座標補正してミニマム編成キャラの立ち位置をいい感じにする
            m_pos.y = OutGameUtility.GetMiniCharaOffsetY(chara_id, MINI_CHARA_SIZE);

            // 生成されているケースは子にして再生
            m_SpineGameObject = obj;
            m_SpineGameObject.transform.SetParent(m_MiniCharaEmitter);
            m_SpineGameObject.transform.localPosition = m_pos;
            // Z scale stays 1 while X and Y are scaled up to the UI size.
            m_SpineGameObject.transform.localScale = new Vector3(MINI_CHARA_SIZE, MINI_CHARA_SIZE, 1);

            // 描画セット
            OutGameUtility.SetMiniCharaForUI(m_SpineGameObject);

            // アニメーションセット
            SkeletonAnimation skeletonAnimation = m_SpineGameObject.GetComponent<SkeletonAnimation>();
            // Track 0 plays the "stand" animation looped.
            skeletonAnimation.state.SetAnimation(0, "stand", true);

            Load(false);
        });
    }


    // ヘルパー表示
    private void SetHelperDesplay(bool isCoop)
    {
        if (!isCoop)
        {
            m_SpecialRoleTypeDesplay.gameObject.SetActive(true);
            m_SpecialRoleTypeDesplay.sprite = m_HelperLabel;
        }
        // 座標調整
        Vector3 pos = m_LevelInfoPosition;
        // The shift is taken from the cached base position, not the current one, so calling this
        // repeatedly does not keep moving the level info.
        pos.x += 40;
        m_LevelInfo.localPosition = pos;
    }

    /// <summary>
    /// Passes phase 3 to the co-op label.
    /// </summary>
    public void SetReadyToSortieLabel()
    {
        // 出撃準備中
        m_QuestPartyCharaCoopLabelCtrl.SetPlayerStatus(3);
    }

    /// <summary>
    /// True passes phase 2 and false passes phase 0 to the co-op label.
    /// </summary>
    public void SetWaitOrOrganazingLabel(bool isOrganazing)
    {
        // 募集中 or 待機中
        int phase = isOrganazing ? 2 : 0;
        // ステータスラベル切り替え
        m_QuestPartyCharaCoopLabelCtrl.SetPlayerStatus(phase);
    }

    private void Awake()
    {
        m_LevelInfoPosition = m_LevelInfo.localPosition;
        m_SpecialRoleTypeDesplay.gameObject.SetActive(false);
        m_CoopMatchingWaitViewCtrl.SetActive(false);

        m_TrialQuestEmptyText.text = text_mast_Proxy.Get_string("FIXED_PARTY_TEXT");
        UITextExtension.SetActive(m_TrialQuestEmptyText, false);

        // 予約IDリセット
        m_ExpectationCharaId = string.Empty;

        // 吹き出し初期化
        m_BalloonPopupCtrl.Initialize();
    }

    /// <summary>
    /// True starts loading (flag false, loading UI shown) and false ends it. The loading UI is
    /// optional and may be unassigned.
    /// </summary>
    private void Load(bool iIsStart)
    {
        m_IsLoaded = !iIsStart;
        if (m_LoadingUI != null)
        {
            m_LoadingUI.SetActive(iIsStart);
        }
    }

    // 他のプレイヤー（自分以外）だったら、ユーザー名を表示する
    private void SetCoopSubPlayerName(string userName)
    {
        m_UserName.gameObject.SetActive(true);
        m_UserName.text = userName;
    }

    public void SwitchActiveForcedSortieLimitTime()
    {
        // The forced-sortie countdown is shown only while this slot has no character.
        m_CoopMatchingWaitViewCtrl.SetActiveForcedSortieLimitTime(IsEmpty());
    }

    public void UpdateCoopForcedSortieTimeText(int time)
    {
        // Time updates are ignored unless the countdown view is currently active.
        if (!m_CoopMatchingWaitViewCtrl.IsActiveForcedSortieLimitTime)
            return;

        m_CoopMatchingWaitViewCtrl.UpdateTimeText(time);
    }

    public void PlayBalloonPopup(string text, bool isSelf)
    {
        m_BalloonPopupCtrl.PlayBalloonPopup(text, isSelf);
    }

    /// <summary>
    /// Invokes the callback from SetOnCharaSelectButtonClickCallback with m_Index, which only the
    /// regular-character MakeInfo updates.
    /// </summary>
    public void OnCharaSelectButtonClickCallback()
    {
        // 変更用画面を開く
        m_CharaSelectButtonClickCallback(m_Index);
    }

    public void SetOnCharaSelectButtonClickCallback(Action<int> callback)
    {
        // パーティ選択画面を開くアクションセット関数
        m_CharaSelectButtonClickCallback = callback;

        // ボタンクリック時に読んでもらうアクションセット
        m_CharaSelectButtonCtrl.SetOnPointerClickCallback(OnCharaSelectButtonClickCallback, null);
    }

    public void OnChangeEquipButtonClickCallback()
    {
        // 特化・反転の編成画面を開く
        m_ChangeEquipButtonClickCallback(m_Index);
    }

    /// <summary>
    /// The title is handed to the button along with the click handler; this class does not use it
    /// itself.
    /// </summary>
    public void SetOnChangeEquipButtonClickCallback(Action<int> callback, string title)
    {
        // キャラ編成を開くアクションセット関数
        m_ChangeEquipButtonClickCallback = callback;
        m_ChangeEquipButtonCtrl.SetOnPointerClickCallback(OnChangeEquipButtonClickCallback, title);
    }

    public void SetActiveFromExclamationMark(bool isActive)
    {
        // 選んでいるキャラが助っ人りクエストの場合、救援キャラがいないと表示する虫眼鏡マークの表示切り替えを行う
        m_ExclamationMark.SetActive(isActive);
    }
}
