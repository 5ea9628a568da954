/*
 * Plays, pauses and stops a battle character's sounds, picks voice lines, and pushes time-scale
 * changes out to its animations, particles, child effects, bullets and gimmicks. PlayAudio records
 * the last loop and voice names, which StopVoice later uses to stop the voice. SetHitStop freezes
 * animation and child effects, and OnChangeTimeScale returns early while IsHitStop holds, so those
 * frozen values stay in place until hit stop ends. It also holds overridable defaults for chain
 * conditions, skill availability and stick input.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleCharacterBase : MonoBehaviour
{
	/// <summary>
	/// Fetches or adds the Adx2Player on first use, so the player exists before pitch and playback
	/// are set.
	/// </summary>
	private void PlayAudio(Adx2Const.CATEGORY category, string soundName, float volume, float pitch, bool isLoop)
	{
		if (m_AudioPlayer == null)
		{
			m_AudioPlayer = base.GetComponent<Adx2Player>();
			if (m_AudioPlayer == null) {
				m_AudioPlayer = gameObject.AddComponent<Adx2Player>();
			}
		}

		// Stops any running sound of the same name first, so a repeated loop request does not
		// stack two copies of one loop.
		if (isLoop) {
			SA.m_SoundManagerCtrl.StopSound(category, soundName);
		}

		m_AudioPlayer.pitch = BattleUtili.ToADXPitch(pitch);
		m_AudioPlayer.PlayNormal(category, soundName, volume, isLoop);
		if (isLoop) {
			m_LastPlayLoopSe = soundName;
		}
		if (category == Adx2Const.CATEGORY.VOICE) {
			m_LastPlayVoice = soundName;
		}
	}

	private void PauseAudio(bool pauseSw)
	{
		if (m_AudioPlayer != null) {
			bool isPaused = m_AudioPlayer.IsPaused();
			// Calls Pause only when the requested state differs from the current one, so repeated
			// calls with the same flag do nothing.
			if ((pauseSw && !isPaused) || (!pauseSw && isPaused)) {
				m_AudioPlayer.Pause(pauseSw);
			}
		}
	}

	public void StopVoice()
	{
		if (!string.IsNullOrEmpty(m_LastPlayVoice)) {
			SA.m_SoundManagerCtrl.StopSound(Adx2Const.CATEGORY.VOICE, m_LastPlayVoice);
			// Clearing the name makes a second StopVoice call a no-op until another voice plays.
			m_LastPlayVoice = string.Empty;
		}
	}

	public string GetVoiceKey(string baseKey)
	{
		string voiceKey = baseKey;
		// The override applies only to Wake and Damage and is cleared after one use. For example,
		// override "X" with baseKey "Damage" gives voiceKey "X", and the next call uses "Damage"
		// again.
		if (!string.IsNullOrEmpty(OverWriteVoiceKey) && (baseKey == "Wake" || baseKey == "Damage"))
		{
			voiceKey = OverWriteVoiceKey;
			OverWriteVoiceKey = null;
		}
		string voiceName = null;
		// On SwitchIn, looks for a line tied to the outgoing player: "SwitchIn_Dead" if it is
		// dead, else "SwitchIn_3" for an Id of 3. If that lookup returns null, it falls back to
		// the plain key.
		if (SQ_BattleCtrl.Instance.SwitchOutPlayer != null && baseKey == "SwitchIn")
		{
			if (SQ_BattleCtrl.Instance.SwitchOutPlayer.IsDead)
			{
				voiceName = this.m_BattleVoice.GetRandomVoice(voiceKey + "_Dead");
			}
			else
			{
				voiceName = this.m_BattleVoice.GetRandomVoice(voiceKey + "_" + SQ_BattleCtrl.Instance.SwitchOutPlayer.Id);
			}
		}
		if (voiceName == null)
		{
			voiceName = this.m_BattleVoice.GetRandomVoice(voiceKey);
		}
		// The VOICE_CHANGE buff selects an alternate variant by suffix, so a name "A" becomes
		// "A_2". A null or empty name is left as is.
		if (this.Buff != null && this.Buff.IsBuff(BattleDefine.BUFF_ID.VOICE_CHANGE) && !string.IsNullOrEmpty(voiceName))
		{
			voiceName += "_2";
		}
		return voiceName;
	}

	public void SetHitStop(float time, Vector3 vibVec)
	{
		// A non-positive time is ignored, so an active hit stop keeps its timer and vibration.
		if (time <= 0f)
		{
			return;
		}
		this.m_HitStopTime = time;
		this.m_VibVector = vibVec;
		this.m_VibCount = 0f;
		if (this.m_Anim != null)
		{
			this.m_Anim.timeScale = 0f;
		}
		// Child effects are frozen here and, like the OnChangeTimeScale path, checked for
		// null.
		if (this.m_EffectAnim != null && !SQ_BattleCtrl.Instance.DebugSlashNoStop)
		{
			this.m_EffectAnim.timeScale = 0f;
		}
		if (this.m_ChildEffects != null)
		{
			for (int i = 0; i < this.m_ChildEffects.Count; i++)
			{
				BattleEffectBase childEffect = this.m_ChildEffects[i];
				if (!(childEffect == null))
				{
					childEffect.TimeScale = 0f;
				}
			}
		}
	}

	public virtual void SetNoGameTimeScale(BattleCharacterBase.NO_TIME_SCALE_TYPE type)
	{
		this.m_NoGameTimeScaleType = type;
		// Passing false makes the refresh run even while NoGameTimeScale is set.
		this.OnChangeTimeScale(false);
	}

	public void SetTimeScaleSelf(float scale)
	{
		// Negative scales are clamped to 0, so a scale of -1 stops the character rather than
		// reversing it.
		scale = Mathf.Max(scale, 0f);
		this.m_GameTimeScaleSelf = scale;
		this.OnChangeTimeScale(true);
		// Every owned bullet, gimmick and effect gets the value read back from GameTimeScaleSelf.
		// Null entries are skipped.
		List<BattleBullet> bulletList = this.m_BulletList;
		for (int i = 0; i < bulletList.Count; i++)
		{
			if (!(bulletList[i] == null))
			{
				bulletList[i].SetTimeScaleSelf(this.GameTimeScaleSelf);
			}
		}
		for (int j = 0; j < this.m_Gimmicks.Count; j++)
		{
			if (!(this.m_Gimmicks[j] == null))
			{
				this.m_Gimmicks[j].SetTimeScaleSelf(this.GameTimeScaleSelf);
			}
		}
		List<BattleEffectBase> effects = this.m_Effects;
		for (int k = 0; k < effects.Count; k++)
		{
			if (!(effects[k] == null))
			{
				effects[k].TimeScale = this.GameTimeScaleSelf;
			}
		}
	}

	public virtual void OnChangeTimeScale(bool enableNoTimeScaleFlag = true)
	{
		if (enableNoTimeScaleFlag && this.NoGameTimeScale)
		{
			return;
		}
		// While hit stop is active, the zero time scales set by SetHitStop are left untouched.
		if (this.IsHitStop)
		{
			return;
		}
		if (this.m_Anim != null)
		{
			this.m_Anim.timeScale = this.AnimeSpeed;
		}
		if (this.m_EffectAnim != null)
		{
			this.m_EffectAnim.timeScale = this.AnimeSpeed;
		}
		if (this.m_EffectParticles != null)
		{
			for (int i = 0; i < this.m_EffectParticles.Length; i++)
			{
				if (!(this.m_EffectParticles[i] == null))
				{
					// MainModule is a struct, but its setters write through to the particle
					// system, so assigning through the local copy takes effect.
					ParticleSystem.MainModule main = this.m_EffectParticles[i].main;
					main.simulationSpeed = this.AnimeSpeed;
				}
			}
		}
		if (this.m_IsChildEffectSyncTimeScale && this.m_ChildEffects != null)
		{
			for (int j = 0; j < this.m_ChildEffects.Count; j++)
			{
				if (!(this.m_ChildEffects[j] == null))
				{
					// Effects flagged IsTimeScaleStop get the controller's GameDeltTime instead of
					// the character's GameTimeScale.
					if (this.m_ChildEffects[j].IsTimeScaleStop)
					{
						this.m_ChildEffects[j].TimeScale = SQ_BattleCtrl.Instance.GameDeltTime;
					}
					else
					{
						this.m_ChildEffects[j].TimeScale = this.GameTimeScale;
					}
				}
			}
		}
	}

	public virtual bool CheckCondition(BattleChainData chainData, int index)
	{
		bool result;
		// A shadow avatar accepts only transitions to DEAD_END. A BOW_HIT_ATTACK condition fails
		// while the root parent has BOW_PENETRATE. Every other condition passes.
		if (this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.SHADOW_AVATER)
		{
			result = (chainData.NextMotionIds[index] == BattleDefine.CHARA_MODE.DEAD_END);
		}
		else if (chainData.NextConditionTypes[index] == BattleDefine.CONDITION.BOW_HIT_ATTACK)
		{
			result = (this.RootParent.Buff == null || !this.RootParent.Buff.IsBuff(BattleDefine.BUFF_ID.BOW_PENETRATE));
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// An empty hook that subclasses may override to replace motionId by reference.
	/// </summary>
	protected virtual void OnConditionChange(BattleDefine.CONDITION cond, ref BattleDefine.CHARA_MODE motionId)
	{
	}

	public virtual bool IsSkillEnable(int index)
	{
		return true;
	}

	public virtual bool IsSuperSkillEnable()
	{
		return true;
	}

	public virtual bool IsForceSuperSkill()
	{
		return false;
	}

	public void InputStickByFormation(Vector2 stick)
	{
		// Input is dropped when the character has no input component.
		if (this.m_Input != null)
		{
			this.m_Input.StickInput = stick;
		}
	}
}
