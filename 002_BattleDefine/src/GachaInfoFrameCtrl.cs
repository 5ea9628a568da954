/*
 * Fills the gacha detail dialog for one GachaGroupVO. The name and description come from the group
 * master, which is reached through the control master. The pickup entries are built from the
 * current step's image_id, with a prefab chosen by each entry's prefix. Every Init first releases
 * the sprites of the previous entries, then destroys those entries, before creating new ones.
 * Voice presses on character entries go through mfOnVoiceButton to the callback stored by
 * SetVoiceButtonCallback. That callback is read at press time, so it may be set before or after
 * Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ詳細ダイアログ.
/// ガチャグループの名前と説明、今のステップのピックアップ (キャラ・スキル・装備) を並べて見せる.
/// 開閉はBaseUIのOpenRq/CloseRqで行う.
/// </summary>
public class GachaInfoFrameCtrl : BaseUI
{
	[SerializeField, Header("ガチャ名")]
	private Text m_GachaName;

	[SerializeField, Header("ガチャ説明")]
	private Text m_GachaDescription;

	[SerializeField, Header("閉じるボタン")]
	private ButtonCtrl m_CloseButton;

	[SerializeField, Header("提供割合ボタン")]
	private ButtonCtrl m_ProbabilityButton;

	[SerializeField, Header("ピックアップを並べる親")]
	private Transform m_ContentParent;

	[SerializeField, Header("キャラのピックアップ")]
	private GachaCharaContentCtrl m_CharaContentPrefab;

	[SerializeField, Header("スキルのピックアップ")]
	private GachaSkillContentCtrl m_SkillContentPrefab;

	[SerializeField, Header("装備のピックアップ")]
	private GachaEquipContentCtrl m_EquipContentPrefab;

	/// <summary>
	/// 並べているピックアップ
	/// </summary>
	private List<BaseGachaInfoContent> m_ContentList = new List<BaseGachaInfoContent>();

	/// <summary>
	/// キャラのボイスボタンが押された時のコールバック
	/// </summary>
	private Action<string, Action> m_VoiceButtonCallback;

	/// <summary>
	/// 詳細を作る
	/// </summary>
	/// <param name="a_GachaGroupVO">表示するガチャ</param>
	/// <param name="a_IsViewProbabilityButton">提供割合ボタンを出すか</param>
	public void Init(GachaGroupVO a_GachaGroupVO, bool a_IsViewProbabilityButton)
	{
		m_ProbabilityButton.gameObject.SetActive(a_IsViewProbabilityButton);

		// 名前と説明はガチャグループのマスターから
		m_GachaName.text = string.Empty;
		m_GachaDescription.text = string.Empty;
		gacha_control_mast_VO controlMast = gacha_control_mast_Proxy.GetGachaControlMasterFromID(a_GachaGroupVO.gacha_control_id);
		if (controlMast != null)
		{
			gacha_group_mast_VO groupMast = gacha_group_mast_proxy.GetGachaGroupMasterFromID(controlMast.gacha_group_id);
			if (groupMast != null)
			{
				m_GachaName.text = groupMast.name;
				// The master stores line breaks as the two characters backslash and n. They are
				// turned into real newlines for display.
				m_GachaDescription.text = groupMast.desc.Replace("\\n", "\n");
			}
		}

		// Old entries are removed before the early return below, so a step with no pickups shows
		// an empty list.
		mfClearContents();

		// ピックアップは今のステップの画像ID ("H:キャラID;A:アクセサリーID" のように ; 区切り)
		if (a_GachaGroupVO.nowStepGacha == null || a_GachaGroupVO.nowStepGacha.image_id.IsNullOrNullStringOrEmpty())
		{
			return;
		}
		string[] productIds = a_GachaGroupVO.nowStepGacha.image_id.Split(';');
		for (int i = 0; i < productIds.Length; i++)
		{
			BaseGachaInfoContent content = mfCreateContent(productIds[i]);
			// Pieces the factory rejects are skipped, so the list can be shorter than the split
			// result. Each kept entry receives the whole "prefix:id" piece.
			if (content == null)
			{
				continue;
			}
			content.Init(productIds[i]);
			m_ContentList.Add(content);
		}
	}

	/// <summary>
	/// 商品IDの種類に合ったピックアップを作る. 知らない種類ならnull
	/// </summary>
	private BaseGachaInfoContent mfCreateContent(string a_ProductId)
	{
		string[] splitStr = a_ProductId.Split(':');
		// A piece with no colon is rejected here, and so is an empty piece left by a trailing
		// semicolon.
		if (splitStr.Length < 2)
		{
			return null;
		}
		switch (splitStr[0])
		{
			case "H":
				GachaCharaContentCtrl charaContent = Instantiate(m_CharaContentPrefab, m_ContentParent, false);
				charaContent.SetVoiceButtonCallback(mfOnVoiceButton);
				return charaContent;
			// For accessories, the master's type picks the prefab. The equipment type gets the
			// equip prefab, any other type gets the skill prefab, and an ID missing from the
			// master gets nothing.
			case "A":
				accessory_mast_VO accessoryMast = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(splitStr[1]);
				if (accessoryMast == null)
				{
					return null;
				}
				if (accessoryMast.accessory_type == AccessoryVO.TYPE_EQU)
				{
					return Instantiate(m_EquipContentPrefab, m_ContentParent, false);
				}
				return Instantiate(m_SkillContentPrefab, m_ContentParent, false);
		}
		return null;
	}

	private void mfOnVoiceButton(string a_CharaId, Action a_VoiceLoadedCallback)
	{
		// The voice callback is optional, so a press before it is set does nothing.
		if (m_VoiceButtonCallback != null)
		{
			m_VoiceButtonCallback(a_CharaId, a_VoiceLoadedCallback);
		}
	}

	/// <summary>
	/// 並べたピックアップを捨てる
	/// </summary>
	private void mfClearContents()
	{
		for (int i = 0; i < m_ContentList.Count; i++)
		{
			// Sprites are released before the object is destroyed.
			m_ContentList[i].AllSpriteRelease();
			Destroy(m_ContentList[i].gameObject);
		}
		m_ContentList.Clear();
	}

	/// <summary>
	/// ピックアップのアイコンを解放する (次のInitで読み直す)
	/// </summary>
	public void ResetItemListIcon()
	{
		for (int i = 0; i < m_ContentList.Count; i++)
		{
			m_ContentList[i].AllSpriteRelease();
		}
	}

	public void SetCloseButtonCallback(Action a_Callback)
	{
		m_CloseButton.SetOnPointerClickCallback(a_Callback);
	}

	public void SetProbabilityButtonCallback(Action a_Callback)
	{
		m_ProbabilityButton.SetOnPointerClickCallback(a_Callback);
	}

	public void SetVoiceButtonCallback(Action<string, Action> a_Callback)
	{
		m_VoiceButtonCallback = a_Callback;
	}
}
