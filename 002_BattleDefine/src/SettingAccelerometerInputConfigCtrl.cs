/*
 * Drives the settings row that turns shake (accelerometer) input on or off. The choice is stored
 * in PlayerPrefs under SETTING_ACCELEROMETER_SHAKE_SWITCH (default 1, on) and shown on the slider.
 * It is pushed to SA.m_ShakePhysicsCtrl and to the caller's on/off text callback. When the emote
 * animation setting is 0, the row is locked, greyed out and shake physics turned off, while the
 * stored value is kept. Init must run before any click or LockSwitch call, because it fills the
 * callback and image array those use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加速度センサー入力についての設定UI
/// </summary>
public class SettingAccelerometerInputConfigCtrl : MonoBehaviour
{
    /// <summary>
    /// Left and right gradation colors for the title text, in normal and greyed-out states.
    /// </summary>
    private readonly Color TEXT_DEFAULT_LEFT_COLOR_GRADATION = new Color32(0xFF, 0xEF, 0xA7, 0xFF);
    private readonly Color TEXT_DEFAULT_RIGHT_COLOR_GRADATION = new Color32(0xDE, 0xC1, 0x75, 0xFF);
    private readonly Color TEXT_GRAYOUT_LEFT_COLOR_GRADATION = new Color32(0xB4, 0xAA, 0x7C, 0xFF);
    private readonly Color TEXT_GRAYOUT_RIGHT_COLOR_GRADATION = new Color32(0x7E, 0x6F, 0x49, 0xFF);
    /// <summary>
    /// Color given to the ON text while the row is greyed out.
    /// </summary>
    private readonly Color ON_OFF_TEXT_GRAYOUT_COLOR_ON = new Color32(0x2D, 0x2D, 0x2D, 0xFF);

    /// <summary>
    /// 加速度センサー入力スライダー
    /// </summary>
    [SerializeField]
    private Slider m_SwitchSlider = null;

    /// <summary>
    /// 加速度センサー入力タイトル文言用テキスト
    /// </summary>
    [SerializeField]
    private Text m_Text = null;

    /// <summary>
    /// 加速度センサー入力スライダー説明文用テキスト
    /// </summary>
    [SerializeField]
    private Text m_DescText = null;

    /// <summary>
    /// ON、OFFボタン
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_Button = null;

    /// <summary>
    /// ON、OFF用文字
    /// </summary>
    [SerializeField]
    private Text m_OnOffText = null;

    [SerializeField]
    private Image m_SliderHandleImage = null;

    [SerializeField]
    private Image m_SliderBackgroundImage = null;

    [SerializeField]
    private Material m_MonochromeMaterial = null;

    /// <summary>
    /// Every Image under the slider, filled in Init, which swaps each one's material when locking
    /// or unlocking.
    /// </summary>
    private Image[] m_MonochromeSliderImages;

    /// <summary>
    /// Gradation on the title text; SetTextDisplay requires this component to exist on m_Text.
    /// </summary>
    private UiGradation2D m_TextGradation;

    /// <summary>
    /// ON用文字をセットするコールバック
    /// </summary>
    private System.Action<Text, bool> m_SetOnOffTextCallback;

    /// <summary>
    /// ボタンのON/OFF
    /// </summary>
    private int m_nSwitchButtons = 1;

    /// <summary>
    /// 加速度センサー入力スイッチの入力ロック
    /// </summary>
    private bool m_bSwitchLock = false;

    /// <summary>
    /// The callback is stored before UpdateUISettings runs, because that method invokes it.
    /// </summary>
    public void Init(System.Action<Text, bool> setOnOffTextCallback)
    {
        m_Button.SetOnPointerClickCallback(() => { ClickCallback(); });
        m_SetOnOffTextCallback = setOnOffTextCallback;

        // 文言セット
        m_Text.text = text_mast_Proxy.Get_string("SETTING_ACCELEROMETER_INPUT_TEXT");
        m_DescText.text = text_mast_Proxy.Get_string("SETTING_ACCELEROMETER_INPUT_DESC");

        // The image list must be gathered before LockSwitch, which loops over it.
        m_MonochromeSliderImages = m_SwitchSlider.GetComponentsInChildren<Image>();
        m_TextGradation = m_Text.GetComponent<UiGradation2D>();

        // ボタンの設定読み込み
        m_nSwitchButtons = PlayerPrefs.GetInt("SETTING_ACCELEROMETER_SHAKE_SWITCH", 1);

        // ボタンの設定を反映
        UpdateUISettings();

        // 毎回チェック
        var isLock = PlayerPrefs.GetInt("SETTING_EMOTE_ANIMATION_SWITCH", 1) == 0 ? true : false;
        // m_bSwitchLock starts false, so an unlocked result changes nothing here and the default
        // colors stay; only a locked result greys the row out and turns shake physics off.
        LockSwitch(isLock);
    }

    /// <summary>
    /// クリックコールバック
    /// </summary>
    private void ClickCallback()
    {
        // Clicks are ignored while locked; otherwise the value becomes 1 only from 0, so a stray
        // stored value like 2 also flips to 0.
        if (m_bSwitchLock) { return; }

        // ON/OFFを入れ替える
        m_nSwitchButtons = (m_nSwitchButtons == 0) ? 1 : 0;

        // 変更したものを反映
        UpdateUISettings();

        // ボタンの設定を保存
        PlayerPrefs.SetInt("SETTING_ACCELEROMETER_SHAKE_SWITCH", m_nSwitchButtons);

        // 通常効果音
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
    }

    /// <summary>
    /// 設定を各ウィジェットに反映
    /// </summary>
    private void UpdateUISettings()
    {
        // スライダーのValueに代入
        m_SwitchSlider.value = m_nSwitchButtons;

        // ShakePhysicsCtrlに伝える処理
        SA.m_ShakePhysicsCtrl.SetActive(m_nSwitchButtons == 1);

        // ボタンをONにするかOFFにするか
        m_SetOnOffTextCallback(m_OnOffText, m_nSwitchButtons == 1);
    }

    /// <summary>
    /// 操作をロック
    /// </summary>
    public void LockSwitch(bool bLock)
    {
        // Repeated calls with the same state return early and leave shake physics and colors as
        // they are.
        if (m_bSwitchLock == bLock) { return; }

        m_bSwitchLock = bLock;

        // A lock overrides the saved setting without overwriting it: for example, saved 1 with a
        // lock gives false, and unlocking later gives true again.
        var isActive = (!bLock && m_nSwitchButtons == 1);
        SA.m_ShakePhysicsCtrl.SetActive(isActive);

        if (m_bSwitchLock)
        {
            SetSliderDisplay(m_MonochromeMaterial, Color.gray);
            SetTextDisplay(m_MonochromeMaterial, TEXT_GRAYOUT_LEFT_COLOR_GRADATION, TEXT_GRAYOUT_RIGHT_COLOR_GRADATION, Color.gray, ON_OFF_TEXT_GRAYOUT_COLOR_ON);
        }
        else
        {
            SetSliderDisplay(null, Color.white);
            SetTextDisplay(null, TEXT_DEFAULT_LEFT_COLOR_GRADATION, TEXT_DEFAULT_RIGHT_COLOR_GRADATION, Color.white, Color.white);
        }
    }

    /// <summary>
    /// Passing a null material puts the images back on the default UI material.
    /// </summary>
    private void SetSliderDisplay(Material material, Color color)
    {
        for (int i = 0; i < m_MonochromeSliderImages.Length; ++i)
        {
            m_MonochromeSliderImages[i].material = material;
        }
        m_SliderHandleImage.color = color;
        m_SliderBackgroundImage.color = color;
    }

    private void SetTextDisplay(Material material, Color textColorLeft, Color textColorRight, Color descTextColor, Color onTextColor)
    {
        m_Text.material = material;
        m_DescText.material = material;
        m_TextGradation.ColorLeft = textColorLeft;
        m_TextGradation.ColorRight = textColorRight;
        
        m_DescText.color = descTextColor;

        // The ON text is recolored only while the switch is on; in the off state its color is left
        // to the on/off callback.
        if (m_nSwitchButtons == 1)
        {
            m_OnOffText.color = onTextColor;
        }
    }
}
