/*
 * Exposes the banner Image, which is assigned in the Inspector, through a read-only property so
 * other code can reach it.
 */
using UnityEngine;
using UnityEngine.UI;

//----------------------------------------------------------------------------
/*!
@brief		デイリーミッションのバナー
@attention
*/
//----------------------------------------------------------------------------
public class cDailyMissionBannerCtrl : MonoBehaviour
{
	[SerializeField][Header("バナー画像")]
	private Image m_BannerImage = null;

	public Image BannerImage { get { return m_BannerImage; } }
}
