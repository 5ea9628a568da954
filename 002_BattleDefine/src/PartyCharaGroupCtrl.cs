/*
 * Drives the party panel: it opens and closes through Animator triggers, passes party and quest
 * data and the tap and flick callbacks down to PartyCharaRootCtrl and the status strip, and plays
 * a sideways page slide. The callback setters only store values here, and Make hands them to the
 * root controller. Open and close requests are latched and carried out in Update once the animator
 * has settled in the opposite loop state. A slide set by SetSlide moves the slide transform out to
 * a side point. When it gets there, Update rebuilds the slots and status from the stored party and
 * slides them in from the other side to the centre.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//*****************************************************
//  メインのキャラデータをコントロール
//*****************************************************
public class PartyCharaGroupCtrl : MonoBehaviour
{
	// モード
	public const int DISP_MODE_SINGLE = 0;
	public const int DISP_MODE_MULTI = 1;

	//*******************************
	//  Unity上の設定項目
	//*******************************
	// アニメーターコンポーネント
	[SerializeField] Animator m_Animator;
	// キャラ達のコントローラー.
	[SerializeField] private PartyCharaRootCtrl m_PartyCharaRootCtrl;
	// 編成のステータスコントロール
	[SerializeField] private PartyCharaGroupStatusCtrl m_PartyCharaGroupStatusCtrl;
	// すべてのスライド要素
	[SerializeField] private Transform m_SlideTransform;
	// スライドで変移するポイント
	[SerializeField] private Transform[] m_SlidePoints;
	[SerializeField] private GameObject m_BackgroundFlowerArea;

	//*******************************
	//  Privateの設定項目.
	//*******************************
	public enum SLIDE_MODE
	{
		NONE,
		LEFT_OUT,
		RIGHT_OUT,
		LEFT_IN,
		RIGHT_IN,
	}
	/// <summary>
	/// Current leg of the slide; only the OUT legs chain into a following IN leg.
	/// </summary>
	private SLIDE_MODE m_SlideMode = SLIDE_MODE.NONE;

	/// <summary>
	/// Indices into m_SlidePoints, so the inspector array must hold at least three transforms in
	/// the order centre, right, left.
	/// </summary>
	private enum SLIDE_POINT
	{
		CENTER,
		RIGHT,
		LEFT,
	}

	/// <summary>
	/// Latched requests: OpenRq and CloseRq each set one flag and clear the other, and Update
	/// clears a flag once its trigger is sent.
	/// </summary>
	bool		m_OpenRq = false;
	bool		m_CloseRq = false;
	
	// カスタムデータ.
	private PartyVO m_PartyVO	= null;
	private QuestVO m_QuestVO	= null;
	private System.Action<PartyCharaOneCtrl>	m_OnPartyCharaOneButtonCallback			= null;
	private System.Action<PartyCharaOneCtrl>	m_OnPartyCharaOneSkillButtonCallback	= null;
	private	System.Action						m_OnLeftFlickCallback					= null;
	private	System.Action						m_OnRightFlickCallback					= null;
	/// <summary>
	/// Progress per second, so each leg takes about 0.5 s and an out-and-in page change about 1 s.
	/// </summary>
	private float m_SlidePerSec = 2.0f;
	/// <summary>
	/// Lerp factor of the current leg, from 0 at m_FromPosition to 1 at m_ToPosition.
	/// </summary>
	private float m_CurrentSlide = 0;
	private Vector3 m_FromPosition;
	private Vector3 m_ToPosition;
	private bool m_IsSlide = false;
	private System.Action m_OnPagerChange = null;
	
	// ロード終了フラグ.
	public bool IsComplete()
	{
		// Reports not complete while a slide runs, even if every mini character has finished
		// loading.
		if( m_IsSlide )
		{
			return false;
		}

		return m_PartyCharaRootCtrl.IsLoadedMiniCharacters();
	}

	public bool IsSlide()
	{
		return m_IsSlide;
	}
	
	//----------------------------------------------------------------
	/// <summary>
	/// 開くのリクエスト.
	/// </summary>
	//----------------------------------------------------------------
	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}

	// 開いているかを判定.
	public bool IsOpen()
	{
		// True only when layer 0 sits in the "OpenLoop" state with no transition running, so it is
		// false for the whole open animation.
		if (m_Animator.IsInTransition(0)) return false;	// トランジション中なら false
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")) return true;
		return false;
	}

	// 開く.
	public void Open()
	{
		m_Animator.SetTrigger("Open");
	}
	
	//----------------------------------------------------------------
	/// <summary>
	/// 閉じる（のリクエスト）
	/// </summary>
	//----------------------------------------------------------------
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}
	
	// 閉じているかを判定
	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0)) return false;	// トランジション中なら false
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")) return true;
		return false;
	}
	
	// 閉じる.
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}
	
	/// <summary>
	/// The stored callbacks reach the root controller only here, so a callback set on this object
	/// after Make takes effect at the next Make.
	/// </summary>
	public void Make( PartyVO a_PartyVO, QuestVO a_QuestVO )
	{
		m_PartyVO	= a_PartyVO;
		m_QuestVO	= a_QuestVO;

		m_PartyCharaRootCtrl.SetOnPartyCharaOneButtonCallback( m_OnPartyCharaOneButtonCallback );	// スロットタップ時のコールバックを設定.
		m_PartyCharaRootCtrl.SetOnPartyCharaOneSkillButtonCallback( m_OnPartyCharaOneSkillButtonCallback );	// スロットのスキルボタンタップ時のコールバックを設定.
		m_PartyCharaRootCtrl.SetLeftFlickCallback( m_OnLeftFlickCallback );
		m_PartyCharaRootCtrl.SetRightFlickCallback( m_OnRightFlickCallback );

		m_PartyCharaRootCtrl.Make(a_PartyVO, a_QuestVO);
		m_PartyCharaGroupStatusCtrl.Make(a_PartyVO);
	}

	/// <summary>
	/// Refreshes only the status strip; the slots keep their current characters.
	/// </summary>
	public void UpdateHeader( PartyVO a_PartyVO )
	{
		m_PartyCharaGroupStatusCtrl.Make( a_PartyVO );
	}

	public PartyCharaOneCtrl GetCharaOneCtrlByIndex( int index )
	{
		return m_PartyCharaRootCtrl.GetCharaOneCtrlByIndex( index );
	}
	//==========================================================================================
	public void SetSlide( PartyVO a_PartyVO, SLIDE_MODE a_Mode )
	{
		m_PartyVO = a_PartyVO;
		m_SlideMode = a_Mode;
		SetStartAndTarget();
	}

	/// <summary>
	/// Changes the slot characters only; the stored party, the status strip and the callbacks stay
	/// as they were.
	/// </summary>
	public void MakeUpdate( PartyVO a_ParttyVO, QuestVO a_QuestVO )
	{
		m_QuestVO	= a_QuestVO;

		m_PartyCharaRootCtrl.MakeUpdate(a_ParttyVO, a_QuestVO);
	}
	
	//==========================================================================================
	public bool IsLoaded()
	{
		return m_PartyCharaRootCtrl.IsLoadedMiniCharacters();
	}
	
	public void SetOnPartyCharaOneButtonCallback( System.Action<PartyCharaOneCtrl> a_OnPartyCharaOneButtonCallback )
	{
		m_OnPartyCharaOneButtonCallback = a_OnPartyCharaOneButtonCallback;
	}
	
	public void SetOnPartyCharaOneSkillButtonCallback( System.Action<PartyCharaOneCtrl> a_OnPartyCharaOneSkillButtonCallback )
	{
		m_OnPartyCharaOneSkillButtonCallback = a_OnPartyCharaOneSkillButtonCallback;
	}
	
	public void SetLeftFlickCallback(System.Action a_OnLeftFlickCallback )
	{
		m_OnLeftFlickCallback = a_OnLeftFlickCallback;
	}
	
	public void SetRightFlickCallback(System.Action a_OnRightFlickCallback )
	{
		m_OnRightFlickCallback = a_OnRightFlickCallback;
	}
	
	public void SetPageChange( System.Action OnPageChange )
	{
		m_OnPagerChange = OnPageChange;
	}

	/// <summary>
	/// Follows a drag by moving the slide transform. The y value is copied from this object's own
	/// local position, and z becomes 0 because the Vector2 is widened.
	/// </summary>
	public void OnFlickMove( Vector2 iMove )
	{
		Vector3 pos = iMove;
		// 縦にはスライドさせない.
		pos.y = transform.localPosition.y;
		m_SlideTransform.localPosition = pos;
	}

	public void SetFlickEnabled( bool _enabled )
	{
		m_PartyCharaRootCtrl.SetFlickEnabled( _enabled );
	}

	/// <summary>
	/// The root controller's GameObject is destroyed along with this panel.
	/// </summary>
	private void AllDestroyGameObjectAndCtrl()
	{
		if( m_PartyCharaRootCtrl != null )
		{
			Destroy( m_PartyCharaRootCtrl.gameObject );
			m_PartyCharaRootCtrl = null;
		}
	}

	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
	}

	private void Awake()
	{
		// アニメーター.
		m_Animator = GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update () {
		// The slide advances before the requests are checked, so a slide and an open or close can
		// run in the same frame.
		if( m_IsSlide )
		{
			UpdateSlide();
		}

		if (m_OpenRq) {
			// A request made during a transition or while still open waits here until the closed
			// loop is reached, so it is not lost.
			if (true == IsClose()) {
				Open();
				m_OpenRq = false;
			}
		}

		if (m_CloseRq) {
			if (true == IsOpen()) {
				Close();
				m_CloseRq = false;
			}
		}
	}

	private void UpdateSlide()
	{
		// Clamped at 1 so the last frame lands exactly on the target and the equality test below
		// fires. At 60 fps each step is about 0.033, which makes a leg about 30 frames.
		m_CurrentSlide = Mathf.Min( m_CurrentSlide + m_SlidePerSec * Time.smoothDeltaTime, 1.0f );
		m_SlideTransform.localPosition = Vector3.Lerp( m_FromPosition, m_ToPosition, m_CurrentSlide );

		if( m_CurrentSlide == 1.0f )
		{
			// 次のスライドワークに移る.
			m_CurrentSlide = 0;
			// LEFT_OUT becomes RIGHT_IN and RIGHT_OUT becomes LEFT_IN; an IN leg gives NONE and
			// the slide ends.
			m_SlideMode = GetNextSlide();
			m_IsSlide = m_SlideMode != SLIDE_MODE.NONE;

			if( m_IsSlide == true )
			{
				// This places the content at the far side point before the rebuild, so the new
				// page appears off screen and enters from there.
				SetStartAndTarget();
				if( m_OnPagerChange != null ) m_OnPagerChange.Invoke();
				m_PartyCharaRootCtrl.Make(m_PartyVO, m_QuestVO);
				m_PartyCharaGroupStatusCtrl.Make(m_PartyVO);
			}
		}
	}

	/// <summary>
	/// Content that left to one side comes back from the other, like turning a page: LEFT_OUT is
	/// followed by RIGHT_IN.
	/// </summary>
	private SLIDE_MODE GetNextSlide()
	{
		switch( m_SlideMode )
		{
		case SLIDE_MODE.LEFT_OUT:
			return SLIDE_MODE.RIGHT_IN;
		case SLIDE_MODE.RIGHT_OUT:
			return SLIDE_MODE.LEFT_IN;
		}

		return SLIDE_MODE.NONE;
	}

	/// <summary>
	/// OUT legs start from wherever the slide transform is now, for example after a drag through
	/// OnFlickMove. IN legs always start at a fixed side point.
	/// </summary>
	private void SetStartAndTarget()
	{
		switch( m_SlideMode )
		{
		case SLIDE_MODE.RIGHT_IN:
			m_FromPosition	= m_SlidePoints[(int)SLIDE_POINT.RIGHT].localPosition;
			m_ToPosition	= m_SlidePoints[(int)SLIDE_POINT.CENTER].localPosition;
			break;
		case SLIDE_MODE.RIGHT_OUT:
			m_FromPosition	= m_SlideTransform.localPosition;
			m_ToPosition	= m_SlidePoints[(int)SLIDE_POINT.RIGHT].localPosition;
			break;
		case SLIDE_MODE.LEFT_IN:
			m_FromPosition	= m_SlidePoints[(int)SLIDE_POINT.LEFT].localPosition;
			m_ToPosition	= m_SlidePoints[(int)SLIDE_POINT.CENTER].localPosition;
			break;
		case SLIDE_MODE.LEFT_OUT:
			m_FromPosition	= m_SlideTransform.localPosition;
			m_ToPosition	= m_SlidePoints[(int)SLIDE_POINT.LEFT].localPosition;
			break;
		}

		m_CurrentSlide = 0;
		m_IsSlide = m_SlideMode != SLIDE_MODE.NONE;
		// Takes the first step at once. If a frame's smoothed delta is 0.5 s or more, this nested
		// call can finish the leg and chain into the next one straight away.
		UpdateSlide();
	}
}
