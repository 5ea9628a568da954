/*
 * Shows one release slot of a sheet: the icon image, a check mark once released, progress pips for
 * evolve sheets, a stat bonus text and an "achievable" badge. Make wires the button, fills the
 * state through UpdateInfo and then starts an asynchronous icon load. When the load finishes,
 * LoadCompleteCallback builds the sprite and writes the parameter text, and only then does
 * IsLoadCompleted return true. UpdateInfo can be called again later to refresh from a new
 * SoulRelease without reloading the image. Taps pass this instance to the callback stored by
 * SetOnIconClickCallback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクター改築アイコンのスクリプトです
/// </summary>
public class CharacterReviseIconCtrl : MonoBehaviour
{
	// BaseDebug用
	BaseDebug m_baseDebug = new BaseDebug();

	/// <summary>
	/// タップすると情報ウィンドウが開くButton
	/// </summary>
	[SerializeField]
	ButtonCtrl m_ButtonCtrl;

	/// <summary>
	/// 改築アイコンの画像
	/// </summary>
	[SerializeField]
	Image m_Icon;

	/// <summary>
	/// 改築完了済みアイコンの✓マーク
	/// </summary>
	[SerializeField]
	Image m_ClearMark;

	/// <summary>
	/// 改築アイコンの解放前の色
	/// </summary>
	[SerializeField]
	Color m_UnReleaseColor;

	/// <summary>
	/// 改築アイコンの解放済みの色
	/// </summary>
	[SerializeField]
	Color m_ReleaseColor;

	/// <summary>
	/// ステータス改築に加算されるパラメータが表示されるテキスト
	/// </summary>
	[SerializeField]
	Text m_ParamNumText;

	/// <summary>
	/// 改築可能アイテムが存在するかどうか
	/// </summary>
	[SerializeField]
	Image m_AchievableImage;

	/// <summary>
	/// リミットブレイク進化モンスター専用の改築進捗UIの親
	/// </summary>
	[SerializeField]
	GameObject m_ReviseProgressParent = null;

	/// <summary>
	/// リミットブレイク進化モンスター専用の改築進捗UI
	/// </summary>
	[SerializeField]
	GameObject[] m_ReviseProgressIcons = null;

	/// <summary>
	/// リミットブレイク進化モンスター専用の改築アイコンの背景Sprite
	/// </summary>
	[SerializeField]
	Sprite m_ReviseIconEvolveBGSprite = null;

	/// <summary>
	/// ロードが完了したか
	/// </summary>
	bool m_IsLoadComplete;

	/// <summary>
	/// SoulReleaseVO
	/// サーバーから受け取るMaster情報
	/// </summary>
	public SoulSheetVO.SoulRelease m_SoulRelease = null;

	/// <summary>
	/// chara_soul_mast_VO
	/// サーバーから受け取るMaster情報
	/// </summary>
	chara_soul_mast_VO m_CharaSoulMastVO;

	/// <summary>
	/// chara_soul_mast_VO
	/// サーバーから受け取るMaster情報
	/// </summary>
	public chara_soul_mast_VO charaSoulMastVO
	{
		get { return m_CharaSoulMastVO; }
	}

	/// <summary>
	/// 改築アイコンクリック時
	/// </summary>
	Action<CharacterReviseIconCtrl> m_OnIconClickCallback;

	/// <summary>
	/// シートidを担保
	/// </summary>
	public string sheetId { get; private set; }

	/// <summary>
	/// 終了時に呼ばれます
	/// </summary>
	void OnDestroy()
	{
		m_Icon.sprite = null;
		m_Icon = null;
	}

	/// <summary>
	/// 生成します
	/// </summary>
	public void Make( SoulSheetVO.SoulRelease a_soulRelease, bool isIntaractive, string id = "",
		bool isEvolveSheet = false )
	{
		// Reset so the owning sheet waits for this icon's load again.
		m_IsLoadComplete = false;
		sheetId = id;
		m_ButtonCtrl.SetOnPointerClickCallback( OnIconClickCallback );
		// This must come before UpdateInfo. UpdateInfo reads m_ButtonCtrl.enabled, so a
		// non-interactive icon never shows the check mark and falls through to the badge check
		// instead.
		m_ButtonCtrl.enabled = isIntaractive;

		if( m_ReviseProgressParent != null )
		{
			// The progress parent is visible only for evolve sheets, but pips are filled whenever
			// the prefab has this parent.
			m_ReviseProgressParent.SetActive( isEvolveSheet );
			DispReleaseProgress( a_soulRelease );
		}

		if( isEvolveSheet && m_ReviseIconEvolveBGSprite != null )
		{
			m_ButtonCtrl.SetImageSprite( m_ReviseIconEvolveBGSprite );
		}

		UpdateInfo( a_soulRelease, isEvolveSheet );
		if( m_CharaSoulMastVO == null )
		{
			// No icon to load, so the icon counts as loaded and the sheet does not wait for it.
			m_IsLoadComplete = true;
			return;
		}

		// アイコンを表示
		ResourceUtil.LoadCharaReviseIconImage( m_CharaSoulMastVO.type, m_CharaSoulMastVO.set, LoadCompleteCallback );
	}

	/// <summary>
	/// 表示情報を更新します
	/// </summary>
	public void UpdateInfo( SoulSheetVO.SoulRelease a_soulRelease, bool isEvolveSheet = false )
	{
		m_SoulRelease = a_soulRelease;
		// The master row is looked up by soul_type. If none exists, the method stops here and
		// keeps the previous check mark, pips and badge.
		m_CharaSoulMastVO = chara_soul_mast_Proxy.Get_chara_soul_mast_VO_From_soul_type( a_soulRelease.soul_type );
		if( m_CharaSoulMastVO == null )
		{
			return;
		}

		bool isOpen = false;
		if( m_ButtonCtrl.enabled )
		{
			// インタラクティブに「外す」指定があったらチェックマークは表示しない
			isOpen = m_SoulRelease.release;
		}
		else
		{
			isOpen = false;
		}

		m_ClearMark.gameObject.SetActive( isOpen );

		// シートのリミブレ進化モンスターのアイコンの場合
		if( m_ReviseProgressIcons != null )
		{
			// Pips are only switched on, never off, so refreshing with lower progress leaves
			// earlier pips visible.
			DispReleaseProgress( a_soulRelease );
		}

		// 「改築可能」状態アイコン
		if( m_AchievableImage == null )
		{
			// 他キャラ解説情報ウインドウ時は、以下処理はしなくていいので、return
			return;
		}

		// 解放済み or キャラLvが足りてない 場合には、「改築可能」状態アイコン非表示
		if( isOpen || SVO.on_view_chara.level < m_SoulRelease.release_level )
		{
			// For example, with on_view_chara.level 40 and release_level 50, the badge stays
			// hidden whatever items are owned.
			m_AchievableImage.gameObject.SetActive( false );
		}
		else
		{
			// 素材チェック表示可能なら
			m_AchievableImage.gameObject.SetActive( HasAchievableItem() );
		}
	}

	/// <summary>
	/// ロード完了時のコールバック
	/// </summary>
	void LoadCompleteCallback( Texture2D tex )
	{
		// A null texture still makes the icon visible and counts as loaded, but the previous
		// sprite and colour stay.
		if( tex != null )
		{
			m_Icon.sprite = Sprite.Create( tex, new Rect( 0f, 0f, tex.width, tex.height ), new Vector2( 0.5f, 0.5f ) );
			ChangeColorIcon();
		}
		m_Icon.gameObject.SetActive( true );
		m_IsLoadComplete = true;

		// The load flag is set before this check, so a prefab without the text does not stall the
		// sheet's loading.
		if( m_ParamNumText == null )
		{
			m_baseDebug.LogWarning( "m_ParamNumText is null" );
			return;
		}

		// ステータス改築の場合パラメータが表示される
		if( m_CharaSoulMastVO.type == "sta" && IsDispalyParam() )
		{
			// 運は%加算
			if( m_CharaSoulMastVO.set == 4 || m_CharaSoulMastVO.set == 5 )
			{
				// The value is cast to int before formatting, so any fractional part is dropped.
				int value = (int)m_CharaSoulMastVO.value;
				m_ParamNumText.text = string.Format( text_mast_Proxy.Get_string( "CHARACTER_REVISE_ADD_PARAM_NUM" ),
					StringExtension.ToStringLuck( value, true, true ) );
			}
			else
			{
				m_ParamNumText.text = string.Format( text_mast_Proxy.Get_string( "CHARACTER_REVISE_ADD_PARAM_NUM" ),
					m_CharaSoulMastVO.value.ToString() );
			}
		}
		else
		{
			// Texts are cleared for non-"sta" types and for set values outside 1 to 6.
			m_ParamNumText.text = string.Empty;
		}
	}

	/// <summary>
	/// パラメータ表示対象のアイテムの場合True
	/// </summary>
	bool IsDispalyParam()
	{
		// [set]の値で判定
		return m_CharaSoulMastVO.set == 1 ||
			m_CharaSoulMastVO.set == 2 ||
			m_CharaSoulMastVO.set == 3 ||
			m_CharaSoulMastVO.set == 4 ||
			m_CharaSoulMastVO.set == 5 ||
			m_CharaSoulMastVO.set == 6;
	}

	/// <summary>
	/// 改築可能状態を返す
	/// </summary>
	bool HasAchievableItem()
	{
		// item_info holds entries split by ';', each with three ':'-separated fields: the second
		// is an item id and the third a required count. For example, "a:101:3" needs 3 of item
		// 101. Entries without exactly three fields are skipped, so an empty string yields true.
		var item_infos = m_SoulRelease.item_info.Split( ';' );
		for( int i = 0; i < item_infos.Length; i++ )
		{
			var item_info = item_infos[i].Split( ':' );
			if( item_info == null || item_info.Length != 3 )
				continue;

			ItemVO item = SVO.item_list.GetItemVoFromId( item_info[1] );
			// The first missing or short item returns false; the later entries are not checked.
			if( item == null || item.cnt == 0 )
			{
				// mast情報に存在してない or 所持数0 はNG
				return false;
			}
			else if( item.cnt < int.Parse( item_info[2] ) )
			{
				// 所持数 < 必要数 はNG
				return false;
			}
		}
		// 解放条件を満たしていた
		return true;
	}


	/// <summary>
	/// 進捗度アイコン表示制御
	/// </summary>
	private void DispReleaseProgress( SoulSheetVO.SoulRelease a_soulRelease )
	{
		// A released slot lights release_order pips, and an unreleased one lights one fewer. For
		// example, release_order 3 lights pips 0 to 2 when released and pips 0 to 1 otherwise.
		// Indices past the array are ignored.
		var iconRoop = a_soulRelease.release ? a_soulRelease.release_order : a_soulRelease.release_order - 1;

		for( int iconIndex = 0; iconIndex < iconRoop; iconIndex++ )
		{
			if( iconIndex < m_ReviseProgressIcons.Length && m_ReviseProgressIcons[iconIndex] != null )
			{
				m_ReviseProgressIcons[iconIndex].SetActive( true );
			}
		}
	}

	/// <summary>
	/// アイコンの色を変えます
	/// </summary>
	public void ChangeColorIcon()
	{
		m_Icon.color = m_ReleaseColor;
	}

	/// <summary>
	/// LoadCompleteされているかどうか
	/// </summary>
	public bool IsLoadCompleted()
	{
		return m_IsLoadComplete;
	}

	/// <summary>
	/// 改築アイコンクリック時コールバック
	/// </summary>
	public void SetOnIconClickCallback( Action<CharacterReviseIconCtrl> a_OnIconClickCallback )
	{
		m_OnIconClickCallback = a_OnIconClickCallback;
	}

	/// <summary>
	/// アイコンクリック時のコールバック
	/// </summary>
	public void OnIconClickCallback()
	{
		// Nothing happens until a callback has been set.
		if( m_OnIconClickCallback == null ) return;
		m_OnIconClickCallback( this );
	}
}
