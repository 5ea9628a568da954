/*
 * Plays a character voice line together with an emote motion and a mouth-flap animation, then puts
 * the emote back when the voice ends. EmoteVoiceParameter carries volume, pitch, mouth size and
 * talk span, starting from OutGameConst defaults. Each Play overload is ignored while m_IsPlaying
 * is set; otherwise it stops all voices, starts the voice and the animations, and launches a
 * coroutine that waits for every voice to finish plus a fixed delay before clearing the flag. Stop
 * cancels that coroutine and resets everything at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// 実行パラメータ
public class EmoteVoiceParameter
{
    public float volume;	// 音量
    public float pitch;		// ピッチ
    public float mouseSize;	// 口のサイズ	
    public float talkSpan;	// 喋る間隔

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EmoteVoiceParameter()
    {
        volume = OutGameConst.InitialVolume;
        pitch = OutGameConst.InitialPitch;
        mouseSize = OutGameConst.InitialMouseSize;
        talkSpan = OutGameConst.InitialTalkSpan;
    }

    public void Set( float volume, float pitch, float mouseSize, float talkSpan )
    {
        this.volume = volume;
        this.pitch = pitch;
        this.mouseSize = mouseSize;
        this.talkSpan = talkSpan;
    }

    public void Reset()
    {
        this.volume = OutGameConst.InitialVolume;
        this.pitch = OutGameConst.InitialPitch;
        this.mouseSize = OutGameConst.InitialMouseSize;
        this.talkSpan = OutGameConst.InitialTalkSpan;
    }
}

public class EmoteVoiceSynchronicity : MonoBehaviour
{
    /// <summary>
    /// Guards all Play overloads; it is set when playback starts and cleared only by a finishing
    /// coroutine or by Stop.
    /// </summary>
    public bool m_IsPlaying { get; private set; }
    /// <summary>
    /// Never assigned, so yielding it yields null and the coroutine waits one frame.
    /// </summary>
    private WaitForSeconds nullWait;
    /// <summary>
    /// Post-voice delay fixed from OutGameConst.InitialTalkSpan; a parameter's talkSpan does not
    /// change it.
    /// </summary>
    private WaitForSeconds m_WaitTime = new WaitForSeconds( OutGameConst.InitialTalkSpan );    
    /// <summary>
    /// Recorded on each Play for the coroutine to read; Stop sets it back to true.
    /// </summary>
    private bool m_ResetAnimationOnComplete = true;

    public void Play(string chara_id, EmoteCtrl emoteCtrl, string voiceKey, EmoteVoiceParameter emoteVoiceParameter, bool resetAnimationOnComplete = true)
    {
        // A call made during playback is dropped, not queued.
        if (m_IsPlaying)
        {
            return;
        }
        // 他の音声を強制的に止める
        SA.m_SoundManagerCtrl.StopAllVoice();

        m_IsPlaying = true;
        SA.m_SoundManagerCtrl.PlayVoice(voiceKey, emoteVoiceParameter.volume, emoteVoiceParameter.pitch);
        {
            // エモート再生
            int emoteId = GetEmoteMotionId(chara_id, voiceKey);
            // The motion id is looked up in the voice master through GetEmoteMotionId.
            emoteCtrl.PlayAnimationByCharAnimeMaster(chara_id, emoteId, true);
            // 口パク再生
            emoteCtrl.PlayTalkAnimation(emoteVoiceParameter.mouseSize, emoteVoiceParameter.talkSpan);
        }

        m_ResetAnimationOnComplete = resetAnimationOnComplete;
        StartCoroutine(CoPlay( emoteCtrl ));
    }

    public void Play(string chara_id, EmoteCtrl emoteCtrl, string voiceKey, int faceKey, EmoteVoiceParameter emoteVoiceParameter, bool resetAnimationOnComplete = true)
    {
        if (m_IsPlaying)
        {
            return;
        }
        // 他の音声を強制的に止める
        SA.m_SoundManagerCtrl.StopAllVoice();

        m_IsPlaying = true;
        SA.m_SoundManagerCtrl.PlayVoice(voiceKey, emoteVoiceParameter.volume, emoteVoiceParameter.pitch);
        {
            // This overload uses faceKey directly as the motion id.
            emoteCtrl.PlayAnimationByCharAnimeMaster(chara_id, faceKey, true);
            // 口パク再生
            emoteCtrl.PlayTalkAnimation(emoteVoiceParameter.mouseSize, emoteVoiceParameter.talkSpan);
        }

        m_ResetAnimationOnComplete = resetAnimationOnComplete;
        StartCoroutine(CoPlay( emoteCtrl));
    }

    public void Play(string chara_id, EmoteCtrl emoteCtrl, string voiceKey, string faceName, List<string> animationList, string returnFaceName, string returnAnimation, EmoteVoiceParameter emoteVoiceParameter, bool resetAnimationOnComplete = true)
    {
        if (m_IsPlaying)
        {
            return;
        }
        // 他の音声を強制的に止める
        SA.m_SoundManagerCtrl.StopAllVoice();

        m_IsPlaying = true;
        SA.m_SoundManagerCtrl.PlayVoice(voiceKey, emoteVoiceParameter.volume, emoteVoiceParameter.pitch);

        // The return face and animation go to EmoteCtrl, and the coroutine below ends with
        // PlaySpecifiedAnimation instead of the default animation.
        emoteCtrl.PlayAnimation(faceName, animationList, returnFaceName, returnAnimation, resetAnimationOnComplete);
        {
            // 口パク再生
            emoteCtrl.PlayTalkAnimation(emoteVoiceParameter.mouseSize, emoteVoiceParameter.talkSpan);
        }

        m_ResetAnimationOnComplete = resetAnimationOnComplete;
        StartCoroutine(CoPlaySpecifiedAnimation( emoteCtrl));
    }

    /// <summary>
    /// Plays the voice and mouth flap only; whatever motion is running is left alone.
    /// </summary>
    public void Play(EmoteCtrl emoteCtrl, string voiceKey, EmoteVoiceParameter emoteVoiceParameter, bool resetAnimationOnComplete = true)
    {
        if (m_IsPlaying)
        {
            return;
        }
        SA.m_SoundManagerCtrl.StopAllVoice();

        m_IsPlaying = true;
        SA.m_SoundManagerCtrl.PlayVoice(voiceKey, emoteVoiceParameter.volume, emoteVoiceParameter.pitch);
        {
            // 口パク再生
            emoteCtrl.PlayTalkAnimation(emoteVoiceParameter.mouseSize, emoteVoiceParameter.talkSpan);
        }

        m_ResetAnimationOnComplete = resetAnimationOnComplete;
        StartCoroutine(CoPlay( emoteCtrl ));
    }

    /// <summary>
    /// Stops at once, together with any coroutine still running.
    /// </summary>
    public void Stop( EmoteCtrl emoteCtrl )
    {
        // The default animation is played whatever resetAnimationOnComplete was set to.
        StopAllCoroutines();
        m_IsPlaying = false;
        emoteCtrl.StopTalkAnimation();
        emoteCtrl.PlayDefaultAnimation();
        m_ResetAnimationOnComplete = true;
    }

    private IEnumerator CoPlay( EmoteCtrl emoteCtrl )
    {
        // Waits while any voice is playing, including voices started elsewhere, then adds the
        // fixed delay.
        while (SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
        {
            yield return nullWait;
        }

        yield return m_WaitTime;
        m_IsPlaying = false;
        emoteCtrl.StopTalkAnimation();
        if(m_ResetAnimationOnComplete)
        {
            emoteCtrl.PlayDefaultAnimation();
        } 
    }

    private IEnumerator CoPlaySpecifiedAnimation( EmoteCtrl emoteCtrl )
    {
        while (SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
        {
            yield return nullWait;
        }

        yield return m_WaitTime;
        m_IsPlaying = false;
        emoteCtrl.StopTalkAnimation();
        if (m_ResetAnimationOnComplete)
        {
            emoteCtrl.PlaySpecifiedAnimation();
        }
    }

    private int GetEmoteMotionId(string chara_id, string voiceKey)
    {
        // キャラのエモートモーションをマスタから取得
        CharaVO charaVO = SVO.GetEmoteIdByCharaId(chara_id);

        List<chara_voice_mast_VO> voices = charaVO.m_chara_voice_mast_VOs;
        // Only voice rows whose chara_id equals the character's costume_id are considered. The
        // first with a matching voice_id supplies emote_id, and with no match the method returns
        // 1.
        for (int i = 0; i < voices.Count; i++)
        {
            if (charaVO.costume_id != voices[i].chara_id)
            {
                continue;
            }

            if (voiceKey == voices[i].voice_id)
            {
                return (int)voices[i].emote_id;
            }
        }

        return 1;
    }
}
