/*
 * Extends BaseUI and exposes two inspector-assigned controllers, a message controller and a
 * screen-button controller, through read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class FatigueAndLeftMessageCtrl : BaseUI {
	/// <summary>
	/// メッセージコントローラ.
	/// </summary>
	public LoginBonusMessageCtrl messageCtrl{
		get{
			return m_MessageCtrl;
		}
	}
	[SerializeField]
	private LoginBonusMessageCtrl m_MessageCtrl;

	/// <summary>
	/// スクリーンボタンコントローラ.
	/// </summary>
	public LoginBonusScreenButtonCtrl screenButtonCtrl{
		get{
			return m_ScreenButtonCtrl;
		}
	}
	[SerializeField]
	private LoginBonusScreenButtonCtrl m_ScreenButtonCtrl;
}
