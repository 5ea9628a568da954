/*
 * Dialog that offers to shorten a request's remaining time with silver or gold coins. Awake fills
 * the fixed labels from the text master. SetInfomation fills in the values for one request slot:
 * which silver button is shown, the user's coin counts, the fee description, the rarity frame, and
 * a character icon loaded asynchronously behind a loading image. Callers use OpenRq and CloseRq,
 * and Update fires the Animator trigger only once the Animator rests in the opposite loop state.
 * Each request cancels the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestTimeReductionDialogCtrl : BaseDialogCtrl
{

    [SerializeField]
    private ButtonCtrl m_DialogCloseButton = null;
    /// <summary>
    /// Exposed so the owner of the dialog can attach click handlers; the dialog itself attaches
    /// none.
    /// </summary>
    public ButtonCtrl DialogCloseButton { get { return m_DialogCloseButton; } }
    [SerializeField]
    public Text m_DialogCloseButtonText = null;

    /// <summary>
    /// 依頼を加速するボタン
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_RunTimeRedctionBySilverButton = null;
    public ButtonCtrl RunTimeRedctionBySilverButton { get { return m_RunTimeRedctionBySilverButton; } }
    [SerializeField]
    public Text m_SilverButtonText = null;
    [SerializeField]
    private GameObject m_RunTimeRedctionBySilverButtonOff = null;
    [SerializeField]
    private Text m_SilverButtonOffText = null;

    /// <summary>
    /// 依頼を短縮するボタン
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_RunTimeRedctionByGoldButton = null;
    public ButtonCtrl RunTimeRedctionByGoldButton { get { return m_RunTimeRedctionByGoldButton; } }
    [SerializeField]
    private Text m_GoldButtonText = null;

    /// <summary>
    /// タイトルテキスト
    /// </summary>
    [SerializeField]
    private Text m_TitleText = null;

    /// <summary>
    /// 説明テキスト
    /// </summary>
    [SerializeField]
    private Text m_DescriptionText = null;

    /// <summary>
    /// 使用確認テキスト
    /// </summary>
    [SerializeField]
    private Text m_ConformText = null;

    /// <summary>
    /// シルバーコイン所持数
    /// </summary>
    [SerializeField]
    private Text m_UserSilverCoinCntText = null;

    /// <summary>
    /// ゴールドコイン所持数
    /// </summary>
    [SerializeField]
    private Text m_UserGoldCoinCntText = null;


    [SerializeField]
    private Image m_CharaIconImage = null;

    [SerializeField]
    private Image m_CharaIconFlameImage = null;
    [SerializeField]
    private Sprite[] m_CharaIconFlameSprites = new Sprite[2];


    [SerializeField]
    private Image m_CharaIconLoadImage = null;

    private Animator m_Animator = null;

    private bool m_OpenRq = false;
    private bool m_CloseRq = false;

    protected override void Awake()
    {
        // Runs the base dialog setup before looking up this dialog's Animator and labels.
        base.Awake();
        m_Animator = GetComponent<Animator>();
        m_TitleText.text = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_TITLE");
        m_ConformText.text = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_CONFORM");
        m_GoldButtonText.text = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_GOLD_BUTTON_TEXT");
        m_SilverButtonText.text = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_SILVER_BUTTON_TEXT");
        // The disabled silver button uses the same label as the active one.
        m_SilverButtonOffText.text = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_SILVER_BUTTON_TEXT");
        m_DialogCloseButtonText.text = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_CLOSE_BUTTON_TEXT");
    }

    public void SetInfomation(RequestSlotVO slotVo)
    {
        // The active silver button is shown only when a silver fee exists and the user holds at
        // least that much. For example, with 100 silver and a fee of 150, the off variant is
        // shown. With no fee, the off variant is shown as well.
        var l_isShowSilverButton = slotVo.return_fee_silver_coin != null && !(SVO.user_data.silver_coin < slotVo.return_fee_silver_coin);
        m_RunTimeRedctionBySilverButton.gameObject.SetActive(l_isShowSilverButton);
        m_RunTimeRedctionBySilverButtonOff.gameObject.SetActive(!l_isShowSilverButton);

        var l_needSilverCoin = slotVo.return_fee_silver_coin.ToString();
        var l_needGoldCoin = slotVo.return_fee_gold_coin.ToString();

        //Userの所持数をレイアウトに反映
        m_UserSilverCoinCntText.text = SVO.user_data.silver_coin.ToStringNumberDigit(6);
        m_UserGoldCoinCntText.text = SVO.user_data.gold_coin.ToStringNumberDigit(6);

        // The description template receives the silver fee as its first argument and the gold fee
        // as its second.
        m_DescriptionText.text = string.Format(text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_DESC"), l_needSilverCoin, l_needGoldCoin);

        chara_mast_VO l_chara_vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(slotVo.chara_id);
        // Rarity 30 selects the first frame sprite and rarity 40 selects the second. Any other
        // rarity leaves the frame sprite as it was.
        if (l_chara_vo.rarity == 30u)
        {
            m_CharaIconFlameImage.sprite = m_CharaIconFlameSprites[0];
        }
        if (l_chara_vo.rarity == 40u)
        {
            m_CharaIconFlameImage.sprite = m_CharaIconFlameSprites[1];
        }

        // Hides the icon and shows the loading image until LoadedCharaIconCallback swaps them
        // back.
        m_CharaIconImage.gameObject.SetActive(false);
        m_CharaIconLoadImage.gameObject.SetActive(true);
        ResourceUtil.LoadCharaIconSprite(slotVo.chara_id, LoadedCharaIconCallback, true);
    }

    public void LoadedCharaIconCallback(Sprite sprite)
    {
        this.m_CharaIconImage.sprite = sprite;
        m_CharaIconImage.gameObject.SetActive(true);
        m_CharaIconLoadImage.gameObject.SetActive(false);
    }

    private void Update()
    {
        // A pending open request fires only once the Animator rests in CloseLoop; a pending close
        // request fires only once it rests in OpenLoop. A request made mid-transition is carried
        // over to later frames.
        if (m_OpenRq && IsClose())
        {
            Open();
            m_OpenRq = false;
        }

        if (m_CloseRq && IsOpen())
        {
            Close();
            m_CloseRq = false;
        }
    }

    /// <summary>
    /// Clears any pending close, so only the most recent request takes effect.
    /// </summary>
    public void OpenRq()
    {
        m_OpenRq = true;
        m_CloseRq = false;
    }
    /// <summary>
    /// Unlike IsClose, this is true only when the Animator rests in OpenLoop, not during the
    /// opening animation.
    /// </summary>
    public bool IsOpen()
    {
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") == true)
        {
            return true;
        }
        return false;
    }
    public void Open()
    {
        m_Animator.SetTrigger("Open");
    }
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") == true)
        {
            return true;
        }
        return false;
    }
    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }
}
