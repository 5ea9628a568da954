/*
 * Settings row for the ADV event switch, stored in PlayerPrefs under SETTING_ADV_EVENT_SWITCH with
 * a default of 0 (off). Changing the slider saves the value, plays a sound and updates the on/off
 * text; tapping the button flips the slider between 0 and 1. Init adds listeners on each call, so
 * it is meant to run once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ADVイベントについての設定UI
/// </summary>
public class SettingAdvEventConfigCtrl : MonoBehaviour
{
    [SerializeField]
    private Slider m_SwitchSlider = null;

    /// <summary>
    /// ADVイベント文言用テキスト
    /// </summary>
    [SerializeField]
    private Text m_Title = null;

    [SerializeField]
    private Text m_Text = null;

    [SerializeField]
    private Text m_DescText = null;

    [SerializeField]
    private Button m_Button = null;

    /// <summary>
    /// ON、OFF用文字
    /// </summary>
    [SerializeField]
    private Text m_OnOffText = null;

    /// <summary>
    /// ON用文字をセットするコールバック
    /// </summary>
    private System.Action<Text, bool> m_SetOnOffTextCallback;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(System.Action<Text, bool> setOnOffTextCallback)
    {
        // 文言セット
        m_Title.text = text_mast_Proxy.Get_string("ADV_SETTING_TITLE");
        m_Text.text = text_mast_Proxy.Get_string("ADV_SETTING_TEXT");
        m_DescText.text = text_mast_Proxy.Get_string("ADV_SETTING_DESC");

        // Must be set before the call below and before any listener fires.
        m_SetOnOffTextCallback = setOnOffTextCallback;

        // ボタンの設定読み込み
        int nSwitchButtons = PlayerPrefs.GetInt("SETTING_ADV_EVENT_SWITCH", 0);

        // スライダーのValueに代入
        m_SwitchSlider.value = nSwitchButtons;

        // ONボタンの色、添付された文字を切り替える
        m_SetOnOffTextCallback(m_OnOffText, (nSwitchButtons == 0 ? false : true));

        // 値が変更された時のコールバック追加
        m_SwitchSlider.onValueChanged.AddListener((value) =>
        {
            // 通常効果音
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
            // ボタンの設定保存
            PlayerPrefs.SetInt("SETTING_ADV_EVENT_SWITCH", (int)value);
            // ONボタンの色、添付された文字を切り替える
            m_SetOnOffTextCallback(m_OnOffText, ((int)value == 0 ? false : true));
        });

        // The button tap is handled as well as slider dragging, so either input changes the
        // setting.
        m_Button.onClick.AddListener(ButtonTapCallback);
    }

    // 一応ボタンタップ判定も拾っておく
    public void ButtonTapCallback()
    {
        // ONボタンの色、添付された文字を切り替える
        bool result = false;
        // Setting the value here also fires onValueChanged when the value changes, so the listener
        // saves and plays the sound. The text callback then runs a second time at the end of this
        // method.
        if(m_SwitchSlider.value >= 1)
        {
            m_SwitchSlider.value = 0;
            result = false;
        }
        else if(m_SwitchSlider.value <= 0)
        {
            m_SwitchSlider.value = 1;
            result = true;
        }

        m_SetOnOffTextCallback(m_OnOffText, (result));
        // Logs the new slider value, for example "1" after turning the switch on.
        SA.m_HadoopLogManager.Add("SETTING_CHANGE_ADV", "value", m_SwitchSlider.value.ToString());
    }
}
