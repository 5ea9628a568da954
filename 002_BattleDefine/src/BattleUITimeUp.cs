/*
 * Plays the time-up and countdown presentations and reports once when they finish. Show sends a
 * mode to an Animator as the integer "Id", or, on a failed clear, starts a separate Spine
 * animation. Init or Reset stores a completion callback. Update calls it once, the first time the
 * Animator on this object settles in its "EndLoop" state.
 */
using UnityEngine;
using System.Collections;

public class BattleUITimeUp : MonoBehaviour
{
	/// <summary>
	/// The values are sent to the animator as "Id"; NON is the hidden state.
	/// </summary>
	public enum SHOW_MODE
	{
		TIME_UP = 0,
		COUNT_1,
		COUNT_2,
		COUNT_3,
		TIME_UP_FAILED,		// クリア失敗時のTimeUp表記
		NON,
	}
	
    /// <summary>
    /// animator
    /// </summary>
    [SerializeField]
    public  Animator                  m_Anim;

    /// <summary>
	/// 残り時間が無くなり、コインが敵の所に行くまでの演出.
    /// </summary>
    [SerializeField]
	public SkeletonAnimation		m_TimeUpAnim;

	private System.Action 		m_Complete;

	/// <summary>
	/// アニメーター同期
	/// </summary>
	private Animator m_Animator;

    /// <summary>
    /// 見せていいかどうか
    /// </summary>
    [SerializeField]
	public SHOW_MODE	m_Mode = SHOW_MODE.NON;


	[SerializeField]
	private float			m_TimeCountAnimOffset = 0.9f;
	public float TimeCountAnimOffset
	{
		get { return m_TimeCountAnimOffset; }
	}
	[SerializeField]
	private int				m_TimeCountNum = 4;
	public int TimeCountNum
	{
		get { return m_TimeCountNum; }
	}
	public void Awake () {
        // Without a battle controller the object destroys itself, because Show relies on the
        // controller for sound.
        if (SQ_BattleCtrl.Instance == null) {
			new BaseDebug().LogError("BattleUITimeUp : SQ_BattleCtrl is null !:");
			GameObject.Destroy(gameObject);
			return;
		}
		m_Animator = gameObject.GetComponent<Animator> ();

	}
    /// <summary>
    /// コルーチン初期化
    /// </summary>
	public IEnumerator Init(System.Action iComplete) {

		m_Complete = iComplete;
	
		yield break;
	}

	public void Reset(System.Action iComplete) {
        m_Anim.SetInteger ("Id", (int)SHOW_MODE.NON );
		m_TimeUpAnim.gameObject.SetActive (false);
		// Setting the mode to NON lets the next Show of any mode go through the duplicate check.
		m_Mode = SHOW_MODE.NON;
		
		m_Complete = iComplete;

	}
	
	public void Show ( SHOW_MODE mode ) {
        // Asking again for the current mode is ignored, so repeated calls do not replay the sound.
        if (m_Mode == mode) {

	        return;
	    }
	    m_Mode = mode;

		//------------------
		//TimeUpの演出
		//------------------
		if (mode == SHOW_MODE.TIME_UP) 
		{
			m_Anim.SetInteger ("Id", (int)mode );
            SQ_BattleCtrl.Instance.SoundManager.PlaySe2D("se004_b", 1f, 1f );
        }
        else if( mode == SHOW_MODE.TIME_UP_FAILED)
        {
            // The failure case shows the Spine animation and sets the animator to NON.
            m_Anim.SetInteger("Id", (int)SHOW_MODE.NON);
            m_TimeUpAnim.gameObject.SetActive(true);
			m_TimeUpAnim.Reset();
            SQ_BattleCtrl.Instance.SoundManager.PlaySe2D("se004_b", 1f, 1f);
        }
        else
		{
			SQ_BattleCtrl.Instance.SoundManager.PlaySe2D("se004_a", 1f, 1f );
			
			m_Anim.SetInteger ("Id", (int)mode );
        }
	}
	
	private void Update () {

		// State info is ignored during transitions, so the check below only fires on a settled
		// state.
		if ( m_Animator.IsInTransition(0) ) {
			return;
		}

		if ( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("EndLoop") ) {
			if ( m_Complete != null ) {
				m_Complete();
				// The callback is cleared after one call, so it fires once per Init or Reset.
				m_Complete = null;
			}
		}
	}

}
