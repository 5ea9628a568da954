/*
 * Registers itself in SA on Awake as the shared holder of the common overlay canvas. It exposes
 * the header and debug parents, the input-effect and touch-mask objects, and two ImageFadeCtrl
 * fades. Most methods forward to m_Fade2D, whose fade rates ResetFade2DPerSeconds sets according
 * to the operating-system string.
 */
using System;
using UnityEngine;

public class CommonCanvasCtrl : MonoBehaviour
{
	[SerializeField]
	private Canvas m_OverlayCanvas = null;

	[SerializeField]
	private Transform m_HeaderParent = null;

	[SerializeField]
	private ImageFadeCtrl m_Fade3D = null;

	[SerializeField]
	private ImageFadeCtrl m_Fade2D = null;

	[SerializeField]
	private Transform m_InputEffect = null;

	[SerializeField]
	private Transform m_DebugParent = null;

	[SerializeField]
	private GameObject m_TouchMask = null;

	//IphoneX用背景
	[SerializeField]
	private ImageFadeCtrl[] m_IphoneXBackgrounds = null;

	[SerializeField]
	private RectTransform m_TipsLoadingCharacterRectTransform = null;

	void Awake()
	{
		SA.m_CommonCanvasCtrl = this;
	}

	public Transform GetHeaderParent()
	{
		return this.m_HeaderParent;
	}

	public Transform DebugMenuParent()
	{
		return this.m_DebugParent;
	}

	public Canvas GetOverlayCanvas()
	{
		return this.m_OverlayCanvas;
	}

	public void Fade3DIn()
	{
		m_Fade3D.FadeIn();
	}

	public void Fade3DOut()
	{
		m_Fade3D.FadeOut();
	}

	/// <summary>
	/// Puts the fade into its fade-out state before starting FadeIn, so the 2D fade always begins
	/// from a known state; Fade2DOut mirrors this with the opposite pair, while the Set methods
	/// change state without animating.
	/// </summary>
	public void Fade2DIn()
	{
		m_Fade2D.StateFadeOut();
		m_Fade2D.FadeIn();
	}

	public bool IsFade2DIn()
	{
		return m_Fade2D.IsFadeIn();
	}

	public bool IsFade2DOut()
	{
		return m_Fade2D.IsFadeOut();
	}

	public void SetFade2DIn()
	{
		m_Fade2D.StateFadeIn();
	}


	public void Fade2DOut()
	{
		m_Fade2D.StateFadeIn();
		m_Fade2D.FadeOut();
	}

	public void SetFade2DOut()
	{
		m_Fade2D.StateFadeOut();
	}

	public bool IsFade()
	{
		return m_Fade2D.IsFade();
	}

	public void SetFade2DColor( float a_r, float a_g, float a_b )
	{
		m_Fade2D.SetColor( a_r, a_g, a_b );
	}

	/// <summary>
	/// フェードの時間のリセットを行う
	/// </summary>
	public void ResetFade2DPerSeconds()
	{
		// Applies 5.0 per second to both directions first, then lowers both to 2.0 when the OS
		// string passes the check below.
		this.SetFade2DPerSeconds( 5.0f, 5.0f );

		string operatingSystem = SystemInfo.operatingSystem;
		// Reads the two characters right after the first '-' in SystemInfo.operatingSystem. With
		// no '-', IndexOf gives -1, so versionIndex is 0, the guard fails and 5.0 stays; the
		// length test keeps Substring in range. Example: if those characters are "19", 19 < 23 and
		// both rates become 2.0, while "25" or non-digits keep 5.0.
		int versionIndex = operatingSystem.IndexOf( '-' ) + 1;
		int osVersion;
		if( versionIndex > 0 && versionIndex + 2 <= operatingSystem.Length
			&& int.TryParse( operatingSystem.Substring( versionIndex, 2 ), out osVersion ) && osVersion < 23 )
		{
			this.SetFade2DPerSeconds( 2.0f, 2.0f );
		}
	}

	public void SetFade2DPerSeconds(float a_fadeout_per_sec, float a_fadein_per_sec)
	{
		m_Fade2D.SetFadeOutPerSec( a_fadeout_per_sec );
		m_Fade2D.SetFadeInPerSec( a_fadein_per_sec );
	}

	public void SetActiveInputEffect(bool isActive)
	{
		m_InputEffect.gameObject.SetActive(isActive);
	}

	public void SetActiveTouchMask(bool isActive)
	{
		this.m_TouchMask.gameObject.SetActive(isActive);
	}

}
