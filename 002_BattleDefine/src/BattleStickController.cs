/*
 * Turns touch drags, arrow keys, joystick buttons and analog axes into an input vector of length
 * at most 1, and draws a stick graphic while a drag is active. Each frame the vector goes to
 * BattleInputCommand, and the matched command sets the lever-round and flick timers. A drag writes
 * the vector itself, and Update reads keys and axes only when no drag is showing. A flick is also
 * detected on pointer release, from a short, fast press stored in a two-slot ring of press
 * records.
 */
using GuardProperty;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleStickController
	: MonoBehaviour
	, IPointerDownHandler
	, IPointerUpHandler
	, IBeginDragHandler
	, IDragHandler
	, IEndDragHandler
{
	[SerializeField]
	private Image center;
	[SerializeField]
	private Image fingerPos;
	[SerializeField]
	private Image line;
	[SerializeField]
	private Image arrow;
	/// <summary>
	/// This is the drag distance, in local units, that gives full input length: with 100, a 50-unit
	/// drag gives 0.5 and a 150-unit drag is clamped to 1.
	/// </summary>
	[SerializeField]
	private float			maxLength;
	/// <summary>
	/// These are flick thresholds used in OnPointerUp. A release qualifies if it comes under
	/// m_FlickTime seconds or under m_FlickFrame frames, and it must also move more than
	/// m_FlickLength.
	/// </summary>
	[SerializeField]
	private float			m_FlickTime;
	[SerializeField]
	private float			m_FlickFrame;
	[SerializeField]
	private float			m_FlickLength;

	private Vector2			m_StartLocalPos = Vector2.zero;
	private struct FlickData
	{
		public int				m_PointerId;
		public Vector2			m_FlickStartLocalPos;
		public float			m_FlickTimeCount;
		public int				m_FlickFrameCount;
	}

	/// <summary>
	/// Presses fill the two slots in turn, with m_FlickDataIndex naming the next slot to overwrite,
	/// so a third press replaces the oldest record.
	/// </summary>
	private FlickData[]		m_FlickData = new FlickData[2];
    private int m_FlickDataIndex;

    private Vector2 m_InputVector = Vector2.zero;

	/// <summary>
	/// This flag is true when the last Update got key or axis input. It is kept for one extra frame
	/// so the flick check accepts input from this frame or the previous one.
	/// </summary>
	private bool m_JoyStickKey;
	
	private bool	m_IsPress;

	private BattleInputCommand	m_InputCommand;
	public BattleInputCommand InputCommand{ get { return m_InputCommand; } }
	
	public Vector2	InputVector	{ get { return m_InputVector; } }

	private Image			m_InputImage;
	private RectTransform	m_RectTransform;

	/// <summary>
	/// These timers hold elapsed unscaled seconds since the last flick, press or lever round. Awake
	/// starts them at 999 so nothing looks recent before the first event.
	/// </summary>
	public float	LastFlickTime	{get;set;}
	public bool		IsPress			{ get { return m_IsPress; } }
	public float	LastPressTime	{get;set;}
	public float	LastLeverRoundTime;
	public Vector2	FlickVector		{get;private set;}
	
	/// <summary>
	/// Enabled state is the Image's own enabled flag. Turning it off stops Update from polling and
	/// ends a drag on the next OnDrag.
	/// </summary>
	public bool		IsEnable		{ get { return m_InputImage.enabled; } }
	
	void Awake()
	{
		center.enabled = false;
		if (fingerPos != null)
		{
			fingerPos.enabled = false;
		}
		line.enabled = false;
		arrow.enabled = false;
		LastPressTime = 999.0f;
		LastFlickTime = 999.0f;
		LastLeverRoundTime = 999.0f;
		m_RectTransform = GetComponent<RectTransform>();
		m_InputImage = GetComponent<Image>();
		m_InputCommand = new BattleInputCommand();
		m_InputCommand.Init();
	}

	void Update()
	{
		if( SQ_BattleCtrl.Instance == null )
		{
			return;
		}
		// Timers advance before the pause and event check, so they keep counting during pauses and
		// events.
		LastFlickTime += SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
		LastPressTime += SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
		LastLeverRoundTime += SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
		for( int i = 0; i < m_FlickData.Length; ++i )
		{
				// Every slot keeps counting, used or not; OnPointerDown zeroes the slot it claims.
				m_FlickData[i].m_FlickTimeCount += SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
				m_FlickData[i].m_FlickFrameCount++;		
		}

		if( SQ_BattleCtrl.Instance.IsPause || SQ_BattleCtrl.Instance.IsEvent || !IsEnable )
		{
			return;
		}

		bool l_JoyStickKeyTemp = m_JoyStickKey;
		m_JoyStickKey = false;
		
		// A visible center means a drag is active and OnDrag owns m_InputVector.
		if( !center.enabled )
		{
			m_InputVector= Vector2.zero;
			// Up is tested before down and left before right, so holding opposite keys gives up or
			// left.
			if( Input.GetKey( KeyCode.UpArrow ) || Input.GetKey( KeyCode.JoystickButton4 ) )
			{
				m_InputVector.y = 1f;
			}
			else if( Input.GetKey( KeyCode.DownArrow ) || Input.GetKey( KeyCode.JoystickButton6 ) )
			{
				m_InputVector.y = -1f;
			}
			
			if( Input.GetKey( KeyCode.LeftArrow ) || Input.GetKey( KeyCode.JoystickButton7 ) )
			{
				m_InputVector.x = -1f;
			}
			else if( Input.GetKey( KeyCode.RightArrow ) || Input.GetKey( KeyCode.JoystickButton5 ) )
			{
				m_InputVector.x = 1f;
			}
			
			// Axes are read only without key input, with a 0.1 dead zone per axis: H 0.05, V 0.6
			// gives (0, 0.6).
			if( m_InputVector == Vector2.zero )
			{
				float l_StickH = Input.GetAxis("Horizontal");
				float l_StickV = Input.GetAxis("Vertical");
				if( Mathf.Abs(l_StickH) <= 0.1f )
				{
					l_StickH = 0.0f;
				}
				if( Mathf.Abs(l_StickV) <= 0.1f )
				{
					l_StickV = 0.0f;
				}
				if( l_StickH != 0.0f || l_StickV != 0.0f )
				{
					m_InputVector.x = l_StickH;
					m_InputVector.y = l_StickV;
				}
			}
			// Normalizing turns diagonal keys (1,1) into about (0.707,0.707), and lifts any tilt
			// past the dead zone to full length.
			m_InputVector.Normalize();
			m_JoyStickKey = m_InputVector != Vector2.zero;
		}

		// The recognizer gets Unity's scaled frame time, while the timers above use the battle's
		// unscaled delta.
		m_InputCommand.Update( m_InputVector, Time.deltaTime );
		BattleInputCommand.COMMAND_ID l_CommandID = m_InputCommand.CheckCommand();
		switch( l_CommandID )
		{
			case BattleInputCommand.COMMAND_ID.COMMAND_2684:
			case BattleInputCommand.COMMAND_ID.COMMAND_2486:
			case BattleInputCommand.COMMAND_ID.COMMAND_8624:
			case BattleInputCommand.COMMAND_ID.COMMAND_8426:
			case BattleInputCommand.COMMAND_ID.COMMAND_4862:
			case BattleInputCommand.COMMAND_ID.COMMAND_4268:
			case BattleInputCommand.COMMAND_ID.COMMAND_6842:
			case BattleInputCommand.COMMAND_ID.COMMAND_6248:
			{
				// Any ID in this first group sets the lever-round timer to zero and then calls
				// ResetInputMax on the recognizer.
				LastLeverRoundTime = 0f;
				m_InputCommand.ResetInputMax();
			} break;
			
			case BattleInputCommand.COMMAND_ID.COMMAND_77:
			case BattleInputCommand.COMMAND_ID.COMMAND_99:
			case BattleInputCommand.COMMAND_ID.COMMAND_11:
			case BattleInputCommand.COMMAND_ID.COMMAND_33:
			case BattleInputCommand.COMMAND_ID.COMMAND_88:
			case BattleInputCommand.COMMAND_ID.COMMAND_22:
			case BattleInputCommand.COMMAND_ID.COMMAND_44:
			case BattleInputCommand.COMMAND_ID.COMMAND_66:
			{
				// This group counts as a flick only with key or axis input this frame or last, so
				// drag input alone does not reach it. The flick points along the current input.
				if( m_JoyStickKey || l_JoyStickKeyTemp )
				{
					FlickVector = m_InputVector.normalized;
					m_InputCommand.ResetInputMax();
					LastFlickTime = 0f;
				}
			}
			break;
		}
	}

	public void SetEnable( bool enable )
	{
		m_InputImage.enabled = enable;
	}
	
	public void OnBeginDrag( PointerEventData e )
	{
		center.enabled = true;
		if (fingerPos != null)
		{
			fingerPos.enabled = true;
		}
		line.enabled = true;
		arrow.enabled = true;
		// The drag start is stored in the stick's local space through the battle camera, and
		// OnDrag runs at once to draw the first frame.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(m_RectTransform, e.position, SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, out m_StartLocalPos);
		OnDrag(e);
	}

	public void OnDrag( PointerEventData e )
	{
		if( !IsEnable)
		{
			// If input is disabled mid-drag, the graphics are hidden and the input is zeroed.
			OnEndDrag(e);
			return;
		}
		center.transform.localPosition = m_StartLocalPos;
		line.transform.localPosition = m_StartLocalPos;
		arrow.transform.localPosition = m_StartLocalPos;

		Vector2 l_LocalPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(m_RectTransform, e.position, SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, out l_LocalPos);
		
		if (fingerPos != null)
		{
			fingerPos.transform.localPosition = (Vector3)l_LocalPos;
		}

		Vector2 l_Diff = l_LocalPos-m_StartLocalPos;

		// The line is drawn 0.82 times the drag distance long and 56 high. The line and arrow are
		// turned to the drag angle, with Atan2 converted to degrees.
		line.rectTransform.sizeDelta = new Vector2(l_Diff.magnitude*0.82f, 56);
		Vector3 l_LineEulerAngles = line.rectTransform.localEulerAngles;
		l_LineEulerAngles.z = Mathf.Atan2(l_Diff.y, l_Diff.x)*180.0f/Mathf.PI;
		line.rectTransform.localEulerAngles = l_LineEulerAngles;

		l_LineEulerAngles = arrow.rectTransform.localEulerAngles;
		l_LineEulerAngles.z = Mathf.Atan2(l_Diff.y, l_Diff.x)*180.0f/Mathf.PI;
		arrow.rectTransform.localEulerAngles = l_LineEulerAngles;

		// Direction is kept and length is clamped to 1, as in the maxLength example.
		float length = Mathf.Min(l_Diff.magnitude/maxLength, 1.0f);
		m_InputVector = l_Diff.normalized*length;
	}

	public void OnEndDrag( PointerEventData e )
	{
		m_InputVector = Vector2.zero;
		center.enabled = false;
		if (fingerPos != null)
		{
			fingerPos.enabled = false;
		}
		line.enabled = false;
		arrow.enabled = false;
	}

	void OnApplicationPause(bool pause)
	{
		if (pause && IsPress)
		{
			// Losing the app while pressed hides the stick and zeroes input; OnEndDrag does not
			// use its argument, so null is passed.
			OnEndDrag(null);
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if (!focus && IsPress)
		{
			OnEndDrag(null);
		}
	}

	public void OnPointerDown( PointerEventData e )
	{
		m_IsPress = true;
		LastPressTime = 0.0f;
		Vector2 l_LocalPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(m_RectTransform, e.position, SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, out l_LocalPos);
        // The press is recorded in the current ring slot and the index wraps back to 0 after the
        // last slot.
        m_FlickData[m_FlickDataIndex].m_PointerId = e.pointerId;
        m_FlickData[m_FlickDataIndex].m_FlickTimeCount = 0f;
        m_FlickData[m_FlickDataIndex].m_FlickFrameCount = 0;
        m_FlickData[m_FlickDataIndex].m_FlickStartLocalPos = l_LocalPos;
        m_FlickDataIndex++;
        if (m_FlickDataIndex >= m_FlickData.Length)
        {
            m_FlickDataIndex = 0;
        }
    }

	public void OnPointerUp( PointerEventData e )
	{
		m_IsPress = false;		
		Vector2 l_LocalPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(m_RectTransform, e.position, SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, out l_LocalPos);
		
		for( int i = 0; i < m_FlickData.Length; ++i )
		{
			// The matching slot is set to -1 so a later release with the same id does not find it
			// again.
			if( m_FlickData[i].m_PointerId == e.pointerId )
			{
				m_FlickData[i].m_PointerId = -1;
				FlickData l_FlickData = m_FlickData[i];
				// Either test is enough: with m_FlickTime 0.2 and m_FlickFrame 10, a 0.5-second
				// press lasting 8 frames still qualifies.
				if( l_FlickData.m_FlickTimeCount < m_FlickTime || l_FlickData.m_FlickFrameCount < m_FlickFrame )
				// 軽いドラッグ
				{
					// Squared lengths are compared: with m_FlickLength 30, a move of (20,25) gives
					// 1025 > 900, so it is a flick.
					if( ( l_LocalPos - l_FlickData.m_FlickStartLocalPos).sqrMagnitude > m_FlickLength*m_FlickLength )
					{
						FlickVector = ( l_LocalPos - l_FlickData.m_FlickStartLocalPos).normalized;
						LastFlickTime = 0f;
					}
				}
			}
		}
	}
}
