/*
 * Holds the RectTransform references for the accessory page's layers: backgrounds, navigation, the
 * list, power-up, limit-over, sell and detail sections, the dialog, head and message. It has no
 * logic of its own.
 */
using UnityEngine;

public class AccessoryPageLayerCtrl : MonoBehaviour
{
	[SerializeField]
	public RectTransform	m_BGRectTransform;

	[SerializeField]
	public RectTransform	m_FrontBGRectTransform;

	[SerializeField]
	public RectTransform	m_NaviRectTransform;

	public RectTransform	m_TopMenuRectTransform;
	public RectTransform	m_ListRectTransform;
	public RectTransform	m_PowerUpRectTransform;
	public RectTransform	m_LimitOverRectTransform;
	public RectTransform	m_SellRectTransform;
	public RectTransform	m_DetailRectTransform;

	public RectTransform	m_DialogRectTransform;
	
	public RectTransform	m_HeadRectTransform;
	public RectTransform	m_MessageRectTransform;
}
