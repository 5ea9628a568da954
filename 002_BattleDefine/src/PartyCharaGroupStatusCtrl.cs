/*
 * Fills the bottom status strip with a party's total strength, its leader skill name and
 * description, and its display name, and opens or closes the strip through Animator triggers.
 * OpenRq and CloseRq only latch a request. Update sends the matching trigger once the animator has
 * settled in the opposite loop state, so a request made mid-transition waits instead of being
 * dropped.
 */
using UnityEngine;
using UnityEngine.UI;

//*****************************************************
// 一番下に出る、ステータスコントロール.
//*****************************************************
public class PartyCharaGroupStatusCtrl : MonoBehaviour
{
	//*******************************
	//  メンバ変数.
	//*******************************
	[SerializeField] private UnityEngine.UI.Text	m_TotalPower = null;		// 総合戦闘力のテキスト.
	[SerializeField] private UnityEngine.UI.Text	m_PartySkillName = null;		// スキル名.
	[SerializeField] private UnityEngine.UI.Text	m_PartySkillDesc = null;		// スキル説明.
	[SerializeField] private UnityEngine.UI.Text	m_PartyName = null;		// 編成名.
	
	//*******************************
	//  Privateの設定項目.
	//*******************************
	// アニメーターコンポーネント
	Animator	m_Animator = null;
	// 開くリクエスト.
	private bool m_OpenRq = false;
	// 閉じるリクエスト.
	private bool m_CloseRq = false;

	private void Awake()
	{
		// アニメーター.
		m_Animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if( m_OpenRq )
		{
			if( true == IsClose() )
			{
				Open();
				m_OpenRq = false;
			}
		}

		// The close request is checked after the open request, but OpenRq and CloseRq clear each
		// other, so at most one is pending.
		if( m_CloseRq )
		{
			if( true == IsOpen() )
			{
				Close();
				m_CloseRq = false;
			}
		}
	}
	
	//----------------------------------------------------------------
	/// <summary>
	/// 開くのリクエスト.
	/// </summary>
	//----------------------------------------------------------------
	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}

	// 開いているかを判定.
	public bool IsOpen()
	{
		if( m_Animator.IsInTransition(0) ) return false;	// トランジション中なら false
		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") )	return true;
		return false;
	}

	// 開く.
	public void Open()
	{
		m_Animator.SetTrigger("Open");
	}
	
	//----------------------------------------------------------------
	/// <summary>
	/// 閉じる（のリクエスト）
	/// </summary>
	//----------------------------------------------------------------
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}
	
	// 閉じているかを判定
	public bool IsClose()
	{
		if( m_Animator.IsInTransition(0) ) return false;	// トランジション中なら false
		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") )	return true;
		return false;
	}
	
	// 閉じる.
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	// 編成のステータスの生成.
	public void Make( PartyVO a_PartyVO )
	{
		// 合計戦闘力.		
		m_TotalPower.text 	= "" + a_PartyVO.TotalStrength;

		// With no leader, both skill texts are cleared so a previous party's skill does not stay
		// on screen.
		if( a_PartyVO.leader_chara != null )
		{
			// スキル名.
			m_PartySkillName.text = a_PartyVO.leader_chara.GetLeaderSkillByCharacterRank().leader_skill_name;
			// スキル説明.
			m_PartySkillDesc.text = a_PartyVO.leader_chara.GetLeaderSkillByCharacterRank().leader_skill_desc;
		}
		else
		{
			m_PartySkillName.text = string.Empty;
			m_PartySkillDesc.text = string.Empty;
		}
		// 編成名.
		m_PartyName.text = GetPartyName( a_PartyVO.party_no );
	}

	// 編成テキスト.
	private string GetPartyName(int a_Index)
	{
		// The "D2" format pads the number to two digits, so party_no 3 looks up
		// "PARTY_SELECT_PARTY_NAME_03", and the shared team suffix text is then appended to it.
		string s = text_mast_Proxy.Get_string("PARTY_SELECT_PARTY_NAME_" + a_Index.ToString("D2"));
		// (D2)チーム.
		return s + text_mast_Proxy.Get_string("PARTY_SELECT_PARTY_NAME_TEAM");
	}
}
