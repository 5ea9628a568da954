using UnityEngine;

/// <summary>
/// クエストの評価ランク（星1～3）
/// ランクの計算と、結果画面で星を1つずつ出す演出
/// </summary>
public class EvaluationCtrl : MonoBehaviour
{
	/// <summary>評価ランクの最大（星の数）</summary>
	public const int RANK_MAX = 3;
	/// <summary>評価の種類：クリアタイムで評価</summary>
	public const int EVALUATION_TYPE_TIME = 1;
	/// <summary>評価の種類：受けたダメージで評価</summary>
	public const int EVALUATION_TYPE_DAMAGE = 2;
	/// <summary>目標時間の何倍までを急げば間に合った時間とするか（スコアの時間評価と同じ）</summary>
	private const float HURRY_UP_TIME_RATE = 1.5f;

	[SerializeField] private GameObject[]	m_Stars = null;				// 星（ランクの数だけ出す）
	[SerializeField] private float			m_StarInterval = 0.3f;		// 星を出す間隔（秒）

	private int		m_Rank = 0;
	private int		m_ShowCount = 0;
	private float	m_ElapsedTime = 0f;
	private bool	m_IsPlaying = false;

	/// <summary>
	/// 評価ランクを計算する
	/// 種類1（タイム）：目標時間以内で3、目標時間の1.5倍以内で2、それ以外1
	/// 種類2（ダメージ）：ノーダメージで3、最大HPの半分未満で2、それ以外1
	/// それ以外（両方）：1に、目標時間以内なら1、最大HPの半分未満のダメージなら1を足す
	/// </summary>
	/// <param name="a_ReceiveDamage">受けたダメージ</param>
	/// <param name="a_MaxHp">パーティの最大HP</param>
	/// <param name="a_ClearTime">クリアタイム（ミリ秒）</param>
	/// <param name="a_AimTime">目標時間（ミリ秒）</param>
	/// <param name="a_EvaluationType">評価の種類</param>
	public static int CalcEvaluation(float a_ReceiveDamage, int a_MaxHp, long a_ClearTime, uint a_AimTime, int a_EvaluationType)
	{
		bool isInAimTime = a_ClearTime <= a_AimTime;
		bool isInHurryUpTime = a_ClearTime <= a_AimTime * HURRY_UP_TIME_RATE;
		bool isLowDamage = a_ReceiveDamage * 2 < a_MaxHp;

		switch (a_EvaluationType)
		{
			case EVALUATION_TYPE_TIME:
				return isInAimTime ? 3 : (isInHurryUpTime ? 2 : 1);
			case EVALUATION_TYPE_DAMAGE:
				return (a_ReceiveDamage <= 0f) ? 3 : (isLowDamage ? 2 : 1);
			default:
				return 1 + (isInAimTime ? 1 : 0) + (isLowDamage ? 1 : 0);
		}
	}

	/// <summary>
	/// 初期化：今回のランクを読み、星を全て隠す
	/// </summary>
	public void Init()
	{
		m_Rank = Mathf.Clamp(SVO.m_QuestRegisterBattleVO.m_ClearRank, 0, RANK_MAX);
		m_ShowCount = 0;
		m_ElapsedTime = 0f;
		m_IsPlaying = false;
		foreach (GameObject star in m_Stars)
		{
			star.SetActive(false);
		}
	}

	/// <summary>
	/// 星を1つずつ出す演出の開始
	/// </summary>
	public void AnimStart()
	{
		m_IsPlaying = true;
		m_ElapsedTime = 0f;
	}

	/// <summary>
	/// 演出を飛ばして全ての星を出す
	/// </summary>
	public void SkipAnim()
	{
		while (m_ShowCount < m_Rank)
		{
			ShowNextStar();
		}
		m_IsPlaying = false;
	}

	/// <summary>
	/// 星を出し終わったか
	/// </summary>
	public bool IsFinish()
	{
		return m_ShowCount >= m_Rank;
	}

	void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}
		m_ElapsedTime += Time.deltaTime;
		while (m_ShowCount < m_Rank && m_ElapsedTime >= m_StarInterval * (m_ShowCount + 1))
		{
			ShowNextStar();
		}
		if (m_ShowCount >= m_Rank)
		{
			m_IsPlaying = false;
		}
	}

	private void ShowNextStar()
	{
		m_Stars[m_ShowCount].SetActive(true);
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_RARE_GET);
		m_ShowCount++;
	}
}
