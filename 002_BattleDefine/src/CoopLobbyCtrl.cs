/*
 * Lobby UI that holds the create, join, random-join and stage buttons for other code to wire,
 * shows the user name, and supplies a room name taken from the input field.
 */
using UnityEngine;    // MonoBehaviour Vector2

using System.Collections;    // IEnumerator
using System.Collections.Generic;    // List<>

using UnityEngine.UI;

public class CoopLobbyCtrl : MonoBehaviour
{
	[SerializeField] public ButtonCtrl m_CreateRoomButton;
	[SerializeField] public ButtonCtrl m_JoinRoomButton;
	[SerializeField] public ButtonCtrl m_JoinRandomRoomButton;
	[SerializeField] public ButtonCtrl m_SelectStage;

	[SerializeField] private Text m_UserNameText;
	[SerializeField] private InputField m_InputField;

	private BaseDebug m_BaseDebug = new BaseDebug();
	private string m_UserName = "User000";

	public string m_RoomName
	{
		get
		{
			// An empty input field falls back to the fixed name "KendamaRoom0", so callers always
			// get a non-empty room name.
			if( string.IsNullOrEmpty( m_InputField.text ) )
			{
				return "KendamaRoom0";
			}

			return this.m_InputField.text;
		}
	}

	void Awake()
	{
		m_BaseDebug.on = true;
	}

	public void SetUserName( string userName )
	{
		m_UserName = userName;
		m_UserNameText.text = m_UserName;
	}
}
