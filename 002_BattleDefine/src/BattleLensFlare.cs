/*
 * Shows a Spine lens flare only while the battle camera has a clear line to it, and scrubs its
 * animation by the player's x position within the field's movement area. Each frame a raycast
 * decides visibility. A blocked ray fades alpha to 0 and sets mode OUT. A clear ray moves OUT to
 * IN and raises alpha to m_InAlpha; after m_InTime it switches to WAIT, which lowers alpha toward
 * m_WaitAlpha.
 */
using UnityEngine;

public class BattleLensFlare : MonoBehaviour
{
	enum MODE
	{
		IN,
		WAIT,
		OUT,
	}

	[SerializeField]
	float		m_FadeSpeed = 6;
	[SerializeField]
	float		m_FadeWaitSpeed = 0.2f;
	[SerializeField]
	float		m_InAlpha = 1;
	[SerializeField]
	float		m_WaitAlpha = 0.5f;
	[SerializeField]
	float		m_InTime = 1;

	/// <summary>
	/// Seconds spent in the current mode; reset on every mode change.
	/// </summary>
	float		m_ModeTime = 0;
	MODE		m_Mode = MODE.OUT;
	SkeletonAnimation	m_Anime = null;


	// Use this for initialization
	private void Start () 
	{
		m_Anime = GetComponent<SkeletonAnimation>();
		// The animation does not play on its own; Update sets its track time directly.
		m_Anime.timeScale = 0;
	}

	// Update is called once per frame
	private void Update () 
	{
		if (SQ_BattleCtrl.Instance == null)
		{
			return;
		}

		if (SQ_BattleCtrl.Instance.Map == null || SQ_BattleCtrl.Instance.Map.FieldParam == null)
		{
			new BaseDebug().LogError("BattleLensFlare :Invalid Update: Parent Map is Null");
			return;
		}


		m_ModeTime += Time.smoothDeltaTime;


		// 視線が通っているか
		bool isHit = false;
		RaycastHit	hitInfo;
		Vector3	from = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.transform.position;
		Vector3 targetPos = this.transform.position;
		// The direction is not normalized and no distance is given, so any collider on the line,
		// even beyond the flare, counts as blocking.
		isHit = Physics.Raycast(from, targetPos - from, out hitInfo);
		if(isHit)
		{
			// 通っていない
			if(m_Anime.skeleton.A > m_FadeSpeed * Time.smoothDeltaTime)
			{
				// Steps down by m_FadeSpeed per second and clamps at 0; with speed 6 and a 0.016 s
				// frame the step is 0.096.
				m_Anime.skeleton.A -= m_FadeSpeed * Time.smoothDeltaTime;
			}
			else if(m_Anime.skeleton.A > 0)
			{
				m_Anime.skeleton.A = 0;
			}
			// Any blocked frame restarts the IN fade once the view clears.
			m_Mode = MODE.OUT;
			m_ModeTime = 0;
		}
		else
		{
			if (m_Mode == MODE.OUT)
			{
				// IN演出に入る
				m_Mode = MODE.IN;
				m_ModeTime = 0;
			}

			if (m_Mode == MODE.IN)
			{
				// 通っている(IN状態)
				if(m_Anime.skeleton.A < m_InAlpha - m_FadeSpeed * Time.smoothDeltaTime)
				{
					// Rises by m_FadeSpeed per second, snapping to m_InAlpha on the last step.
					m_Anime.skeleton.A += m_FadeSpeed * Time.smoothDeltaTime;
				}
				else if(m_Anime.skeleton.A < m_InAlpha)
				{
					m_Anime.skeleton.A = m_InAlpha;
				}
				else if (m_ModeTime > m_InTime)
				{
					// Reached only after alpha is already at m_InAlpha and m_InTime has passed.
					m_Mode = MODE.WAIT;
					m_ModeTime = 0;
				}
			}
			else
			{
				// 通っている(WAIT状態)
				if(m_Anime.skeleton.A > m_WaitAlpha - m_FadeWaitSpeed * Time.smoothDeltaTime)
				{
					// Alpha drops in m_FadeWaitSpeed-per-second steps until it falls to about
					// m_WaitAlpha.
					m_Anime.skeleton.A -= m_FadeWaitSpeed * Time.smoothDeltaTime;
				}
				else if(m_Anime.skeleton.A > m_WaitAlpha)
				{
					m_Anime.skeleton.A = m_WaitAlpha;
				}
			}
		}

		// AnimationをMapの位置によって変える
		// Mapの位置を取得
		float minX = SQ_BattleCtrl.Instance.Map.FieldParam.MoveArea.xMin;
		float maxX = SQ_BattleCtrl.Instance.Map.FieldParam.MoveArea.xMax;
		// 補正
		float diff = SQ_BattleCtrl.Instance.Player.transform.localPosition.x - minX;
		// Maps the player x to a 0–1 fraction of the area; with area 0..16 and player at 8 the
		// animation shows its midpoint.
		diff = diff / (maxX - minX);
		if (diff >= 1.0f)
		{
			// Keeps the time just short of the end, e.g. player at x 16 gives 1 → 0.99.
			diff = 0.99f;
		}
		// 時間をそれに合わせる
		m_Anime.state.GetCurrent(0).Time = diff * m_Anime.state.GetCurrent(0).endTime;
	}

	void OnDrawGizmos()
	{
		// Runs only in play mode, since it reads the battle controller's camera.
		if (!Application.isPlaying)
		{
			return;
		}

		RaycastHit	hitInfo;
		Vector3	from = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.transform.position;
		Vector3 to = this.transform.position;
		bool isHit = Physics.Raycast(from, to - from, out hitInfo);
		if(isHit)
		{
			Gizmos.color = Color.red;
			// Red ends at the blocking point; yellow runs all the way to the flare.
			to = hitInfo.point;
			Gizmos.DrawLine(from, to);
		}
		else
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(from, to);
		}
	}
}
