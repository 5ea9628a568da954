/*
 * Shows a request-quest choice list. Init loads a localized format string, mfSelectSetup fills the
 * type and quest labels and spawns one clickable node per option, and a click clears the labels
 * before the base class handles the chosen index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdventureSelectRequestCtrl : AdventureSelectCtrl
{
	[SerializeField]
	private GameObject m_RequestNameObject;

	[SerializeField]
	private Text m_RequestTypeNameText;

	[SerializeField]
	private Text m_RequestQuestNameText;

	private string m_TypeNameTextBase;

	public void Init()
	{
		// Must run before mfSelectSetup, because string.Format throws on a null format string.
		m_TypeNameTextBase = text_mast_Proxy.Get_string("REQUEST_QUEST_SELECT");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_obj_SelectCaseNode = null;
	}

	public override void mfSelectClean()
	{
		m_RequestTypeNameText.text = string.Empty;
		m_RequestQuestNameText.text = string.Empty;
		m_RequestNameObject.SetActive(false);
		base.mfSelectClean();
	}

	public override void mfSetVisible(bool visible)
	{
		m_RequestNameObject.SetActive(visible);
		base.mfSetVisible(visible);
	}

	public void mfSelectSetup(string questTypeName, string questName, string[] selectValueArray, Action<int> selectAction)
	{
		// The quest type name fills the format string's placeholder.
		m_RequestTypeNameText.text = string.Format(m_TypeNameTextBase, questTypeName);
		m_RequestQuestNameText.text = questName;
		m_RequestNameObject.SetActive(true);
		m_selectAction = selectAction;
		GameObject nodeObject = null;
		for (int i = 0; i < selectValueArray.Length; i++)
		{
			nodeObject = UnityEngine.Object.Instantiate(m_obj_SelectCaseNode);
			nodeObject.transform.SetParent(m_objSelectBase.transform, false);
			AdventureSelectNode selectNode = nodeObject.GetComponent<AdventureSelectNode>();
			// The loop index i comes back as iSelectNo when the node is clicked.
			selectNode.SetOnPointerClickCallback(OnPointerClickCallback, i);
			selectNode._iCaseNo = i;
			selectNode._txtName.text = selectValueArray[i];
		}
		m_objSelectBase.SetActive(true);
		base.gameObject.SetActive(true);
	}

	protected override void OnPointerClickCallback(int iSelectNo)
	{
		// Hides the request labels first, then passes the chosen index on to the base handler.
		mfSelectClean();
		base.OnPointerClickCallback(iSelectNo);
	}
}
