/*
 * Shows one gacha product's character details: portrait, rarity, type and element icons, stats and
 * skill texts. Init pulls the character id out of the product id and fetches the character,
 * special skill and leader skill master rows. Only when all three exist does it pass them to
 * Setup, which fills every widget and starts the portrait load. The portrait arrives later through
 * LoadTextureCallback, which marks loading complete and does nothing once OnDestroy has run.
 * ResetParam blanks and hides the panel for reuse, while AllSpriteRelease also frees the icon
 * sprite arrays; the voice button is wired separately through SetVoiceButtonCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using System;
using System.Collections.Generic;

public class GachaCharaContentCtrl : BaseGachaInfoContent
{
    //表示するゲームオブジェクト達
    [SerializeField]
    private Image m_ProductImage;
    [SerializeField]
    private GameObject m_CharacterShadow;
    [SerializeField]
    private Transform m_MiniCharaEmitter;

    [SerializeField]
    [Header("ボイスボタン")]
    private ButtonCtrl m_VoiceButton;
    [SerializeField]
    [Header("レアリティ")]
    private Image m_Rarity;
    [SerializeField]
    [Header("タイプ")]
    private Image m_CharaType;
    [SerializeField]
    [Header("属性")]
    private Image m_ElementType;

    [SerializeField]
    [Header("巫剣名")]
    private Text m_CharaName;
    [SerializeField]
    [Header("巫剣名ふりがな")]
    private Text m_Phonetic;
    [SerializeField]
    [Header("CV名")]
    private Text m_Cv;
    [SerializeField]
    [Header("イラストレーター名")]
    private Text m_Illustrator;
    [SerializeField]
    [Header("体力")]
    private Text m_Stamina;
    [SerializeField]
    [Header("攻撃力")]
    private Text m_Power;
    [SerializeField]
    [Header("防御力")]
    private Text m_Defence;
    [SerializeField]
    [Header("剣技")]
    private Text m_Tech;
    [SerializeField]
    [Header("運")]
    private Text m_Luck;
    [SerializeField]
    [Header("移動速度")]
    private Text m_Speed;
    [SerializeField]
    [Header("得意技")]
    private Text m_DefaultSkillName;
    [SerializeField]
    [Header("得意技情報")]
    private Text m_DefaultSkillDescription;
    [SerializeField]
    [Header("必殺技")]
    private Text m_SpecialSkill;
    [SerializeField]
    [Header("必殺技情報")]
    private Text m_SpecialSkillDescription;
    [SerializeField]
    [Header("リーダー効果")]
    private Text m_LeaderSkill;
    [SerializeField]
    [Header("リーダー効果情報")]
    private Text m_LeaderSkillInfo;

    //レア度画像
    [SerializeField]
    [Header("レア度画像")]
    private Sprite[] m_RaritySprites;
    //キャラタイプ画像
    [SerializeField]
    [Header("キャラタイプ画像")]
    private Sprite[] m_CharaTypeSprites;
    //属性
    [SerializeField]
    [Header("属性画像")]
    private Sprite[] m_ElementTypeSprites;

    /// <summary>
    /// Only the first entry, "stand", is used, as the animation to go back to after another one
    /// completes.
    /// </summary>
    private static readonly string[] ANIMATION_NAME = { "stand", "ui_attack", "ui_clear" };

    //キャラId
    private string m_CharaId;
    /// <summary>
    /// Guards against the portrait load finishing after this object has been destroyed.
    /// </summary>
    private bool m_IsDestroy = false;

    /// <summary>
    /// Fallback for an empty leader skill name or description; it stays null until Start runs, so
    /// Setup depends on Start having run first.
    /// </summary>
    private string m_NotLeaderSkillText;

    public enum ContentType
    {
        Chara,      //キャラ
        Skill,      //スキル
        Equip,      //装備
    };

    void Start()
    {
        m_NotLeaderSkillText = text_mast_Proxy.Get_string("GACHA_INFO_NOT_LEADER_SKILL");
    }

    public void SetVoiceButtonCallback(Action<string, Action> callback)
    {
        // The character id is read when the button is clicked, not when it is wired, so it follows
        // the latest Init. The caller gets the id plus an action that plays a voice, and decides
        // whether and when to run it.
        m_VoiceButton.SetOnPointerClickCallback(() =>
        {
            callback(m_CharaId, () =>
            {
                // Random.Range with int bounds excludes the upper bound, so result is 0 or 1 and
                // each voice key has equal odds.
                int result = UnityEngine.Random.Range(0, 2);
                if (result == 0)
                {
                    SA.m_SoundManagerCtrl.PlayVoice(OutGameConst.infoBoardVoiceButtonVoiceKey, 1f, 1f);
                }
                else
                {
                    SA.m_SoundManagerCtrl.PlayVoice(OutGameConst.infoBoardVoiceButtonVoiceKey2, 1f, 1f);
                }
            });
        }, null);
    }

    public override void Init(string productId)
    {
        base.Init(productId);

        // Product ids are colon-separated with the character id in the second field, e.g. "a:1001"
        // gives "1001".
        string[] productArray = productId.Split(':');
        m_CharaId = productArray[1];

        //マスターVo
        chara_mast_VO vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(m_CharaId);
        chara_special_skill_level_mast_VO specialSkill = chara_special_skill_level_mast_Proxy.Get_chara_special_skill_level_mast_VO_From_chara_id(m_CharaId);
        List<chara_leader_skill_level_mast_VO> leadrSkillList = chara_leader_skill_level_mast_Proxy.Get_chara_leader_skill_level_mast_VOs_From_chara_id(m_CharaId);

        // A missing master row returns before Setup, leaving the panel as ResetParam or an earlier
        // Init left it.
        if (vo == null)
        {
            return;
        }

        if (specialSkill == null)
        {
            return;
        }

        //リーダーは毎回取り直さない限り1つしかないので1個目固定で良い
        if (leadrSkillList.Count <= 0)
        {
            return;
        }
        Setup(vo, specialSkill, leadrSkillList[0]);
    }

    public override void AllSpriteRelease()
    {
        // Unlike ResetParam, this also hands the serialized icon sprite arrays to
        // MemUtil.SafeReleaseSprite.
        MemUtil.SafeReleaseSprite(m_ProductImage);
        MemUtil.SafeReleaseSprite(m_Rarity);
        MemUtil.SafeReleaseSprite(m_RaritySprites);
        MemUtil.SafeReleaseSprite(m_CharaType);
        MemUtil.SafeReleaseSprite(m_CharaTypeSprites);
        MemUtil.SafeReleaseSprite(m_ElementType);
        MemUtil.SafeReleaseSprite(m_ElementTypeSprites);

    }

    private void Setup(chara_mast_VO mast, chara_special_skill_level_mast_VO specialSkillMast, chara_leader_skill_level_mast_VO leaderSkillMast)
    {
        // Cleared before the load starts; LoadTextureCallback sets it back once the portrait is
        // shown.
        m_IsLoadCompleted = false;

        // The load is started first, and the remaining fields are filled synchronously while it is
        // still pending.
        ResourceUtil.LoadCharaPoseImage(m_CharaId, LoadTextureCallback);


        //レアリティ
        m_Rarity.sprite = GetRaritySprite((int)mast.rarity);
        // Alpha 1 undoes the alpha 0 that ResetParam applies, so each icon becomes visible only
        // after its sprite is assigned.
        SetImageColorAlpha(m_Rarity, 1);

        //キャラタイプ
        CharacterType tType = chara_sort_mast_Proxy.GetMainTypeFromCharaType(mast.chara_type);
        m_CharaType.sprite = GetCharacterTypeSprite(tType);
        SetImageColorAlpha(m_CharaType, 1);

        //属性
        m_ElementType.sprite = GetElementTypeSprite((int)mast.element_type);
        SetImageColorAlpha(m_ElementType, 1);

        //各種データ
        m_CharaName.text = mast.chara_name;
        m_Phonetic.text = mast.chara_kana;
        m_Cv.text = mast.cv;
        m_Illustrator.text = mast.illustrator;
        m_Stamina.text = mast.hp_max.ToString();
        m_Power.text = mast.attack_max.ToString();
        m_Defence.text = mast.defense_max.ToString();
        // Tech and luck go through their own string extensions instead of plain ToString like the
        // other stats.
        m_Tech.text = mast.tech_max.ToStringCharTech();
        m_Luck.text = mast.luck_max.ToStringLuck();
        m_Speed.text = mast.speed_max.ToString();

        //得意技詳細
        accessory_mast_VO defaultSkillMast = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(mast.accessory_default_id);
        m_DefaultSkillName.text = defaultSkillMast.accessory_name;
        // Line breaks stored as the two characters backslash and n become real newlines here; the
        // special and leader skill descriptions do not get this step.
        m_DefaultSkillDescription.text = defaultSkillMast.accessory_desc.Replace("\\n", "\n");

        //必殺技詳細
        m_SpecialSkill.text = specialSkillMast.special_skill_name;
        m_SpecialSkillDescription.text = specialSkillMast.special_skill_desc;
        //リーダー効果詳細
        if (leaderSkillMast.leader_skill_name.IsNullOrNullStringOrEmpty())
        {
            m_LeaderSkill.text = m_NotLeaderSkillText;
        }
        else
        {
            m_LeaderSkill.text = leaderSkillMast.leader_skill_name;
        }

        if (leaderSkillMast.leader_skill_desc.IsNullOrNullStringOrEmpty())
        {
            m_LeaderSkillInfo.text = m_NotLeaderSkillText;
        }
        else
        {
            m_LeaderSkillInfo.text = leaderSkillMast.leader_skill_desc;
        }

        //一部のキャラは情報が未記入のキャラ居たりするので非表示にする
        m_Illustrator.transform.parent.gameObject.SetActive(OutGameUtility.IsDisplayCharaInfo(m_Illustrator.text));
        m_Phonetic.transform.gameObject.SetActive(OutGameUtility.IsDisplayCharaInfo(m_Phonetic.text));
    }

    private void LoadTextureCallback(Texture2D tex)
    {
        if (m_IsDestroy)
        {   //終了してるっぽいなら何もしない
            return;
        }
        m_IsLoadCompleted = true;
        SetImageColorAlpha(m_ProductImage, 1);
        // The sprite covers the whole texture with a centered pivot, and SetNativeSize then sizes
        // the image to the texture's pixel dimensions.
        m_ProductImage.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        m_ProductImage.SetNativeSize();
    }

    public override void ResetParam()
    {
        MemUtil.SafeReleaseSprite(m_ProductImage);
        MemUtil.SafeReleaseSprite(m_Rarity);
        MemUtil.SafeReleaseSprite(m_CharaType);
        MemUtil.SafeReleaseSprite(m_ElementType);
        // Alpha 0 keeps the cleared images hidden until Setup or LoadTextureCallback sets it back
        // to 1.
        SetImageColorAlpha(m_ProductImage, 0);
        SetImageColorAlpha(m_Rarity, 0);
        SetImageColorAlpha(m_CharaType, 0);
        SetImageColorAlpha(m_ElementType, 0);
        m_CharaName.text = string.Empty;
        m_Phonetic.text = string.Empty;
        m_Cv.text = string.Empty;
        m_Illustrator.text = string.Empty;
        m_Stamina.text = string.Empty;
        m_Power.text = string.Empty;
        m_Defence.text = string.Empty;
        m_Tech.text = string.Empty;
        m_Luck.text = string.Empty;
        m_Speed.text = string.Empty;
        m_DefaultSkillName.text = string.Empty;
        m_DefaultSkillDescription.text = string.Empty;
        m_SpecialSkill.text = string.Empty;
        m_SpecialSkillDescription.text = string.Empty;
        m_LeaderSkill.text = string.Empty;
        m_LeaderSkillInfo.text = string.Empty;
    }


    /// <summary>
    /// Color is a struct, so it has to be copied, changed and assigned back; assigning
    /// image.color.a directly would not compile.
    /// </summary>
    private void SetImageColorAlpha(Image image, float alpha)
    {
        var c = image.color;
        c.a = alpha;
        image.color = c;
    }

    //アニメーション完了時に呼ばれる
    public void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        //アニメーションをStandに戻す
        SetAnimation(ANIMATION_NAME[0]);
    }

    private void SetAnimation(string name)
    {
    }

    /// <summary>
    /// N, R, SR and UR map to indices 0 to 3, and any other value falls back to index 0, the same
    /// as N, so the array needs at least four entries.
    /// </summary>
    private Sprite GetRaritySprite(int rarity)
    {
        switch (rarity)
        {
            case (int)RarityType.N:
                return m_RaritySprites[0];
            case (int)RarityType.R:
                return m_RaritySprites[1];
            case (int)RarityType.SR:
                return m_RaritySprites[2];
            case (int)RarityType.UR:
                return m_RaritySprites[3];
        }
        return m_RaritySprites[0];
    }

    /// <summary>
    /// Index order differs from the case order, e.g. DAMAGE uses 3 and AREA 4; unmatched types use
    /// index 0, so the array needs eight entries.
    /// </summary>
    private Sprite GetCharacterTypeSprite(CharacterType type)
    {
        switch (type)
        {
            case CharacterType.NORMAL:
                return m_CharaTypeSprites[1];
            case CharacterType.SPEED:
                return m_CharaTypeSprites[2];
            case CharacterType.LANCE:
                return m_CharaTypeSprites[5];
            case CharacterType.BOW:
                return m_CharaTypeSprites[6];
            case CharacterType.AREA:
                return m_CharaTypeSprites[4];
            case CharacterType.TANK:
                return m_CharaTypeSprites[7];
            case CharacterType.DAMAGE:
                return m_CharaTypeSprites[3];
        }
        return m_CharaTypeSprites[0];
    }

    private Sprite GetElementTypeSprite(int element)
    {
        // The six elements use indices 0 to 5 and any other value uses index 6, so the array needs
        // seven entries.
        switch (element)
        {
            case (int)ElementType.WIND:
                return m_ElementTypeSprites[0];
            case (int)ElementType.WATER:
                return m_ElementTypeSprites[1];
            case (int)ElementType.FIRE:
                return m_ElementTypeSprites[2];
            case (int)ElementType.LIGHT:
                return m_ElementTypeSprites[3];
            case (int)ElementType.DARK:
                return m_ElementTypeSprites[4];
            case (int)ElementType.COSMOS:
                return m_ElementTypeSprites[5];
        }
        return m_ElementTypeSprites[6];
    }

    /// <summary>
    /// After this, a portrait load that completes late returns early instead of touching
    /// m_ProductImage.
    /// </summary>
    void OnDestroy()
    {
        m_IsDestroy = true;
    }
}
