/*
 * Debug panel for the emote view. It loads emote files from a path list, rescales them, plays
 * touch animations, flips the render mode flag on SVO and shows the playing timeline name each
 * frame. Awake registers the panel on SA, replaces the path list and hides the panel. Its actions
 * call m_EmoteCtrl, which is assigned from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmoteDebugMenuCtrl : MonoBehaviour {

	public EmoteCtrl			m_EmoteCtrl;
	
	[SerializeField]
	private string[]			filepaths;			// パス
	[SerializeField]
	private Text				m_TimeLineNameText;
	[SerializeField]
	private Text				m_ResourceNameText;
	[SerializeField]
	private Text				m_RenderModeText;
		
	public const int			RENDER_MODE_RENDER_TEX = 0;
	public const int			RENDER_MODE_EMOTE_TEX = 1;
	
	private int					m_OnViewId;
	private float				m_Scale;

	private void Awake()
	{
		SA.m_EmoteDebugMenuCtrl = this;	// コールバック用
		m_Scale = 1.0f;
		
		filepaths = new string[]{ "emote_test" };
		// Starts at the last index so that the first load wraps to index 0.
		m_OnViewId = filepaths.Length - 1;
		this.CloseRq();
	}

	private void Update()
	{
		if( this.m_EmoteCtrl == null )
		{
			return;
		}
		
		m_TimeLineNameText.text = m_EmoteCtrl.GetPlayingTimeLineName();
	}

	public void OnClickOpenClose()
	{
		RectTransform t = this.GetComponent<RectTransform>();
		if( t.anchoredPosition.x >= 0.0f )
		{
			t.anchoredPosition = new Vector3( -( t.sizeDelta.x - 100 ), 0.0f ,0.0f );
		}
		else
		{
			t.anchoredPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		}
	}

	public void OpenRq()
	{
		this.gameObject.SetActive( true );
	}
	
	public void CloseRq()
	{
		this.gameObject.SetActive( false );
	}
	public void OnClickX()
	{
		this.CloseRq();
	}

	public void OnClickLoadPSB()
	{
		if( this.m_EmoteCtrl == null )
		{
			return;
		}
		
		m_OnViewId++;
		if( m_OnViewId >= filepaths.Length )
		{
			m_OnViewId = 0;
		}
		this.m_EmoteCtrl.LoadPSB_Local( filepaths[ m_OnViewId ] );
		// Index 0 loads at scale 1.6 and other indexes at 0.8. With the single path set in Awake,
		// every load uses 1.6.
		if( m_OnViewId == 0 )
		{
			m_Scale = 1.6f;
			this.m_EmoteCtrl.SetScale( m_Scale );
		}
		else
		{
			m_Scale = 0.8f;
			this.m_EmoteCtrl.SetScale( m_Scale );
		}
	}
	
	public void OnClickScaleUp()
	{
		// Steps of 0.2 with no limit, so five presses from 1.6 reach about 2.6.
		m_Scale += 0.2f;
		this.m_EmoteCtrl.SetScale( m_Scale );
	}

	public void OnClickScaleDown()
	{
		m_Scale -= 0.2f;
		this.m_EmoteCtrl.SetScale( m_Scale );
	}

	public void OnClickTouchedAnimation()
	{
		// Chooses by whole seconds elapsed: 3.7 truncates to 3, which is odd, so the long
		// animation plays.
		if( (int)Time.time % 2 == 0 )
		{
			m_EmoteCtrl.PlaySexAppealAnimation_Short1();
		}
		else
		{
			m_EmoteCtrl.PlaySexAppealAnimation_Long();
		}
	}

	public void OnSwitchRenderMode()
	{
		SVO.view_emote_by_render_rexture = !SVO.view_emote_by_render_rexture;
		// The label names the mode that is active after the flip.
		if( SVO.view_emote_by_render_rexture == false )
		{
			m_RenderModeText.text = "render_mode:emote_tex";	
		}
		else
		{
			m_RenderModeText.text = "render_mode:render_tex";	
		}
	}

	public void OnSQRun_EmoteDebug()
	{
	}
}
