/*
 * Draws a trailing after-image of a character. A camera that sees only the character's layer
 * renders into a ring of render textures, and a ring of quads, one placed at the character each
 * frame, shows those snapshots with fading alpha. Init moves the character onto the camera's layer
 * and builds the objects on first use, and Update advances both rings. SetEnd lets the trail drain
 * before IsEnd turns true, and DestroySelf restores the layer.
 */
using UnityEngine;

public class BattleEffectAfterImage : BattleEffectBase
{
	[SerializeField]
	[TooltipAttribute("残像の数")]
	[RangeAttribute(1, 32)]
	private int m_AfterImageNum = 2;
	[SerializeField]
	[TooltipAttribute("遅れるフレーム数")]
	[RangeAttribute(1, 32)]
	private int m_PolyViewStep  = 4;
	[SerializeField]
	[TooltipAttribute("撮影するフレーム間隔")]
	[RangeAttribute(1, 32)]
	private int m_TextureUpdateStep = 2;

	[SerializeField]
	[TooltipAttribute("残像ポリゴンのプレハブ")]
	private GameObject m_PolyBase;
	[SerializeField]
	[TooltipAttribute("キャラだけ撮影するカメラ")]
	private Camera     m_Camera;
	[SerializeField]
	[TooltipAttribute("残像ポリゴン表示するマテリアル")]
	private Material m_MaterialBase;

	private int m_TextureUpdateStepCount;

	[SerializeField]
	[TooltipAttribute("テクスチャのサイズ")]
	private Vector2 m_TextureSize;
	[SerializeField]
	[TooltipAttribute("残像の色")]
	private Color m_Color;

	/// <summary>
	/// With the defaults of 2, 4 and 2, this gives 2*4/2+1 = 5 textures and 5*2 = 10 quads, each
	/// texture shared by two consecutive quads.
	/// </summary>
	private int TextureNum { get{ return m_AfterImageNum * m_PolyViewStep / m_TextureUpdateStep + 1; }}
	private int PolyNum{ get{ return TextureNum * m_TextureUpdateStep; }}

	private RenderTexture[] m_RemderTexture;
	private int             m_Frame;
	private int             m_DelayFrame;
	private int             m_EndStartFrame;
	private Material[]      m_Materials;
	private GameObject[]    m_Polys;
	private BattleCharacterBase m_Parent;
	private int             m_ParentOldLayer;

	public BattleCharacterBase Parent{ get{ return m_Parent; }}

	/// <summary>
	/// True once PolyNum frames have passed since SetEnd, which is enough for every quad to age
	/// out.
	/// </summary>
	public override bool IsEnd { get{ return 0<=m_EndStartFrame && PolyNum<=m_Frame-m_EndStartFrame; } }

	public void Init( BattleCharacterBase parent, System.Action<BattleEffectBase> onComplete )
	{
		Init( onComplete );

		m_Parent = parent;

		int cameraLayer = m_Camera.gameObject.layer;
		if( m_Parent.Anim != null ) {
			m_ParentOldLayer = m_Parent.Anim.gameObject.layer;
			m_Parent.Anim.gameObject.layer = cameraLayer;
		}
		if( m_Parent.EffectAnim != null ) {
			m_Parent.EffectAnim.gameObject.layer = cameraLayer;
		}

		// Built only on the first Init; later Inits reuse the same textures, materials and quads.
		if( null == m_RemderTexture || 0 >= m_RemderTexture.Length ) {
			int texNum = TextureNum;
			int polyNum = PolyNum;
			m_RemderTexture = new RenderTexture[texNum];
			m_Materials = new Material[polyNum];
			m_Polys = new GameObject[polyNum];

			for( int i=0 ; i<texNum ; ++i ) {
				m_RemderTexture[i] = new RenderTexture( (int)m_TextureSize.x, (int)m_TextureSize.y, 16 );
			}

			for( int i=0 ; i<polyNum ; ++i ) {
				m_Materials[i] = Instantiate<Material>( m_MaterialBase );
				m_Materials[i].mainTexture = m_RemderTexture[i/m_TextureUpdateStep];

				m_Polys[i] = Instantiate<GameObject>( m_PolyBase );
				m_Polys[i].transform.SetParent( SQ_BattleCtrl.Instance.EffectParent, false );
				MeshRenderer render = m_Polys[i].GetComponentInChildren<MeshRenderer>();
				render.material = m_Materials[i];
				m_Polys[i].gameObject.SetActive( false );
			}
		}

		m_Camera.targetTexture = m_RemderTexture[0];

		m_Frame = 0;
		m_DelayFrame = 0;
		m_EndStartFrame = -1;
		m_IsInit = true;
	}

	protected override void Update()
	{
		if( !m_IsInit ) {
			return;
		}
		if( 0 < m_DelayFrame ) {
			--m_DelayFrame;
			return;
		}
		base.Update();
		if( IsEnd )	{
			return;
		}

		if( 0 < m_TextureUpdateStepCount ) {
			--m_TextureUpdateStepCount;
		} else {
			m_TextureUpdateStepCount = m_TextureUpdateStep-1;
			// Because PolyNum is TextureNum times the step, the quad placed this frame (m_Frame %
			// PolyNum) shows exactly this texture, so each snapshot stays paired with its
			// position.
			int texNo = m_Frame/m_TextureUpdateStep % TextureNum;
			m_Camera.targetTexture = m_RemderTexture[texNo];
		}

		int polyNum = PolyNum;
		int polyNo = m_Frame % PolyNum;
		m_Polys[polyNo].transform.position = m_Parent.transform.position + Vector3.forward*0.125f;
		for( int i=0 ; i<polyNum && i<=m_Frame ; ++i ) {
			// Age of quad i in frames since it was placed, wrapped into the range 0..polyNum-1.
			int m_DirNo = polyNo - i;
			if( 0 > m_DirNo ) {
				m_DirNo += polyNum;
			}
			// After SetEnd, quads younger than the number of frames elapsed since then are hidden,
			// so the trail empties from the newest end.
			if( 0 <= m_EndStartFrame && m_Frame - m_EndStartFrame > m_DirNo ) {
				m_Polys[i].gameObject.SetActive( false );
				continue;
			}
			// Only every PolyViewStep-th age is shown. E.g. with 10 quads, age 4 gives an alpha
			// factor of 0.6*0.75+0.25 = 0.7, and age 8 gives 0.4.
			bool viewFlag = 0<m_DirNo && 0==m_DirNo%m_PolyViewStep;
			m_Polys[i].gameObject.SetActive( viewFlag );
			if( viewFlag ) {
				float a = (1f - (float)m_DirNo/(float)polyNum) * 0.75f + 0.25f;
				m_Materials[i].color = new Color( m_Color.r, m_Color.g, m_Color.b, m_Color.a*a );
			}
		}
		++m_Frame;
	}

	public override void SetEnd()
	{
		m_EndStartFrame = m_Frame;
	}

	public override void OnSwitchIn()
	{
		for( int i=0 ; i<m_Polys.Length ; ++i ) {
			if( m_Polys[i] != null ) {
				m_Polys[i].transform.position = m_Parent.transform.position;
			}
		}
	}

	public override void OnSwitchOut()
	{
		// 要素が残っていた場合はセットエンド扱いして自然消滅するようにする
		if( 0 <= m_EndStartFrame ) {
			// Here PolyNum - 0 >= PolyNum, so IsEnd is true at once. The other branch restarts the
			// trail after one skipped Update.
			m_Frame = PolyNum;
			m_EndStartFrame = 0;
		} else {
			m_Frame = 0;
			m_DelayFrame = 1;
		}
		for( int i=0 ; i<m_Polys.Length ; ++i ) {
			if( m_Polys[i] != null ) {
				m_Polys[i].SetActive( false );
			}
		}
	}

	public override void DestroySelf( bool fromComplete )
	{
		// Both renderers go back to the layer saved from Anim.
		if( m_Parent.Anim != null ) {
			m_Parent.Anim.gameObject.layer = m_ParentOldLayer;
		}
		if( m_Parent.EffectAnim != null ) {
			m_Parent.EffectAnim.gameObject.layer = m_ParentOldLayer;
		}
		for( int i=0 ; i<m_Polys.Length ; ++i ) {
			if( m_Polys[i] != null ) {
				m_Polys[i].SetActive( false );
			}
		}

		base.DestroySelf( fromComplete );
	}
}
