/*
 * Registers itself in SA as the holder of three serialized fonts, which GetFont looks up by the
 * TYPE enum. It listens to the static Font.textureRebuilt event. When one of its own fonts
 * rebuilds its glyph texture, it calls FontTextureChanged on every Text using that font. Per-type
 * rebuild counts are kept in m_FontTextureRebuiltCount, sized by TYPE.MAX.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フォントを管理するためのシングルトン
/// </summary>
public class FontManager : MonoBehaviour
{
	/// <summary>
	/// リプレースを行うフォント
	/// </summary>
	public enum TYPE
	{
		RODIN = 0,
		UD_MARUGO,
		GF_KAISHO,
		MAX
	}

	[SerializeField]
	private Font m_FOT_Rodin = null;

	[SerializeField]
	private Font m_FOT_UDMarugo = null;

	[SerializeField]
	private Font m_HOT_GFKaisho = null;

	private int[] m_FontTextureRebuiltCount = new int[( int )TYPE.MAX];

	private BaseDebug m_BaseDebug = new BaseDebug();

	#region ライフサイクル

	void Awake()
	{
		// シングルトンの登録
		SA.m_FontManager = this;
		for( int i = 0; i < m_FontTextureRebuiltCount.Length; i++ )
		{
			m_FontTextureRebuiltCount[i] = 0;
		}

		// テクスチャ再構成イベントに処理を登録
		Font.textureRebuilt += this.OnFontTextureRebuilt;
	}

	void OnDestroy()
	{
		// Font.textureRebuilt is static, so the handler is removed here to stop it being called on
		// this destroyed component; the SA slot is cleared too.
		Font.textureRebuilt -= this.OnFontTextureRebuilt;

		SA.m_FontManager = null;
	}

	#endregion ライフサイクル

	/// <summary>
	/// フォントタイプから、該当のフォントを返却する
	/// 
	/// return null..該当なし
	/// </summary>
	public Font GetFont( TYPE type )
	{
		switch( type )
		{
			case TYPE.RODIN: { return m_FOT_Rodin; }
			case TYPE.UD_MARUGO: { return m_FOT_UDMarugo; }
			case TYPE.GF_KAISHO: { return m_HOT_GFKaisho; }
		}

		// Reached for TYPE.MAX or any other value outside the three cases.
		return null;
	}

	/// <summary>
	/// フォントの名称から、列挙型の要素を取得
	/// </summary>
	private TYPE GetType( string fontName )
	{
		// Matching is by font name; a name that matches none of the three yields TYPE.MAX, which
		// the handler treats as not managed here.
		if( fontName == m_FOT_Rodin.name )
		{	// 見つかった
			return TYPE.RODIN;
		}
		else if( fontName == m_FOT_UDMarugo.name )
		{	// 見つかった
			return TYPE.UD_MARUGO;
		}
		else if( fontName == m_HOT_GFKaisho.name )
		{	// 見つかった
			return TYPE.GF_KAISHO;
		}

		return TYPE.MAX;
	}

	/// <summary>
	/// フォントのテクスチャ再構築イベント
	/// </summary>
	/// <param name="changedFont">再構築がかかったフォント</param>
	private void OnFontTextureRebuilt( Font changedFont )
	{
		// 列挙型に変換
		int resultType = ( int )GetType( changedFont.name );


		// 該当なし
		if( TYPE.MAX <= ( TYPE )resultType )
		{
			return;
		}
		// 再描生カウントが一定以下の場合は、無視する
		m_FontTextureRebuiltCount[resultType]++;
		if( ( m_FontTextureRebuiltCount[resultType] < 1 ) )
		{
			return;
		}

		// フォントを全検索
		Text[] objects = FindObjectsOfType( typeof( Text ) ) as Text[];

		// フォント使用してるオブジェクトを探し、更新
		for( int i = 0; i < objects.Length; i++ )
		{
			if( objects[i].font == null )
			{
				continue;
			}

			// Only Text components using the exact rebuilt Font instance are refreshed; those with
			// no font are skipped.
			if( objects[i].font != changedFont )
			{
				continue;
			}

			// 指定したフォントを使用しているのでリビルド
			objects[i].FontTextureChanged();
		}
	}
}
