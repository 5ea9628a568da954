/*
 * Fills a character status panel from a CharaVO: element icon, level as current/max, attack, HP,
 * tech, defense and name, plus accessory icons for the default weapon and each equipped skill.
 * Init drives it all; on null it hides the panel, otherwise it rebuilds the icons in m_SkillGrid
 * and then shows the panel. Callers can poll m_IsLoadedAllSkillIcons until every created icon
 * reports its load done.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharaStatusCtrl : MonoBehaviour {
	//field
	[SerializeField]
	private Text m_CharaNameText; //キャラクター名テキスト
	[SerializeField]
	private GameObject m_ElementIconPrefab; //Prefab:エレメントアイコン
	[SerializeField]
	private Transform m_ElementIconEmitter; //エレメントアイコン配置場所
	
	/// <summary>
	/// Created on the first Init that gets a character and reused by later calls, so the panel
	/// keeps a single element icon.
	/// </summary>
	private ElementIconCtrl m_ElementIconCtrl; //エレメントアイコン制御クラス
	
	[SerializeField]
	private Text m_LVText; //レベルテキスト
	[SerializeField]
	private Text m_HPText; //HPテキスト
	[SerializeField]
	private Text m_ATKText; //攻撃力テキスト
	[SerializeField]
	private Text m_DEFText; //防御力テキスト
	[SerializeField]
	private Text m_TECText; //技テキスト

	[SerializeField]
	private GameObject m_CharaStatuAccessoryPrefab; //グリッドに生成するPrefabのゲームオブジェクト
	[SerializeField]
	private Transform m_SkillGrid; //グリッド

	//枠のGameOBject
	[SerializeField]
	private GameObject m_Container;
	
	private List<CharaStatusAccessoryCtrl> m_CharaStatusAccessoryCtrls = new List<CharaStatusAccessoryCtrl> ();
	
	[SerializeField]
	private Image m_CharaBackImage;

	/// <summary>
	/// A hidden panel counts as loaded so callers do not wait on it; a shown panel with no icons
	/// yet gives false, otherwise true only once every icon's IsLoadCompleted is true.
	/// </summary>
	public bool m_IsLoadedAllSkillIcons {
		get {
			if (!m_Container.activeSelf) {
				return true;
			}

			if (m_CharaStatusAccessoryCtrls.Count == 0) {
				return false;
			}
			
			return m_CharaStatusAccessoryCtrls.All (c => c.IsLoadCompleted () == true);
		}
	}
	
	/// <summary>
	/// Prefabから生成したGameObjectと制御クラスをすべて削除する
	/// </summary>
	private void AllDestroyGameObjectAndCtrl () {
		this.m_CharaStatuAccessoryPrefab = null;
		
		for (int i = 0; i < this.m_CharaStatusAccessoryCtrls.Count; i++) {
			Object.Destroy (this.m_CharaStatusAccessoryCtrls[i].gameObject);
			this.m_CharaStatusAccessoryCtrls[i] = null;
		}
		this.m_CharaStatusAccessoryCtrls.Clear ();
	}
	
	void OnDestroy () {
		this.AllDestroyGameObjectAndCtrl ();
		
		this.m_ElementIconPrefab = null;
		this.m_CharaStatuAccessoryPrefab = null;
	}
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init (CharaVO a_CharaVO, int corner) {
		// Null input only hides the frame and returns, leaving earlier icons and texts in place.
		if (a_CharaVO == null) {
			this.m_Container.SetActive (false);
			return;
		}
		
		//エレメントアイコン生成
		if (this.m_ElementIconCtrl == null) {
			this.m_ElementIconCtrl = PrefabHolder.InstantiatePrefabTo<ElementIconCtrl> (this.m_ElementIconPrefab, this.m_ElementIconEmitter);
		}
		this.m_ElementIconCtrl.Init (a_CharaVO.element);

		//レベル表示
		this.m_LVText.text = "" + a_CharaVO.level+"/"+a_CharaVO.max_level;
		
		//ステータス：攻撃力表示
		this.m_ATKText.text = "" + a_CharaVO.current_attack;
		
		//ステータス：HP表示
		this.m_HPText.text = "" + a_CharaVO.current_hp;
		//ステータス：技表示
		this.m_TECText.text = "" + a_CharaVO.current_tech.ToStringCharTech (false, true);
		//ステータス：防御力表示
		this.m_DEFText.text = "" + a_CharaVO.current_defense;
		
		//キャラ名表示
		this.m_CharaNameText.text = a_CharaVO.m_chara_mast_VO.chara_name;
		if (m_CharaBackImage != null) {
			// Rough name width: character count times font size, capped at the name text's own
			// width, plus 50 padding. For example 6 characters at size 24 give 144; with a
			// 120-wide text box that becomes 120, so the back image is 170 wide.
			int lenght = m_CharaNameText.text.Length;
			int size = m_CharaNameText.fontSize;
			float width = lenght * size;
			if (width >= m_CharaNameText.rectTransform.sizeDelta.x) 
				width = m_CharaNameText.rectTransform.sizeDelta.x;
			width += 50;

			Vector2 s = m_CharaBackImage.rectTransform.sizeDelta;
			s.x = width;
			m_CharaBackImage.rectTransform.sizeDelta = s;
		}

		// Old icons are destroyed first so repeated Init calls do not pile up entries in the grid.
		for (int i = 0; i < this.m_CharaStatusAccessoryCtrls.Count; i++) {
			Object.Destroy (this.m_CharaStatusAccessoryCtrls[i].gameObject);
			this.m_CharaStatusAccessoryCtrls[i] = null;
		}
		this.m_CharaStatusAccessoryCtrls.Clear ();

		//生成
		m_CharaStatusAccessoryCtrls = this.CreateSkillIcons (a_CharaVO);
		
		//枠の表示
		m_Container.SetActive(true);
	}
	

	/// <summary>
	/// スキルアイコンを作る.
	/// </summary>
	private List<CharaStatusAccessoryCtrl> CreateSkillIcons (CharaVO a_CharaVO) {
		List<CharaStatusAccessoryCtrl> charaStatusAccessoryCtrls = new List<CharaStatusAccessoryCtrl> ();
		
		//デフォルト武器
		CharaStatusAccessoryCtrl createCroller_def =  PrefabHolder.InstantiatePrefabTo<CharaStatusAccessoryCtrl> (this.m_CharaStatuAccessoryPrefab, this.m_SkillGrid);
		// The default accessory always comes first, so the list is never empty after Init with a
		// character.
		createCroller_def.Make (a_CharaVO.m_chara_mast_VO.accessory_default_id);
		charaStatusAccessoryCtrls.Add (createCroller_def);

		
		//装備スキル
		foreach (CharaSlotVO item in a_CharaVO.slot) {
			// Only slots typed "skl" get an icon, in slot order; other slot types are skipped.
			if (item.type == "skl" ) {
				CharaStatusAccessoryCtrl createCroller_skl =  PrefabHolder.InstantiatePrefabTo<CharaStatusAccessoryCtrl> (this.m_CharaStatuAccessoryPrefab, this.m_SkillGrid);
				createCroller_skl.Make (item.accessory_id);
				charaStatusAccessoryCtrls.Add (createCroller_skl);
			}
		}
		
		return charaStatusAccessoryCtrls;
	}
	
}
