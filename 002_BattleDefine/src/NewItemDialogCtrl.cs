/*
 * Shows a single newly obtained reward inside a StandardDialogCtrl dialog. Init passes only the
 * close callback to the base, and CreateRewardItem builds the reward view from the prefab under
 * the parent, replacing any earlier one.
 */
using UnityEngine;

/// <summary>
/// 初めて手に入れたアイテムを知らせるダイアログ
/// </summary>
public class NewItemDialogCtrl : StandardDialogCtrl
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
	/// 初期化（開くのはOpenRqで）
	/// </summary>
	/// <param name="a_DecisionCallBack">閉じるボタンが押された</param>
	public void Init(System.Action a_DecisionCallBack)
	{
		base.Init(a_DecisionCallBack, null, false);
	}

	/// <summary>
	/// 表示する報酬アイテムを作る
	/// </summary>
	public void CreateRewardItem(RewardBase a_Reward)
	{
		// Destroying the earlier instance first keeps a single reward under the parent when this
		// is called more than once.
		if (m_RewardCtrl != null)
		{
			Destroy(m_RewardCtrl.gameObject);
		}
		// Passing false for worldPositionStays keeps the prefab's local position and scale
		// relative to m_RewardParent.
		m_RewardCtrl = Instantiate(m_RewardPrefab, m_RewardParent, false);
		m_RewardCtrl.Init(a_Reward, 0);
		m_RewardCtrl.NewItemOpen();
	}
}
