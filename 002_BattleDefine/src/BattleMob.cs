/*
 * Drives a background crowd sprite that reacts to camera shake. While standing, a shake with the
 * sprite in the middle 60% of the screen width starts a random 0–0.4 s delay. It then plays "2_1",
 * and when that completes it loops "2_2" for 2–5 s. That timer is refreshed while shaking
 * continues, and the sprite then returns to "1". Completion is reported through
 * AnimationCompleted.
 */
using UnityEngine;

public class BattleMob : MonoBehaviour
{
	private enum MODE
	{
		STAND = 0,
		SHOCK_WAIT = 1,
		SHOCK = 2,
		SHOCK_LOOP = 3
	}

	[SerializeField]
	private MODE m_Mode;

	private SkeletonAnimation m_Anime;

	private float m_CoolTime;

	private void Start()
	{
		m_Anime = GetComponent<SkeletonAnimation>();
	}

	private void Update()
	{
		if (SQ_BattleCtrl.Instance == null || !(bool)SQ_BattleCtrl.Instance.BattleCamera)
		{
			return;
		}
		if (m_Mode == MODE.STAND)
		{
			if (SQ_BattleCtrl.Instance.BattleCamera.IsVib)
			{
				Vector3 vector = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.WorldToScreenPoint(base.transform.position);
				if ((float)Screen.width * 0.2f <= vector.x && vector.x < (float)Screen.width * 0.8f)
				{
					m_Mode = MODE.SHOCK_WAIT;
					m_CoolTime = Random.Range(0f, 0.4f);
				}
			}
			return;
		}
		if (m_Mode == MODE.SHOCK_WAIT)
		{
			m_CoolTime -= SQ_BattleCtrl.Instance.GameDeltTime;
			if (m_CoolTime <= 0f)
			{
				m_Mode = MODE.SHOCK;
				ChangeAnime("2_1");
			}
			return;
		}
		if (m_Mode == MODE.SHOCK)
		{
			return;
		}
		if (m_Mode == MODE.SHOCK_LOOP)
		{
			m_CoolTime -= SQ_BattleCtrl.Instance.GameDeltTime;
			if (SQ_BattleCtrl.Instance.BattleCamera.IsVib)
			{
				m_CoolTime = Random.Range(2f, 5f);
			}
			if (m_CoolTime <= 0f)
			{
				m_Mode = MODE.STAND;
				ChangeAnime("1");
			}
		}
	}

	private void ChangeAnime(string animeName)
	{
		m_Anime.AnimationName = animeName;
		m_Anime.Reset();
		// The Complete handler is added again on every call; only the SHOCK state reacts to it.
		m_Anime.state.Complete += AnimationCompleted;
	}

	public void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (m_Mode == MODE.SHOCK)
		{
			m_Mode = MODE.SHOCK_LOOP;
			ChangeAnime("2_2");
			m_CoolTime = Random.Range(2f, 5f);
		}
	}
}
