using UnityEngine;

/// <summary>
///　ギフティングリアクションの破棄クラス
/// </summary>
public class GiftingReactionCtrl : MonoBehaviour
{
	/// <summary> 削除までの時間 </summary>
	[SerializeField] private float m_DeathTime = 4f;
	
	void Start ()
	{
		// The object is destroyed this many seconds after it first becomes active.
		Destroy(gameObject, m_DeathTime);
	}
}
