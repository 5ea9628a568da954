/*
 * Fills a character profile dialog from the currently viewed character's master data and requests
 * its two profile images. Init hides both image objects. UpdateInfomation writes the names, voice
 * and illustrator credits and the description, repositions the kanji name, and then passes the two
 * Load callbacks to the resource loader. Each callback shows its image and builds a sprite from
 * the texture it receives, so m_IsLoadCompleted turns true only after both callbacks have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaInfoProfileDialogCtrl : BaseDialogCtrl {
    [SerializeField]
    public ButtonCtrl m_CloseButton;
    [SerializeField]
    public ButtonCtrl m_VoiceButton;

    [SerializeField]
    private RectTransform m_CharaNameLine;
    [SerializeField]
    private Text m_CharaKanaNameText;
    [SerializeField]
    private Text m_CharaKanjiNameText;
    [SerializeField]
    public Text m_CVText;
    [SerializeField]
    public Text m_IllustratorText;
    [SerializeField]
    public GameObject m_BackFlashImage;
    [SerializeField]
    private Text m_HyphenationJpn;
    [SerializeField]
    public Image m_CharaImage;
    [SerializeField]
    public Image m_CharaSerifImage;
    [SerializeField]
    private Transform m_MinicharaEmitter;

    [SerializeField]
    private Text m_CVTitle;
    [SerializeField]
    private Text m_IllustratorTitle;
    private const int m_BattleCharaLayer = 9;

    BaseDebug m_baseDebug = new BaseDebug();

    /// <summary>
    /// True only once both load callbacks have activated their images. Init deactivates them, so
    /// after Init this stays false until both textures have arrived.
    /// </summary>
    public bool m_IsLoadCompleted
    {
        get
        {
            return m_CharaImage.gameObject.activeSelf && m_CharaSerifImage.gameObject.activeSelf;
        }
    }


    void OnDestroy()
    {
        m_CharaImage.sprite = null;
        m_CharaImage = null;
        m_CharaSerifImage.sprite = null;
        m_CharaSerifImage = null;
    }


    public void Init()
    {
        m_CharaImage.gameObject.SetActive(false);
        m_CharaSerifImage.gameObject.SetActive(false);
        m_baseDebug.on = true;
        m_IllustratorText.transform.parent.gameObject.SetActive(OutGameUtility.IsDisplayCharaInfo(m_IllustratorText.text));
    }

    public void UpdateInfomation()
    {
        m_CharaKanaNameText.text = SVO.on_view_chara.m_chara_mast_VO.chara_kana;
        m_CharaKanjiNameText.text = SVO.on_view_chara.m_chara_mast_VO.chara_name;
        m_CharaKanaNameText.transform.gameObject.SetActive(OutGameUtility.IsDisplayCharaInfo(m_CharaKanaNameText.text));
        m_CVTitle.text = text_mast_Proxy.Get_string("CHARACTER_INFO_PROFILE_CV");
        m_IllustratorTitle.text = text_mast_Proxy.Get_string("CHARACTER_INFO_PROFILE_ILLUSTRATOR");
        m_CVText.text = SVO.on_view_chara.m_chara_mast_VO.cv;
        m_IllustratorText.text = SVO.on_view_chara.m_chara_mast_VO.illustrator;
        m_IllustratorText.transform.parent.gameObject.SetActive(OutGameUtility.IsDisplayCharaInfo(m_IllustratorText.text));
        // Turns literal backslash-n sequences in the stored description into real line breaks.
        string tmpText = SVO.on_view_chara.m_chara_mast_VO.chara_desc.Replace("\\n", "\n");
        m_HyphenationJpn.text = tmpText;
        UpdateNamePosition();
        ResourceUtil.LoadCharaProfileImage(SVO.on_view_chara.chara_id, LoadImageCompleteCallback);
        ResourceUtil.LoadCharaProfileSerifImage(SVO.on_view_chara.chara_id, LoadImageSerifCompleteCallback);

    }

    public void LoadImageCompleteCallback(Texture2D tex)
    {
        m_CharaImage.gameObject.SetActive(true);
        // The sprite covers the whole texture and has its pivot at the bottom-left corner
        // (Vector2.zero).
        m_CharaImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
    }

    public void LoadImageSerifCompleteCallback(Texture2D tex)
    {
        m_CharaSerifImage.gameObject.SetActive(true);
        m_CharaSerifImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
    }

    /// <summary>
    /// Estimates the name width as font size times character count, treating every glyph as square,
    /// and offsets the kanji name from the line's left edge. Example: a line width of 400, font
    /// size 30 and four characters give a width of 120, so x = (-400 + 120) * 0.5 + 36 = -104.
    /// </summary>
    void UpdateNamePosition()
    {
        float leftMargin = 36;
        float leftEdge = m_CharaNameLine.sizeDelta.x;
        float textWidth = m_CharaKanjiNameText.fontSize * m_CharaKanjiNameText.text.Length;
        Vector3 pos = m_CharaKanjiNameText.transform.localPosition;
        pos.x = (-leftEdge + textWidth) * 0.5f + leftMargin;
        m_CharaKanjiNameText.transform.localPosition = pos;
    }

}
