/*
 * Shows the result dialog after an accessory is powered up or limit-broken, for either an equip
 * item or a skill item. A caller runs Make with the accessory and an open mode. Make rebuilds the
 * item icon and the optional character icon, then fills the level, limit-over icons, experience
 * bar and stat texts from before/after values in the power-up or limit-over response held in SVO.
 * OpenRq and CloseRq only latch requests, and Update turns them into Animator triggers once the
 * animator rests in its closed or open loop. Update also polls the spawned icons until they finish
 * loading. The close button and the Android back key both route through OnCloseButtonCallback,
 * which forwards to the caller's callback only while the dialog is fully open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 装備／スキル結果表示 制御
public class AccessoryResultCtrl : BaseDialogCtrl
{
    // 表示モード

    public const int OPEN_MODE_POWER_UP = 0; // パワーアップ
    /// <summary>
    /// Open modes passed to Make and UpdateExpBar. Any other value still builds icons, names and
    /// descriptions, but leaves the title, level, limit-over icons and stats untouched and the
    /// experience gauge at zero fill.
    /// </summary>
    public const int OPEN_MODE_LIMIT_OVER = 1; // リミットオーバー

    [SerializeField] private Text m_Title = default; // タイトル
    [SerializeField] private RectTransform m_EquipItemIconTrans = default; // 装備アイテムアイコン半分透過領域
    [SerializeField] private RectTransform m_SkillItemIconTrans = default; // スキルアイテムアイコン半分透過領域
    /// <summary>
    /// Instantiated once per Make. It must carry AccessoryCtrl and LongPressButtonCtrl, because
    /// MakeAccessoryIcon fetches both and uses them directly.
    /// </summary>
    [SerializeField] public GameObject m_AccessoryPrefab = default; // アイテムアイコンプレハブ
    [SerializeField] private Color m_NormalTextColor = default; // 通常テキスト色
    /// <summary>
    /// Used for a level or level cap that rose, and for any cool-time or effect-time value that
    /// changed; m_NormalTextColor is used otherwise.
    /// </summary>
    [SerializeField] private Color m_GainTextColor = default; // 上昇テキスト色
    [SerializeField] private Text m_EquipNameText = default; // 装備名
    [SerializeField] private Text m_SkillNameText = default; // スキル名
    [SerializeField] private Text m_LevelText = default; // レベル
    [SerializeField] private Text m_LevelMaxText = default; // レベル上限
    [SerializeField] private Text m_LevelSlashText = default; // レベルスラッシュ
    /// <summary>
    /// Icon at index i stands for limit-over step i+1; icons past the accessory's max_limit_over
    /// are hidden.
    /// </summary>
    [SerializeField] private Image[] m_LimitOverIcons = default; // リミットオーバーアイコン配列
    /// <summary>
    /// Indexed 0 for a step not reached, 1 for a step already reached, and 2 (blink) for a step
    /// gained by this result, so at least three sprites are needed.
    /// </summary>
    [SerializeField] private Sprite[] m_LimitOverIconSprites = default; // リミットオーバーアイコンスプライト配列
    // スキル 用
    [SerializeField] private Text m_PowFrom = default; // 効果値 変化前
    /// <summary>
    /// For each skill pair, the From text receives the current value and the To text receives the
    /// change, as UpdateText, UpdateCoolTime and UpdateEffectiveTime write them.
    /// </summary>
    [SerializeField] private Text m_PowTo = default; // 効果値 変化後
    [SerializeField] private Text m_EffectiveTimeFrom = default; // 効果時間 変化前
    [SerializeField] private Text m_EffectiveTimeTo = default; // 効果時間 変化後
    [SerializeField] private Text m_CoolTimeFrom = default; // クールタイム 変化前
    [SerializeField] private Text m_CoolTimeTo = default; // クールタイム 変化後
    [SerializeField] private Text m_StockFrom = default; // ストック数 変化前
    [SerializeField] private Text m_StockTo = default; // ストック数 変化後
    [SerializeField] private Text m_SkillEffectDesc = default; // スキル効果説明
    [SerializeField] private ButtonCtrl m_CloseButton = default; // 閉じるボタン
    [SerializeField] private GameObject m_EquipStatus = default; // 装備アイテムのステータス
    [SerializeField] private GameObject m_SkillStatus = default; // スキルアイテムのステータス
    [SerializeField] private GameObject m_LvGroup = default; // レベル一括
    /// <summary>
    /// Make reparents m_LvGroup under this anchor or m_LvGroupEquipTrans, so one level block serves
    /// both layouts.
    /// </summary>
    [SerializeField] private RectTransform m_LvGroupSkillTrans = default; // レベル一括グループ 移動親（スキル）
    [SerializeField] private RectTransform m_LvGroupEquipTrans = default; // レベル一括グループ 移動親（装備）
    /// <summary>
    /// Its fillAmount is the 0 to 1 progress ratio computed in UpdateExpBar.
    /// </summary>
    [SerializeField] private Image m_ExpGaugeMask = default; // 経験値ゲージのマスク
    [SerializeField] private Text m_ExpNumber = default; // 次のレベルまで必要な経験値
    // 装備 用
    [SerializeField] private Text m_HpTo = default;
    /// <summary>
    /// Equip stat pairs follow the same split as the skill ones: the From text gets the current
    /// value, the To text the difference.
    /// </summary>
    [SerializeField] private Text m_HpFrom = default;
    [SerializeField] private Text m_AttackTo = default;
    [SerializeField] private Text m_AttackFrom = default;
    [SerializeField] private Text m_DefenseTo = default;
    [SerializeField] private Text m_DefenseFrom = default;
    [SerializeField] private Text m_TechTo = default;
    [SerializeField] private Text m_TechFrom = default;
    [SerializeField] private Text m_LuckTo = default;
    [SerializeField] private Text m_LuckFrom = default;
    [SerializeField] private Text m_MoveSpeedTo = default;
    [SerializeField] private Text m_MoveSpeedFrom = default;
    [SerializeField] private Text m_EquipEffectDesc = default; // 装備付加効果説明
    [SerializeField] private Text m_KagoEffectDesc = default; // 装備加護効果説明
    /// <summary>
    /// These roots are shown only when the accessory is equipped to a character and that
    /// character's master record is found.
    /// </summary>
    [SerializeField] private GameObject m_EquipIconRoot = default; // 装備時のアイコン表示
    [SerializeField] private GameObject m_SkillEquipIconRoot = default; // スキル装備時のアイコン表示
    [SerializeField] public GameObject m_CharaIconPrefab = default; // キャラアイコン
    [SerializeField] public RectTransform m_EquipCharaIconTrans = default; // アイコン移動先（装備アイテム）
    [SerializeField] private Text m_EquipCharaName = default; // キャラクター名（装備アイテム）
    [SerializeField] public RectTransform m_SkillCharaIconTrans = default; // アイコン移動先（スキルアイテム）
    [SerializeField] private Text m_SkillCharaName = default; // キャラクター名（スキルアイテム）
    [SerializeField] private Text m_HPLabelText = default; // 表示用HP
    [SerializeField] private Text m_AtkLabelText = default; // 表示用AT
    [SerializeField] private Text m_DefLabelText = default; // 表示用DF
    [SerializeField] private Text m_TecLabelText = default; // 表示用TEC
    [SerializeField] private Text m_LukLabelText = default; // 表示用LUC
    [SerializeField] private Text m_SpdLabelText = default; // 表示用SPD
    [SerializeField] private Text m_LvLabelText = default; // 表示用Lv
    [SerializeField] private Text m_PowLabelText = default; // 表示用パワー
    [SerializeField] private Text m_EffectiveTimeLabelText = default; // 表示用効果時間
    [SerializeField] private Text m_StockLabelText = default; // 表示用ストック数
    [SerializeField] private Text m_CoolTimeLabelText = default; // 表示用クールタイム
    [SerializeField] private Text m_KagoLabelText = default; // 表示用「加護」
    [SerializeField] private Text m_CloseButtonText = default; // 閉じるボタンテキスト
    [SerializeField] private Image m_LvMaxText = default; // 表示用「Lv MAX」

    /// <summary>
    /// Taken from the same GameObject. It needs a layer-0 OpenLoop and CloseLoop state and the Open
    /// and Close triggers used below.
    /// </summary>
    private Animator m_Animator = default; // アニメータ
    /// <summary>
    /// Latched by OpenRq and cleared once Open fires or CloseRq arrives; each request method clears
    /// the opposite flag, so at most one is pending.
    /// </summary>
    private bool m_OpenRq = false; // 開けリク
    private bool m_CloseRq = false; // 閉じるりく
    /// <summary>
    /// False from each Make until Update sees every spawned icon loaded; IsLoadCompleted exposes it
    /// to callers.
    /// </summary>
    private bool m_IsLoadComplete = false; // ロード完了

    /// <summary>
    /// Set through SetOnCloseButtonCallback. OnCloseButtonCallback invokes it directly, so it must
    /// be set before the dialog can reach its open state.
    /// </summary>
    private Action m_OnCloseButtonCallback = null; // 閉じるボタンコールバック
    /// <summary>
    /// Both icon controllers are created by Make and owned by this dialog;
    /// AllDestroyGameObjectAndCtrl destroys their GameObjects.
    /// </summary>
    private AccessoryCtrl m_AccessoryCtrl = null; // アイテムコントローラ
    private cCharaIconCtrl m_CharaIconCtrl = null; // キャラアイコンコントローラ
    /// <summary>
    /// Set by Make and read by every Update helper; UpdateExpBar also writes into its exp_table.
    /// </summary>
    private AccessoryVO m_AccessoryVO = null; // アイテム情報

    protected override void Awake()
    {
        base.Awake();
        // Caches the animator, wires the close button and fills the fixed labels from the text
        // master by key. Each label is null-checked, so a prefab variant without that label is
        // skipped.
        this.m_Animator = base.GetComponent<Animator>();

        // The close button shares its handler with the back key pushed in OpenRq, so both obey the
        // fully-open check.
        this.m_CloseButton.SetOnPointerClickCallback(this.OnCloseButtonCallback);

        if (this.m_LevelSlashText != null)
        {
            this.m_LevelSlashText.text = text_mast_Proxy.Get_string("ACCESSORY_SLASH");
        }
        if (this.m_HPLabelText != null)
        {
            this.m_HPLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_HP");
        }
        if (this.m_AtkLabelText != null)
        {
            this.m_AtkLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_ATTACK");
        }
        if (this.m_DefLabelText != null)
        {
            this.m_DefLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_DEFENSE");
        }
        if (this.m_TecLabelText != null)
        {
            this.m_TecLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_TECH");
        }
        if (this.m_LukLabelText != null)
        {
            this.m_LukLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_LUCK");
        }
        if (this.m_SpdLabelText != null)
        {
            this.m_SpdLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_SPEED");
        }
        if (this.m_LvLabelText != null)
        {
            this.m_LvLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_LV");
        }
        if (this.m_PowLabelText != null)
        {
            this.m_PowLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_POWER");
        }
        if (this.m_EffectiveTimeLabelText != null)
        {
            this.m_EffectiveTimeLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_EFFECTIVE_TIME");
        }
        if (this.m_StockLabelText != null)
        {
            this.m_StockLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_SKILL_COUNT");
        }
        if (this.m_CoolTimeLabelText != null)
        {
            this.m_CoolTimeLabelText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_COOLTIME");
        }
        if (this.m_KagoLabelText != null)
        {
            this.m_KagoLabelText.text = text_mast_Proxy.Get_string("PROTECTION_CAPTION");
        }
        if (this.m_CloseButtonText != null)
        {
            this.m_CloseButtonText.text = text_mast_Proxy.Get_string("TEXT_CLOSE");
        }
    }

    void OnDestroy()
    {
        // ゲームオブジェクトとコントローラ破棄
        this.AllDestroyGameObjectAndCtrl();

        MemUtil.SafeDestroy(ref this.m_Title);
        MemUtil.SafeDestroy(ref this.m_EquipNameText);
        MemUtil.SafeDestroy(ref this.m_SkillNameText);
        MemUtil.SafeDestroy(ref this.m_LevelText);
        MemUtil.SafeDestroy(ref this.m_LevelMaxText);
        MemUtil.SafeDestroy(ref this.m_LevelSlashText);

        for (var count = 0; count < this.m_LimitOverIcons.Length; ++count)
        {
            MemUtil.SafeDestroyImage(ref this.m_LimitOverIcons[count]);
        }
            
        // Sprite slots are only set to null, not passed to a destroy helper, before the array
        // reference itself is dropped.
        for (var count = 0; count < this.m_LimitOverIconSprites.Length; ++count)
        {
            this.m_LimitOverIconSprites[count] = null;
        }
            
        this.m_LimitOverIconSprites = null;

        MemUtil.SafeDestroy(ref this.m_PowFrom);
        MemUtil.SafeDestroy(ref this.m_PowTo);
        MemUtil.SafeDestroy(ref this.m_EffectiveTimeFrom);
        MemUtil.SafeDestroy(ref this.m_EffectiveTimeTo);
        MemUtil.SafeDestroy(ref this.m_CoolTimeFrom);
        MemUtil.SafeDestroy(ref this.m_CoolTimeTo);
        MemUtil.SafeDestroy(ref this.m_StockFrom);
        MemUtil.SafeDestroy(ref this.m_StockTo);
        MemUtil.SafeDestroy(ref this.m_SkillEffectDesc);
        MemUtil.SafeDestroy(ref this.m_CloseButton);
        MemUtil.SafeDestroyGameObject(ref this.m_EquipStatus);
        MemUtil.SafeDestroyGameObject(ref this.m_SkillStatus);
        MemUtil.SafeDestroyGameObject(ref this.m_LvGroup);
        MemUtil.SafeDestroyImage(ref this.m_ExpGaugeMask);
        MemUtil.SafeDestroy(ref this.m_ExpNumber);
        MemUtil.SafeDestroy(ref this.m_AttackTo);
        MemUtil.SafeDestroy(ref this.m_AttackFrom);
        MemUtil.SafeDestroy(ref this.m_HpTo);
        MemUtil.SafeDestroy(ref this.m_HpFrom);
        MemUtil.SafeDestroy(ref this.m_EquipEffectDesc);
        MemUtil.SafeDestroyGameObject(ref this.m_EquipIconRoot);
        MemUtil.SafeDestroyGameObject(ref this.m_SkillEquipIconRoot);
        MemUtil.SafeDestroy(ref this.m_HPLabelText);
        MemUtil.SafeDestroy(ref this.m_AtkLabelText);
        MemUtil.SafeDestroy(ref this.m_DefLabelText);
        MemUtil.SafeDestroy(ref this.m_TecLabelText);
        MemUtil.SafeDestroy(ref this.m_LukLabelText);
        MemUtil.SafeDestroy(ref this.m_SpdLabelText);
        MemUtil.SafeDestroy(ref this.m_LvLabelText);
        MemUtil.SafeDestroy(ref this.m_PowLabelText);
        MemUtil.SafeDestroy(ref this.m_EffectiveTimeLabelText);
        MemUtil.SafeDestroy(ref this.m_StockLabelText);
        MemUtil.SafeDestroy(ref this.m_CoolTimeLabelText);
        MemUtil.SafeDestroy(ref this.m_CloseButtonText);
        MemUtil.SafeDestroyImage(ref this.m_LvMaxText);
        this.m_AccessoryVO = null;
        this.m_AccessoryPrefab = null;
        this.m_CharaIconPrefab = null;
    }

    /// <summary>
    /// ゲームオブジェクトとコントローラ破棄
    /// </summary>
    public void AllDestroyGameObjectAndCtrl()
    {
        // ゲームオブジェクト破棄
        if (this.m_AccessoryCtrl != null)
        {
            // Each field is nulled after its object is destroyed, so a repeated call does nothing
            // and Update stops waiting on a character icon that no longer exists.
            GameObject.DestroyObject(this.m_AccessoryCtrl.gameObject);
            this.m_AccessoryCtrl = null;
        }

        if (this.m_CharaIconCtrl != null)
        {
            GameObject.DestroyObject(this.m_CharaIconCtrl.gameObject);
            this.m_CharaIconCtrl = null;
        }
    }

    void Update()
    {
        // An open request waits until the dialog counts as closed (inactive, or resting in
        // CloseLoop), so a request made during the close animation runs after it ends.
        if (this.m_OpenRq == true && this.IsClose() == true)
        {
            this.Open();
            this.m_OpenRq = false;
        }
        // A close request likewise waits for OpenLoop, so closing during the open animation is
        // deferred rather than cutting it off.
        if (this.m_CloseRq == true && this.IsOpen() == true)
        {
            this.Close();
            this.m_CloseRq = false;
        }

        // Polls each frame and returns early until the accessory icon has loaded, then the
        // character icon if one exists. It reads m_AccessoryCtrl, so Make must have run first.
        // Once set, the flag stays true until the next Make.
        if (this.m_IsLoadComplete == false)
        {
            if (this.m_AccessoryCtrl.IsLoadCompleted() == false)
            {
                return;
            }

            // キャラアイコンがある場合はそのロード完了も待つ
            if (this.m_CharaIconCtrl != null)
            {
                if (this.m_CharaIconCtrl.IsLoadCompleted == false)
                {
                    return;
                }
            }

            this.m_IsLoadComplete = true;
        }        
    }

    /// <summary>
    /// 開ける
    /// </summary>
    public void OpenRq()
    {
        // Activating the object lets Update run. The back-key handler pushed here is popped in
        // CloseRq, so each OpenRq should be paired with one CloseRq to keep the back-key stack
        // balanced.
        this.gameObject.SetActive(true);
        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(this.OnCloseButtonCallback);
        this.m_OpenRq = true;
        // Clearing the close flag cancels any close still waiting in Update.
        this.m_CloseRq = false;
    }
    public bool IsOpen()
    {
        // During a transition the dialog is neither open nor closed; it counts as open only when
        // layer 0 is in OpenLoop.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }

        return false;
    }
    public void Open()
    {
        // Open plays the common dialog sound along with its trigger; Close plays no sound.
        this.m_Animator.SetTrigger("Open");
        // 開けるタイミングで効果音再生
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_COMMON_DIALOG);
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void CloseRq()
    {
        // Pops the handler pushed by OpenRq and cancels a pending open.
        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
        this.m_OpenRq = false;
        this.m_CloseRq = true;
    }
    public bool IsClose()
    {
        // このコンポーネントを属するゲームオブジェクトがアクティブになっていない場合は閉じているとする
        if (gameObject.activeSelf == false)
        {
            return true;
        }

        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }

        return false;
    }
    public void Close()
    {
        // Triggers only the animation; the object stays active.
        this.m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// 作成
    /// </summary>
    public void Make(AccessoryVO a_AccessoryVO, int a_OpenMode)
    {
        //まずは、クリア
        AllDestroyGameObjectAndCtrl();

        // Clearing first lets the same dialog be reused for another result without stacking icons.
        // The VO is stored before the helpers below, which all read it.
        this.m_AccessoryVO = a_AccessoryVO;

        this.gameObject.SetActive(true);
        // Resetting the load flag makes IsLoadCompleted false until Update sees the new icons
        // loaded.
        this.m_IsLoadComplete = false;

        // UpdateExpBar runs before the stat texts and rewrites entries of the VO's exp_table to
        // the current level's thresholds.
        this.MakeAccessoryIcon();
        this.MakeCharaIcon();
        this.UpdateExpBar(a_OpenMode);

        // EQUIP か SKILL かで 表示内容を変える
        if (this.m_AccessoryVO.IsEquip()) {
            // EQUIP
            this.m_EquipNameText.text = this.m_AccessoryVO.m_accessory_mast_VO.accessory_name;
            // Passing false to SetParent keeps the level group's local layout relative to its new
            // anchor.
            this.m_EquipStatus.SetActive(true);
            this.m_SkillStatus.SetActive(false);
            this.m_LvGroup.transform.SetParent(this.m_LvGroupEquipTrans, false);
            this.UpdateEquipEffectDesc();
        } else {
            // SKILL
            this.m_SkillNameText.text = this.m_AccessoryVO.m_accessory_mast_VO.accessory_name;
            this.m_EquipStatus.SetActive(false);
            this.m_SkillStatus.SetActive(true);
            this.m_LvGroup.transform.SetParent(this.m_LvGroupSkillTrans, false);
            this.UpdateSkillEffectDesc();
        }

        // Power-up: the level rose and the stats are compared against values recomputed at the old
        // level.
        if (a_OpenMode == OPEN_MODE_POWER_UP) {
            // パワーアップの場合
            // タイトル
            if (this.m_AccessoryVO.IsEquip()) {
                this.m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_POWER_UP_RESULT_EQUIP");
            } else {
                this.m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_POWER_UP_RESULT_SKILL");
            }

            // レベル
            int srcLv = SVO.m_AccessoryPowerUpResponseVO.level_before;
            // Level before and after come from the power-up response. The cap is passed as both
            // old and new, so the max text stays in normal color. Limit-over icons show no blink
            // here, because the same count is passed as both values.
            int dstLv = SVO.m_AccessoryPowerUpResponseVO.level_after;
            this.UpdateLevel(srcLv, dstLv, this.m_AccessoryVO.max_level, this.m_AccessoryVO.max_level);

            // リミットオーバーアイコン
            this.UpdateLimitOverIcon(this.m_AccessoryVO.limit_over, this.m_AccessoryVO.limit_over);

            // ステータス
            if (this.m_AccessoryVO.IsEquip()) {
                // 装備
                int hpSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(0, srcLv, -1);
                // Each old stat is recomputed from srcLv with -1 as the last argument and
                // truncated to int, against the matching current_ field. For example, 120 before
                // and 150 now shows 150 with a change of 30.
                int hpDst = this.m_AccessoryVO.current_hp;
                this.UpdateText(m_HpFrom, m_HpTo, hpSrc, hpDst);

                int atkSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(1, srcLv, -1);
                int atkDst = this.m_AccessoryVO.current_attack;
                this.UpdateText(this.m_AttackFrom, this.m_AttackTo, atkSrc, atkDst);

                int defSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(2, srcLv, -1);
                int defDst = this.m_AccessoryVO.current_defense;
                this.UpdateText(this.m_DefenseFrom, this.m_DefenseTo, defSrc, defDst);

                int techSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(4, srcLv, -1);
                int techDst = this.m_AccessoryVO.current_tech;
                // Tech and luck use their own formatters through UpdateTextTech and
                // UpdateTextLuck; the flow is otherwise the same as UpdateText.
                this.UpdateTextTech(this.m_TechFrom, this.m_TechTo, techSrc, techDst);

                int luckSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(5, srcLv, -1);
                int luckDst = this.m_AccessoryVO.current_luck;
                this.UpdateTextLuck(this.m_LuckFrom, this.m_LuckTo, luckSrc, luckDst);

                int spdSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(3, srcLv, -1);
                int spdDst = this.m_AccessoryVO.current_speed;
                this.UpdateText(this.m_MoveSpeedFrom, this.m_MoveSpeedTo, spdSrc, spdDst);
            } else {
                // Power and stock are truncated to int, while buff time and cool time stay float
                // for the seconds formatter.
                int powSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(7, srcLv, -1);
                int powDst = this.m_AccessoryVO.current_power;
                this.UpdateText(this.m_PowFrom, this.m_PowTo, powSrc, powDst);

                float buffSrc = this.m_AccessoryVO.CalculateParameterByLevel(11, srcLv, -1);
                float buffDst = this.m_AccessoryVO.current_buff_time;
                this.UpdateEffectiveTime(buffSrc, buffDst);

                float cooltimeSrc = this.m_AccessoryVO.CalculateParameterByLevel(6, srcLv, -1);
                float cooltimeDst = this.m_AccessoryVO.current_cooltime;
                this.UpdateCoolTime(cooltimeSrc, cooltimeDst);

                int stockSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(10, srcLv, -1);
                int stockDst = this.m_AccessoryVO.current_count;
                this.UpdateText(this.m_StockFrom, this.m_StockTo, stockSrc, stockDst);
            }

        } else if (a_OpenMode == OPEN_MODE_LIMIT_OVER) {
            // リミットオーバーの場合
            // タイトル
            if (this.m_AccessoryVO.IsEquip()) {
                // Limit over: the level is unchanged and only the cap and limit-over count rise.
                this.m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_LIMIT_OVER_RESULT_EQUIP");
            } else {
                this.m_Title.text = text_mast_Proxy.Get_string("ACCESSORY_LIMIT_OVER_RESULT_SKILL");
            }

            // レベル
            int srcMaxLv = SVO.m_AccessoryLimitOverResponseVO.max_level_before;
            // The current level is passed as both old and new, so the level text stays normal
            // color while the cap text turns gain color if it rose.
            int dstMaxLv = SVO.m_AccessoryLimitOverResponseVO.max_level_after;
            this.UpdateLevel(this.m_AccessoryVO.level, this.m_AccessoryVO.level, srcMaxLv, dstMaxLv);

            // リミットオーバーアイコン
            uint srcLimitOver = SVO.m_AccessoryLimitOverResponseVO.limit_over_before;
            // For example, before 1 and after 2 shows step 1 as reached, step 2 blinking and
            // higher steps as not reached.
            uint dstLimitOver = SVO.m_AccessoryLimitOverResponseVO.limit_over_after;
            this.UpdateLimitOverIcon(srcLimitOver, dstLimitOver);

            // ステータス
            if (this.m_AccessoryVO.IsEquip()) {
                // 装備
                int hpSrcDst = this.m_AccessoryVO.current_hp;
                // Equip stats get the same value on both sides, so every shown change is zero.
                this.UpdateText(this.m_HpFrom, this.m_HpTo, hpSrcDst, hpSrcDst);

                int atkSrcDst = this.m_AccessoryVO.current_attack;
                this.UpdateText(this.m_AttackFrom, this.m_AttackTo, atkSrcDst, atkSrcDst);

                int defSrcDst = this.m_AccessoryVO.current_defense;
                this.UpdateText(this.m_DefenseFrom, this.m_DefenseTo, defSrcDst, defSrcDst);

                int techSrcDst = this.m_AccessoryVO.current_tech;
                this.UpdateTextTech(this.m_TechFrom, this.m_TechTo, techSrcDst, techSrcDst);

                int luckSrcDst = this.m_AccessoryVO.current_luck;
                this.UpdateTextLuck(this.m_LuckFrom, this.m_LuckTo, luckSrcDst, luckSrcDst);

                int spdSrcDst = this.m_AccessoryVO.current_speed;
                this.UpdateText(this.m_MoveSpeedFrom, this.m_MoveSpeedTo, spdSrcDst, spdSrcDst);
            } else {
                // スキル
                int srcLv = this.m_AccessoryVO.level;
                int powSrcDst = this.m_AccessoryVO.current_power;
                this.UpdateText(this.m_PowFrom, this.m_PowTo, powSrcDst, powSrcDst);

                float buffSrcDst = this.m_AccessoryVO.current_buff_time;
                this.UpdateEffectiveTime(buffSrcDst, buffSrcDst);

                // Only cool time and stock are compared against a previous value, recomputed at
                // the current level with the old limit-over count; power and buff time are shown
                // as unchanged.
                float cooltimeSrc = this.m_AccessoryVO.CalculateParameterByLevel(6, srcLv, (int)srcLimitOver);
                float cooltimeDst = this.m_AccessoryVO.current_cooltime;
                this.UpdateCoolTime(cooltimeSrc, cooltimeDst);

                int stockSrc = (int)this.m_AccessoryVO.CalculateParameterByLevel(10, srcLv, (int)srcLimitOver);
                int stockDst = this.m_AccessoryVO.current_count;
                this.UpdateText(this.m_StockFrom, this.m_StockTo, stockSrc, stockDst);
            }
        }
    }

    /// <summary>
    /// 閉じるボタンコールバック設定
    /// </summary>
    public void SetOnCloseButtonCallback(Action a_OnCloseButtonCallback)
    {
        // Replaces any previous callback; only one is held.
        this.m_OnCloseButtonCallback = a_OnCloseButtonCallback;
    }

    /// <summary>
    /// 閉じるボタンが押されたときのコールバック
    /// </summary>
    public void OnCloseButtonCallback()
    {
        // Presses during the open or close animation are ignored, so a double tap or back key
        // mid-animation cannot fire the callback twice.
        if (this.IsOpen() == false)
        {
            return;
        }
        this.m_OnCloseButtonCallback();
    }

    public bool IsLoadCompleted()
    {
        // Reflects only the icons created by the last Make.
        return this.m_IsLoadComplete;
    }

    // パラメータが１以上なら先頭に＋記号を付加して返す
    private string GetStringParam(int num) {
        // Positive values get a leading "+", zero returns "-", and negatives keep their own minus
        // sign: 5 gives "+5", 0 gives "-", -3 gives "-3".
        string sign = string.Empty;
        if (num > 0) {
            sign = "+";
        } else if (num == 0) {
            return "-";
        }
        return string.Format("{0}{1}", sign, num.ToString());
    }

    /// <summary>
    /// 経験値バー更新
    /// </summary>
    /// <param name="openMode"></param>
    private void UpdateExpBar(int openMode)
    {
        // Works out a progress ratio and the remaining experience, then chooses between the Lv MAX
        // image and the remaining-experience text.
        float exp = 0;
        long nowExp = 0;
        long needExp = 0;
        long remainingExp = 0;
        // パワーアップとリミットオーバーで経験値バー更新の方法が違う
        // パワーアップ：経験値が変更になるので、手動で値を操作し、アニメーションさせる
        // リミットオーバー：経験値は変更なしなので更新しない
        if (openMode == OPEN_MODE_POWER_UP) {
            // レベル最大か判定
            if (this.m_AccessoryVO.max_level <= this.m_AccessoryVO.level) {
                // At the cap, both values are set to the last threshold of the power-up check
                // table and the gauge is full. Only exp_table[0] is overwritten in this branch.
                nowExp = needExp = (int)this.m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[this.m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table.Count-1];
                exp = 1;
                // バー表示処理の上限使用経験値テーブルを修正
                m_AccessoryVO.exp_table[0] = nowExp;
            } else {
                // Example with thresholds [0, 100, 250], level 2 and exp 160: nowExp = 160 - 100 =
                // 60, needExp = 250 - 100 = 150, and the fill is 0.4.
                nowExp = this.m_AccessoryVO.exp - this.m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[this.m_AccessoryVO.level - 1];
                needExp = this.m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[this.m_AccessoryVO.level]-this.m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[this.m_AccessoryVO.level-1];
                exp = ((float)nowExp) / needExp;
                // バー表示処理の上限使用経験値テーブルを修正
                m_AccessoryVO.exp_table[0] = this.m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[this.m_AccessoryVO.level-1];
                // Copies the current level's lower and upper thresholds into slots 0 and 1 of the
                // accessory's own exp_table.
                m_AccessoryVO.exp_table[1] = this.m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[this.m_AccessoryVO.level];

            }
        } else if (openMode == OPEN_MODE_LIMIT_OVER) {
            // Limit over leaves experience unchanged; AccessoryUtil.GetExpBarParam fills the ratio
            // and both amounts by ref.
            AccessoryUtil.GetExpBarParam(this.m_AccessoryVO, ref exp, ref nowExp, ref needExp);
        }

        // 経験値ゲージ
        this.m_ExpGaugeMask.fillAmount = exp;
        // レベル最大
        if (m_AccessoryVO.level >= m_AccessoryVO.max_level) {
            // At the cap, the remaining-experience text is hidden and the Lv MAX image is shown
            // instead.
            this.m_LvMaxText.enabled = true;
            this.m_ExpNumber.gameObject.SetActive(false);
        }
        // レベル最大ではない
        else {
            this.m_LvMaxText.enabled = false;
            this.m_ExpNumber.gameObject.SetActive(true);
            // Continuing the example, remainingExp = 150 - 60 = 90 is formatted into the
            // text-master template.
            remainingExp = needExp - nowExp;
            this.m_ExpNumber.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_DETAIL_DIALOG_EXP_TEXT"), remainingExp);
        }
    }

    /// <summary>
    /// レベル更新
    /// </summary>
    private void UpdateLevel(int srcLv, int dstLv, int srcLvMax, int dstLvMax)
    {
        // Only the new values are shown; colour marks growth. For example, level 3 to 5 shows "5"
        // in gain color, and an unchanged cap stays normal.
        this.m_LevelText.text = dstLv.ToString();
        if (srcLv < dstLv) {
            this.m_LevelText.color = this.m_GainTextColor;
        } else {
            this.m_LevelText.color = this.m_NormalTextColor;
        }

        this.m_LevelMaxText.text = dstLvMax.ToString();
        if (srcLvMax < dstLvMax) {
            this.m_LevelMaxText.color = this.m_GainTextColor;
        } else {
            this.m_LevelMaxText.color = this.m_NormalTextColor;
        }
    }

    /// <summary>
    /// リミットオーバーアイコン更新
    /// </summary>
    private void UpdateLimitOverIcon(uint src, uint dst)
    {
        // Each icon's state comes from its step number compared with max_limit_over, then dst,
        // then src, in that order.
        int maxLimitOver = m_AccessoryVO.max_limit_over;
        
        for(int count = 0; count < this.m_LimitOverIcons.Length; ++count)
        {
            int addNum = count + 1;

            if (addNum > maxLimitOver)
            {
                this.m_LimitOverIcons[count].gameObject.SetActive(false);
            }
            else
            {
                this.m_LimitOverIcons[count].gameObject.SetActive(true);
                int spriteIndex = 0;

                // Steps above dst are not reached; steps above src but not above dst were gained
                // now; the rest were already reached. With src 1, dst 2 and max 4, the sprites are
                // 1, 2, 0, 0.
                if (addNum > dst)
                {
                    // リミットオーバー前
                    spriteIndex = 0;
                }
                else if (addNum > src)
                {
                    // ブリンク
                    spriteIndex = 2;
                }
                else
                {
                    // リミットオーバー後
                    spriteIndex = 1;
                }

                this.m_LimitOverIcons[count].sprite = m_LimitOverIconSprites[spriteIndex];
            }
        }
    }

    /// <summary>
    /// スキル効果説明更新
    /// </summary>
    private void UpdateSkillEffectDesc()
    {
        // Skill items show only the main description; equip items add the protection text below.
        this.m_SkillEffectDesc.text = this.m_AccessoryVO.accessory_desc;
    }

    /// <summary>
    /// 装備効果説明更新
    /// </summary>
    private void UpdateEquipEffectDesc()
    {
        this.m_EquipEffectDesc.text = this.m_AccessoryVO.accessory_desc;
        string kago_desc = this.m_AccessoryVO.protection_desc;
        // An absent or empty protection description falls back to the text master's "nothing"
        // string so the field is never blank.
        if (!StringExtension.IsNullOrNullStringOrEmpty(kago_desc)) {
            this.m_KagoEffectDesc.text = kago_desc;
        } else {
            this.m_KagoEffectDesc.text = text_mast_Proxy.Get_string("PROTECTION_NOTHING");
        }
    }
    /// <summary>
    /// テキスト更新
    /// </summary>
    private void UpdateText(Text fromText, Text toText, int src, int dst)
    {
        // The first text shows the current value and the second the change: src 120 and dst 150
        // give 150 and 30, each through its own formatter.
        fromText.text = dst.ToStringParam(true, true);
        toText.text = (dst - src).ToStringParamDst();
    }

    /// <summary>
    /// テクニック用テキスト更新
    /// </summary>
    private void UpdateTextTech(Text fromText, Text toText, int src, int dst)
    {
        fromText.text = dst.ToStringAcceTech(true, true);
        toText.text = (dst - src).ToStringAcceTechDst();
    }

    /// <summary>
    /// ラック用テキスト更新
    /// </summary>
    private void UpdateTextLuck(Text fromText, Text toText, int src, int dst)
    {
        fromText.text = dst.ToStringLuck(true, true);
        toText.text = (dst - src).ToStringLuckDst();
    }

    /// <summary>
    /// クールタイムのテキスト更新
    /// </summary>
    private void UpdateCoolTime(float src, float dst)
    {
        // Shows the new cool time, and the size of the change through the value-down template. For
        // example, 10 to 8 gives difference -2, shown as 2 in gain color. The check is an exact
        // float comparison.
        this.m_CoolTimeFrom.text = dst.ToStringSecondParam(true);
        if (src != dst) {
            float difference = dst - src;
            this.m_CoolTimeTo.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_VALUE_DOWN"), (Math.Abs(difference)).ToStringSecondParam(false));
            this.m_CoolTimeTo.color = this.m_GainTextColor;
        } else {
            this.m_CoolTimeTo.text = text_mast_Proxy.Get_string("ACCESSORY_VALUE_DOWN_ZERO");
            this.m_CoolTimeTo.color = this.m_NormalTextColor;
        }
    }

    /// <summary>
    /// 効果時間のテキスト更新
    /// </summary>
    private void UpdateEffectiveTime(float src, float dst)
    {
        // Same as UpdateCoolTime but with the value-up template and the signed difference, without
        // Math.Abs: 5 to 6.5 shows 1.5.
        this.m_EffectiveTimeFrom.text = dst.ToStringSecondParam(true);
        if (src != dst) {
            float difference = dst - src;
            this.m_EffectiveTimeTo.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_VALUE_UP"), difference.ToStringSecondParam(false));
            this.m_EffectiveTimeTo.color = this.m_GainTextColor;
        } else {
            this.m_EffectiveTimeTo.text = text_mast_Proxy.Get_string("ACCESSORY_VALUE_UP_ZERO");
            this.m_EffectiveTimeTo.color = this.m_NormalTextColor;
        }
    }

    /// <summary>
    /// アクセサリアイコン作成
    /// </summary>
    private void MakeAccessoryIcon()
    {
		// アイコンの移動先
        Transform MoveAfterTrans;
        // Equip and skill layouts each have their own icon slot.
        if (this.m_AccessoryVO.IsEquip())
        {
            MoveAfterTrans = this.m_EquipItemIconTrans;
        }
        else
        {
            MoveAfterTrans = this.m_SkillItemIconTrans;
        }

		// アイテムアイコン作成
	    GameObject accessoryIconObj = GameObject.Instantiate(this.m_AccessoryPrefab);
	    accessoryIconObj.transform.SetParent( MoveAfterTrans, false );
		m_AccessoryCtrl = accessoryIconObj.GetComponent<AccessoryCtrl>();
		// After Make, the overlays this dialog does not use are turned off (window, lock, equipped
		// mark, frame shadow and sort label).
		m_AccessoryCtrl.Make( m_AccessoryVO, true );
        m_AccessoryCtrl.SetActiveUnderWindow(false);
        m_AccessoryCtrl.SetActiveLock(false);
        m_AccessoryCtrl.SetActiveEquipment(false);
        m_AccessoryCtrl.SetActiveIconFrameShadow(false);
        m_AccessoryCtrl.DispSortRule(false, 0);

        // 長押しボタン停止
        LongPressButtonCtrl lpButtonCtrl = accessoryIconObj.GetComponent<LongPressButtonCtrl>();
        // Long press is disabled so the result icon cannot open further UI from inside the dialog.
        lpButtonCtrl.SetInteractive(false);
    }

    /// <summary>
    /// キャラクターアイコン作成
    /// </summary>
    private void MakeCharaIcon()
    {
        // 装備解除中の場合はアイコン表示しない
        GameObject equipIconRootObj;
        Transform moveAfterTrans;
        Text charaNameText;
        // Equip and skill layouts each have their own root, icon anchor and name text; the branch
        // picks one set.
        if (this.m_AccessoryVO.IsEquip())
        {
            equipIconRootObj = this.m_EquipIconRoot;
            moveAfterTrans = this.m_EquipCharaIconTrans;
            charaNameText = this.m_EquipCharaName;
        }
        else
        {
            equipIconRootObj = this.m_SkillEquipIconRoot;
            moveAfterTrans = this.m_SkillCharaIconTrans;
            charaNameText = this.m_SkillCharaName;
        }
        // Only an accessory marked busy gets a character icon, using the character group id it is
        // equipped to.
        if (this.m_AccessoryVO.is_busy)
        {
            string eventCharaGroupId = this.m_AccessoryVO.equip_chara_group_id;
            chara_mast_VO charaMastVO = SVO.chara_list.GetCharaVOByCharaGroupId(eventCharaGroupId).m_chara_mast_VO;

            // If no master record is found, no icon is made and the root's active state is left as
            // it was.
            if (charaMastVO != null)
            {
                // キャラアイコン作成
                equipIconRootObj.SetActive(true);
                GameObject charaIconObj = GameObject.Instantiate(this.m_CharaIconPrefab);
                charaIconObj.gameObject.SetActive(true);
                charaIconObj.transform.SetParent(moveAfterTrans, false);
                this.m_CharaIconCtrl = charaIconObj.GetComponent<cCharaIconCtrl>();
                CharaVO charaVO = new CharaVO();
                charaVO.chara_id = charaMastVO.chara_id;
                // The new CharaVO carries only chara_id; the name is read afterwards from its
                // m_chara_mast_VO, once GetClientMaster has run.
                charaVO.GetClientMaster();
                this.m_CharaIconCtrl.SetIconForAccessoryScene(charaVO);
                charaNameText.text = charaVO.m_chara_mast_VO.chara_name;
            }
        }
        else
        {
            equipIconRootObj.SetActive(false);
        }
    }
}
