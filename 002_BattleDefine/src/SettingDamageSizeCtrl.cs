/*
 * Settings row choosing damage display size: a slider from 0 (nothing) to 2 (large) saved in
 * PlayerPrefs under OutGameConst.key_SettingDamageSize. Three element buttons move the slider, and
 * the slider's listener plays the sound and saves the value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 与ダメージ等、戦闘描写表現の演出についての設定UI
/// </summary>
public class SettingDamageSizeCtrl : MonoBehaviour
{
    /// <summary>
    /// ダメージサイズ
    /// </summary>
    public enum DamageSize
    {
        /// <summary>
        /// NON is outside the slider range set in Init and is not used in this file.
        /// </summary>
        NON = -1,
        NOTHING = 0,/* だめーじ無 */
        SMALL = 1, /* だめーじ小 */
        LARGE = 2, /* だめーじ大 */
    }

    /// <summary>
    /// ダメージサイズ切り替えスライダー
    /// </summary>
    [SerializeField]
    private Slider m_Slider = null;

    /// <summary>
    /// 文言用テキスト
    /// </summary>
    [SerializeField]
    private Text m_Text = null;

    /// <summary>
    /// スライダー説明文用テキスト
    /// </summary>
    [SerializeField]
    private Text m_DescText = null;

    /// <summary>
    /// プレハブ
    /// </summary>
    [SerializeField]
    private List<SettingDamageSizeElement> m_DamageSizeElement;

    public void Init() 
    {
        m_Text.text = text_mast_Proxy.Get_string("SETTING_DAMAGE_SIZE_TEXT");
        m_DescText.text = text_mast_Proxy.Get_string("SETTING_DAMAGE_SIZE_DESC_TEXT");

        // An enum's GetHashCode returns its underlying value, so the range becomes 0 to 2.
        m_Slider.maxValue = SettingDamageSizeCtrl.DamageSize.LARGE.GetHashCode();
        m_Slider.minValue = SettingDamageSizeCtrl.DamageSize.NOTHING.GetHashCode();

        // The saved value is loaded before the listener is added, so opening the screen neither
        // plays a sound nor re-saves the value. With nothing saved, the default is LARGE (2).
        m_Slider.value = PlayerPrefs.GetInt(OutGameConst.key_SettingDamageSize, SettingDamageSizeCtrl.DamageSize.LARGE.GetHashCode());

        m_Slider.onValueChanged.AddListener(OnSliderValueChangedCallback);

        var nothingText = text_mast_Proxy.Get_string("SETTING_DAMAGE_SIZE_TEXT_SIZE_NOTHING");
        var smallText = text_mast_Proxy.Get_string("SETTING_DAMAGE_SIZE_TEXT_SIZE_SMALL");
        var largeText = text_mast_Proxy.Get_string("SETTING_DAMAGE_SIZE_TEXT_SIZE_LARGE");

        // The list must hold at least three elements, in nothing, small, large order, or the wrong
        // size gets wired to a button.
        m_DamageSizeElement[0].Init(nothingText, OnButtonNothingClickCallback);
        m_DamageSizeElement[1].Init(smallText, OnButtonSmallClickCallback);
        m_DamageSizeElement[2].Init(largeText, OnButtonLargeClickCallback);
    }

    /// <summary>
    /// The float value is truncated to int before saving, so 2.0 is stored as 2.
    /// </summary>
    private void OnSliderValueChangedCallback(float value)
    {
        // 通常効果音
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

        PlayerPrefs.SetInt(OutGameConst.key_SettingDamageSize, (int)value);
    }

    /// <summary>
    /// onValueChanged fires only when the value actually changes, so tapping the current size plays
    /// no sound and saves nothing.
    /// </summary>
    private void OnButtonLargeClickCallback()
    {
        m_Slider.value = SettingDamageSizeCtrl.DamageSize.LARGE.GetHashCode();
    }

    private void OnButtonSmallClickCallback()
    {
        m_Slider.value = SettingDamageSizeCtrl.DamageSize.SMALL.GetHashCode();
    }

    private void OnButtonNothingClickCallback()
    {
        m_Slider.value = SettingDamageSizeCtrl.DamageSize.NOTHING.GetHashCode();
    }


}
