/*
 * InputField whose select, click and selected-update handling can be turned off through
 * IsEnableTouch, and which plays the common select sound effect when selected.
 */
using UnityEngine;   // MonoBehaviour Vector2
using UnityEngine.EventSystems;    // UI
using UnityEngine.UI;

/// <summary>
/// インプットフィールド
/// </summary>
public class CustomInputField : InputField
{
	/// <summary>
	/// タッチイベントを有効にするかどうか。
	/// </summary>
	public bool IsEnableTouch = true;

	public override void OnSelect( BaseEventData eventData )
	{
		// While touch is off, the event is swallowed before base handling, so the field cannot
		// take focus or edits through these events.
		if( !IsEnableTouch )
		{
			return;
		}

		base.OnSelect( eventData );

		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_SELECT );
	}

	public override void OnPointerClick( PointerEventData eventData )
	{
		if( !IsEnableTouch )
		{
			return;
		}

		base.OnPointerClick( eventData );
	}

	public override void OnUpdateSelected( BaseEventData eventData )
	{
		if( !IsEnableTouch )
		{
			return;
		}

		base.OnUpdateSelected( eventData );
	}
}
