/*
 * Writes the player's gold coin count from SVO.user_data into a Text when GrantCredits is called
 * and a Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveGoldCoinCtrl : MonoBehaviour {

	#region Member
	
	[SerializeField] private Text m_Value;
	
	#endregion
	
	#region Mono
	
	// Use this for initialization
	void Awake() {
	}
	
	#endregion

	#region Method
	
	//seven情報を元に表示を更新
	public void GrantCredits(int credits){
		if (m_Value != null) {
			m_Value.text = SVO.user_data.gold_coin.ToString();
		}
	}
	#endregion
}
