/*
 * Counts completed against total releases across the open sheets and shows them as "n" and
 * "/total". The panel uses the same request-driven open and close animation as the carousel. On a
 * normal sheet, each id in the soul_id list adds one to the total and each released entry adds one
 * to the cleared count. On a special sheet, each release group counts once and is cleared only
 * when every release in the group is done.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクター改築画面の達成数表示のスクリプトです
/// </summary>
public class CharacterReviseNumCtrl : MonoBehaviour
{
	/// <summary>
	/// 達成数を表示するText
	/// </summary>
	[SerializeField]
	UnityEngine.UI.Text m_ReviseNum;

	/// <summary>
	/// 全ての改築数を表示するText
	/// </summary>
	[SerializeField]
	UnityEngine.UI.Text m_ReviseNumMax;

	/// <summary>
	/// アニメーション
	/// </summary>
	Animator m_Animator = null;

	/// <summary>
	/// OpenのRq
	/// </summary>
	bool m_OpenRq = false;

	/// <summary>
	/// CloseのRq
	/// </summary>
	bool m_CloseRq = false;

	/// <summary>
	/// ソウルシート
	/// </summary>
	List<SoulSheetVO> m_SoulSheetList;

	/// <summary>
	///
	///起き抜けに呼ばれる
	///
	/// </summary>
	void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}

	/// <summary>
	/// 生成
	/// </summary>
	public void Make( List<SoulSheetVO> soulSheetList )
	{
		UpdateInfo( soulSheetList );
	}

	/// <summary>
	///
	/// フレームの呼び出し
	///
	/// </summary>
	void Update()
	{
		// Requests wait until the Animator rests in "CloseLoop" or "OpenLoop", so one made during
		// a transition stays pending.
		if( m_OpenRq && IsClose() )
		{
			Open();
			m_OpenRq = false;
		}
		if( m_CloseRq && IsOpen() )
		{
			Close();
			m_CloseRq = false;
		}
	}

	/// <summary>
	/// Openのリクエスト
	/// </summary>
	public void OpenRq()
	{
		// Clears a pending close, so the most recent request wins.
		m_OpenRq = true;
		m_CloseRq = false;
	}

	/// <summary>
	/// 開いている状態か
	/// </summary>
	public bool IsOpen()
	{
		if( m_Animator.IsInTransition( 0 ) )    // 遷移中
		{
			return false;
		}
		else
		{
			// Outside a transition and outside "OpenLoop" or "CloseLoop", both checks report
			// false.
			if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		m_Animator.SetTrigger( "Open" );		
	}

	/// <summary>
	/// Closeのリクエスト
	/// </summary>
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	/// <summary>
	/// 閉じている状態か
	/// </summary>
	public bool IsClose()
	{
		if( m_Animator.IsInTransition( 0 ) )    // 遷移中
		{
			return false;
		}
		else
		{
			if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "CloseLoop" ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		m_Animator.SetTrigger( "Close" );		
	}

	/// <summary>
	/// 表示情報の更新
	/// </summary>
	public void UpdateInfo( List<SoulSheetVO> soulSheetList )
	{
		m_SoulSheetList = soulSheetList;

		int reviseAllNum = 0;
		int reviseClearNum = 0;
		for( int i = 0; i < m_SoulSheetList.Count; i++ )
		{
			// Unopened sheets add nothing to either count.
			if( !m_SoulSheetList[i].open )
			{
				continue;
			}

			bool isSpecialSheet = m_SoulSheetList[i].IsSpecialSheet();
			if( !isSpecialSheet )
			{
				// 通常モンスター
				// ID取得
				var charaSoulMast = m_SoulSheetList[i].m_chara_soul_sheet_mast_VO;
				// For example, "11,12,13" adds 3 to the total. The cleared count comes from
				// soul_release instead, so the two are counted independently.
				var ids = charaSoulMast.soul_id.Split( ',' );
				// 全ての改築数
				reviseAllNum += ids.Length;

				// クリアした改築数
				for( int j = 0; j < m_SoulSheetList[i].soul_release.Count; j++ )
				{
					if( m_SoulSheetList[i].soul_release[j].release )
					{
						reviseClearNum++;
					}
				}
			}
			else
			{
				// For example, two groups, one fully released and one with 1 of 3 released, add 2
				// to the total and 1 to the cleared count.
				var soulGroupIds = m_SoulSheetList[i].GetSoulGroupIDs();
				// 全ての改築数
				reviseAllNum += soulGroupIds.Count;

				// クリアした改築数
				for( int j = 0; j < soulGroupIds.Count; j++ )
				{
					var soulReleaseGroup = m_SoulSheetList[i].GetSoulReleaseGroupForSoulGroupId( soulGroupIds[j] );
					if( IsSpecialSheetSoulRelease( soulReleaseGroup ) )
					{
						reviseClearNum++;
					}
				}
			}
		}
		m_ReviseNum.text = reviseClearNum.ToString();
		// Only the total gets the slash, for example "/12".
		m_ReviseNumMax.text = string.Format( "/{0}", reviseAllNum );
	}

	/// <summary>
	/// ステータス改築完了判定
	/// 全部解除済みならTrue
	/// </summary>
	bool IsSpecialSheetSoulRelease( List<SoulSheetVO.SoulRelease> soulReleaseList )
	{
		// An empty group counts as cleared, because Exists is false on an empty list.
		return !soulReleaseList.Exists( x => !x.release );
	}
}
