/*
 * Holds RectTransform references assigned in the inspector for the character info layer's
 * background, dialog, character, input, UI, button, dialog items and message areas. It has no
 * behaviour of its own, and warning 0649 is silenced around the fields.
 */
using UnityEngine;

public class CharacterInfoLayerCtrl : MonoBehaviour
{

#pragma warning disable 0649

	[SerializeField]
	public RectTransform m_MainBGRectTransform;

	[SerializeField]
	public RectTransform m_MainDialogRectTransform;

	[SerializeField]
	public RectTransform m_BGRectTransform;

	[SerializeField]
	public RectTransform m_CharacterRectTransform;

	[SerializeField]
	public RectTransform m_InputRectTransform;

	[SerializeField]
	public RectTransform m_UIRectTransform;

	[SerializeField]
	public RectTransform m_ButtonRectTransform;

	[SerializeField]
	public RectTransform m_DialogItemsTransform;

	[SerializeField]
	public RectTransform m_MessageRectTransform;

#pragma warning restore 0649

}
