using UnityEngine;

/// <summary>
/// カットインデータ.
/// </summary>
public class BattleCharacterCutInParam : MonoBehaviour
{
	/// <summary> ブレイクカットイン </summary>
	[SerializeField]
	public SkeletonAnimation m_BreakCutIn;

	// アイコン
	[SerializeField]
	public Sprite m_CharacterIcon;		// キャラアイコン
	[SerializeField]
	public Sprite m_CharacterBreakIcon;	// キャラブレイクアイコン
	[SerializeField]
	public Sprite m_SwitchIcon;			// スイッチアイコン
	[SerializeField]
	public Sprite m_SwitchBreakIcon;	// スイッチブレイクアイコン
}
