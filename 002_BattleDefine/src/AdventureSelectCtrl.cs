/*
 * Clones the choice prefab once per string under the base object. On the first click it destroys
 * all the clones and passes the chosen array index to the stored callback, exactly once.
 */
using System;
using UnityEngine;

/// <summary>
/// アドベンチャーの選択肢.
/// 選択肢ごとに m_obj_SelectCaseNode を m_objSelectBase の下に複製し、選ばれた番号を m_selectAction に返す.
/// </summary>
public class AdventureSelectCtrl : MonoBehaviour
{
	// 選択肢を並べる親
	[SerializeField]
	protected GameObject m_objSelectBase;

	// 選択肢1つ分のプレハブ (AdventureSelectNode を持つ)
	[SerializeField]
	protected GameObject m_obj_SelectCaseNode;

	// 選ばれた時のコールバック
	protected Action<int> m_selectAction;

	protected virtual void OnDestroy()
	{
		// Releases the reference to the caller's callback.
		m_selectAction = null;
	}

	/// <summary>
	/// 選択肢を並べて表示する (selectAction には配列の番号を返す)
	/// </summary>
	public void mfSelectSetup(string[] selectValueArray, Action<int> selectAction)
	{
		m_selectAction = selectAction;
		for (int i = 0; i < selectValueArray.Length; i++)
		{
			GameObject node = UnityEngine.Object.Instantiate(m_obj_SelectCaseNode);
			node.transform.SetParent(m_objSelectBase.transform, false);
			node.SetActive(true);
			AdventureSelectNode component = node.GetComponent<AdventureSelectNode>();
			component.SetOnPointerClickCallback(OnPointerClickCallback, i);
			component._iCaseNo = i;
			component._txtName.text = selectValueArray[i];
		}
		m_objSelectBase.SetActive(true);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 並べた選択肢を消す
	/// </summary>
	public virtual void mfSelectClean()
	{
		// Passing true includes inactive children, so hidden choices are destroyed as well.
		foreach (AdventureSelectNode node in m_objSelectBase.GetComponentsInChildren<AdventureSelectNode>(true))
		{
			Destroy(node.gameObject);
		}
		m_objSelectBase.SetActive(false);
	}

	public virtual void mfSetVisible(bool visible)
	{
		m_objSelectBase.SetActive(visible);
	}

	protected virtual void OnPointerClickCallback(int iSelectNo)
	{
		// The callback is taken and cleared before cleaning. A further click therefore finds
		// nothing to call, and choices that the callback itself sets up are created after the
		// clean, so they are not destroyed.
		Action<int> selectAction = m_selectAction;
		m_selectAction = null;
		mfSelectClean();
		if (selectAction != null)
		{
			selectAction(iSelectNo);
		}
	}
}
