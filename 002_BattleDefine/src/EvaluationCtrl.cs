using UnityEngine;

/// <summary>
/// クエストリザルトの評価 (クリアの判定スタンプ) の演出.
/// AnimStartで再生し、演出時間が経つかSkipAnimで終わる.
/// </summary>
public class EvaluationCtrl : MonoBehaviour
{
	/// <summary>演出の時間 (秒)</summary>
	private const float ANIM_TIME = 1.0f;

	[SerializeField]
	private Animator m_Animator;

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
	/// 演出開始
	/// </summary>
	public void AnimStart()
	{
		gameObject.SetActive(true);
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
