/*
 * Draws one quest row and keeps it in step with the in-memory request slots. Init stores the click
 * callback and quest VO, then UpdateView shows the name, description and new/cleared badges. If
 * any slot runs this quest, the row is greyed with the monochrome material, its button is disabled
 * and a countdown starts; otherwise the button is wired up and the duration shown. Update then
 * ticks that countdown once per second while the button stays disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class RequestQuestCtrl : MonoBehaviour
{
	#region Const
	/// <summary>
	/// Indices into m_StatusImages used by UpdateView.
	/// </summary>
	private const int QUEST_STATUS_NEW = 0;
	private const int QUEST_STATUS_CLEARED = 1;
	private const int QUEST_STATUS_BUSY = 2;
	private const int QUEST_STATUS_NONE = 3;
	#endregion

	#region Parameter
	/// <summary>
	/// クエストの状態を表すImage
	/// </summary>
	[SerializeField]
	private Image[] m_StatusImages = new Image[3];

	/// <summary>
	/// スライダーコンポーネント
	/// </summary>
	[SerializeField]
	public SlideContentCtrl m_SlideCtrl;

	/// <summary> クエスト選択ボタン </summary>
	[SerializeField]
	private ButtonCtrl m_QuestButton = null;

	/// <summary> クエスト名 </summary>
	[SerializeField]
	private Text m_NameText = null;

	/// <summary> 説明文 </summary>
	[SerializeField]
	private Text m_DescText = null;

	/// <summary> 消費時間 </summary>
	[SerializeField]
	private Text m_RequireTimeText = null;

	/// <summary> クエスト開始不可時のマテリアル </summary>
	[SerializeField]
	private Material m_Monochro = null;
	#endregion

	#region Cache
	/// <summary> クエスト情報 </summary>
	private RequestQuestVO m_RequestQuestVO;

	/// <summary> クリック時のコールバック </summary>
	private System.Action<string> m_ClickCallback;

	/// <summary> 消費時間 </summary>
	private string m_TimeText;
	/// <summary> 
	/// 消費時間 
	/// 内部で秒単位のタイマーとして使用する
	/// </summary>
	private int m_RequiredTimeSeconds;
	/// <summary> 
	/// 消費時間 
	/// 秒単位のタイマーとして使用するため、内部の経過時間
	/// </summary>
	private float m_ElapseTime;
	#endregion
	#region Publicメソッド
	public void Init(System.Action<string> clickCallback, RequestQuestVO questVO)
	{
		this.m_ClickCallback = clickCallback;
		this.m_RequestQuestVO = questVO;
		this.UpdateView();
	}

	public void UpdateView()
	{
		for (int index = 0; index < this.m_StatusImages.Length; index++) {
			// Every badge is hidden first so that a repeat call does not leave an old badge
			// showing.
			m_StatusImages[index].gameObject.SetActive(false);
		}

		List<Image> targetImages = new List<Image>();
		// GetComponentsInChildren skips inactive objects by default, so the badges hidden just
		// above are not in these lists; their materials are set separately further down.
		targetImages.AddRange(base.GetComponentsInChildren<Image>());

		List<Text> targetTexts = new List<Text>();
		targetTexts.AddRange(base.GetComponentsInChildren<Text>());


		// UIの更新
		m_NameText.text = m_RequestQuestVO.m_request_mast_VO.request_name;
		m_DescText.text = m_RequestQuestVO.m_request_mast_VO.request_desc;

		// ステータス
		if (m_RequestQuestVO.flag == "new")
		{
			m_StatusImages[QUEST_STATUS_NEW].gameObject.SetActive(true);
		}
		if (m_RequestQuestVO.flag == "cleared")
		{
			m_StatusImages[QUEST_STATUS_CLEARED].gameObject.SetActive(true);
		}

		// 遷移中に受けたレスポンスのメモリ内の値を
		// 取ってくるため、fromTimeなどを調べてないと
		// Quest終了時に参戦中のものが取らない状態になるの
		// で調べるようにする
		//
		// あちこちから呼ばれ、中のSlot更新処理に頼ると
		// sqliteにアクセスしてデータを取りにいく意味をな
		// さなくなってしまうので、すでにメモリ内部にある
		// request_slotsを確認し判定する。
		for (int index = 0; index < SVO.request_slots.Count; index++)
		{
			// A slot with the same type id and request id means the quest is running; the first
			// match wins and ends the method.
			bool isBusy = SVO.request_slots[index].request_type_id == m_RequestQuestVO.request_type_id && 
				SVO.request_slots[index].request_id == m_RequestQuestVO.request_id;

			if (isBusy)
			{
				targetImages.ForEach(image =>
				{
					image.material = this.m_Monochro;
				});
				targetTexts.ForEach(text => 
				{
					text.material = this.m_Monochro;
				});
				this.m_QuestButton.enabled = false;

				this.m_RequiredTimeSeconds = (int) TimeUtil.GetRemainTimeFromNowTime(SVO.request_slots[index].to_time).TotalSeconds;
				// An end time already in the past gives zero or less, which is shown as 00:00:00
				// and never counted down.
				if (this.m_RequiredTimeSeconds <= 0)
				{
					this.m_TimeText = "00:00:00";
				}
				else
				{
					this.m_TimeText = TimeUtil.ConvertSecondToTimeString(this.m_RequiredTimeSeconds);
				}
				this.m_RequireTimeText.text = m_TimeText;

				// The busy badge is activated after the lists were built, so it keeps its own
				// material.
				m_StatusImages[QUEST_STATUS_BUSY].gameObject.SetActive(true);

				this.m_StatusImages[QUEST_STATUS_NEW].material = this.m_Monochro;
				this.m_StatusImages[QUEST_STATUS_CLEARED].material = this.m_Monochro;
				return;
			}
		}
		// 実行可能状態にセットする
		this.m_QuestButton.SetOnPointerClickCallback(this.ClickCallback, null);
		// duration_minute is cast to int before formatting, so any fraction of a minute is
		// dropped.
		m_RequireTimeText.text = TimeUtil.ConvertMinuteToTimeString((int) m_RequestQuestVO.m_request_mast_VO.duration_minute);
		targetImages.ForEach(image =>
		{
			image.material = null;
		});
		targetTexts.ForEach(text => 
		{
			text.material = null;
		});
		this.m_QuestButton.enabled = true;

		this.m_StatusImages[QUEST_STATUS_NEW].material = null;
		this.m_StatusImages[QUEST_STATUS_CLEARED].material = null;
	}

	private void ClickCallback()
	{
		// Passes request_id to the callback given to Init, which must have run before the first
		// click.
		this.m_ClickCallback(this.m_RequestQuestVO.request_id);
	}

	private void Update()
	{
		// 時間管理
		if (!this.m_QuestButton.enabled)
		{
			// Only whole seconds are counted: once 1 second has built up, the value resets to 0,
			// so 1.02 s, for example, discards the extra 0.02 s.
			this.m_ElapseTime += Time.deltaTime;
			// 秒単位で調べる。
			if(this.m_ElapseTime >= 1f && this.m_RequiredTimeSeconds > 0)
			{
				this.m_RequiredTimeSeconds--;
				this.m_TimeText = TimeUtil.ConvertSecondToTimeString(this.m_RequiredTimeSeconds);
				// カウントをゼロリセットする
				this.m_ElapseTime = 0;
			}
			this.m_RequireTimeText.text = this.m_TimeText;
		}
	}
	#endregion
}
