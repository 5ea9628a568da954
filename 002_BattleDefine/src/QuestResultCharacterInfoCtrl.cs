/*
 * Drives one party member's slot on the quest result screen. Init resets the slot and hides it for
 * a null member. For a real member it fills in the level and experience and starts an asynchronous
 * mini character load, which sets m_LoadComplete once the object is parented. The result sequence
 * then calls the poses, the bonus methods, ExpRun or ExpStop and ChangeContribution, polling
 * m_IsExpMoving and IsFinish. Update advances the contribution counter, while ExpGaugeCtrl
 * animates the experience gauge. The slot owns the spawned mini character and hands it back to
 * MiniCharaManagerCtrl on a new Init or on destruction.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストリザルトのパーティーキャラ1人分の表示.
/// ミニキャラ (待機・クリアポーズ)、レベルと経験値ゲージ、経験値ボーナス、協力の貢献数、吹き出しを持つ.
/// </summary>
public class QuestResultCharacterInfoCtrl : MonoBehaviour
{
	/// <summary>経験値ゲージが動く時間 (秒)</summary>
	private const float EXP_GAUGE_TIME = 2.0f;

	/// <summary>貢献数が数え上がる時間 (秒)</summary>
	private const float CONTRIBUTION_COUNT_TIME = 0.5f;

	[SerializeField, Header("キャラがいる時の表示")]
	private GameObject m_CharaInfo;

	[SerializeField, Header("ミニキャラの親")]
	private Transform m_MiniCharaEmitter;

	[SerializeField, Header("レベル")]
	private Text m_LevelText;

	[SerializeField, Header("経験値ゲージ")]
	private ExpGaugeCtrl m_ExpGaugeCtrl;

	[SerializeField, Header("獲得経験値")]
	private Text m_ExpText;

	[SerializeField, Header("経験値ボーナス")]
	private GameObject m_BonusObject;

	[SerializeField, Header("ボーナス経験値")]
	private Text m_BonusExpText;

	[SerializeField, Header("貢献数")]
	private Text m_ContributionText;

	[SerializeField, Header("吹き出し")]
	private BalloonPopupCtrl m_BalloonPopupCtrl;

	/// <summary>ミニキャラを読み終わったか (キャラがいない枠は最初から)</summary>
	public bool m_LoadComplete { get; private set; }

	/// <summary>経験値ゲージが動いているか</summary>
	public bool m_IsExpMoving { get { return m_ExpGaugeCtrl.m_IsMoving; } }

	private CharaGrowthPatternResponseVO m_Chara;

	// 形態 (0は通常)
	private int m_Form;

	private GameObject m_SpineGameObject;
	private SkeletonAnimation m_SkeletonAnim;
	private int m_ClearAnimIndex;

	// 貢献数の数え上げ
	private int m_ContributionCount;
	private float m_ContributionTime;
	private bool m_IsContributionMoving;

	/// <summary>
	/// 初期化. キャラがいない枠 (null) は隠す
	/// </summary>
	public void Init(CharaGrowthPatternResponseVO a_Chara, QuestVO a_QuestVO, int a_Form)
	{
		// Returns any mini character from a previous Init first, so reusing the slot does not keep
		// a pooled object.
		mfReturnSpineGameObject();
		m_Chara = a_Chara;
		m_Form = a_Form;
		m_ClearAnimIndex = 0;
		m_IsContributionMoving = false;

		// An empty slot counts as loaded at once, so callers waiting on m_LoadComplete are not
		// held up by it.
		if (m_Chara == null)
		{
			m_CharaInfo.SetActive(false);
			m_LoadComplete = true;
			return;
		}
		m_CharaInfo.SetActive(true);
		m_BonusObject.SetActive(false);
		m_ContributionText.text = string.Empty;

		// 経験値 (協力の他のプレイヤーの枠は経験値表が無く、経験値とゲージを出さない)
		m_ExpText.gameObject.SetActive(mfHasExp());
		m_ExpGaugeCtrl.gameObject.SetActive(mfHasExp());
		m_LevelText.text = m_Chara.level_before.ToString();
		if (mfHasExp())
		{
			m_ExpText.text = "+" + m_Chara.exp;
			m_ExpGaugeCtrl.SetExp(m_Chara.exp_before, m_Chara.exp_after, m_Chara.exp_table);
			// The gauge starts where the pre-quest experience sits inside the current level. The
			// level text keeps showing level_before until ExpRun or ExpStop changes it.
			m_ExpGaugeCtrl.Init(OutGameUtility.GetExpFromValue(m_Chara.exp_table, m_Chara.exp_before), null);
			m_ExpGaugeCtrl.UpdateUITextBefore();
		}

		// ミニキャラ
		m_LoadComplete = false;
		// The id is captured so the load callback can tell whether this slot still shows the same
		// character when the object arrives.
		string charaId = m_Chara.chara_id;
		ResourceUtil.LoadMiniChara(charaId, (GameObject obj) =>
		{
			// 読み込みの間に別のキャラになった・破棄された
			if (m_MiniCharaEmitter == null || m_Chara == null || m_Chara.chara_id != charaId)
			{
				MiniCharaManagerCtrl.Instance.Return(obj);
				return;
			}
			m_SpineGameObject = obj;
			m_SpineGameObject.transform.SetParent(m_MiniCharaEmitter, false);
			OutGameUtility.SetMiniCharaForUI(m_SpineGameObject);
			m_SkeletonAnim = m_SpineGameObject.GetComponent<SkeletonAnimation>();
			m_LoadComplete = true;
		});
	}

	private void OnDestroy()
	{
		mfReturnSpineGameObject();
	}

	private void mfReturnSpineGameObject()
	{
		if (m_SpineGameObject != null)
		{
			MiniCharaManagerCtrl.Instance.Return(m_SpineGameObject);
			m_SpineGameObject = null;
			m_SkeletonAnim = null;
		}
	}

	/// <summary>
	/// 待機ポーズ
	/// </summary>
	public void StandPose()
	{
		if (m_SkeletonAnim == null)
		{
			return;
		}
		m_SkeletonAnim.state.SetAnimation(0, "stand", true);
	}

	/// <summary>
	/// クリアポーズ. 番号付きのポーズを順に1回ずつ再生し、最後のポーズを繰り返す
	/// </summary>
	public void ClearPose()
	{
		if (m_SkeletonAnim == null)
		{
			return;
		}
		string pose = MiniCharaClearPoseCtrl.GetClearPoseNameForResult(m_SkeletonAnim, m_Form, ref m_ClearAnimIndex);
		m_SkeletonAnim.state.SetAnimation(0, pose, false);
		// Each time the track finishes, mfFinishClearPose picks the next pose.
		m_SkeletonAnim.state.Complete += mfFinishClearPose;
	}

	private void mfFinishClearPose(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (m_SkeletonAnim == null)
		{
			return;
		}
		// GetClearPoseNameForResult advances m_ClearAnimIndex by ref. If the index comes back
		// unchanged, the last pose has been reached, so that pose is set to loop instead of
		// playing once.
		int lastAnimIndex = m_ClearAnimIndex;
		string pose = MiniCharaClearPoseCtrl.GetClearPoseNameForResult(m_SkeletonAnim, m_Form, ref m_ClearAnimIndex);
		m_SkeletonAnim.state.SetAnimation(0, pose, lastAnimIndex == m_ClearAnimIndex);
	}

	/// <summary>
	/// 経験値ボーナスがあるか
	/// </summary>
	public bool HasBonus()
	{
		// Null slots report no bonus. OpenBonus and AddExpBonusRun read m_Chara directly and
		// expect a non-null member.
		return m_Chara != null && m_Chara.exp_buff > 0;
	}

	public void OpenBonus()
	{
		m_BonusExpText.text = "+" + m_Chara.exp_buff;
		m_BonusObject.SetActive(true);
	}

	public void CloseBonus()
	{
		m_BonusObject.SetActive(false);
	}

	/// <summary>
	/// ボーナス経験値を獲得経験値に足していく (ratio 0～1)
	/// </summary>
	public void AddExpBonusRun(float a_Ratio)
	{
		// The ratio is clamped, so the shown total grows from exp to exp + exp_buff. For example,
		// exp 100, exp_buff 50 and ratio 0.4 give 100 + 20 = +120, and the long cast drops any
		// fraction of the partial bonus.
		long exp = m_Chara.exp + (long)(m_Chara.exp_buff * Mathf.Clamp01(a_Ratio));
		m_ExpText.text = "+" + exp;
	}

	/// <summary>
	/// 経験値ゲージを動かす. レベルの閾値を越えるたびにレベルアップ
	/// </summary>
	public void ExpRun()
	{
		// Members without an experience table, or already at max level, keep the gauge as Init
		// left it.
		if (!mfHasExp() || OutGameUtility.IsLevelMax(m_Chara.exp_table))
		{
			return;
		}
		float fromExp = OutGameUtility.GetExpFromValue(m_Chara.exp_table, m_Chara.exp_before);
		float toExp = OutGameUtility.GetExpToValue(m_Chara.exp_table, m_Chara.level_after, m_Chara.level_before, m_Chara.exp_after);
		// When the start and end positions are equal there is nothing to animate, so Run is never
		// started.
		if (Mathf.Abs(toExp - fromExp) < float.Epsilon)
		{
			return;
		}
		m_ExpGaugeCtrl.Run(fromExp, toExp, EXP_GAUGE_TIME,
			() =>
			{
				// This first callback runs when the gauge ends. If ExpGaugeCtrl reports a pending
				// level-up at the end, it is applied before the final level and experience text
				// are written.
				if (m_ExpGaugeCtrl.IsLastLevelUp())
				{
					m_ExpGaugeCtrl.LevelUp();
				}
				mfUpdateUITextAfter();
			},
			() =>
			{
				m_ExpGaugeCtrl.LevelUp();
				// This second callback runs at each threshold crossed, so the level text counts up
				// as level_before plus the thresholds passed. For example, level 5 shows 7 after
				// two crossings.
				m_LevelText.text = (m_Chara.level_before + m_ExpGaugeCtrl.m_ThresholdCount).ToString();
			},
			0f, OutGameConst.DefaultGaugeEaseType);
	}

	/// <summary>
	/// 経験値ゲージを最後まで進めて止める
	/// </summary>
	public void ExpStop()
	{
		if (!mfHasExp())
		{
			return;
		}
		m_ExpGaugeCtrl.Stop();
		mfUpdateUITextAfter();
	}

	/// <summary>
	/// 経験値表があるか (協力の他のプレイヤーの枠には無い)
	/// </summary>
	private bool mfHasExp()
	{
		return m_Chara.exp_table != null;
	}

	private void mfUpdateUITextAfter()
	{
		m_LevelText.text = m_Chara.level_after.ToString();
		m_ExpGaugeCtrl.UpdateUITextAfter(true);
	}

	/// <summary>
	/// 協力クエストの貢献数を数え上げて出す
	/// </summary>
	public void ChangeContribution(int a_Count)
	{
		m_ContributionCount = a_Count;
		// Resetting the elapsed time restarts the count from 0, even if a previous count is still
		// running.
		m_ContributionTime = 0f;
		m_IsContributionMoving = true;
		m_ContributionText.text = "0";
	}

	/// <summary>
	/// 貢献数の数え上げが終わったか
	/// </summary>
	public bool IsFinish()
	{
		return !m_IsContributionMoving;
	}

	public void PlayBalloonPopup(string a_Text, bool a_IsSelf)
	{
		m_BalloonPopupCtrl.PlayBalloonPopup(a_Text, a_IsSelf);
	}

	private void Update()
	{
		if (!m_IsContributionMoving)
		{
			return;
		}
		m_ContributionTime += Time.deltaTime;
		// The counter reaches the full value after CONTRIBUTION_COUNT_TIME. For example, a count
		// of 30 at 0.25 s gives rate 0.5 and shows 15, and the moving flag drops once the rate
		// reaches 1.
		float rate = Mathf.Clamp01(m_ContributionTime / CONTRIBUTION_COUNT_TIME);
		m_ContributionText.text = ((int)(m_ContributionCount * rate)).ToString();
		if (rate >= 1f)
		{
			m_IsContributionMoving = false;
		}
	}
}
