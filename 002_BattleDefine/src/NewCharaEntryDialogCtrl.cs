/*
 * Runs the new-character acquisition presentation. Setup resets state and then loads, for one
 * character, the voice bank, the bust-up image, the per-character name labels, the entry message,
 * and the rarity and entry-type visuals. OpenRq or GachaOpenRq shows the dialog, and CloseRq or
 * GachaCloseRq hides it. Update advances everything per frame through shared flags: the background
 * and particle tint tween (set up by SetBGFade, stepped by ChangeBGFadeColor), voice playback once
 * open, message typing, attaching the next-button action, and dropping sprites after close. Setup
 * must come before the open and close requests, because it allocates m_StartParticleColor.
 * SetButtonCallBack must come before the message finishes, or a null action is attached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 新しいキャラが排出されたときの演出
/// </summary>
public class NewCharaEntryDialogCtrl : StandardDialogCtrl
{
    /// <summary>
    /// Array index for m_BGSprites and m_RarityIconSprites (NON = 0, SR = 1, UR = 2). MAX = 3 gives
    /// the default array size.
    /// </summary>
    [System.Serializable]
    public enum Rarity
    {
        NON,
        SR,
        UR,
        MAX
    }

    /// <summary>
    /// Array index for m_EntryTypeSprites (NEW = 0, AWAKE = 1). MAX = 2 gives the default array
    /// size.
    /// </summary>
    [System.Serializable]
    public enum EntryType
    {
        NEW,
        AWAKE,
        MAX
    }

    /// <summary>
    /// Indexed by Rarity. SetRarety puts one of these on the m_BG image.
    /// </summary>
    [HeaderAttribute("背景画像")]
    [SerializeField] private Sprite[] m_BGSprites              = new Sprite[(int)Rarity.MAX];

    /// <summary>
    /// Indexed by EntryType. SetEntryType copies one entry into every image in m_EntryTypeImages.
    /// </summary>
    [SerializeField] private Sprite[] m_EntryTypeSprites       = new Sprite[(int)EntryType.MAX];

    /// <summary>
    /// 入手演出用キャラ画像
    /// </summary>
    [HeaderAttribute("キャラ画像")]
    [SerializeField] private Image    m_CharaImage             = null;

    [HeaderAttribute("SRUI")]
    [SerializeField] private GameObject m_SRUI                 = null;

    [HeaderAttribute("URUI")]
    [SerializeField] private GameObject m_URUI                 = null;

    [HeaderAttribute("AwakeUI")]
    [SerializeField] private GameObject m_AwakeUI              = null;

    /// <summary>
    /// Each material's _TintColor is set to white in Setup and AllSpriteRelease, and tweened by
    /// ChangeBGFadeColor alongside the fade image.
    /// </summary>
    [HeaderAttribute("パーティクルに設定しているマテリアル")]
    [SerializeField] private Material[] m_ParticleMaterials    = null;

    /// <summary>
    /// Setup and AllSpriteRelease set its _TintColor to 128 of 255 on every channel, alpha
    /// included.
    /// </summary>
    [HeaderAttribute("gitter")]
    [SerializeField] private Material m_GitterMaterials      = null;

    [HeaderAttribute("レアリティアイコン画像")]
    [SerializeField] private Sprite[] m_RarityIconSprites      = new Sprite[(int)Rarity.MAX];

    [HeaderAttribute("画面をタップして次へボタン")]
    [SerializeField] private ButtonCtrl    m_NextButton        = null;

    [HeaderAttribute("空白画像")]
    [SerializeField] private Sprite    m_Spacer                = null;

    /// <summary>
    /// Setup gives it a random whole rotation from 0 to 359 degrees, because the int Random.Range
    /// excludes its maximum.
    /// </summary>
    [HeaderAttribute("切り込み画像")]
    [SerializeField] private Transform m_SlashImageTransform   = null;

    /// <summary>
    /// 覚醒背景画像
    /// </summary>
    [HeaderAttribute("覚醒背景画像")]
    [SerializeField] private Sprite    m_AwakeBgSprite         = null;

    /// <summary>
    /// メッセージ文を表示するコントローラ
    /// </summary>
    [HeaderAttribute("メッセージ")]
    [SerializeField] private LoginBonusMessageCtrl m_MessageCtrl = null;

    /// <summary>
    /// 星が後ろから出現するフェード
    /// </summary>
    [SerializeField] private Image             m_Fade = null;

    /// <summary>
    /// 背景画像の親
    /// </summary>
    [SerializeField] private GameObject        m_BG   = null;

    /// <summary>
    /// SetEntryType gives every image here the same sprite.
    /// </summary>
    [SerializeField] private Image[]           m_EntryTypeImages = null;

    /// <summary>
    /// レアリティのアイコン
    /// </summary>
    [HeaderAttribute("レアリティアイコン")]
    [SerializeField] private Image             m_RarityIcon = null;

    /// <summary>
    /// レアリティの下地
    /// </summary>
    [HeaderAttribute("レアリティの下地画像")]
    [SerializeField] private Image             m_RarityBase = null;

    /// <summary>
    /// キャラ名プレハブ
    /// </summary>
    [HeaderAttribute("キャラ名プレハブ")]
    [SerializeField] private GameObject        m_NewCharaEntryNameTextPrefab;

    /// <summary>
    /// キャラ名Prefabの親
    /// </summary>
    [SerializeField] private Transform         m_NametextParent;

    /// <summary>
    /// SRURキャラの変化特技説明ダイアログ
    /// </summary>
    [SerializeField] private SpecialCharaChangeHelpDialogCtrl m_SpecialCharaChangeHelpCtrl = null;

    /// <summary>
    /// Fade image target when opening with fade-in: black at alpha 200 of 255.
    /// </summary>
    private static readonly Color32 BG_BLACK_COLOR = new Color32(0, 0, 0, 200);
    /// <summary>
    /// Fully transparent target used for every close and for an open without fade-in.
    /// </summary>
    private static readonly Color32 BG_CLEAR_COLOR = new Color32(0, 0, 0, 0);
    /// <summary>
    /// White with zero alpha. Used as the particle tint target when closing, so the particles fade
    /// out while the background clears.
    /// </summary>
    private static readonly Color32 PARTICLE_DISABLE_COLOR = new Color32(255, 255, 255, 0);
    private static readonly Color32 RARITY_BASE_SR_COLOR = new Color32(166, 165, 165, 255);
    private static readonly Color32 RARITY_BASE_UR_COLOR = new Color32(196, 152, 78, 255);
    /// <summary>
    /// The click-locked wrapper built by SetButtonCallBack. Update attaches it to m_NextButton only
    /// after the message has finished typing.
    /// </summary>
    private Action m_OnNextButtonCallback  = null;
    /// <summary>
    /// Invoked when the character texture arrives, or directly in Setup when there is no character
    /// data.
    /// </summary>
    private Action m_OnComplete            = null;
    /// <summary>
    /// Length in seconds of each background and particle tween.
    /// </summary>
    private float m_ChangeColorTime = 0.45f;
    /// <summary>
    /// While true, Update calls ChangeBGFadeColor every frame. The final tween step clears it.
    /// </summary>
    private bool m_BGFadeRq         = false;
    /// <summary>
    /// Set by a next-button press during typing. Update passes it to the message controller's
    /// UpdateTextSending every frame.
    /// </summary>
    private bool m_Skip             = false;
    /// <summary>
    /// Turns on per-frame message updates in Update.
    /// </summary>
    private bool m_OpenMessage      = false;
    /// <summary>
    /// Set only when Setup finds a voice matching the entry key. Setup does not clear it, so a
    /// value from an earlier Setup remains. Update plays the voice only when it is not empty, and
    /// the close requests stop it.
    /// </summary>
    private string m_CharaVoiceId;
    //ボイスキー
    private static readonly string NEW_CHARA_VOICE_KEY = "new_chara_voice_key";

    /// <summary>
    /// The three lines handed to the message controller. OpenMessage drops any lines after the
    /// third.
    /// </summary>
    private string[] m_Message         = new string[3];

    #region 名前表示用
    /// <summary>
    /// One displayed character with its ruby text. GetCharaRubiName fills rubi with a single space.
    /// </summary>
    private struct Name
    {
        public string rubi;
        public string name;
    }
    /// <summary>
    /// Reused on every call: GetCharaRubiName clears this same list and returns it.
    /// </summary>
    private List<Name> m_CharaRubiNameList = new List<Name>();
    private StringBuilder m_FullNameStrBuild = new StringBuilder();
    /// <summary>
    /// Name-label objects made by SetCharaName. The next CreateCharaName destroys them.
    /// </summary>
    private List<GameObject> m_CharaNameContentList = new List<GameObject>();
    #endregion

    //色変化時間
    private float       m_ElapsedTime;
    /// <summary>
    /// Start and end colors of the fade image tween. SetBGFade captures them.
    /// </summary>
    private Color       m_StartBGColor;
    private Color       m_TargetBGColor;
    /// <summary>
    /// Per-material starting tints. Setup allocates one slot per particle material, and OpenRq,
    /// CloseRq and GachaCloseRq fill it from the current tints.
    /// </summary>
    private Color[]     m_StartParticleColor;
    private Color       m_TargetParticleColor;
    /// <summary>
    /// Called once by ChangeBGFadeColor when the tween ends. With fade-in it triggers the inherited
    /// open or close step.
    /// </summary>
    private Action      m_OnFinishAnim;
    /// <summary>
    /// Run by Update just before the gacha open trigger fires.
    /// </summary>
    private Action      m_OnGachaFinishAnim;

    /// <summary>
    /// While true, the next-button wrapper returns without acting. Setup, each accepted press and
    /// CloseRq set it; ClickLockInactive clears it.
    /// </summary>
    public bool  m_ClickLock = false;

    /// <summary>
    /// 開いてました(ガチャ演出用）
    /// </summary>
    private bool m_IsOpenCompleteRq;
    /// <summary>
    /// Set by GachaOpenRq. Update plays the voice once IsGachaOpen becomes true.
    /// </summary>
    private bool m_IsGachaOpenCompleteRq;
    /// <summary>
    /// Makes Update attach the next-button action only once per Setup.
    /// </summary>
    private bool m_SetCallback;
    /// <summary>
    /// Update waits for IsClose, then fires the gacha open trigger.
    /// </summary>
    private bool m_GachaOpenRq  = false;
    /// <summary>
    /// Update waits for IsGachaOpen, then fires the Close trigger.
    /// </summary>
    private bool m_GachaCloseRq = false;
    //リソース開放してます?
    private bool m_ReleaseSpriteRq = false;
    /// <summary>
    /// 特殊キャラ変化ダイアログを開いたか
    /// </summary>
    private bool m_IsOpenedSpecialCharaHelpDialog = false;
    /// <summary>
    /// 特殊キャラ変化ダイアログを開くか
    /// </summary>
    private bool m_IsOpenSpecialHelpDialog = false;

    /// <summary>
    /// キャラ名を設定
    /// </summary>
    /// <param name="charaNameTag"></param>
    public void CreateCharaName(string charaNameTag)
    {
        // One entry per character of the tag.
        List<Name> charaRubiNameList = GetCharaRubiName(charaNameTag);

        //Prefabしかないので最初に削除
        if (m_CharaNameContentList.Count > 0)
        {
            // Labels from an earlier call are destroyed before new ones are made.
            for (int i = 0; i < m_CharaNameContentList.Count; i++)
            {
                Destroy(m_CharaNameContentList[i]);
            }
        }

        //最初にフルネームを取得しておく
        m_FullNameStrBuild.Length = 0;
        // Builds the whole name first because every label receives it. For example, a
        // three-character tag gives a three-character full name and three labels, each carrying
        // the full name and its own single character.
        for (int i = 0; i < charaRubiNameList.Count; i++)
        {
            m_FullNameStrBuild.Append(charaRubiNameList[i].name);
        }

        //キャラの分生成するぜ
        for (int i = 0; i < charaRubiNameList.Count; i++)
        {
            SetCharaName(m_FullNameStrBuild.ToString(), charaRubiNameList[i].name, charaRubiNameList[i].rubi);
        }
    }

    /// <summary>
    /// ルビの処理を入れる
    /// </summary>
    /// <returns></returns>
    private List<Name> GetCharaRubiName(string str)
    {
        // The shared list is cleared, so an earlier result returned from here is emptied as well.
        m_CharaRubiNameList.Clear();

        // Splits by UTF-16 char, so a surrogate pair becomes two entries.
        char[] chars = str.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            Name name;
            name.name = chars[i].ToString();
            name.rubi = " ";
            m_CharaRubiNameList.Add(name);
        }

        return m_CharaRubiNameList;
    }

    private void SetCharaName(string fullName, string name, string rubi)
    {
        // Each label is a fresh instance, parented without keeping world position so that it
        // follows the parent's layout.
        GameObject nameTextParent = Instantiate(m_NewCharaEntryNameTextPrefab);
        RubiNameText rubiNameText = nameTextParent.GetComponent<RubiNameText>();
        rubiNameText.transform.SetParent(m_NametextParent, false);
        m_CharaNameContentList.Add(nameTextParent);
        rubiNameText.SetNameText(fullName, name, rubi);
    }

    /// <summary>
    /// 背景画像とレアリティアイコン差し替え
    /// </summary>
    /// <param name="rarity">Rarity.**</param>
    private void SetRarety(int rarity)
    {
        //SRとURの場合は画像入れ替え
        if (rarity == (int)RarityType.SR)
        {
            // Compares against RarityType values but indexes the arrays with the local Rarity
            // enum. Any value other than SR or UR falls to the last branch.
            m_BG.GetComponent<Image>().sprite = m_BGSprites[(int)Rarity.SR];
            m_SRUI.gameObject.SetActive(true);
            m_URUI.gameObject.SetActive(false);
            m_AwakeUI.gameObject.SetActive(false);
            m_RarityIcon.sprite = m_RarityIconSprites[(int)Rarity.SR];

            //カラーを変更
            m_RarityBase.color = RARITY_BASE_SR_COLOR;
        }
        else if (rarity == (int)RarityType.UR)
        {
            m_BG.GetComponent<Image>().sprite = m_BGSprites[(int)Rarity.UR];
            m_SRUI.gameObject.SetActive(false);
            m_URUI.gameObject.SetActive(true);
            m_AwakeUI.gameObject.SetActive(false);
            m_RarityIcon.sprite = m_RarityIconSprites[(int)Rarity.UR];

            //カラーを変更
            m_RarityBase.color = RARITY_BASE_UR_COLOR;
        }
        else
        {
            // Default look: NON background and icon, no rarity UI, and a white base.
            m_BG.GetComponent<Image>().sprite = m_BGSprites[(int)Rarity.NON];
            m_SRUI.gameObject.SetActive(false);
            m_URUI.gameObject.SetActive(false);
            m_AwakeUI.gameObject.SetActive(false);
            m_RarityIcon.sprite = m_RarityIconSprites[(int)Rarity.NON];
            //カラーを変更
            m_RarityBase.color = Color.white;
        }
    }

    /// <summary>
    /// 入手種別ごとの表示切り替え
    /// </summary>
    /// <param name="type"></param>
    private void SetEntryType(EntryType type)
    {
        // NEW keeps the background and UI chosen by SetRarety, and only AWAKE overrides them.
        int spriteIndex = (int)EntryType.NEW;

        if (type == EntryType.AWAKE)
        {
            spriteIndex = (int)EntryType.AWAKE;
            m_BG.GetComponent<Image>().sprite = m_AwakeBgSprite;
            m_SRUI.gameObject.SetActive(false);
            m_URUI.gameObject.SetActive(false);
            m_AwakeUI.gameObject.SetActive(true);
        }

        // Every entry-type image shows the same sprite: index 0 for NEW, 1 for AWAKE.
        for (int i = 0; i < m_EntryTypeImages.Length; i++)
        {
            m_EntryTypeImages[i].sprite = m_EntryTypeSprites[spriteIndex];
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="charaMastVO"></param>
    /// <param name="entryType"></param>
    /// <param name="onComplete"></param>
    public void Setup(chara_mast_VO charaMastVO, EntryType entryType, Action onComplete = null)
    {
        // Drops the old sprite references before UnloadUnusedAssets, so the previous images are no
        // longer referenced and can be freed.
        m_CharaImage.sprite = null;
        m_BG.GetComponent<Image>().sprite = null;

        Resources.UnloadUnusedAssets();

        // Clicks stay locked until ClickLockInactive.
        m_ClickLock    = true;
        m_Skip         = false;
        m_OpenMessage  = false;
        m_SetCallback  = false;

        // Has to be allocated here before OpenRq, CloseRq or GachaCloseRq write into it.
        m_StartParticleColor = new Color[m_ParticleMaterials.Length];

        for (int i = 0; i < m_ParticleMaterials.Length; i++)
        {
            m_ParticleMaterials[i].SetColor("_TintColor", Color.white);
        }

        // Restores the glitter tint to mid grey at half alpha (128 of 255).
        m_GitterMaterials.SetColor("_TintColor", new Color32(128, 128, 128, 128));

        m_OnComplete = onComplete;

        // Message state is reset before any new message is set.
        m_MessageCtrl.Init();

        //サウンド設定
        SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
        // The voice category is always unloaded first. A new bank, keyed by chara_id, loads only
        // when there is character data.
        if (charaMastVO != null)
        {
            SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, NEW_CHARA_VOICE_KEY, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, charaMastVO.chara_id), string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, charaMastVO.chara_id), false, null);
        }

        //スラッシュ
        m_SlashImageTransform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));

        // The help dialog is hidden by default and shown below only when this character needs it.
        if (m_SpecialCharaChangeHelpCtrl != null)
        {
            //土台だけ設置
            m_SpecialCharaChangeHelpCtrl.gameObject.SetActive(false);
        }

        if (charaMastVO != null)
        {
            // The image comes back through LoadTextureCallback, which also fires m_OnComplete.
            ResourceUtil.LoadBustupCharaImage(charaMastVO.chara_id, LoadTextureCallback);
            List<chara_voice_mast_VO> voVlist = chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_chara_id(charaMastVO.chara_id);

            // Labels are built from chara_rubi_name.
            CreateCharaName(charaMastVO.chara_rubi_name);

            //メッセージサーチ
            for (int i = 0; i < voVlist.Count; i++)
            {
                // If several voices match, each call to OpenMessage clears and rewrites the text,
                // so the last match wins.
                if (voVlist[i].voice_id == OutGameConst.newCharaEntryVoiceKey)
                {
                    m_CharaVoiceId = voVlist[i].voice_id;
                    OpenMessage(voVlist[i].message, charaMastVO.chara_name);
                }
            }

            // Rarity visuals are set before SetEntryType so that an AWAKE entry can override them.
            SetRarety((int)charaMastVO.rarity);

            //特殊キャラ変化ダイアログを開くか
            m_IsOpenSpecialHelpDialog = CharaProxy.IsOpenSpecialCharaDialog(charaMastVO.chara_id);

            // Only when the character needs the help dialog: it is shown, marked as not yet
            // opened, and initialised with a callback that closes it.
            if (m_SpecialCharaChangeHelpCtrl != null)
            {
                if (m_IsOpenSpecialHelpDialog)
                {
                    m_IsOpenedSpecialCharaHelpDialog = false;

                    m_SpecialCharaChangeHelpCtrl.gameObject.SetActive(true);
                    //特殊キャラダイアログの初期化
                    m_SpecialCharaChangeHelpCtrl.Init(() => { m_SpecialCharaChangeHelpCtrl.CloseRq(); }, true);
                }
            }
        }
        else
        {
            // No-data branch: a spacer image and the NOTHING_DATA text are shown at once, with no
            // voice lookup.
            m_CharaImage.sprite = m_Spacer;

            m_MessageCtrl.SetMessage(text_mast_Proxy.Get_string("NOTHING_DATA"), string.Empty, string.Empty);
            m_MessageCtrl.MessageOpen();
            m_OpenMessage = true;

            m_Fade.sprite     = m_BGSprites[(int)Rarity.NON];
            m_SRUI.SetActive(false);
            m_URUI.SetActive(false);
            m_AwakeUI.SetActive(false);

            // Fired directly here because no image load will fire it.
            if (m_OnComplete != null) m_OnComplete();
        }

        // Runs last so that AWAKE visuals replace the rarity ones.
        SetEntryType(entryType);
    }

    /// <summary>
    /// メッセージ開始
    /// </summary>
    /// <param name="message"></param>
    /// <param name="charaName"></param>
    public void OpenMessage(string message, string charaName)
    {
        // Clears the controller and all three stored lines, so nothing is left from a previous
        // message.
        m_MessageCtrl.mfClearMessageAll();

        for (int i = 0; i < m_Message.Length; i++)
        {
            m_Message[i] = string.Empty;
        }

        // Turns literal backslash-n sequences in the data into real line breaks.
        message = message.Replace("\\n", "\n");
        char[] splitData = { '\n' };

        // For example, "A\nB" splits into two pieces, so the third line stays empty. "A\nB\nC\nD"
        // splits into four pieces, and only the first three are kept.
        string[] splitMessage = new string[3];

        if (message.Contains("\n"))
        {
            splitMessage = message.Split(splitData);
        }
        else
        {
            splitMessage[0] = message;
        }

        // The bound on both arrays stops at three lines even when Split returns more.
        for (int i = 0; i < splitMessage.Length && i < m_Message.Length; i++)
        {
            //名前などでMessageTextの一部(rect)が置き換わるため、messageが空だとなにも表示されない
            if (string.IsNullOrEmpty(splitMessage[i]))
            {
                m_Message[i] = string.Empty;
            }
            else
            {
                m_Message[i] = splitMessage[i];
            }
        }

        m_MessageCtrl.SetMessage(m_Message[0], m_Message[1], m_Message[2]);
        m_MessageCtrl.MessageOpen();
        m_OpenMessage = true;
    }

    /// <summary>
    /// ボタンコールバック設定
    /// </summary>
    /// <param name="onClick"></param>
    public void SetButtonCallBack(Action onClick)
    {
        // Wrapper that runs onClick only if unlocked and then relocks, so repeated taps do nothing
        // until ClickLockInactive.
        Action eventAction = () =>
        {
            if (m_ClickLock) return;
            m_ClickLock = true;
            onClick();
        };

        m_OnNextButtonCallback = eventAction;

        // Until the message finishes, a tap only asks for a skip. No skip is requested when the
        // help dialog is due.
        m_NextButton.SetOnPointerClickCallback(
            () =>
            {
                if (!m_IsOpenSpecialHelpDialog)
                {
                    m_Skip = true;
                }
            }
        , null);
    }

    /// <summary>
    /// リソースから読み込んできた画像をSpriteに変換してImageにセットする
    /// </summary>
    /// <param name="a_Texture"></param>
    private void LoadTextureCallback(Texture2D a_Texture)
    {
        // The pivot (0, 0.5) puts the origin at the left edge, halfway up.
        Sprite sprite = Sprite.Create(a_Texture, new Rect(0, 0, a_Texture.width, a_Texture.height), new Vector2(0.0f, 0.5f));
        m_CharaImage.sprite = sprite;
        if (m_OnComplete != null) m_OnComplete();
    }

    /// <summary>
    /// 背景色を変化
    /// </summary>
    private void ChangeBGFadeColor()
    {
        // Linear tween. For example, 0.15 s into the 0.45 s duration gives t = 0.333…, so each
        // color is a third of the way from start to target.
        if (m_ElapsedTime < m_ChangeColorTime)
        {
            m_ElapsedTime += Time.deltaTime;

            Color bgColor;
            Color[] particleColor = new Color[m_ParticleMaterials.Length];

            if (m_ElapsedTime < m_ChangeColorTime)
            {
                float time = m_ElapsedTime / m_ChangeColorTime;
                bgColor = Color.Lerp(m_StartBGColor, m_TargetBGColor, time);

                for (int i = 0; i < m_ParticleMaterials.Length; i++)
                {
                    particleColor[i] = Color.Lerp(m_StartParticleColor[i], m_TargetParticleColor, time);
                }
            }
            else
            {
                // Final step: snaps to the targets, stops the tween and runs m_OnFinishAnim, which
                // may start the inherited open or close.
                bgColor = m_TargetBGColor;
                m_Fade.color = bgColor;

                for (int i = 0; i < m_ParticleMaterials.Length; i++)
                {
                    //おわった
                    m_ParticleMaterials[i].SetColor("_TintColor", m_TargetParticleColor);
                    particleColor[i] = m_TargetParticleColor;
                }

                m_BGFadeRq = false;

                if (m_OnFinishAnim != null)
                {
                    m_OnFinishAnim();
                }
            }

            // The lines below run on every step, the final one included, so the final step writes
            // the target colors again.
            m_Fade.color = bgColor;

            for (int i = 0; i < m_ParticleMaterials.Length; i++)
            {
                m_ParticleMaterials[i].SetColor("_TintColor", particleColor[i]);
            }
        }
    }

    /// <summary>
    /// 背景色の変更リクエスト
    /// </summary>
    /// <param name="isFadeIn"></param>
    private void SetBGFade(bool isFadeIn)
    {
        if (isFadeIn)
        {
            m_TargetBGColor = BG_BLACK_COLOR;
        }
        else
        {
            //終了時は消える
            m_TargetBGColor = BG_CLEAR_COLOR;
        }

        m_ElapsedTime = 0;
        // Starts from the current fade color, so a new request during a tween carries on from
        // where the last one stopped.
        m_StartBGColor = m_Fade.color;
        m_BGFadeRq = true;
    }

    /// <summary>
    /// 開くリクエスト
    /// </summary>
    public void OpenRq(bool isFadeIn)
    {
        // Update plays the voice once IsOpen reports true.
        m_IsOpenCompleteRq = true;
        //背景色フェードするかどうかだって
        SetBGFade(isFadeIn);

        //フェードインする場合のみ
        if (isFadeIn)
        {
            //星を表示する前にパーティクルが表示されるため
            for (int i = 0; i < m_ParticleMaterials.Length; i++)
            {
                // Captures the current tints so that the particle tween starts from them.
                Color targetColor = m_ParticleMaterials[i].GetColor("_TintColor");
                m_StartParticleColor[i] = targetColor;
            }

            m_TargetParticleColor = Color.white;

            //フェード開始前に呼ばれたら
            m_OnFinishAnim = () =>
            {
                OpenRq(() =>
                {
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.CharaGetDialogSE, 1, 1);
                    m_OnFinishAnim = null;
                });
            };
        }
        //フェードインしないなら直で開く
        else
        {
            // Without fade-in, the background still tweens toward clear, while the open request
            // starts at once.
            OpenRq(()=>{
                SA.m_SoundManagerCtrl.PlaySE(OutGameConst.CharaGetDialogSE, 1, 1);
                });
        }
    }

    /// <summary>
    /// ガチャ用Openリクエスト
    /// </summary>
    public void GachaOpenRq()
    {
        // Update plays the voice once IsGachaOpen becomes true.
        m_IsGachaOpenCompleteRq = true;
        GachaOpenRq(()=>{
            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.CharaGetDialogSE, 1, 1);
            });
    }

    /// <summary>
    /// ガチャ用Openリクエスト
    /// </summary>
    private void GachaOpenRq(Action onFinished = null)
    {
        // Clears the inherited open and close request flags. Update then waits for IsClose before
        // it runs this callback and fires the GachaOpen trigger.
        m_OnGachaFinishAnim = onFinished;
        m_GachaOpenRq  = true;
        m_OpenRq       = false;
        m_CloseRq      = false;
        m_IsGachaOpenCompleteRq = true;
    }

    /// <summary>
    /// ガチャ用Open
    /// </summary>
    private void GachaOpen()
    {
        m_Animator.SetTrigger( "GachaOpen");
    }

    /// <summary>
    /// ガチャ用のOpenが完了したか
    /// </summary>
    /// <returns></returns>
    public bool IsGachaOpen()
    {
        // A missing animator counts as open.
        if (m_Animator == null) return true;
        if (m_Animator.IsInTransition(0)) return false;
        // True only when layer 0 is not transitioning and sits in the GachaOpenLoop state.
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("GachaOpenLoop")) return true;

        return false;
    }

    /// <summary>
    /// 閉じるリクエスト
    /// フェードアウトしたい場合はこっち
    /// </summary>
    public void CloseRq(bool isFadeIn)
    {
        // Locks clicks and removes the button handler so that no further taps act during close.
        m_ClickLock = true;

        //もう閉じるので
        m_ReleaseSpriteRq = true;
        //次へボタン気持ち悪いので消してしまえ
        m_NextButton.SetOnPointerClickCallback(null, null);

        //サウンド止めます
        SA.m_SoundManagerCtrl.StopVoice(m_CharaVoiceId);

        // Captures the current tints so that the fade-out starts from what is on screen.
        for (int i = 0; i < m_ParticleMaterials.Length; i++)
        {
            //星パーティクルを表示する前に裏でセットしないとグレーに戻ってしまう
            Color targetColor = m_ParticleMaterials[i].GetColor("_TintColor");
            m_StartParticleColor[i] = targetColor;
        }

        //画像を徐々に透過
        m_TargetParticleColor = PARTICLE_DISABLE_COLOR;

        SetBGFade(isFadeIn);

        if (isFadeIn)
        {
            // With fade-in, the background tween first goes to clear, and the inherited CloseRq
            // runs when it ends.
            m_OnFinishAnim = () =>
            {
                CloseRq(() =>
                {
                    m_OnFinishAnim = null;
                });
            };
        }
        else
        {
            CloseRq(null);
        }
    }

    /// <summary>
    /// ガチャ用CloseRq
    /// </summary>
    public void GachaCloseRq()
    {
        // Clears every other request so that only the gacha close path runs. The background always
        // fades to clear.
        m_OpenRq         = false;
        m_CloseRq        = false;
        m_GachaOpenRq    = false;
        m_GachaCloseRq   = true;

        //もう閉じるので
        m_ReleaseSpriteRq = true;

        //次へボタン気持ち悪いので消してしまえ
        m_NextButton.SetOnPointerClickCallback(null, null);

        //サウンド止めます
        SA.m_SoundManagerCtrl.StopVoice(m_CharaVoiceId);

        for (int i = 0; i < m_ParticleMaterials.Length; i++)
        {
            //星パーティクルを表示する前に裏でセットしないとグレーに戻ってしまう
            Color targetColor = m_ParticleMaterials[i].GetColor("_TintColor");
            m_StartParticleColor[i] = targetColor;
        }

        //画像を徐々に透過
        m_TargetParticleColor = PARTICLE_DISABLE_COLOR;

        SetBGFade(false);
    }

    /// <summary>
    /// ガチャ用のClose
    /// </summary>
    private void GachaClose()
    {
        m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// Teardown here is just the sprite and material release below.
    /// </summary>
    public override void AllDestroyGameObjectAndCtrl()
    {
        AllSpriteRelease();
    }

    private void AllSpriteRelease()
    {
        MemUtil.SafeReleaseSprite(m_CharaImage);
        MemUtil.SafeReleaseSprite(m_Spacer);
        MemUtil.SafeReleaseSprite(m_BGSprites);
        MemUtil.SafeReleaseSprite(m_Fade);
        MemUtil.SafeReleaseSprite(m_RarityIcon);
        MemUtil.SafeReleaseSprite(m_RarityBase);
        MemUtil.SafeReleaseSprite(m_RarityIconSprites);
        MemUtil.SafeReleaseSprite(m_EntryTypeSprites);
        MemUtil.SafeReleaseSprite(m_AwakeBgSprite);

        // The character image object itself is destroyed, so this component cannot be set up again
        // afterward.
        Destroy(m_CharaImage.gameObject);

        if (m_BG != null)
        {
            m_BG.GetComponent<Image>().sprite = null;
        }

        //ほんとはダメだけど一旦全部解放
        m_BG = null;
        m_Fade = null;

        // Null materials are skipped before their tints are reset to white.
        for (int i = 0; i < m_ParticleMaterials.Length; i++)
        {
            if (m_ParticleMaterials[i] == null)
            {
                continue;
            }

            m_ParticleMaterials[i].SetColor("_TintColor", Color.white);
        }

        m_GitterMaterials.SetColor("_TintColor", new Color32(128, 128, 128, 128));

        // Materials are released only after their tints are restored.
        OutGameUtility.ReleaseMaterial(m_ParticleMaterials);
        OutGameUtility.ReleaseMaterial(m_GitterMaterials);

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// ClickLockをInactiveにする
    /// </summary>
    public void ClickLockInactive()
    {
        m_ClickLock = false;
    }

    /// <summary>
    /// 特殊キャラ変化ダイアログがロード完了しているか返す
    /// </summary>
    /// <returns></returns>
    public bool IsSpecialCharacterLoadComplete()
    {
        // True when no help dialog is needed, or when it has finished loading.
        bool ret = false;

        if (!m_IsOpenSpecialHelpDialog)
        {
            ret = true;
        }
        else if (m_SpecialCharaChangeHelpCtrl.IsCompletedLoad)
        {
            ret = true;
        }
        else
        {
            ret = false;
        }

        return ret;
    }

    /// <summary>
    /// 変化特技ダイアログの変化後キャラ画像のエラーURLを返す
    /// </summary>
    /// <returns></returns>
    public List<string> GetErrorUrlList()
    {
        // Reads straight from the help dialog controller.
        return m_SpecialCharaChangeHelpCtrl.ErrorUrlList;
    }

    protected override void Update()
    {
        // The base update runs before the gacha and message phases.
        base.Update();

        //ガチャ用Updateフェーズ
        if (m_IsGachaOpenCompleteRq)
        {
            // Plays the voice once per gacha open request, when the animator settles in
            // GachaOpenLoop.
            if (IsGachaOpen())
            {
                m_IsGachaOpenCompleteRq = false;
                if (!m_CharaVoiceId.IsNullOrNullStringOrEmpty())
                {
                    SA.m_SoundManagerCtrl.PlayVoice(OutGameConst.newCharaEntryVoiceKey, 1, 1);
                }
            }
        }

        // Waits until the dialog reports closed before the gacha open trigger fires.
        if (m_GachaOpenRq)
        {
            if(IsClose())
            {
                if (m_OnGachaFinishAnim != null)
                    m_OnGachaFinishAnim();

                GachaOpen();
                m_GachaOpenRq = false;
            }
        }

        // The Close trigger waits until the open loop has been reached.
        if (m_GachaCloseRq)
        {
            if (IsGachaOpen())
            {
                m_GachaCloseRq = false;
                GachaClose();
            }
        }

        if (IsGachaOpen() && !m_ClickLock)
        {
            ClickLockInactive();
        }

        //Updateフェーズ

        if (m_BGFadeRq)
        {
            // Steps the tween once per frame while it is active.
            ChangeBGFadeColor();
        }

        // Plays the voice once per OpenRq, as soon as IsOpen is true.
        if (m_IsOpenCompleteRq)
        {
            if (IsOpen())
            {
                m_IsOpenCompleteRq = false;
                if (!m_CharaVoiceId.IsNullOrNullStringOrEmpty())
                {
                    SA.m_SoundManagerCtrl.PlayVoice(OutGameConst.newCharaEntryVoiceKey, 1, 1);
                }
            }
        }

        if (m_OpenMessage)
        {
            // Passes the skip flag every frame so that a tap can speed up typing.
            m_MessageCtrl.UpdateTextSending(m_Skip);

            // After typing ends, the next-button action is attached once. If the help dialog is
            // due, it is opened first, after every voice has stopped, and the action is attached
            // only after that dialog closes.
            if (!m_MessageCtrl.isPlay && !m_SetCallback)
            {
                if (!SA.m_SoundManagerCtrl.IsPlayingAnyVoice()
                    && m_SpecialCharaChangeHelpCtrl != null
                    && m_IsOpenSpecialHelpDialog
                    && !m_IsOpenedSpecialCharaHelpDialog)
                {
                    m_IsOpenedSpecialCharaHelpDialog = true;

                    //キャラボイスが流れ終わったら（タイミング複数あり）表示する（完全に読み込み終わってなくても出して問題無いのでそのままinitする）
                    m_SpecialCharaChangeHelpCtrl.OpenRq();
                }

                if (m_SpecialCharaChangeHelpCtrl != null
                    && m_IsOpenSpecialHelpDialog)
                {
                    if (m_SpecialCharaChangeHelpCtrl.IsClose())
                    {
                        m_SetCallback = true;
                        m_NextButton.SetOnPointerClickCallback(m_OnNextButtonCallback, null);
                    }
                }
                else
                {
                    m_SetCallback = true;
                    m_NextButton.SetOnPointerClickCallback(m_OnNextButtonCallback, null);
                }
            }
        }

        //Updateフェーズ
        if (IsClose() && m_ReleaseSpriteRq)
        {
            // Runs once after close to drop the images so that UnloadUnusedAssets can free them.
            m_ReleaseSpriteRq       = false;
            m_CharaImage.sprite     = null;
            m_BG.GetComponent<Image>().sprite = null;

            Resources.UnloadUnusedAssets();
        }
    }

    private void OnDestroy()
    {
        // Drops the prefab reference when this object is destroyed.
        m_NewCharaEntryNameTextPrefab = null;
    }
}
