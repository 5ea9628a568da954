/*
 * Steps an Image through a sprite sequence, advancing every ANIMATION_PER_FLAME rendered frames
 * rather than by elapsed time. Awake builds the sequence either by slicing m_MultipleTexture into
 * a grid or by copying m_AnimateSpriteList, with the texture taking priority. Update cycles
 * through the sequence, and OnDestroy drops every reference.
 */
using UnityEngine;    // MonoBehaviour Vector2
using System.Collections;    // IEnumerator
using System.Collections.Generic;    // List<>
using UnityEngine.UI;

/// <summary>
/// スプライト切り替えアニメーションを実行するクラス
/// </summary>
public class SpriteAnimator : MonoBehaviour
{
	[SerializeField] private Texture2D m_MultipleTexture = null;
	[SerializeField] private System.Collections.Generic.List<Sprite> m_AnimateSpriteList = new List<Sprite>();    // 使用する画像（個別指定の場合）

	[SerializeField] private Image m_Image = null;

	// PRIVATE //

	private int m_ElapseTime = 0        ;    // 経過時間
	private Sprite[]	m_AnimateSprites = null;    // 使用する画像（スプライトシート限定)
	[SerializeField] private Vector2 SPRITE_SIZE = new Vector2( 180f, 254f );    // スプライト要素の幅
	[SerializeField] private int SPRITE_ROW_NUM = 3;    // スプライトシートの行数
	[SerializeField] private int SPRITE_COLUMN_NUM = 5;    // スプライトシートの列数
	[SerializeField] private int ANIMATION_PER_FLAME = 3;    // アニメーションを何フレームごとに更新するか

	void Awake()
	{
		// 指定したテクスチャからSpriteを取得
		if( m_MultipleTexture != null )
		{
			m_AnimateSprites = new Sprite[ SPRITE_ROW_NUM * SPRITE_COLUMN_NUM ];
			for( int y = 0; y < SPRITE_ROW_NUM; y++ )
			{
				for( int x = 0; x < SPRITE_COLUMN_NUM; x++ )
				{
					// The index runs along a row, then on to the next row. Rect origins are
					// texture pixels measured from the bottom-left, so row y=0 is the bottom
					// strip. With 180×254 cells, x=2, y=1 gives index 7 and rect origin (360,
					// 254).
					int index = x + SPRITE_COLUMN_NUM * y;
					m_AnimateSprites[index] = Sprite.Create( m_MultipleTexture,
						new Rect( ( SPRITE_SIZE.x * x ), ( SPRITE_SIZE.y * y ), SPRITE_SIZE.x, SPRITE_SIZE.y ),
						new Vector2( 0.5f, 0.5f ) );
				}
			}
		}
		else if( m_AnimateSpriteList.Count != 0 )
		{
			m_AnimateSprites = new Sprite[m_AnimateSpriteList.Count];
			for( int i = 0; i < m_AnimateSpriteList.Count; i++ )
			{
				m_AnimateSprites[i] = m_AnimateSpriteList[i];
			}
		}
	}

	void OnDestroy()
	{
		for( int i = 0; i < m_AnimateSprites.Length; i++ )
		{
			m_AnimateSprites[i] = null;
		}
		m_AnimateSprites = null;

		for( int i = 0; i < m_AnimateSpriteList.Count; i++ )
		{
			m_AnimateSpriteList[i] = null;
		}
		m_AnimateSpriteList.Clear();

		m_Image.sprite = null;
		m_Image = null;
		m_MultipleTexture = null;
	}

	// Update is called once per frame
	void Update()
	{
		// Frames are counted rather than time, so playback speed follows the frame rate. The
		// counter is incremented before the checks, so the first pass shows sprite 1 first.
		m_ElapseTime += 1;

		// Wraps once the count would step past the last sprite. Example: 15 sprites at 3 frames
		// each reset the counter at 45, so sprite 14 shows for frames 42–44 and sprite 0 appears
		// on the reset frame.
		if( m_ElapseTime / ANIMATION_PER_FLAME >= m_AnimateSprites.Length )
		{
			m_ElapseTime = 0;
		}

		if( m_ElapseTime % ANIMATION_PER_FLAME == 0 )
		{
			m_Image.sprite = m_AnimateSprites[m_ElapseTime / ANIMATION_PER_FLAME];
		}
	}
}
