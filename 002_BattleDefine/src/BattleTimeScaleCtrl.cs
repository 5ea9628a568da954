/*
 * Keeps one speed multiplier per layer and combines them into an in-game speed and a Unity engine
 * speed. Set stores a layer and recomputes both through SetForLoading. It then writes the engine
 * speed to Time.timeScale and notifies each player, enemy, gimmick and bullet held by
 * SQ_BattleCtrl.Instance. Layers given a positive time are restored to 1 by Update once that much
 * time has passed. Init must run first, because it allocates the arrays that the other methods
 * index.
 */
using strings = System.String;
using Type = System.Type;
using UnityEngine;

/// <summary>
/// バトルのタイムスケールを制御するクラス
/// </summary>
public class BattleTimeScaleCtrl
{
    /// <summary>
    /// Only Init allocates the arrays, so this stays false until Init has run.
    /// </summary>
    private bool IsInit { get { return m_TimeScale != null; } }

    // タイムスケールの種類(タイムスケールは種類ごとにレイヤー分けされている)
    public enum TIME_SCALE_LAYER
    {
        DEFAULT	= 0,				// デフォルト
        DODGE,						// 回避
        SPECIAL_SKILL,				// スペシャルスキル
        SPECIAL_SKILL_COOP,			// スペシャルスキルコープ
        SYSTEM_PAUSE,				// システムのポーズ
        SYSTEM_PAUSE_FORCE,			// システムのポーズ(強制ポーズ＋予備として用意)

        NUM,
    };

    /// <summary>
    /// The product of every layer except DEFAULT, so DEFAULT changes only the engine speed.
    /// </summary>
    public float GameTimeScale { get; private set; }	// ゲーム内時間の速度係数
    public float UnityTimeScale { get;  private set; }	// Unity本体のタイムスケール係数

    private float[] m_TimeScale;			// タイムスケールの保持
    /// <summary>
    /// Zero or below means the layer never expires; Init sets -1.
    /// </summary>
    private float[] m_ResetTime;			// リセット時間（指定の時間が経過したら指定のタイムスケールを解除する）

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        GameTimeScale = 1.0f;
        UnityTimeScale = 1.0f;

        m_TimeScale = new float[(int)TIME_SCALE_LAYER.NUM];
        m_ResetTime = new float[(int)TIME_SCALE_LAYER.NUM];

        for (int i = 0; i < m_TimeScale.Length; ++i)
        {
            m_TimeScale[i] = 1.0f;
            m_ResetTime[i] = -1.0f;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update(float deltTime)
    {
        if (!IsInit)
        {
            return;
        }

        for (int i = 0; i < m_ResetTime.Length; ++i)
        {
            // Example: a timer of 0.3 with a delta of 0.2 leaves 0.1; on the next call 0.2 is not
            // greater than 0.1, so the layer is restored.
            if (m_ResetTime[i] > 0.0f)
            {
                if (m_ResetTime[i] > deltTime)
                {
                    m_ResetTime[i] -= deltTime;
                }
                else
                {
                    // Set runs with its default time of -1, which also clears this timer, so the
                    // layer is no longer checked.
                    Set((TIME_SCALE_LAYER)i, 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// タイムスケールをセットする
    /// </summary>
    public void Set(TIME_SCALE_LAYER layer, float scale, float time = -1.0f)
    {
        // SetForLoading内で行なう処理
        SetForLoading(layer, scale, time);

        // SetUnityTimeScale()で必要な部分だけを更新
        SetUnityTimeScale(UnityTimeScale);

        for (var i = 0; i < SQ_BattleCtrl.Instance.AllPlayer.Count; ++i) {
            var player = SQ_BattleCtrl.Instance.AllPlayer[i];
            player.OnChangeTimeScale(true);
        }

        for(var i=0;i<SQ_BattleCtrl.Instance.Map.Enemies.Count; ++i) {
            var enemy=SQ_BattleCtrl.Instance.Map.Enemies[i];
            enemy.OnChangeTimeScale (true);
        }

        for (var i = 0; i < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; ++i)
        {
            var gimmick = SQ_BattleCtrl.Instance.Map.Gimmicks[i];
            gimmick.OnChangeTimeScale(true);
        }

        for (var i = 0; i < SQ_BattleCtrl.Instance.Bullets.Count; ++i) {
            var bullet=SQ_BattleCtrl.Instance.Bullets[i];
            bullet.OnChangeTimeScale(true);
        }
    }

    /// <summary>
    /// 指定のタイムスケールのみをセットし、それ以外はリセットする
    /// </summary>
    public void SetAndAllClear(TIME_SCALE_LAYER layer, float scale, float time = -1.0f, bool isLoading = false)
	{
		for (int i = 0; i < m_TimeScale.Length; ++i)
		{
			m_TimeScale[i] = 1.0f;
			m_ResetTime[i] = -1.0f;
		}

		// The loading path only updates the stored values and leaves Time.timeScale and the battle
		// objects untouched.
		if (isLoading)
		{
			SetForLoading(layer, scale, time);
		}
		else
		{
			Set(layer, scale, time);
		}
	}

	/// <summary>
	/// ローディング用のタイムスケールセット
	/// </summary>
	private void SetForLoading(TIME_SCALE_LAYER layer, float scale, float time = -1.0f)
	{
		m_TimeScale[(int)layer] = scale;
		m_ResetTime[(int)layer] = time;

		GameTimeScale = 1.0f;
		for (int i = (int)TIME_SCALE_LAYER.DEFAULT + 1; i < m_TimeScale.Length; ++i)
		{
			GameTimeScale *= m_TimeScale[i];
		}

		// Unityへのタイムスケールセット処理
		UnityTimeScale = m_TimeScale[(int)TIME_SCALE_LAYER.SYSTEM_PAUSE_FORCE];
		// A forced-pause value other than 1 overrides everything else; SYSTEM_PAUSE never reaches
		// the engine speed.
		if (UnityEngine.Mathf.Approximately(UnityTimeScale, 1.0f))
		{
			UnityTimeScale = m_TimeScale[(int)TIME_SCALE_LAYER.DEFAULT];
			// Example: DEFAULT 2 with DODGE 0.5 gives an engine speed of 1 and a game speed of
			// 0.5.
			if (m_TimeScale[(int)TIME_SCALE_LAYER.DODGE] != 1.0f
				|| m_TimeScale[(int)TIME_SCALE_LAYER.SPECIAL_SKILL] != 1.0f
				|| m_TimeScale[(int)TIME_SCALE_LAYER.SPECIAL_SKILL_COOP] != 1.0f
				)
			{
				UnityTimeScale = 1.0f;
			}
		}
	}

	/// <summary>
	/// Unityのタイムスケールにセット
	/// </summary>
	private void SetUnityTimeScale(float scale)
	{
		// Engine speed 1 maps to the battle's DefaultTimeScale, not to real time.
		Time.timeScale = SQ_BattleCtrl.Instance.DefaultTimeScale * scale;
	}
}
