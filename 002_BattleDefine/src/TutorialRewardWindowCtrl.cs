using UnityEngine;

/// <summary>
/// チュートリアルの報酬を表示するウィンドウ
/// </summary>
public class TutorialRewardWindowCtrl : BaseUI
{
	[SerializeField] private RewardPrefabCtrl m_RewardCtrl = null;	// 報酬の表示

	/// <summary>
	/// 表示する報酬の設定
	/// </summary>
	public void Init(RewardBase a_Reward)
	{
		gameObject.SetActive(true);
		m_RewardCtrl.Init(a_Reward, 0);
	}

	public void SetActive(bool a_IsActive)
	{
		gameObject.SetActive(a_IsActive);
	}
}
