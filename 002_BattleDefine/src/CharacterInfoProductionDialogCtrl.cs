/*
 * Drives a dialog that plays one of four character production screens, named by ProductionType:
 * Revise, Rankup, Complete and Trust. Each Setup method clears the shared stat texts and star
 * icons, fills only the parts its screen uses, and then calls ChangeMoziObjects to switch the
 * caption, effect and background objects to that screen. The Revise, Rankup and Trust setups start
 * an asynchronous bust-up image load and clear m_CompletedLoad until LoadTextureCallback stores
 * the sprite, so callers can poll IsCompletedLoad. OpenRq and CloseRq set a target color for the
 * backdrop, and Update lerps m_Fade toward it over CHANGE_COLOR_TIME seconds. The Complete screen
 * borrows its item icon from a pool and returns it after the dialog closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ情報演出ダイアログのコントローラ
/// </summary>
public class CharacterInfoProductionDialogCtrl : BaseUI
{
    /// <summary>
    /// Two star images for one side of the limit-break display; SetRankUpIcons lights none, the
    /// left one, or both.
    /// </summary>
    [Serializable]
    private struct RankIcon
    {
        public Image left;
        public Image right;
    }

    /// <summary> 色を変更する間隔 </summary>
    private static readonly float CHANGE_COLOR_TIME = 0.45f;

    /// <summary> フェード時の黒 </summary>
    private static readonly Color32 BG_BLACK_COLOR = new Color32(0, 0, 0, 200);

    /// <summary> フェード時の透明 </summary>
    private static readonly Color32 BG_CLEAR_COLOR = new Color32(0, 0, 0, 0);

    /// <summary>
    /// Receives the sprite built from the loaded texture; SetupCompleteItem puts the spacer sprite
    /// here instead, because that screen shows no character.
    /// </summary>
    [SerializeField, Header("キャラ画像")]
    private Image m_CharaImage;

    [SerializeField, Header("矢印アイコン")]
    private Image m_ArrowImage;

    [SerializeField, Header("強化メッセージ")]
    private Text m_ReviseMessageText;

    /// <summary>
    /// SetReviseParam writes the stat name to index 0, the current value to index 1 and the raised
    /// value to index 2, so that path needs at least three entries.
    /// </summary>
    [SerializeField, Header("ステータスUPテキストたち")]
    private Text[] m_ReviseParamTexts;

    [SerializeField, Header("メッセージ")]
    private Text m_MessageText;

    /// <summary>
    /// Star pair for the rank before the limit break; SetupRankup fills it and the other setups
    /// blank it with the spacer.
    /// </summary>
    [SerializeField, Header("左側のランク")]
    private RankIcon m_BeforeRank;

    [SerializeField, Header("右側のランク")]
    private RankIcon m_AfterRank;

    [SerializeField, Header("画面をタップして次へボタン")]
    private ButtonCtrl m_NextButton;

    /// <summary>
    /// Lit star sprite; dropped in AllDestroyGameObjectAndCtrl, so rank setups are not expected
    /// after teardown.
    /// </summary>
    [SerializeField, Header("アクティブランクアイコン")]
    private Sprite m_EnableRankIconSprite;

    [SerializeField, Header("非アクティブランクアイコン")]
    private Sprite m_DisableRankIconSprite;

    /// <summary>
    /// Blank sprite used to hide images without disabling them: the four stars, the character image
    /// on the Complete screen, and the arrow in InactiveImages.
    /// </summary>
    [SerializeField, Header("空白画像")]
    private Sprite m_Spacer;

    [SerializeField, Header("黒フェード画像")]
    private Image m_Fade;

    /// <summary>
    /// Index 0 is the background for Revise, Rankup and Trust and is recolored per type; index 1 is
    /// enabled only for Complete.
    /// </summary>
    [SerializeField, Header("全開花時の背景")]
    private Image[] m_MoziBackgrounds;

    /// <summary>
    /// Index 0 tints Revise and Rankup, index 1 Complete and index 2 Trust, so at least three
    /// colors are required.
    /// </summary>
    [SerializeField, Header("色")]
    private Color[] m_ProductionColors;

    /// <summary>
    /// ChangeMoziObjects reads exactly four entries in the order Revise, Complete, Trust, Rankup,
    /// which is not the ProductionType order; a missing entry may be null but the array must have
    /// four slots.
    /// </summary>
    [SerializeField, Header("演出文字オブジェクト")]
    private GameObject[] m_MoziObjects;

    /// <summary>
    /// Same four-slot layout and order as m_MoziObjects, toggled together with it.
    /// </summary>
    [SerializeField, Header("演出文字オブジェクト")]
    private GameObject[] m_EffectMoziObjects;

    /// <summary>
    /// Tinted with the same production color as the type's background, including Complete, where
    /// background 0 is left untouched.
    /// </summary>
    [SerializeField, Header("演出文字オブジェクト")]
    private Image m_UnderFadeEffect;

    /// <summary>
    /// Parent for the pooled complete-reward icon; only SetupCompleteItem activates it.
    /// </summary>
    [SerializeField, Header("演出文字オブジェクト")]
    private Transform m_CompleteItemParent;

    /// <summary>
    /// Shown only by SetupTrustLv; every other setup hides it.
    /// </summary>
    [SerializeField, Header("親愛Lvアップオブジェ")]
    private GameObject m_TrustLvObject;

    [SerializeField, Header("親愛Lvアップテキスト以前")]
    private Text m_TrustLvBefore;

    [SerializeField, Header("親愛Lvアップテキスト以後")]
    private Text m_TrustLvAfter;

    [SerializeField, Header("親愛Lvアップメッセージ")]
    private Text m_TrustMessage;

    [SerializeField, Header("レベルアップ報酬時の表示アイテム")]
    private RewardProductionItem m_RewardProductionItem;

    /// <summary> レベルアップ報酬表示アイテム </summary>
    public RewardProductionItem rewardProductionItem { get { return m_RewardProductionItem; } }

    /// <summary> ロード結果 </summary>
    private bool m_CompletedLoad = true;

    /// <summary> 経過時間 </summary>
    private float m_ElapsedTime;

    /// <summary> 始まりの色 </summary>
    private Color m_StartColor;

    /// <summary> 終わりの色 </summary>
    private Color m_TargetColor;

    /// <summary> フェードリクエスト </summary>
    private bool m_BGFadeRq = false;

    /// <summary> 次へボタンが押された時のコールバック </summary>
    private Action m_OnNextButtonCallback;

    /// <summary> コンプリートアイテムアイコン </summary>
    private cItemIconController m_CompleteIcon;

    /// <summary>
    /// Starts true, goes false when a setup requests the character image and true again in
    /// LoadTextureCallback; SetupCompleteItem loads nothing and leaves it unchanged.
    /// </summary>
    public bool IsCompletedLoad { get { return m_CompletedLoad; } }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// ダイアログをリソースごと破棄
    /// </summary>
    public override void AllDestroyGameObjectAndCtrl()
    {
        // Base teardown runs first, then the sprite references are dropped.
        base.AllDestroyGameObjectAndCtrl();
        m_EnableRankIconSprite = null;
        m_DisableRankIconSprite = null;
        m_Spacer = null;
    }

    /// <summary>
    /// 開花のセットアップ
    /// </summary>
    /// <param name="soulRelease"></param>
    public void SetupRevise(SoulSheetVO.SoulRelease soulRelease = null)
    {
        // Cleared before the load request, so even a callback that fires during the request leaves
        // the flag true at the end.
        m_CompletedLoad = false;
        // Loads the viewed character's image by its costume id; the sprite arrives later through
        // LoadTextureCallback.
        ResourceUtil.LoadBustupCharaImage(SVO.on_view_chara.costume_id, LoadTextureCallback);

        // テキスト類をリセット
        for (int i = 0; i < m_ReviseParamTexts.Length; i++)
        {
            m_ReviseParamTexts[i].text = string.Empty;
        }

        // ランクを一旦非表示
        SetInactiveRankupIcons();
        // Without a soul release the stat texts stay empty, and the arrow and revise message keep
        // whatever state an earlier setup left.
        if (soulRelease != null)
        {
            SetReviseParam(soulRelease);
        }

        // 親愛度を非表示
        m_TrustLvObject.SetActive(false);
        // メッセージを消しておく
        m_MessageText.text = string.Empty;

        // Switches captions, effects and colors to the Revise screen last, after all texts are
        // prepared.
        ChangeMoziObjects(ProductionType.Revise);
    }

    /// <summary>
    /// 限界突破のセットアップ
    /// </summary>
    /// <param name="before"></param>
    /// <param name="after"></param>
    public void SetupRankup(int before, int after)
    {
        m_CompletedLoad = false;
        ResourceUtil.LoadBustupCharaImage(SVO.on_view_chara.costume_id, LoadTextureCallback);

        // テキスト類をリセット
        for (int i = 0; i < m_ReviseParamTexts.Length; i++)
        {
            m_ReviseParamTexts[i].text = string.Empty;
        }

        // ランクアイコンをセット
        SetRankUpIcons(m_BeforeRank, before);
        // Values outside 1 to 3 change neither star, so they keep the sprites set by an earlier
        // call.
        SetRankUpIcons(m_AfterRank, after);
        m_ArrowImage.enabled = true;
        // Limit break shows old and new stars with the arrow, so the revise description is hidden.
        m_ReviseMessageText.enabled = false;

        // 親愛度を非表示
        m_TrustLvObject.SetActive(false);
        // 最大レベルをメッセージで表示しておく
        m_MessageText.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_REVISE_RANKUP_MESSAGE"), SVO.on_view_chara.max_level);

        // Revise and Rankup share the same background color, index 0.
        ChangeMoziObjects(ProductionType.Rankup);
    }

    /// <summary>
    /// 全開花報酬のセットアップ
    /// </summary>
    /// <param name="sheetVO"></param>
    public void SetupCompleteItem(SoulSheetVO sheetVO)
    {
        // No character image is loaded here, so the image is blanked instead.
        m_CharaImage.sprite = m_Spacer;

        // テキスト類をリセット
        for (int i = 0; i < m_ReviseParamTexts.Length; i++)
        {
            m_ReviseParamTexts[i].text = string.Empty;
        }

        SetInactiveRankupIcons();

        m_ReviseMessageText.text = string.Empty;
        m_MessageText.text = string.Empty;

        // 親愛度を非表示
        m_TrustLvObject.SetActive(false);

        m_ArrowImage.enabled = false;

        ChangeMoziObjects(ProductionType.Complete);

        m_CompleteItemParent.gameObject.SetActive(true);

        // The icon is requested once and reused by later calls until CloseRq returns it to the
        // pool and nulls the field.
        if (m_CompleteIcon == null)
        {
            m_CompleteIcon = SA.m_ItemIconPoolCtrl.Request(m_CompleteItemParent);
        }

        int type = sheetVO.comp_item_type;
        string id = sheetVO.comp_item_id;

        // Only the item type and id come from the sheet; the other arguments are fixed values.
        m_CompleteIcon.Initialize(type, id, null, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
        m_CompleteIcon.SetItemFontSize(40);
        // Shows the reward count from the sheet with a font size of 40 set just before.
        m_CompleteIcon.SetItemCount(sheetVO.comp_item_count, false);
    }

    /// <summary>
    /// 親愛度変化のセットアップ
    /// </summary>
    /// <param name="beforeLevel"></param>
    /// <param name="afterLevel"></param>
    /// <param name="chara_id"></param>
    public void SetupTrustLv(int beforeLevel, int afterLevel, string chara_id = "")
    {
        m_CompletedLoad = false;
        // A null or empty id falls back to the viewed character; unlike the other setups, the
        // image is loaded by character id, not costume id.
        if (string.IsNullOrEmpty(chara_id))
        {
            chara_id = SVO.on_view_chara.chara_id;
        }
        ResourceUtil.LoadBustupCharaImage(chara_id, LoadTextureCallback);

        // テキスト類をリセット
        for (int i = 0; i < m_ReviseParamTexts.Length; i++)
        {
            // Each text is null-checked here, unlike the loops in the other setups.
            if (m_ReviseParamTexts[i] != null)
            {
                m_ReviseParamTexts[i].text = string.Empty;
            }
        }

        // ランクを一旦非表示
        SetInactiveRankupIcons();

        if (m_ReviseMessageText != null)
        {
            m_ReviseMessageText.text = string.Empty;
        }

        if (m_ArrowImage != null)
        {
            m_ArrowImage.enabled = false;
        }

        // 親愛度をセット＆表示
        m_TrustLvBefore.text = beforeLevel.ToString();
        m_TrustLvAfter.text = afterLevel.ToString();
        // The before and after levels are written first, then the group is shown.
        m_TrustLvObject.SetActive(true);

        // メッセージを消しておく
        m_MessageText.text = string.Empty;

        ChangeMoziObjects(ProductionType.Trust);

        // 親愛メッセージも消しておく
        m_TrustMessage.text = string.Empty;
    }

    /// <summary>
    /// 演出文字を変更
    /// </summary>
    /// <param name="type"></param>
    private void ChangeMoziObjects(ProductionType type)
    {
        // Each caption and effect object is active only for its own type, so at most one of each
        // stays on after the call.
        if (m_MoziObjects[0] != null)
        {
            m_MoziObjects[0].SetActive(type == ProductionType.Revise);
        }

        if (m_MoziObjects[1] != null)
        {
            m_MoziObjects[1].SetActive(type == ProductionType.Complete);
        }

        if (m_MoziObjects[2] != null)
        {
            m_MoziObjects[2].SetActive(type == ProductionType.Trust);
        }

        if (m_MoziObjects[3] != null)
        {
            m_MoziObjects[3].SetActive(type == ProductionType.Rankup);
        }

        if (m_EffectMoziObjects[0] != null)
        {
            m_EffectMoziObjects[0].SetActive(type == ProductionType.Revise);
        }

        if (m_EffectMoziObjects[1] != null)
        {
            m_EffectMoziObjects[1].SetActive(type == ProductionType.Complete);
        }

        if (m_EffectMoziObjects[2] != null)
        {
            m_EffectMoziObjects[2].SetActive(type == ProductionType.Trust);
        }

        if (m_EffectMoziObjects[3] != null)
        {
            m_EffectMoziObjects[3].SetActive(type == ProductionType.Rankup);
        }

        if (m_MoziBackgrounds[0] != null)
        {
            // Background 0 is enabled for every type except Complete; background 1 only for
            // Complete.
            m_MoziBackgrounds[0].enabled = type == ProductionType.Revise || type == ProductionType.Rankup || type == ProductionType.Trust;
        }

        if (m_MoziBackgrounds[1] != null)
        {
            m_MoziBackgrounds[1].enabled = type == ProductionType.Complete;
        }

        // タイプによって色変更とか
        switch (type)
        {
            // Revise and Rankup fall through to the same tint.
            case ProductionType.Revise:
            case ProductionType.Rankup:
                m_MoziBackgrounds[0].color = m_ProductionColors[0];
                m_UnderFadeEffect.color = m_ProductionColors[0];
                break;
            // Complete recolors only the under-fade effect, because background 0 is disabled for
            // this type.
            case ProductionType.Complete:
                m_UnderFadeEffect.color = m_ProductionColors[1];
                break;
            // Trust uses color index 2 for both the background and the under-fade effect.
            case ProductionType.Trust:
                m_MoziBackgrounds[0].color = m_ProductionColors[2];
                m_UnderFadeEffect.color = m_ProductionColors[2];
                break;
        }
    }

    /// <summary>
    /// 開花パネルに情報をセット
    /// </summary>
    /// <param name="soulRelease"></param>
    private void SetReviseParam(SoulSheetVO.SoulRelease soulRelease)
    {
        // soulRelease is dereferenced here; SetupRevise calls this only when one is given.
        var soulVO = chara_soul_mast_Proxy.Get_chara_soul_mast_VO_From_soul_type(soulRelease.soul_type);

        // Soul types marked "sta" show the name, the current value and the raised value with the
        // arrow; any other type shows its description instead.
        switch (soulVO.type)
        {
            // ステータスの場合
            case "sta":

                m_ReviseMessageText.enabled = false;
                m_ArrowImage.enabled = true;
                m_ReviseParamTexts[0].text = soulVO.name;
                // Index 2 opens a rich-text color tag, the new value is appended by the matching
                // case, and the tag is closed after the switch; an unlisted set value leaves an
                // empty yellow span.
                m_ReviseParamTexts[2].text = "<color=yellow>";

                // The set value picks the stat: 1 attack, 2 defense, 3 HP, 4 technique, 5 luck, 6
                // speed, 100 character rank.
                switch (soulVO.set)
                {
                    // 攻撃
                    case 1:
                        m_ReviseParamTexts[1].text = SVO.on_view_chara.current_attack.ToString();
                        // The raised value is the current value plus the soul value truncated to
                        // int, for example attack 1200 with value 50.7 shows 1250.
                        m_ReviseParamTexts[2].text += (SVO.on_view_chara.current_attack + (int)soulVO.value).ToString();
                        break;
                    // 防御
                    case 2:
                        m_ReviseParamTexts[1].text = SVO.on_view_chara.current_defense.ToString();
                        m_ReviseParamTexts[2].text += (SVO.on_view_chara.current_defense + (int)soulVO.value).ToString();
                        break;
                    // HP
                    case 3:
                        m_ReviseParamTexts[1].text = SVO.on_view_chara.current_hp.ToString();
                        m_ReviseParamTexts[2].text += (SVO.on_view_chara.current_hp + (int)soulVO.value).ToString();
                        break;
                    // テクニック
                    case 4:
                        m_ReviseParamTexts[1].text = SVO.on_view_chara.current_tech.ToStringCharTech(false, true);
                        int char_tech = SVO.on_view_chara.char_tech;
                        float acc_rate = SVO.on_view_chara.accessory_tech_rate;
                        // The new technique is recomputed from the base value, not the current
                        // one: base 100, soul value 20 and accessory rate 1.5 give (int)(120 *
                        // 1.5) = 180.
                        int value = (int)((char_tech + soulVO.value) * acc_rate);
                        m_ReviseParamTexts[2].text += value.ToStringCharTech(false, true);
                        break;
                    // スピード
                    case 6:
                        m_ReviseParamTexts[1].text = SVO.on_view_chara.current_speed.ToString();
                        m_ReviseParamTexts[2].text += (SVO.on_view_chara.current_speed + (int)soulVO.value).ToString();
                        break;
                    // 運
                    case 5:
                        m_ReviseParamTexts[1].text = SVO.on_view_chara.current_luck.ToStringLuck(true, true);
                        m_ReviseParamTexts[2].text += (SVO.on_view_chara.current_luck + (int)soulVO.value).ToStringLuck(true, true);
                        break;
                    case 100:
                        // リーダースキルはキャラランクが上がる
                        chara_leader_skill_level_mast_VO leaderSkillVO = SVO.on_view_chara.GetLeaderSkillByCharacterRank();
                        // The shown rank comes from the leader skill entry for the character's
                        // current rank, and the soul value is added to it.
                        m_ReviseParamTexts[1].text = leaderSkillVO.chara_rank.ToString();
                        m_ReviseParamTexts[2].text += (leaderSkillVO.chara_rank + (int)soulVO.value).ToString();
                        break;
                    default:
                        break;
                }

                m_ReviseParamTexts[2].text += "</color>";

                break;

            // ステータス以外はメッセージを表示
            default:
                // Non-status releases show only the description text and hide the arrow.
                m_ReviseMessageText.enabled = true;
                m_ReviseMessageText.text = soulVO.desc;
                m_ArrowImage.enabled = false;
                break;
        }
    }

    /// <summary>
    /// ダイアログに表示している画像を空に
    /// </summary>
    private void InactiveImages()
    {
        m_ArrowImage.sprite = m_Spacer;
    }

    /// <summary>
    /// 限界突破用の星アイコンを全て非活性に
    /// </summary>
    private void SetInactiveRankupIcons()
    {
        // Blanks all four star images with the spacer; each image is null-checked, so a side
        // without stars is skipped.
        if (m_BeforeRank.left != null)
        {
            m_BeforeRank.left.sprite = m_Spacer;
        }
        if (m_BeforeRank.right != null)
        {
            m_BeforeRank.right.sprite = m_Spacer;
        }
        if (m_AfterRank.left != null)
        {
            m_AfterRank.left.sprite = m_Spacer;
        }
        if (m_AfterRank.right != null)
        {
            m_AfterRank.right.sprite = m_Spacer;
        }
    }

    /// <summary>
    /// 限界突破イメージ用星アイコンを切り替える
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="rank"></param>
    private void SetRankUpIcons(RankIcon icon, int rank)
    {
        // Rank 1 shows two unlit stars, 2 lights the left one and 3 lights both; RankIcon is
        // copied by value, but its fields reference the scene images, so the sprites still change
        // on screen.
        switch (rank)
        {
            case 1:
                icon.left.sprite = m_DisableRankIconSprite;
                icon.right.sprite = m_DisableRankIconSprite;
                break;
            case 2:
                icon.left.sprite = m_EnableRankIconSprite;
                icon.right.sprite = m_DisableRankIconSprite;
                break;
            case 3:
                icon.left.sprite = m_EnableRankIconSprite;
                icon.right.sprite = m_EnableRankIconSprite;
                break;
        }
    }

    /// <summary>
    /// The callback is kept in a field and registered on the next button, and it replaces any
    /// earlier registration made through this method.
    /// </summary>
    public void SetButtonCallBack(Action onClick)
    {
        m_OnNextButtonCallback = onClick;
        m_NextButton.SetOnPointerClickCallback(m_OnNextButtonCallback, null);
    }

    /// <summary>
    /// 背景色を変更する更新処理
    /// </summary>
    private void ChangeBGFadeColor()
    {
        // Advances the fade each frame: with 0.15 seconds elapsed the weight is 0.15 / 0.45 =
        // 0.33, so the color is a third of the way to the target; once elapsed reaches 0.45 it
        // snaps to the target and clears m_BGFadeRq, so Update stops calling.
        if (m_ElapsedTime < CHANGE_COLOR_TIME)
        {
            m_ElapsedTime += Time.deltaTime;

            Color setColor;
            if (m_ElapsedTime < CHANGE_COLOR_TIME)
            {
                float weight = m_ElapsedTime / CHANGE_COLOR_TIME;
                setColor = Color.Lerp(m_StartColor, m_TargetColor, weight);
            }
            else
            {
                setColor = m_TargetColor;
                m_Fade.color = setColor;
                m_BGFadeRq = false;
            }

            m_Fade.color = setColor;
        }
    }

    /// <summary>
    /// 背景フェード指示
    /// </summary>
    /// <param name="isFadeIn">True = フェードイン / False = フェードアウト</param>
    private void SetBGFade(bool isFadeIn)
    {
        if (isFadeIn)
        {
            // Fade in targets black at alpha 200 so the screen behind stays faintly visible; fade
            // out targets fully transparent.
            m_TargetColor = BG_BLACK_COLOR;
        }
        else
        {
            m_TargetColor = BG_CLEAR_COLOR;
        }

        m_ElapsedTime = 0.0f;
        // The fade starts from the current color, so reversing in the middle of a fade continues
        // from where it stopped rather than jumping.
        m_StartColor = m_Fade.color;

        m_BGFadeRq = true;
    }

    /// <summary>
    /// テクスチャロード完了時のコールバック
    /// </summary>
    /// <param name="a_Texture"></param>
    private void LoadTextureCallback(Texture2D a_Texture)
    {
        m_CharaImage.sprite = OutGameUtility.GetSpriteFromTexture(a_Texture);
        m_CompletedLoad = true;
    }

    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public override void OpenRq(Action a_CalleBackAfterOpening = null)
    {
        // The backdrop fade is armed before the base open, and Update animates it over the
        // following frames.
        SetBGFade(true);

        base.OpenRq(a_CalleBackAfterOpening);
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    /// <param name="a_CalleBackAfterCloseing"></param>
    public override void CloseRq(Action a_CalleBackAfterCloseing = null)
    {
        SetBGFade(false);
        // The pooled icon is returned only after the base close finishes.
        base.CloseRq(() =>
        {
            if (m_CompleteIcon != null)
            {
                SA.m_ItemIconPoolCtrl.Return(m_CompleteIcon);
                m_CompleteIcon = null;
            }
        });
    }

    protected override void Update()
    {
        base.Update();

        // The fade runs only while a request is pending; ChangeBGFadeColor clears the flag once
        // the target color is reached.
        if (m_BGFadeRq)
        {
            ChangeBGFadeColor();
        }
    }

    /// <summary>
    /// The enum order differs from the fixed slot order of m_MoziObjects and m_EffectMoziObjects,
    /// and ChangeMoziObjects maps each type to its slot explicitly.
    /// </summary>
    public enum ProductionType
    {
        Revise,
        Rankup,
        Complete,
        Trust
    }
}
