/*
 * Holds the gacha_control_id input for the Box gacha reset debug panel. Awake registers it on SA
 * and hides it until it is toggled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boxガチャのリセット用のデバッグ機能
/// </summary>
public class GachaBoxResetDebugCtrl : MonoBehaviour
{
	[ SerializeField, Header( "gacha_control_idの入力欄" ) ]
	private InputField					m_ValueInputField;
	[ SerializeField, Header( "Setボタン" ) ]
	private Button						m_SetButton;
	
	private BaseDebug					m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Awake処理
	/// </summary>
	private void Awake()
	{
		SA.m_GachaBoxResetDebugCtrl = this;
		this.gameObject.SetActive( false );
	}

	/// <summary>
	/// 挙動さぽーと
	/// </summary>
	public void OnOffToggle()
	{
		// Flips based on activeInHierarchy, so under an inactive parent it keeps setting the
		// object active.
		this.gameObject.SetActive( !this.gameObject.activeInHierarchy );
	}
	
	/// <summary>
	/// 表示されてるかどうかをざっくり返却
	/// </summary>
	public bool IsShow()
	{
		return this.gameObject.activeInHierarchy;
	}
}
