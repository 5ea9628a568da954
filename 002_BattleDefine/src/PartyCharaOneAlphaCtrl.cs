/*
 * Fades one party slot in or out by driving both a CanvasGroup alpha and the colour of the slot's
 * mini-character object through BattleEventObjectColor. FadeIn and FadeOut only select an INIT
 * mode. The next Update resets the ratio and the start alpha, and the LOOP modes then advance the
 * ratio each frame until they switch to FADE_FINISHED, which IsFinished reports. Init must run
 * before a fade, because it captures whichever mini character the slot holds at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

//*****************************************************
//  アルファ表示コントロール.
//*****************************************************
public class PartyCharaOneAlphaCtrl : MonoBehaviour
{
	//*******************************
	//  定数定義.
	//*******************************
	public enum MODE
	{
		NONE,				// null.
		
		FADE_OUT_INIT,		// フェードアウトの初期化
		FADE_OUT_LOOP,		// フェードアウトの保持中
		
		FADE_IN_INIT,		// フェードインの初期化
		FADE_IN_LOOP,		// フェードインの保持中
		
		FADE_FINISHED,		// フェードイン/アウトの終了
	}
	
	/// <summary>
	/// Ratio units per unscaled second, so a fade lasts about 0.2 s and ignores Time.timeScale.
	/// </summary>
	private float FADE_SPEED = 5.0f;	// フェードの速度.
	
	//*******************************
	//  設定項目.
	//*******************************
	[SerializeField] private CanvasGroup m_CanvasGroup = null;		// アルファを設定するキャンバスのグループ.
	/// <summary>
	/// Setting these groups to ignore their parents keeps their content at full opacity while the
	/// slot's own group fades.
	/// </summary>
	[SerializeField] private CanvasGroup[] m_IgnoreCanvasGroups = null;		// 親のCancasGroup.alphaを無視するキャンバスグループを全て.

	private PartyCharaOneCtrl			m_PartyCharaOneCtrl;
	private BattleEventObjectColor 		m_BattleEventObjectColor;
	
	//*******************************
	//  メンバ変数.
	//*******************************
	private PartyCharaOneAlphaCtrl.MODE	m_Mode		= MODE.NONE;
	private float						m_Ratio		= 0;
	private Color						m_Color;

	public void Init( PartyCharaOneCtrl partyCharaOneCtrl )
	{
		m_PartyCharaOneCtrl = partyCharaOneCtrl;
		GameObject miniCharaGameObject = m_PartyCharaOneCtrl.GetMiniCharaGameObject();

		m_BattleEventObjectColor = new BattleEventObjectColor();
		m_BattleEventObjectColor.Init(miniCharaGameObject);

		// Resetting to NONE also cancels any fade that was in progress.
		ModeChange(MODE.NONE);
	}

	// cancas groupで無視に設定.
	public void SetIgnoreCanvasGroups( bool isIgnore )
	{
		for( int i = 0; i < m_IgnoreCanvasGroups.Length; i++ )
		{
			m_IgnoreCanvasGroups[i].ignoreParentGroups = isIgnore;
		}
	}

	// 0までフェードアウトする.
	public void FadeOut()
	{
		ModeChange(MODE.FADE_OUT_INIT);
	}
	
	// 1までフェードインする.
	public void FadeIn()
	{
		ModeChange(MODE.FADE_IN_INIT);
	}

	// フェードが終了しているか.
	public bool IsFinished()
	{
		return m_Mode == MODE.FADE_FINISHED;
	}

	// アルファ値を設定する.
	public void SetCanvasGroupAlpha( float alpha )
	{
		m_CanvasGroup.alpha = alpha;
	}
	
	void Update()
	{
		switch (m_Mode)
		{		
		case PartyCharaOneAlphaCtrl.MODE.FADE_OUT_INIT:
			m_Ratio = 0;
			// A fade-out always starts from fully visible, whatever alpha the slot had before.
			SetCanvasGroupAlpha(1);
			m_BattleEventObjectColor.Set( Color.white, false );
			ModeChange(MODE.FADE_OUT_LOOP);
			break;

		case PartyCharaOneAlphaCtrl.MODE.FADE_OUT_LOOP:
			// At 60 fps each step adds about 0.083, so the ratio reaches 1 in about 12 frames.
			m_Ratio += Time.unscaledDeltaTime * FADE_SPEED;
			if (m_Ratio >= 1.0f) {
				// Clamped so the final frame below writes exactly 0 alpha before the mode reports
				// finished.
				m_Ratio = 1.0f;
				ModeChange(MODE.FADE_FINISHED);
			}
			m_Color = Color.white;
			m_Color.a = 1.0f - m_Ratio;
			SetCanvasGroupAlpha( m_Color.a );
			m_BattleEventObjectColor.Set( m_Color, false);
			break;
			
		case PartyCharaOneAlphaCtrl.MODE.FADE_IN_INIT:
			m_Ratio = 0;
			// A fade-in always starts from fully transparent.
			SetCanvasGroupAlpha( 0 );
			m_Color = Color.white;
			m_Color.a = 0;
			m_BattleEventObjectColor.Set( m_Color, false );
			ModeChange(MODE.FADE_IN_LOOP);
			break;
			
		case PartyCharaOneAlphaCtrl.MODE.FADE_IN_LOOP:
			m_Ratio += Time.unscaledDeltaTime * FADE_SPEED;
			if (m_Ratio >= 1.0f) {
				m_Ratio = 1.0f;
				ModeChange(MODE.FADE_FINISHED);
			}
			m_Color = Color.white;
			m_Color.a = m_Ratio;
			SetCanvasGroupAlpha( m_Color.a );
			m_BattleEventObjectColor.Set( m_Color, false );
			break;
		}
	}

	//----------------------------------------------------------------
	/// <summary>
	/// モードチェンジ
	/// </summary>
	//----------------------------------------------------------------
	private void ModeChange(MODE mode)
	{
		m_Mode = mode;
	}
}
