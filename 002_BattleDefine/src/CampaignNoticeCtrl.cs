/*
 * Shows campaign notices on a mission button and a request button, using the campaign list in
 * SVO.mypageDataVo. SetCampaignNotice first resets both buttons. It then handles each campaign
 * entry by retitling the matching button and instantiating the glow-effect prefab under that
 * campaign's parent transform. Every instance goes into one list, which SetEffectActive toggles
 * and OnDestroy destroys. The loveness request-button sprite is released when no loveness campaign
 * was set, and again on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャンペーン告知コントローラ.
/// </summary>
public class CampaignNoticeCtrl : MonoBehaviour {
	/// <summary>
	/// マイページのキャンペーン通知UI.
	/// </summary>
	private static readonly string MyPageCampaignActPointText = "MYPAGE_CAMPAIGN_ACTPOINT_TEXT";
	private static readonly string MyPageCampaignLovenessText = "MYPAGE_CAMPAIGN_LOVENESS_TEXT";

	/// <summary>
	/// グラデーションの色は仕様で指定された色使用.
	/// </summary>
	private static readonly Color TextGradationLeftColor = new Color32( 222, 193, 117, 255);
	private static readonly Color TextGradationRightColor = new Color32( 255, 239, 167, 255 );

	/// <summary>
	/// キャンペーン通知エフェクトのプレファブ.
	/// </summary>
	[SerializeField] private GameObject m_CampaignNoticeGlowEffect;

	/// <summary>
	/// 絆ポイント2倍キャンペーンリクエストボタンスプライト.
	/// </summary>
	[SerializeField] private Sprite m_LovenessCampaignRequestButtonSprite;

	/// <summary>
	/// エフェクトの生成位置.
	/// </summary>
	[SerializeField] private Transform m_ActPointGlowEffectParent;
	[SerializeField] private Transform m_LovenessGlowEffectParent;

	/// <summary>
	/// アタッチしたキャンペーンエフェクトのリスト.
	/// </summary>
	private List<GameObject> m_GlowEffectInstanceList;

	/// <summary>
	/// デバッグログ.
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		// The list is created by the first attached effect, so it is still null if no campaign
		// effect was ever shown.
		if (m_GlowEffectInstanceList != null) {
			for (int i = 0; i < m_GlowEffectInstanceList.Count; i++) {
				var obj = m_GlowEffectInstanceList[i];
				MemUtil.SafeDestroyGameObject(ref obj);
			}
			m_GlowEffectInstanceList.Clear();
			m_GlowEffectInstanceList = null;
		}

		MemUtil.SafeReleaseSprite(ref m_LovenessCampaignRequestButtonSprite);
	}

	/// <summary>
	/// キャンペーン情報のセットと通知.
	/// </summary>
	public void SetCampaignNotice(ButtonCtrl missionButton, ButtonCtrl requestButton)
	{
		// 全体的に初期化.
		missionButton.SetTitle(string.Empty);
		missionButton.SetTextColor(Color.white);
		missionButton.SetTextGradationColor(TextGradationLeftColor, TextGradationRightColor);
		requestButton.SetTitle(string.Empty);
		requestButton.SetTextColor(Color.white);
		requestButton.SetTextGradationColor(TextGradationLeftColor, TextGradationRightColor);
	
		// キャンペーン情報が存在しないなら処理終了
		if ( SVO.mypageDataVo.campaignData.Count == 0 ) {
			// With an empty campaign list, both buttons keep the cleared titles and the sprite
			// field is left as it is.
			return;
		}

		// キャンペーンデータを読み込んでキャンペーン通知を設定する.
		bool setRequestLoveness = false;
		CampaignData campaignData = null;
		// Entries are not deduplicated: two entries of the same type call the setter twice, so the
		// last entry's title wins and two glow instances are attached under the same parent.
		for (int i = 0; i < SVO.mypageDataVo.campaignData.Count; i++) {
			campaignData = SVO.mypageDataVo.campaignData[i];
			switch (campaignData.GetCampaignType()) {
				case CampaignType.ActPoint:	//!< 活動支給量x2キャンペーンタイプ
					SetActPointCampaignNotice(missionButton);
					break;
				case CampaignType.Loveness: // !< 絆ポイント2倍キャンペーンタイプ
					SetLovenessCampaignNotice(requestButton, campaignData.GetCampaignValue());
					setRequestLoveness = true;
					break;
				default :
					m_BaseDebug.LogWarningFormat("設定されていないキャンペーンタイプです : {0}", SVO.mypageDataVo.campaignData[i].campaign_type );
					break;
			}
		}

		// 絆ポイント2倍キャンペーンが設定されていない場合はリクエストスプライトを破棄する.
		if ( !setRequestLoveness )
		{
			// This runs only after the loop, because a loveness entry anywhere in the list still
			// needs the sprite for the request button image.
			MemUtil.SafeReleaseSprite(ref m_LovenessCampaignRequestButtonSprite);
		}
	}

	/// <summary>
	/// 活動支給量2倍キャンペーンのエフェクトをアタッチする.
	/// </summary>
	/// <param name="missionButton">エフェクトのアタッチ位置が存在するボタン.</param>
	private void SetActPointCampaignNotice(ButtonCtrl missionButton)
	{
		missionButton.SetTitle(text_mast_Proxy.Get_string(MyPageCampaignActPointText));
		AttachCampaignButtonGlowEffect(m_ActPointGlowEffectParent);
	}

	/// <summary>
	/// 絆ポイント2倍キャンペーンのエフェクトをアタッチする.
	/// </summary>
	/// <param name="requestButton">エフェクトのアタッチ位置が存在するボタン.</param>
	/// <param name="lovenessRate">参照する絆レート.</param>
	private void SetLovenessCampaignNotice(ButtonCtrl requestButton, float lovenessRate)
	{
		requestButton.SetImageSprite(m_LovenessCampaignRequestButtonSprite);
		string lovenessText = text_mast_Proxy.Get_string(MyPageCampaignLovenessText);
		// The rate fills the composite-format placeholders of the fetched text; for example, a {0}
		// placeholder with a rate of 2f becomes "2".
		lovenessText = string.Format(lovenessText, lovenessRate);
		requestButton.SetTitle(lovenessText);
		AttachCampaignButtonGlowEffect(m_LovenessGlowEffectParent);
	}

	/// <summary>
	/// CampaignNoticeEffectをアタッチする.
	/// </summary>
	/// <param name="setParent">エフェクトをアタッチする親.</param>
	private Transform AttachCampaignButtonGlowEffect(Transform setParent)
	{
		// A new instance is created on every call, and earlier ones stay in the list until
		// OnDestroy.
		GameObject instance = Instantiate( m_CampaignNoticeGlowEffect, Vector3.zero, Quaternion.identity );

		// Passing false keeps the local values, so the zero position from Instantiate becomes the
		// parent's local origin.
		instance.transform.SetParent(setParent, false);
		// Moving the instance to the first sibling index places it before the parent's other
		// children in hierarchy order.
		instance.transform.SetAsFirstSibling();

		//インスタンスを保管
		if (m_GlowEffectInstanceList == null) {
			m_GlowEffectInstanceList = new List<GameObject>();
		}
		m_GlowEffectInstanceList.Add(instance);
		instance.SetActive(true);
		// The prefab root must carry a ParticleSystem, and Play(true) also starts the particle
		// systems on its children.
		instance.GetComponent<ParticleSystem>().Play(true);
		return instance.transform;
	}

	/// <summary>
	/// アタッチしているエフェクトのアクティブ状態を更新する.
	/// </summary>
	/// <param name="isActive">更新するエフェクトのアクティブ状態.</param>
	public void SetEffectActive(bool isActive)
	{
		if (m_GlowEffectInstanceList == null)
		{
			return;
		}

		// Deactivating an instance stops it being drawn; on reactivation each system is played
		// again together with its children.
		for ( int i = 0; i < m_GlowEffectInstanceList.Count; i++ )
		{
			m_GlowEffectInstanceList[i].SetActive( isActive );
			if (isActive) {
				m_GlowEffectInstanceList[i].GetComponent<ParticleSystem>().Play(true);
			}
		}
	}
}
