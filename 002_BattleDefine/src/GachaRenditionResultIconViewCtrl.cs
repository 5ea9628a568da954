/*
 * Fades a UI object in or out over FADE_TIME seconds while scaling it by the same factor.
 * StartFadeIn and StartFadeOut set the starting alpha and scale and switch the mode, but only when
 * the object is idle in WAIT. Update then advances the timer each frame and writes one rate to
 * both the CanvasGroup alpha and a uniform local scale. When the time runs out it snaps the rate
 * to the end value, returns to WAIT and runs the stored callback. IsFadeIn and IsFadeOut report a
 * finished fade by checking WAIT together with the final alpha.
 */
using System;
using UnityEngine;

public class GachaRenditionResultIconViewCtrl : MonoBehaviour
{
    private const float FADE_TIME = 0.3f;

    [SerializeField]
    [Header("透過用のCanvasGroup")]
    private CanvasGroup m_CanvasGroup;

    private float m_CurrentTime;

    private Action m_Callback;

    /// <summary>
    /// Pending alpha and scale, which SetParameter pushes to the CanvasGroup and transform
    /// together.
    /// </summary>
    private float m_Alpha = 1f;

    private Vector3 m_Scale = Vector3.one;

    private GachaRenditionResultIconViewCtrl.MODE m_Mode = GachaRenditionResultIconViewCtrl.MODE.WAIT;

    public bool IsFadeIn()
    {
        // Also true before any fade has run if the CanvasGroup starts at alpha 1, because the mode
        // starts as WAIT.
        return this.m_Mode == GachaRenditionResultIconViewCtrl.MODE.WAIT && this.m_CanvasGroup.alpha >= 1f;
    }

    public bool IsFadeOut()
    {
        return this.m_Mode == GachaRenditionResultIconViewCtrl.MODE.WAIT && this.m_CanvasGroup.alpha <= 0f;
    }

    private void SetParameter()
    {
        this.m_CanvasGroup.alpha = this.m_Alpha;
        base.gameObject.transform.localScale = this.m_Scale;
    }

    private void Update()
    {
        if (this.m_Mode == GachaRenditionResultIconViewCtrl.MODE.WAIT)
        {
            return;
        }
        this.m_CurrentTime += Time.deltaTime;
        // For example, 0.15 s into a fade gives rate 0.5, and fade-out flips it to 1 - 0.5 = 0.5.
        float rate = this.m_CurrentTime / FADE_TIME;
        if (this.m_Mode == GachaRenditionResultIconViewCtrl.MODE.FADE_OUT)
        {
            rate = 1f - rate;
        }
        // A frame that overshoots the duration snaps to exactly 1 or 0, so IsFadeIn and IsFadeOut
        // can compare against those exact values.
        if (this.m_CurrentTime >= FADE_TIME)
        {
            this.m_CurrentTime = FADE_TIME;
            if (this.m_Mode == GachaRenditionResultIconViewCtrl.MODE.FADE_IN)
            {
                rate = 1f;
            }
            else
            {
                rate = 0f;
            }
            this.m_Mode = GachaRenditionResultIconViewCtrl.MODE.WAIT;
        }
        this.m_Alpha = rate;
        this.m_Scale = new Vector3(rate, rate, rate);
        this.SetParameter();
        // The mode is WAIT here only on the frame the fade ends, and later frames return early, so
        // the callback runs once per fade.
        if (this.m_Mode == GachaRenditionResultIconViewCtrl.MODE.WAIT && this.m_Callback != null)
        {
            this.m_Callback();
        }
    }

    public void StartFadeIn(Action callback = null)
    {
        // A request made while a fade is running is ignored, and its callback is never stored or
        // called.
        if (this.m_Mode != GachaRenditionResultIconViewCtrl.MODE.WAIT)
        {
            return;
        }
        this.m_Callback = callback;
        this.m_Mode = GachaRenditionResultIconViewCtrl.MODE.FADE_IN;
        this.m_CurrentTime = 0f;
        this.m_Alpha = 0f;
        this.m_Scale = Vector3.zero;
        this.SetParameter();
    }

    public void StartFadeOut(Action callback = null)
    {
        if (this.m_Mode != GachaRenditionResultIconViewCtrl.MODE.WAIT)
        {
            return;
        }
        this.m_Callback = callback;
        this.m_Mode = GachaRenditionResultIconViewCtrl.MODE.FADE_OUT;
        this.m_CurrentTime = 0f;
        this.m_Alpha = 1f;
        this.m_Scale = Vector3.one;
        this.SetParameter();
    }

    private enum MODE
    {
        NONE,
        WAIT,
        FADE_IN,
        FADE_OUT
    }
}
