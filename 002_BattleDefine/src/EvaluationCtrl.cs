/*
 * Computes a clear rank from 1 to 3 from damage taken and clear time, and plays the rank reveal.
 * Init hides the object. AnimStart shows the object for the rank stored in the quest result and
 * triggers the Animator. The finish flag becomes true after one second of scaled time or on
 * SkipAnim.
 */
using UnityEngine;

/// <summary>
/// クエストリザルトの評価 (クリアランク1～3) の計算と演出.
/// AnimStartでランクを出して再生し、演出時間が経つかSkipAnimで終わる.
/// </summary>
public class EvaluationCtrl : MonoBehaviour
{
	/// <summary>演出の時間 (秒)</summary>
	private const float ANIM_TIME = 1.0f;

	/// <summary>評価の最高ランク</summary>
	public const int RANK_MAX = 3;

	/// <summary>被ダメージだけで評価する (evaluation_type)</summary>
	public const int EVALUATION_TYPE_DAMAGE = 1;

	/// <summary>クリアタイムだけで評価する (evaluation_type)</summary>
	public const int EVALUATION_TYPE_TIME = 2;

	/// <summary>目標タイムに対してランク2が付く時間の倍率</summary>
	private const float TIME_RANK2_RATE = 1.5f;

	[SerializeField]
	private Animator m_Animator;

	[SerializeField, Header("ランクごとの表示 (ランク1から)")]
	private GameObject[] m_RankObjects;

	private bool m_IsPlaying;
	private bool m_IsFinish;
	private float m_ElapsedTime;

	/// <summary>
	/// 初期化. 再生前は隠しておく
	/// </summary>
	public void Init()
	{
		m_IsPlaying = false;
		m_IsFinish = false;
		m_ElapsedTime = 0f;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// クリアの評価ランク (1～3) を計算する.
	/// 被ダメージ: 無傷で3、最大HPの半分以下で2、それより多いと1.
	/// クリアタイム: 目標タイム以内で3、目標タイムの1.5倍以内で2、それより遅いと1.
	/// 評価の種類が被ダメージ・タイムならその一方だけ、それ以外は低い方のランクになる.
	/// </summary>
	/// <param name="a_ReceiveDamage">パーティーが受けたダメージ</param>
	/// <param name="a_TotalMaxHp">パーティーの最大HPの合計</param>
	/// <param name="a_ClearTime">クリアタイム (ミリ秒)</param>
	/// <param name="a_AimTime">目標タイム (ミリ秒)</param>
	/// <param name="a_EvaluationType">評価の種類</param>
	public static int CalcEvaluation(float a_ReceiveDamage, int a_TotalMaxHp, long a_ClearTime, uint a_AimTime, int a_EvaluationType)
	{
		int damageRank = 1;
		// Zero or negative damage gives rank 3. 300 damage against 1000 max HP gives 600 <= 1000,
		// which is rank 2. Any damage with a max HP of 0 gives rank 1.
		if (a_ReceiveDamage <= 0f)
		{
			damageRank = RANK_MAX;
		}
		else if (a_ReceiveDamage * 2f <= a_TotalMaxHp)
		{
			damageRank = 2;
		}

		int timeRank = 1;
		// With an aim of 60000 ms, 60000 or less gives rank 3, 80000 is within 90000 and gives 2,
		// and 95000 gives 1. The rank-2 bound is compared as a float.
		if (a_ClearTime <= a_AimTime)
		{
			timeRank = RANK_MAX;
		}
		else if (a_ClearTime <= a_AimTime * TIME_RANK2_RATE)
		{
			timeRank = 2;
		}

		switch (a_EvaluationType)
		{
			case EVALUATION_TYPE_DAMAGE:
				return damageRank;
			case EVALUATION_TYPE_TIME:
				return timeRank;
		}
		// Any type other than 1 or 2 takes the lower rank, so damage rank 3 and time rank 2 give
		// 2.
		return Mathf.Min(damageRank, timeRank);
	}

	/// <summary>
	/// 演出開始. 今回のクリアのランクを出す
	/// </summary>
	public void AnimStart()
	{
		gameObject.SetActive(true);
		for (int i = 0; i < m_RankObjects.Length; i++)
		{
			// Object i is shown for rank i + 1. A stored rank outside 1 to the array length shows
			// none.
			m_RankObjects[i].SetActive(i + 1 == SVO.m_QuestRegisterBattleVO.m_ClearRank);
		}
		m_Animator.SetTrigger("Start");
		m_ElapsedTime = 0f;
		m_IsPlaying = true;
		m_IsFinish = false;
	}

	/// <summary>
	/// 演出を飛ばす (再生中なら終わらせる)
	/// </summary>
	public void SkipAnim()
	{
		if (!m_IsPlaying)
		{
			return;
		}
		// Only the flags change. The Animator is not touched.
		m_IsPlaying = false;
		m_IsFinish = true;
	}

	public bool IsFinish()
	{
		return m_IsFinish;
	}

	private void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}
		m_ElapsedTime += Time.deltaTime;
		if (m_ElapsedTime >= ANIM_TIME)
		{
			m_IsPlaying = false;
			m_IsFinish = true;
		}
	}
}
