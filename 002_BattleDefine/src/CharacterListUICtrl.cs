/*
 * Holds inspector-assigned references to the character list's header, list, dialog area, sortable
 * list object and sort dialog prefab.
 */
using UnityEngine;

public class CharacterListUICtrl : MonoBehaviour
{
	[SerializeField]
	public RectTransform m_HeadTransform;

	[SerializeField]
	public RectTransform m_CharListRectTransform;

	[SerializeField]
	public RectTransform m_DialogRectTransform;

	[SerializeField]
	public GameObject m_SortAbleCharaListCtrl;

	[SerializeField]
	public GameObject m_CharacterSortDialogPrefab;
}
