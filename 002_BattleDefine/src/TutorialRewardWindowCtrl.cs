/*
 * Shows one tutorial reward: Init activates the window, replaces any reward item already shown
 * with a fresh instance of the prefab under the parent, and plays its new-item reveal.
 */
using UnityEngine;

/// <summary>
/// マイページのチュートリアルで受け取った報酬を一つずつ見せるウィンドウ.
/// Initで報酬を置き、OpenRqで開く.
/// </summary>
public class TutorialRewardWindowCtrl : BaseUI
{
	/// <summary>報酬アイテム表示のプレハブ</summary>
	[SerializeField]
	private RewardPrefabCtrl m_RewardPrefab = null;

	/// <summary>報酬アイテムを置く親</summary>
	[SerializeField]
	private Transform m_RewardParent = null;

	/// <summary>表示中の報酬アイテム</summary>
	private RewardPrefabCtrl m_RewardCtrl = null;

	/// <summary>
	/// 表示する報酬を置く (開くのはOpenRqで)
	/// </summary>
	public void Init(RewardBase a_Reward)
	{
		gameObject.SetActive(true);
		// Destroys the earlier item, so repeated Init calls leave only one reward under the
		// parent.
		if (m_RewardCtrl != null)
		{
			Destroy(m_RewardCtrl.gameObject);
		}
		m_RewardCtrl = Instantiate(m_RewardPrefab, m_RewardParent, false);
		m_RewardCtrl.Init(a_Reward, 0);
		m_RewardCtrl.NewItemOpen();
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}
}
