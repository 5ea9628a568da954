/*
 * Owns the slot controllers and maps a PartyVO's leader, sub1 and sub2 to indices 0, 1 and 2. Make
 * fills the slots and wires closures for each slot's buttons and flicks. Those closures read the
 * stored callbacks only when a tap happens, so the setters may be called before or after Make.
 * MakeUpdate refreshes the characters only. A change-character tap is ignored while its slot
 * reports a flick, and a flick goes to the left or right callback by the sign of its x.
 * IsLoadedMiniCharacters reports when every present slot has finished loading, and
 * GetAreaInputEnable tests a texture's alpha under the pointer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//*****************************************************
//  メインのキャラデータをコントロール
//*****************************************************
public class PartyCharaRootCtrl : MonoBehaviour
{
	//*******************************
	//  Unity上の設定項目.
	//*******************************
	// ３つの編成キャラ管理クラス.
	[SerializeField] private PartyCharaOneCtrl[] m_PartyCharaOneCtrl = null;

	//*******************************
	//  Privateの設定項目.
	//*******************************
	// カスタムデータ.
	private PartyVO m_PartyVO	= null;
	private System.Action<PartyCharaOneCtrl>	m_OnPartyCharaOneButtonCallback			= null;
	private System.Action<PartyCharaOneCtrl>	m_OnPartyCharaOneSkillButtonCallback	= null;
	private System.Action						m_OnLeftFlickCallback					= null;
	private System.Action						m_OnRightFlickCallback					= null;
	private System.Action<Vector2>				m_OnFlickMoveCallback					= null;

	
	public bool IsLoadedMiniCharacters()
	{
		// Null entries are skipped, so an empty array or an all-null array reports loaded.
		for( int i = 0; i < m_PartyCharaOneCtrl.Length; ++i )
		{
			if( m_PartyCharaOneCtrl[i] == null )
			{
				continue;
			}

			// ロードしていなければ false.
			if( !m_PartyCharaOneCtrl[i].IsLoaded() )
			{
				return false;
			}
		}
		return true;
	}

	//==========================================================
	public void Make( PartyVO a_PartyVO, QuestVO a_QuestVO )
	{
		m_PartyVO = a_PartyVO;

		List<CharaVO> charalist = new List<CharaVO>();

		// リーダー.
		charalist.Add( m_PartyVO.leader_chara );
		// サブ１
		charalist.Add( m_PartyVO.sub1_chara );
		// サブ２
		charalist.Add( m_PartyVO.sub2_chara );

		// The loop index becomes the slot's index, which is how slot 0 alone shows the leader
		// icon.
		for (int i = 0; i < charalist.Count; ++i)
		{
			m_PartyCharaOneCtrl[i].Make( m_PartyVO, charalist[i], a_QuestVO, i );
		}

		// コールバックの設定.
		SetPartyCharaSelectCallBack();
		SetPartyCharaSkillSelectCallback();
	}
	//==========================================================
	public void MakeUpdate( PartyVO a_PartyVO, QuestVO a_QuestVO )
	{
		m_PartyVO = a_PartyVO;
		// Each slot is updated with isActive true, keeping the index and callbacks set by an
		// earlier Make.
		m_PartyCharaOneCtrl[0].MakeUpdate( m_PartyVO.leader_chara, a_QuestVO, true);
		m_PartyCharaOneCtrl[1].MakeUpdate( m_PartyVO.sub1_chara, a_QuestVO, true);
		m_PartyCharaOneCtrl[2].MakeUpdate( m_PartyVO.sub2_chara, a_QuestVO, true);
	}
	
	//==========================================================
	// キャラの選択ボタンを処理.
	private void SetPartyCharaSelectCallBack()
	{
		// キャラの入れ替えのボタンコールバック.
		m_PartyCharaOneCtrl[0].SetCallbackChangeCharaButton(() => {
			// A press that ends a flick is not treated as choosing this slot.
			if( m_PartyCharaOneCtrl[0].IsFlick() )
			{
				return;
			}
			m_OnPartyCharaOneButtonCallback.Invoke(m_PartyCharaOneCtrl[0]);
		});

		m_PartyCharaOneCtrl[1].SetCallbackChangeCharaButton(() => {
			if( m_PartyCharaOneCtrl[1].IsFlick() )
			{
				return;
			}
			m_OnPartyCharaOneButtonCallback.Invoke(m_PartyCharaOneCtrl[1]);
		});

		m_PartyCharaOneCtrl[2].SetCallbackChangeCharaButton(() => {
			if( m_PartyCharaOneCtrl[2].IsFlick() )
			{
				return;
			}
			m_OnPartyCharaOneButtonCallback.Invoke(m_PartyCharaOneCtrl[2]);
		});

		// フリックでのスライド.
		m_PartyCharaOneCtrl[0].SetCallbackFlick  ( OnCallbackFlick );
		m_PartyCharaOneCtrl[1].SetCallbackFlick  ( OnCallbackFlick );
		m_PartyCharaOneCtrl[2].SetCallbackFlick  ( OnCallbackFlick );
	}

	private void OnCallbackFlick(Vector2 delta)
	{
		// リーダースキル一覧を開く.
		if( delta.x < 0 )
		{
			m_OnLeftFlickCallback.Invoke();
		}

		if( delta.x > 0 )
		{
			m_OnRightFlickCallback.Invoke();
		}
	}

	private void OnCallbackMove(Vector2 position )
	{
		// 移動の間は、
		m_OnFlickMoveCallback.Invoke( position );
	}


	// キャラ一覧に進む.
	private void SetPartyCharaSkillSelectCallback()
	{
		m_PartyCharaOneCtrl[0].SetCallbackChangeSkillButton(() =>
		{
			m_OnPartyCharaOneSkillButtonCallback.Invoke(m_PartyCharaOneCtrl[0]);
		});

		m_PartyCharaOneCtrl[1].SetCallbackChangeSkillButton(() =>
		{
			m_OnPartyCharaOneSkillButtonCallback.Invoke(m_PartyCharaOneCtrl[1]);
		});

		m_PartyCharaOneCtrl[2].SetCallbackChangeSkillButton(() =>
		{
			m_OnPartyCharaOneSkillButtonCallback.Invoke(m_PartyCharaOneCtrl[2]);
		});
	}

	// 個別のキャラクターのコントローラー.
	public PartyCharaOneCtrl GetCharaOneCtrlByIndex( int index )
	{
		// Index 0 is the leader slot, and 1 and 2 are the sub slots.
		return m_PartyCharaOneCtrl[index];
	}

	// 透明度０ならinput受け付け
	public bool GetAreaInputEnable( PointerEventData eventData, Image a_Image, Texture2D a_Texture2D )
	{
		// UIのローカル位置に変換
		Vector3 localPos = a_Image.transform.gameObject.transform.InverseTransformPoint(eventData.position);
		// ピクセル単位に変換
		int x = Mathf.FloorToInt((localPos.x - a_Image.rectTransform.rect.x) / a_Image.rectTransform.rect.width  * a_Texture2D.width );
		// Coordinates measured from the rect's lower-left corner are scaled by the rect size into texel
		// indices, so a rect of 200 wide over a 100-texel texture with 50 from the left edge gives x 25.
		int y = Mathf.FloorToInt((localPos.y - a_Image.rectTransform.rect.y) / a_Image.rectTransform.rect.height * a_Texture2D.height);
		
		// 透明部分クリック　--------------------------------------------
		var color = a_Texture2D.GetPixel(x, y);
		// 透明度
		return color.a > 0.0f;
	}

	// キャラクター選択ボタンを押した時.
	public void SetOnPartyCharaOneButtonCallback( System.Action<PartyCharaOneCtrl> a_OnPartyCharaOneButtonCallback )
	{
		m_OnPartyCharaOneButtonCallback = a_OnPartyCharaOneButtonCallback;
	}

	// スキル選択ボタンを押した時.
	public void SetOnPartyCharaOneSkillButtonCallback( System.Action<PartyCharaOneCtrl> a_OnPartyCharaOneSkillButtonCallback )
	{
		m_OnPartyCharaOneSkillButtonCallback = a_OnPartyCharaOneSkillButtonCallback;
	}

	// 左フリック開始、リーダスキル一覧を表示するため.
	public void SetLeftFlickCallback(System.Action a_OnLeftFlickCallback )
	{
		m_OnLeftFlickCallback = a_OnLeftFlickCallback;
	}

	// 右フリック開始、編成キャラ一覧を表示する.
	public void SetRightFlickCallback(System.Action a_OnRightFlickCallback )
	{
		m_OnRightFlickCallback = a_OnRightFlickCallback;
	}

	// フリック、キャラを表示させたり
	public void SetFlickMoveCallback(System.Action<Vector2> a_OnFlickMoveCallback )
	{
		m_OnFlickMoveCallback = a_OnFlickMoveCallback;
	}

	public void SetFlickEnabled( bool _enabled )
	{
		// Turns the FlickInputCtrl component on or off on every slot; a disabled component stops
		// flick detection for that slot.
		foreach(PartyCharaOneCtrl partyCharaOneCtrl in m_PartyCharaOneCtrl ) {
			partyCharaOneCtrl.SetFlickEnabled( _enabled );
		}
	}
}
