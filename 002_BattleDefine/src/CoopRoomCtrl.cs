/*
 * Room UI that shows the room and user names. Through Init it shows the start button to the master
 * client and the ready button to every other client; the leave button is exposed for other code to
 * wire.
 */
using UnityEngine;    // MonoBehaviour Vector2

using System.Collections;    // IEnumerator
using System.Collections.Generic;    // List<>

using UnityEngine.UI;

public class CoopRoomCtrl : MonoBehaviour
{
	[SerializeField] public ButtonCtrl m_StartBattleButton;
	[SerializeField] public ButtonCtrl m_ReadyButton;
	[SerializeField] public ButtonCtrl m_LeaveRoomButton;

	[SerializeField] private Text m_RoomNameText;
	[SerializeField] private Text m_UserNameText;
	[SerializeField] private Text m_LogText;
	
	private string m_UserName;
	private string m_RoomName;
	
	private BaseDebug m_BaseDebug = new BaseDebug();
	
	void Awake()
	{
		m_BaseDebug.on = true;

		// The log label is optional; when assigned, its text is written to BaseDebug on wake-up.
		if( this.m_LogText != null )
		{
			this.m_BaseDebug.Log(this.m_LogText.text);
		}
	}
	
	public void Init( bool isMasterClient )
	{
		if( !isMasterClient )
		{
			m_StartBattleButton.gameObject.SetActive( false );
			m_ReadyButton.gameObject.SetActive( true );
		}
		else
		{
			m_StartBattleButton.gameObject.SetActive( true );
			m_ReadyButton.gameObject.SetActive( false );
		}
	}

	public void SetUserName( string userName )
	{
		m_UserName = userName;
		m_UserNameText.text = m_UserName;
	}

	public void SetRoomName( string roomName )
	{
		m_RoomName = roomName;
		m_RoomNameText.text = m_RoomName;
	}
}
