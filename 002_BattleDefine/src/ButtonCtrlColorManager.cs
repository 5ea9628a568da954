/*
 * Switches a ButtonCtrl between an enabled and a disabled look taken from serialized two-entry
 * arrays, and forwards click callbacks to the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ButtonCtrlColorManager : MonoBehaviour
{
	[SerializeField] private ButtonCtrl _Button;
	[SerializeField] private Sprite[] _ButtonSprite = new Sprite[2];
	[SerializeField] private Color[] _LabelColor = new Color[2];
	[SerializeField] private Color[] _LabelOutlineColor = new Color[2];

	private bool _enable = true;

	/// <summary>
	/// Acts only when the value changes: it passes the new state to SetInteractiveExceptColor, then
	/// applies entry 0 when enabled or entry 1 when disabled from all three arrays.
	/// </summary>
	public bool enable { get { return _enable; } set { if (_enable != value) { _enable = value; _Button.SetInteractiveExceptColor(_enable); int n = _enable ? 0 : 1; _Button.SetImageSprite(_ButtonSprite[n]); _Button.SetTextColor(_LabelColor[n]); _Button.SetTextOutlineColor(_LabelOutlineColor[n]); } } }

	public void SetOnPointerClickCallback(Action a_OnPointerClickCallback, string title = null)
	{
		_Button.SetOnPointerClickCallback(a_OnPointerClickCallback, title);
	}
}
