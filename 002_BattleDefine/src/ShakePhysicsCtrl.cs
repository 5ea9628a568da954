/*
 * Each Update, while enabled, adds the accelerometer shake velocity (with y flipped) to a 2D
 * offset and runs it through SpringPhysics, which pulls it back toward zero. GetShakedPos returns
 * that offset, or zero when disabled.
 */
using UnityEngine;

public class ShakePhysicsCtrl : MonoBehaviour
{
	[SerializeField]
	private AccelerometerInputCtrl m_AccInputCtrl;

	private SpringPhysics m_ShakePhysics = new SpringPhysics();

	private Vector2 m_vCurrentPos = Vector2.zero;

	public bool m_bIsShaking { get; private set; }

	private bool m_bIsSettingActive = true;

	public void Awake()
	{
		SA.m_ShakePhysicsCtrl = this;
		m_vCurrentPos = Vector2.zero;
	}

	private void Update()
	{
		if ( !m_bIsSettingActive )
		{
			return;
		}

		Vector2 velocity = (Vector2)m_AccInputCtrl.GetShakeVelocity();
		velocity.y *= -1.0f;
		m_bIsShaking = velocity != Vector2.zero;


		m_vCurrentPos = m_ShakePhysics.RecalculateStretchedPos ( m_vCurrentPos + velocity );
	}

	public void ResetShakedPos()
	{
		m_vCurrentPos = Vector2.zero;
	}

	public Vector2 GetShakedPos()
	{
		if ( !m_bIsSettingActive )
		{
			return Vector2.zero;
		}
		return m_vCurrentPos;
	}

	public void SetActive( bool bActive )
	{
		if ( m_bIsSettingActive != bActive )
		{
			m_bIsSettingActive = bActive;
			ResetShakedPos();
		}
		// Runs on every call, even when the state is unchanged: auto-rotation is on only while
		// shaking is disabled.
		OutGameUtility.SetScreenOrientationAutoRotation( !bActive );
	}
}
