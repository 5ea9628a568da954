/*
 * Fills a character detail panel from master data, looked up by a product id. Init clears every
 * field, takes the character id from the product id, and fetches the character, special-skill and
 * leader-skill records; if any is missing it stops and leaves the panel blank. Setup fills the
 * icons and text right away, then starts an asynchronous pose-image load. A request counter makes
 * sure only the most recent Init's image is applied. Images stay hidden at alpha 0 until they
 * receive a sprite, and their sprites are released on reset and on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterDetailsContent : MonoBehaviour
{

    [SerializeField, Header("注意書きのテキスト")]
    private Text m_LvMaxNoteText;
    [SerializeField, Header("キャラのイメージ")]
    private Image m_ProductImage;
    [SerializeField, Header("ボイスボタン")]
    private ButtonCtrl m_VoiceButton;
    [SerializeField, Header("レアリティ")]
    private Image m_Rarity;
    [SerializeField, Header("タイプ")]
    private Image m_CharaType;
    [SerializeField, Header("属性")]
    private Image m_ElementType;
    [SerializeField, Header("巫剣名")]
    private Text m_CharaName;
    [SerializeField, Header("巫剣名ふりがな")]
    private Text m_Phonetic;
    [SerializeField, Header("CV名")]
    private Text m_Cv;
    [SerializeField, Header("イラストレーター名")]
    private Text m_Illustrator;
    [SerializeField, Header("体力")]
    private Text m_Stamina;
    [SerializeField, Header("攻撃力")]
    private Text m_Power;
    [SerializeField, Header("防御力")]
    private Text m_Defence;
    [SerializeField, Header("剣技")]
    private Text m_Tech;
    [SerializeField, Header("運")]
    private Text m_Luck;
    [SerializeField, Header("移動速度")]
    private Text m_Speed;
    [SerializeField, Header("得意技")]
    private Text m_DefaultSkillName;
    [SerializeField, Header("得意技情報")]
    private Text m_DefaultSkillDescription;
    [SerializeField, Header("必殺技")]
    private Text m_SpecialSkill;
    [SerializeField, Header("必殺技情報")]
    private Text m_SpecialSkillDescription;
    [SerializeField, Header("リーダー効果")]
    private Text m_LeaderSkill;
    [SerializeField, Header("リーダー効果情報")]
    private Text m_LeaderSkillInfo;

    [SerializeField, Header("Icon Resource")]
    private cItemIconResourceManager m_ResourceManager;

    [SerializeField, Header("空画像")]
    private Sprite m_Spacer;

    /// <summary>
    /// Set from the second ':'-separated segment of the product id; the voice button callback
    /// passes it out to the caller.
    /// </summary>
    private string m_CharaId;
    /// <summary>
    /// Set in OnDestroy so that a pose image arriving after destruction is ignored.
    /// </summary>
    private bool m_IsDestroy;
    /// <summary>
    /// Cached in Awake so Setup can use it as the placeholder for both leader-skill fields.
    /// </summary>
    private string m_NotLeaderSkillText;
    private bool m_IsLoadCompleted = false;
    /// <summary>
    /// Incremented by each Init; Setup's load callback compares its captured copy against this
    /// value to drop stale images.
    /// </summary>
    private int m_LoadRequestId;
    private BaseDebug m_BaseDebug = new BaseDebug();

    void Awake()
    {
        m_NotLeaderSkillText = text_mast_Proxy.Get_string("GACHA_INFO_NOT_LEADER_SKILL");
    }

    void OnDestroy()
    {
        // ResetParam releases the sprites and hides the four images, so a destroyed panel holds no
        // sprite references.
        ResetParam();
        ReleaseAllSprite();

		m_IsDestroy = true;
    }

    public void ReleaseAllSprite()
    {
        MemUtil.SafeReleaseSprite(m_ProductImage);
        MemUtil.SafeReleaseSprite(m_Rarity);
        MemUtil.SafeReleaseSprite(m_CharaType);
        MemUtil.SafeReleaseSprite(m_ElementType);
    }

    public void ResetParam()
    {
        ReleaseAllSprite();
        // Alpha 0 hides the images whose sprites were just released, instead of showing them blank
        // or white.
        SetImageColorAlpha(m_ProductImage, 0f);
        SetImageColorAlpha(m_Rarity, 0f);
		SetImageColorAlpha(m_CharaType, 0f);
		SetImageColorAlpha(m_ElementType, 0f);

        m_CharaName.text              = string.Empty;
        m_Phonetic.text                = string.Empty;
        m_Cv.text                      = string.Empty;
        m_Illustrator.text             = string.Empty;
        m_Stamina.text                 = string.Empty;
        m_Power.text                   = string.Empty;
        m_Defence.text                 = string.Empty;
        m_Tech.text                    = string.Empty;
        m_Luck.text                    = string.Empty;
        m_Speed.text                   = string.Empty;
        m_DefaultSkillName.text        = string.Empty;
        m_DefaultSkillDescription.text = string.Empty;
        m_SpecialSkill.text            = string.Empty;
        m_SpecialSkillDescription.text = string.Empty;
        m_LeaderSkill.text             = string.Empty;
        m_LeaderSkillInfo.text         = string.Empty;
    }

	public void Init(string productId)
	{
        ResetParam();
        m_LoadRequestId++;

		// The product id must contain at least one ':', or index 1 below throws; for example
		// "a:1001:b" gives the character id "1001".
		string[] splitProducts = productId.Split(':');

		// プロダクトIDからキャラIDを取得
        m_CharaId = splitProducts[1];

		// ゲームサーバーからアプリが保持しているマスタを基にキャラのデータを取得
        chara_mast_VO                       charaMasterData        = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(m_CharaId);                     // キャラマスター
        chara_special_skill_level_mast_VO   specialSkillMasterData = chara_special_skill_level_mast_Proxy.Get_chara_special_skill_level_mast_VO_From_chara_id(m_CharaId); // キャラ必殺スキルマスター
		var                                 leaderSkillMasterData  = chara_leader_skill_level_mast_Proxy.Get_chara_leader_skill_level_mast_VOs_From_chara_id(m_CharaId); // キャラリーダースキルマスター

		if (charaMasterData == null)
		{
			return;
		}
		if (specialSkillMasterData == null)
		{
		    return;
		}
		// Only the first leader-skill record is used, so an empty list means there is nothing to
		// show.
		if (leaderSkillMasterData.Count <= 0)
		{
		    return;
		}

		// ビュー生成
        Setup(charaMasterData, specialSkillMasterData, leaderSkillMasterData[0]);
	}

    private void Setup(chara_mast_VO mast, chara_special_skill_level_mast_VO specialSkillMast, chara_leader_skill_level_mast_VO leaderSkillMast)
    {
        m_IsLoadCompleted = false;

        // Captures the current request id. If Init runs for character A (id 1) and then for B (id
        // 2) before A's texture arrives, A's callback sees 1 != 2 and discards the texture.
        int requestId = m_LoadRequestId;
        ResourceUtil.LoadCharaPoseImage(m_CharaId, tex => { if (requestId == m_LoadRequestId) LoadTextureCallback(tex); });

        m_Rarity.sprite = GetRaritySprite((int)mast.rarity);
        SetImageColorAlpha(m_Rarity, 1f);

        // The character type is first reduced to its main type; types that GetCharacterTypeSprite
        // does not map get the empty spacer sprite.
        var charaType = chara_sort_mast_Proxy.GetMainTypeFromCharaType(mast.chara_type);
        m_CharaType.sprite = GetCharacterTypeSprite(charaType);
        SetImageColorAlpha(m_CharaType, 1f);

        m_ElementType.sprite = GetElementTypeSprite((int)mast.element_type);
        SetImageColorAlpha(m_ElementType, 1f);

        m_CharaName.text   = mast.chara_name;
        m_Phonetic.text     = mast.chara_kana;
        m_Cv.text           = mast.cv;
        m_Illustrator.text  = mast.illustrator;
        m_Stamina.text      = mast.hp_max.ToString();
        m_Power.text        = mast.attack_max.ToString();
        m_Defence.text      = mast.defense_max.ToString();
        // Tech and luck use project-specific formatting extensions rather than plain ToString,
        // unlike the other stats.
        m_Tech.text         = mast.tech_max.ToStringCharTech(true, true);
        m_Luck.text         = mast.luck_max.ToStringLuck(true, true);
        m_Speed.text        = mast.speed_max.ToString();

        m_LvMaxNoteText.text = text_mast_Proxy.Get_string("GACHA_INFO_LV_MAX_NOTE");

        accessory_mast_VO acs = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(mast.accessory_default_id);
        // When the default accessory is missing, the method logs and returns early. The skill
        // texts keep the empty values from ResetParam, and the illustrator and phonetic visibility
        // are left as they were.
        if (acs == null) {
            m_BaseDebug.LogErrorFormat("<b>accessory_mast</b>に指定したIDのアクセサリーが存在しませんでした\nchara_mast.accessory_default_id = {0}", mast.accessory_default_id);
            return;
        }

        m_DefaultSkillName.text        = acs.accessory_name;
        // The master text stores line breaks as a literal backslash-n pair; this converts them to
        // real newlines. The special-skill description below gets no such conversion.
        m_DefaultSkillDescription.text = acs.accessory_desc.Replace("\\n", "\n");

        m_SpecialSkill.text            = specialSkillMast.special_skill_name;
        m_SpecialSkillDescription.text = specialSkillMast.special_skill_desc;

        // A blank leader-skill name or description is replaced by the cached placeholder text, and
        // each field is checked separately.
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

        // Hides the illustrator text's parent object, so its label disappears too, and the
        // phonetic text by itself, whenever the utility rejects the text just assigned.
        m_Illustrator.transform.parent.gameObject.SetActive(OutGameUtility.IsDisplayCharaInfo(m_Illustrator.text));
        m_Phonetic.gameObject.SetActive(OutGameUtility.IsDisplayCharaInfo(m_Phonetic.text));
    }

    private void LoadTextureCallback(Texture2D tex)
    {
		if (m_IsDestroy)
		{
			return;
		}

        m_IsLoadCompleted = true;
        SetImageColorAlpha(m_ProductImage, 1f);
		// Wraps the whole texture in a new sprite with a centred pivot; SetNativeSize then sizes
		// the image to the texture's pixel dimensions.
		m_ProductImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		m_ProductImage.SetNativeSize();
    }

	public void SetVoiceButtonCallback(System.Action<string, System.Action> callback)
	{
        m_VoiceButton.SetOnPointerClickCallback(() => 
        {
			callback(m_CharaId, () => 
			{
				var rnd = UnityEngine.Random.Range(0, 2);
				if (rnd == 0)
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

    private void SetImageColorAlpha(Image image,float alpha)
    {
		// Color is a struct, so it is copied, changed and assigned back; writing image.color.a
		// directly would not compile.
		Color color = image.color; color.a = alpha; image.color = color;
    }

    private Sprite GetRaritySprite(int rarity)
    {
        switch ((RarityType)rarity)
        {
            case RarityType.N:
                {
                    return m_ResourceManager.RarityIconSprites[0];
                }
            case RarityType.R:
                {
                    return m_ResourceManager.RarityIconSprites[1];
                }
            case RarityType.SR:
                {
                    return m_ResourceManager.RarityIconSprites[2];
                }
            case RarityType.UR:
                {
                    return m_ResourceManager.RarityIconSprites[3];
                }
            default:
                {
                    return m_ResourceManager.RarityIconSprites[0];
                }
        }
    }

    private Sprite GetCharacterTypeSprite(CharacterType type)
    {
        switch (type)
        {
            case CharacterType.NORMAL:
                {
                    return m_ResourceManager.CharaTypeSprites[ 0 ];
                }
            case CharacterType.SPEED:
                {
                    return m_ResourceManager.CharaTypeSprites[ 1 ];
                }
            case CharacterType.LANCE:
                {
                    return m_ResourceManager.CharaTypeSprites[ 4 ];
                }
            case CharacterType.BOW:
                {
                    return m_ResourceManager.CharaTypeSprites[ 5 ];
                }
            case CharacterType.AREA:
                {
                    return m_ResourceManager.CharaTypeSprites[ 3 ];
                }
            case CharacterType.TANK:
                {
                    return m_ResourceManager.CharaTypeSprites[ 6 ];
                }
            case CharacterType.DAMAGE:
                {
                    return m_ResourceManager.CharaTypeSprites[ 2 ];
                }
            default:
                {
                    return m_Spacer;
                }
        }
    }

    private Sprite GetElementTypeSprite(int element)
    {
        switch ((Element)element)
        {
            case Element.JIN:
                {
                    return m_ResourceManager.ElementSprites[ 1 ];
                }
            case Element.GI:
                {
                    return m_ResourceManager.ElementSprites[ 2 ];
                }
            case Element.REI:
                {
                    return m_ResourceManager.ElementSprites[ 3 ];
                }
            case Element.CHI:
                {
                    return m_ResourceManager.ElementSprites[ 4 ];
                }
            case Element.SHIN:
                {
                    return m_ResourceManager.ElementSprites[ 5 ];
                }
            case Element.MU:
                {
                    return m_ResourceManager.ElementSprites[ 6 ];
                }
            default:
                {
                    return m_Spacer;
                }
        }
    }
}
