/*
 * Debug panel for cooperative play over Photon. Its buttons load the coop sequence and forward
 * room actions to the SQ_CoopCtrl assigned to it, and it shows a shared chat log. Awake registers
 * the panel on SA, hides it and pins its PhotonView ID. This lets Chat RPCs sent from AddLog or
 * the send button reach the same panel on every client in the room. Room buttons do nothing until
 * m_SQ_CoopCtrl is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PhotonView))]
public class CoopDebugMenuCtrl : Photon.MonoBehaviour {

	[SerializeField]
	public InputField m_InputField;
	[SerializeField]
	public Text m_PhotonRoomNameText;
	[SerializeField]
	public Text m_PhotonUserNameText;
	[SerializeField]
	public Text m_SequenceNameText;
	[SerializeField]
	public Text m_Log;
	[SerializeField]
	private Text m_Chat;

	public SQ_CoopCtrl m_SQ_CoopCtrl;

	/// <summary>
	/// Name colours for chat lines, chosen by player ID modulo the array length of four.
	/// </summary>
	private string[] m_TextColor = new string[]
	{
		"red",
		"blue",
		"green",
		"yellow"

	};

	private void Awake()
	{
		SA.m_CoopDebugMenuCtrl = this;	// コールバック用
		this.CloseRq();
		this.m_PhotonRoomNameText.gameObject.SetActive( false );
		this.m_PhotonUserNameText.gameObject.SetActive( false );
		// PhotonViewのViewIDを固定値に設定
		if( photonView != null )
		{
			// PUN routes RPCs by view ID, so a fixed value makes this scene object the same target
			// on each client.
			photonView.viewID = 99;
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Appends each received line, so the chat text keeps growing while the panel exists.
	/// </summary>
	[PunRPC]
	public void Chat( string text, PhotonMessageInfo mi )
	{
		this.m_Chat.text += "\n" + text;
	}

	public void ChangeLog( string text )
	{
		this.m_Log.text = text;
	}
	public void AddLog( string text )
	{
		if( photonView == null )
		{
			return;
		}

		photonView.RPC( "Chat", PhotonTargets.All, new object[]{ text } );
	}

	public void OnClickOpenClose()
	{
		RectTransform t = this.GetComponent<RectTransform>();
		if( t.anchoredPosition.x >= 0.0f )
		{
			// Slides the panel left until 100 units stay on screen; a width of 600 gives x = -500.
			// Any negative x switches it back to 0.
			t.anchoredPosition = new Vector3( -( t.sizeDelta.x - 100 ), 0.0f ,0.0f );
		}
		else
		{
			t.anchoredPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		}
	}

	public void OnClickX()
	{
		this.CloseRq();
	}
	
	public void OnClickRunSQCoop()
	{
		SA.m_SQManager.LoadAsync( global::SQManager.SQ.COOP, null );
		this.m_PhotonRoomNameText.gameObject.SetActive( true );
		this.m_PhotonUserNameText.gameObject.SetActive( true );
	}
	public void OnClickCreateRoom()
	{
		if( this.m_SQ_CoopCtrl == null )
		{
			return;
		}
		this.m_SQ_CoopCtrl.OnCreateRoomButton();
	}
	public void OnClickJoinRoom()
	{
		if( this.m_SQ_CoopCtrl == null )
		{
			return;
		}
		this.m_SQ_CoopCtrl.OnJoinRoomButton();
	}
	public void OnClickJoinRandomRoom()
	{
		if( this.m_SQ_CoopCtrl == null )
		{
			return;
		}
		this.m_SQ_CoopCtrl.OnJoinRoomRandomButton();
	}
	public void OnClickStartCoopBattle()
	{
		if( this.m_SQ_CoopCtrl == null )
		{
			return;
		}
		this.m_SQ_CoopCtrl.OnStartBattleButton();
	}
	public void OnClickLeaveRoom()
	{
		if( this.m_SQ_CoopCtrl == null )
		{
			return;
		}
		this.m_SQ_CoopCtrl.OnLeaveRoomButton();
	}
	public void OnClickDisconnect()
	{
		SA.m_PhotonNetworkCtrl.Disconnect( null );
	}
	public void OnClickSendChat()
	{
		if( this.photonView == null )
		{
			return;
		}
		// Player ID 6 picks index 2, green. The nickname is wrapped in a rich-text color tag ahead
		// of the input text.
		this.photonView.RPC( "Chat", PhotonTargets.All, "<color=" + this.m_TextColor[ PhotonNetwork.player.ID % this.m_TextColor.Length ] + ">" + PhotonNetwork.player.NickName + "</color>:" + this.m_InputField.text ); 
	}

	public void OpenRq()
	{
		this.gameObject.SetActive( true );
	}
	public void CloseRq()
	{
		this.gameObject.SetActive( false );
	}
}
