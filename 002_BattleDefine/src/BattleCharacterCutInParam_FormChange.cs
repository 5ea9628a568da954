/*
 * Holds four serialized icon sprites for a form change; Unity requires the same object to also
 * carry a BattleCharacterCutInParam component.
 */
using UnityEngine;

/// <summary>
/// フォームチェンジカットインデータ.
/// </summary>
[RequireComponent(typeof(BattleCharacterCutInParam))]
public class BattleCharacterCutInParam_FormChange : MonoBehaviour
{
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
