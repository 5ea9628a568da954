/*
 * Holds the input fields for the Box gacha adjustment debug panel and lets other code show, hide
 * and query it through SA. Awake registers the panel and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 撓みBoxガチャの確率調整用のデバッグ機能
/// </summary>
public class GachaBoxAdjustmentDebugCtrl : MonoBehaviour
{
	[ SerializeField, Header( "現在表示されているBoxガチャのgacha_control_idを表示する領域" ) ]
	private Text					m_ControlIdText;

	[ SerializeField, Header( "gacha_weight_idの入力欄" ) ]
	private InputField				m_WeightInputField;
	
	[ SerializeField, Header( "reset_groupの入力欄" ) ]
	private InputField				m_ResetGroupField;
	
	[ SerializeField, Header( "prizeset_idsの入力欄" ) ]
	private InputField				m_PrizeInputField;
	[ SerializeField, Header( "Setボタン" ) ]
	private Button					m_SetButton;
	
	private string					m_GachaControlId;

	/// <summary>
	/// Awake処理
	/// </summary>
	private void Awake()
	{
		SA.m_GachaBoxAdjustmentDebugCtrl = this;
		this.gameObject.SetActive( false );
	}

	/// <summary>
	/// 挙動さぽーと
	/// </summary>
	public void OnOffToggle()
	{
		//	表示されてたら消す
		if( this.gameObject.activeInHierarchy == true )
		{
			// The test reads activeInHierarchy, so under an inactive parent this branch is never
			// taken and each call activates the object.
			this.gameObject.SetActive( false );
		}
		//	消えてたら出す
		else
		{
			this.gameObject.SetActive( true );
		}
	}
	
	/// <summary>
	/// 表示されてるかどうかをざっくり返却
	/// </summary>
	public bool IsShow()
	{
		return this.gameObject.activeInHierarchy;
	}
}
