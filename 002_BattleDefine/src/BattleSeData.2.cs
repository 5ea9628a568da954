/*
 * Holds one se_VO row as sound-effect timing and playback settings for the battle sound lookup.
 * The constructor copies the row's fields and casts its target_type and type integers to the
 * BattleDefine enums; the start and end times are not read from the row but are set afterwards
 * through SetTime.
 */
using UnityEngine;

/// <summary>
/// BattleSe.cs用補助クラス。
/// se_VO一つに対応する
/// </summary>
public class BattleSeData
{
    /// <summary> SEのID </summary>
    public int Id { get; set; }
    /// <summary>
    /// SeId and SeName are both filled from the same vo.name column in the constructor.
    /// </summary>
    public string SeId { get; set; }
    public string VoiceKey { get; set; }
    // adx2のチャンネル数
    public int ChanelNum { get; set; }
    /// <summary> SEの再生パターン(一番外周側のリストのインデックス) </summary>
    public int PatternIndex { get; set; }
    /// <summary>発生時間</summary>
    public float StartTime { get; set; }
    public int Pitch { get; set; }
    public BattleDefine.SE_TARGET_TYPE TargetType { get; set; }
    public float TargetIndex { get; set; }
    /// <summary> 消滅時間。-1の場合は発生時間以後常に消滅しない </summary>
    public float EndTime { get; set; }
    /// <summary> SEの名前 </summary>
    public string SeName { get; set; }
    /// <summary> SEを鳴らす確率(1～100) </summary>
    public int SeProbability { get; set; }
    /// <summary> ボイスを鳴らす確率(1～100) </summary>
    public int VoiceProbability { get; set; }
	/// <summary>ブロックするかどうか </summary>
	public int IsBlock { get; set; }
	public BattleDefine.SE_TYPE Type { get; set; }
    public int ChgArea { get; set; }
    public float EffectMoveTime { get; set; }
    public float EffectMoveX { get; set; }
    public float EffectMoveY { get; set; }
    public float JumpVoiceInterrupt { get; set; }
    public float DamageVoiceInterrupt { get; set; }

	/// <summary>発生時間の終了</summary>
	private float m_StartTimeEnd = 0f;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="vo">SEのマスタデータ</param>
    public BattleSeData( se_VO vo )
    {
        Id = vo.id;
        SeId = vo.name;
        VoiceKey = vo.voice_key;
        PatternIndex = vo.se_pattern;
        TargetType = (BattleDefine.SE_TARGET_TYPE)vo.target_type;
        TargetIndex = vo.target_index;
        SeName = vo.name;
        SeProbability = vo.se_probability;
        VoiceProbability = vo.voice_probability;
        Pitch = vo.pitch;
        Type = (BattleDefine.SE_TYPE)vo.type;
        IsBlock = vo.is_block;
        ChgArea = vo.chg_area;
        EffectMoveTime = vo.eff_move_time;
        EffectMoveX = vo.eff_move_x;
        EffectMoveY = vo.eff_move_y;
        JumpVoiceInterrupt = vo.jump_voice_interrupt;
        DamageVoiceInterrupt = vo.damage_voice_interrupt;
    }

    /// <summary>
    /// Read-only copy of the end time given to SetTime; unlike EndTime it has no public setter, so
    /// it keeps that value if EndTime is changed later.
    /// </summary>
    public float StartTimeEnd { get { return m_StartTimeEnd; } }

    /// <summary>
    /// 時間セット
    /// </summary>
    /// <param name="startTimeBegin">発生時間</param>
    public void SetTime(float startTimeBegin, float endTime)
    {
        // Both m_StartTimeEnd and EndTime receive endTime, so passing -1 gives an entry with no
        // end, which the BattleSe lookups treat as valid at any time.
        StartTime = startTimeBegin;
		m_StartTimeEnd = endTime;
		EndTime = endTime;
    }
}
