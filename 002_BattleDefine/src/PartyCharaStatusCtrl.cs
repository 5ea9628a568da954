using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パーティのキャラの情報コントローラー
/// </summary>
public class PartyCharaStatusCtrl : MonoBehaviour
{
	//----------------------------------------------------------------------
	// SerializeField
	//----------------------------------------------------------------------

	/// <summary>
	/// キャラ名
	/// </summary>
	[SerializeField] private Text m_CharaNameText;

	/// <summary>
	/// 属性
	/// </summary>
	[SerializeField] private GameObject m_ElementIconPrefab;

	/// <summary>
	/// 属性の親
	/// </summary>
	[SerializeField] private Transform m_ElementIconEmitter;

	/// <summary>
	/// キャラクタタイプ
	/// </summary>
	[SerializeField] private GameObject m_CharaTypePrefab;

	/// <summary>
	/// キャラクタタイプの親
	/// </summary>
	[SerializeField] private Transform m_CharaTypeEmitter;

	/// <summary>
	/// レベルテキスト
	/// </summary>
	[SerializeField] private Text m_LVText;

	/// <summary>
	/// HPテキスト
	/// </summary>
	[SerializeField] private Text m_HPText;

	/// <summary>
	/// ATKテキスト
	/// </summary>
	[SerializeField] private Text m_ATKText;

	/// <summary>
	/// DEFテキスト
	/// </summary>
	[SerializeField] private Text m_DEFText;

	/// <summary>
	/// TECテキスト
	/// </summary>
	[SerializeField] private Text m_TECText;

	/// <summary>
	/// 表示切替用
	/// </summary>
	[SerializeField] private GameObject m_Container;

	/// <summary>
	/// アクセサリーの表示
	/// </summary>
	[SerializeField] private CharaStatusAccessoryCtrl[] m_CharaStatusAccessoryCtrls;


	//----------------------------------------------------------------------
	// CachedField
	//----------------------------------------------------------------------

	/// <summary>
	/// 属性アイコン
	/// </summary>
	private ElementIconCtrl m_ElementIconCtrl;

	/// <summary>
	/// キャラクタタイプアイコン
	/// </summary>
	private CharaTypeIconCtrl m_CharaTypeCtrl;


	//----------------------------------------------------------------------
	// Methodss
	//----------------------------------------------------------------------

	private void OnDestroy()
	{
		// プレハブへの参照解除する
		m_ElementIconPrefab = null;

		// Dropping the prefab references lets them go once this panel is destroyed.
		m_CharaTypePrefab = null;

		// キャッシュのアイコンを切り離す
		if (m_ElementIconCtrl != null)
		{
			// 廃棄する場合でも念のためすぐ切り離しを行っておく(OnDestoryは次のフレームで実行されるため)
			m_ElementIconCtrl.transform.SetParent(null);
		}

		// 廃棄する場合でも念のためすぐ切り離しを行っておく(OnDestoryは次のフレームで実行されるため)
		if (m_CharaTypeCtrl != null)
		{
			// Detaching at once keeps the cached icon from staying under this object while
			// destruction is still pending.
			m_CharaTypeCtrl.transform.SetParent(null);
		}
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// 表示を構築する
	/// </summary>
	/// <param name="a_CharaVO"> キャラ情報</param>
	public void Init(CharaVO a_CharaVO, int corner)
	{
		// データがNULLの場合は非表示にする
		if (a_CharaVO == null)
		{
			// A null character hides the whole panel and leaves the previous texts and icons in
			// place underneath.
			m_Container.SetActive(false);
			return;
		}

		// 属性アイコン
		if (m_ElementIconCtrl == null)
		{
			// The icon is instantiated only once and kept for later calls; repeated Init calls
			// just re-initialise it.
			m_ElementIconCtrl = PrefabHolder.InstantiatePrefabTo<ElementIconCtrl>(m_ElementIconPrefab, m_ElementIconEmitter);
		}
		m_ElementIconCtrl.Init(a_CharaVO.element);


		// キャラクタタイプアイコン
		if (m_CharaTypeCtrl == null)
		{
			// Cached like the element icon, so rebuilding the panel adds no extra type icons under
			// the emitter.
			m_CharaTypeCtrl = PrefabHolder.InstantiatePrefabTo<CharaTypeIconCtrl>(m_CharaTypePrefab, m_CharaTypeEmitter);
		}
		m_CharaTypeCtrl.Init(a_CharaVO);


		//---
		// キャラステータス
		//---

		// レベル
		m_LVText.text = string.Empty + a_CharaVO.level + "/" + a_CharaVO.max_level;

		// ATK
		m_ATKText.text = string.Empty + a_CharaVO.current_attack;

		// HP
		m_HPText.text = string.Empty + a_CharaVO.current_hp;

		// TEC
		m_TECText.text = string.Empty + a_CharaVO.current_tech.ToStringCharTech(false, true);

		// DEF
		m_DEFText.text = string.Empty + a_CharaVO.current_defense;


		// キャラクタ名
		m_CharaNameText.text = a_CharaVO.m_chara_mast_VO.chara_name;
		
		// Font size steps by name length: up to 8 characters gets 32, 9 to 11 gets 26, 12 or more
		// gets 21.
		if (m_CharaNameText.text.Length < 9)
		{
			m_CharaNameText.fontSize = 32;
		}
		else if (m_CharaNameText.text.Length > 11)
		{
			m_CharaNameText.fontSize = 21;
		}
		else
		{
			m_CharaNameText.fontSize = 26;
		}

		// アクセサリーのセット
		foreach(CharaStatusAccessoryCtrl cntrl in m_CharaStatusAccessoryCtrls)
		{
			// Every slot is cleared before filling, so a reused panel never keeps accessories from
			// the previous character.
			cntrl.Make(null);
			cntrl.ResetLastAccessorID();
		}
		
		//------------------------------------------------

		// アクセサリーの作成
		// 左上のアクセサリ
		m_CharaStatusAccessoryCtrls[0].Make(a_CharaVO.m_chara_mast_VO.accessory_default_id);
		// 中段アクセサリ
		for (int i = 1; i < m_CharaStatusAccessoryCtrls.Length; i++)
		{
			// Slot i from index 1 receives the i-th "skl" accessory in slot order.
			int sklCount = 0;
			for (int j = 0; j < a_CharaVO.slot.Count; j++)
			{
				if (a_CharaVO.slot[j].type == "skl" && ++sklCount == i)
				{
					m_CharaStatusAccessoryCtrls[i].Make(a_CharaVO.slot[j].accessory_id);
					break;
				}
			}
		}

		// 見た目も更新
		//------------------------------------------------
		m_Container.SetActive(true);
	}
}
