/*
 * Shows a gacha step number as one or two digit sprites and plays a zoom effect with a sound when
 * the step changes within the same group. Init records the group and step. On the first show or
 * after a group change it draws the digits at once. On a step change within the same group it sets
 * m_IsPlayEffectAnimation instead, and Update later draws and animates the digits once the common
 * 2D fade reports it is out. Update hides the effect object again when both FadeZoomEffects report
 * they have ended.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaStepInfoCtrl : MonoBehaviour
{
    [SerializeField]
    [Header("1の位のImageオブジェクト")]
    private Image m_OneDigitImage;

    [SerializeField]
    [Header("10の位のImageオブジェクト")]
    private Image m_TenDigitImage;

    [SerializeField]
    [Header("エフェクト用オブジェクト")]
    private GameObject m_EffectObject;

    [SerializeField]
    [Header("エフェクト用：1の位のImageオブジェクト")]
    private Image m_EffectOneDigitImage;

    [SerializeField]
    [Header("エフェクト用：10の位のImageオブジェクト")]
    private Image m_EffectTenDigitImage;

    [SerializeField]
    [Header("ステップ数の表記に使用する画像群")]
    private List<Sprite> m_NumberSprites;

    private string m_CurrentGachaGroupId = string.Empty;

    /// <summary>
    /// -1 means no step has been shown yet; Init treats that case as a first show and plays no
    /// effect.
    /// </summary>
    private int m_CurrentStep = -1;

    private bool m_IsPlayEffectAnimation;

    private FadeZoomEffect m_OneDigitEffect;

    private FadeZoomEffect m_TenDigitEffect;

    private BaseDebug m_BaseDebug = new BaseDebug();

    private void Awake()
    {
        this.m_OneDigitEffect = this.m_EffectOneDigitImage.gameObject.GetComponent<FadeZoomEffect>();
        this.m_TenDigitEffect = this.m_EffectTenDigitImage.gameObject.GetComponent<FadeZoomEffect>();
        this.m_OneDigitImage.gameObject.SetActive(true);
        this.m_TenDigitImage.gameObject.SetActive(false);
        this.m_EffectObject.SetActive(false);
    }

    private void Update()
    {
        if (!this.m_IsPlayEffectAnimation && !this.m_EffectObject.activeSelf)
        {
            return;
        }
        // The pending effect waits for the common 2D fade to be out; until then the flag stays set
        // and the old digits remain on screen.
        if (this.m_IsPlayEffectAnimation && SA.m_CommonCanvasCtrl.IsFade2DOut())
        {
            this.m_EffectObject.SetActive(true);
            this.SetDigitToImage(this.m_CurrentStep, this.m_TenDigitImage, this.m_OneDigitImage);
            this.SetDigitToImage(this.m_CurrentStep, this.m_EffectTenDigitImage, this.m_EffectOneDigitImage);
            this.m_OneDigitEffect.Reset();
            this.m_OneDigitEffect.OnStart();
            // The ten-digit effect restarts only when SetDigitToImage has turned on the effect
            // tens image, which happens for steps of 10 or more.
            if (this.m_EffectTenDigitImage.gameObject.activeSelf)
            {
                this.m_TenDigitEffect.Reset();
                this.m_TenDigitEffect.OnStart();
            }
            SA.m_SoundManagerCtrl.PlaySE("se050", 1f, 1f);
            this.m_IsPlayEffectAnimation = false;
        }
        // Update keeps running while the effect object is active, so it is hidden on the first
        // frame in which both effects report they have ended.
        if (this.m_OneDigitEffect.IsEnd && this.m_TenDigitEffect.IsEnd)
        {
            this.m_EffectObject.SetActive(false);
        }
    }

    /// <summary>
    /// m_NumberSprites is indexed by digit value. Step 12 shows sprites 1 and 2, while step 7 hides
    /// the tens image and shows sprite 7. A step of 100 or more would index 10 or beyond.
    /// </summary>
    private void SetDigitToImage(int step, Image tenImage, Image oneImage)
    {
        int tenDigit = step / 10;
        int oneDigit = step % 10;
        if (tenDigit <= 0)
        {
            tenImage.gameObject.SetActive(false);
        }
        else
        {
            tenImage.gameObject.SetActive(true);
            tenImage.sprite = this.m_NumberSprites[tenDigit];
        }
        oneImage.sprite = this.m_NumberSprites[oneDigit];
    }

    public void Init(string gachaGroupId, int newStep)
    {
        this.m_EffectObject.SetActive(false);
        // If the object is inactive or the step number is unchanged, only the group id is stored
        // and nothing is redrawn. This check comes before the group comparison, so the same step
        // number in a new group is not redrawn either.
        if (!base.gameObject.activeSelf || this.m_CurrentStep == newStep)
        {
            this.m_CurrentGachaGroupId = gachaGroupId;
            return;
        }
        // The first show or a group switch takes the new step without an effect.
        if (this.m_CurrentStep == -1 || this.m_CurrentGachaGroupId != gachaGroupId)
        {
            this.m_CurrentGachaGroupId = gachaGroupId;
            this.m_CurrentStep = newStep;
        }
        else
        {
            if (this.m_CurrentGachaGroupId == gachaGroupId)
            {
                if (this.m_CurrentStep != newStep)
                {
                    this.m_CurrentStep = newStep;
                    this.m_IsPlayEffectAnimation = true;
                }
                else
                {
                    this.m_BaseDebug.LogErrorFormat("ステップ数が異常です。Current{0}, new{1}", new object[]
                    {
                        this.m_CurrentStep,
                        newStep
                    });
                    return;
                }
            }
        }
        // While an effect is pending, the digits are drawn by Update after the fade instead of
        // here.
        if (!this.m_IsPlayEffectAnimation)
        {
            this.SetDigitToImage(this.m_CurrentStep, this.m_TenDigitImage, this.m_OneDigitImage);
        }
    }

    private void OnDestroy()
    {
        MemUtil.SafeDestroyImage(ref this.m_OneDigitImage);
        MemUtil.SafeDestroyImage(ref this.m_TenDigitImage);
        MemUtil.SafeDestroyImage(ref this.m_EffectOneDigitImage);
        MemUtil.SafeDestroyImage(ref this.m_EffectTenDigitImage);
        // Drops each sprite reference before clearing the list.
        for (int i = 0; i < this.m_NumberSprites.Count; i++)
        {
            this.m_NumberSprites[i] = null;
        }
        this.m_NumberSprites.Clear();
    }
}
