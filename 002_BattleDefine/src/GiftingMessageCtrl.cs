/*
 * Runs the gifting message scene: a three-line adventure-style message window with typed-out text,
 * a full-screen tap button, and a row of reusable drop boxes that show the items in
 * SVO.m_GiftingResponseVo.return_gift. Callers set text with one of the SetMessage methods, call
 * MessageOpen, and then drive UpdateTextSending until the text finishes and the go-next marker
 * opens. The public IsDropItemBox flags and DropItemBoxIndex values are shared with the caller,
 * which sets them while boxes appear or open. OnClick checks them so that a tap first completes
 * whatever is in progress before m_ClickCallback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GiftingMessageCtrl : MonoBehaviour
{
	[SerializeField]
	public ButtonCtrl m_ButtonCtrl;

	[SerializeField]
	private AdventureMessageWindowCtrl m_AdventureMessageWindowCtrl;

	[SerializeField]
    public GoNextCtrl m_GoNextCtrl;

	[SerializeField]
	private Image m_Background;

    [SerializeField]
    private GameObject m_MessageWindowParent;

	[SerializeField]
	private List<DropItemCtrl> m_DropItemCtrlList;

	//IPhoneX対応用
	[SerializeField, Space(5), Header("IPhoneX対応用")]
	private GameObject m_IPhoneXBottomFrame;

	/// <summary>
	/// Invoked on a tap only when no text, box reveal or box opening is in progress. It must be set
	/// with SetCallback before such a tap.
	/// </summary>
	private Action m_ClickCallback;

	private string m_Message1 = string.Empty;
	private string m_Message2 = string.Empty;
	private string m_Message3 = string.Empty;

	public int DropItemCtrlListCount { get { return this.m_DropItemCtrlList.Count; } }
	/// <summary>
	/// True from MessageOpen until the text send reports that it has finished.
	/// </summary>
	public bool isPlay { get; private set; }

	public bool IsDropItemBoxShowing { get; set; }
	public bool IsDropItemBoxOpening { get; set; }
	public int DropItemBoxIndex { get; set; }
	public int DropItemBoxIndexStart { get; set; }
	public int DropItemBoxIndexEnd { get; set; }

	private void Awake()
	{
		// Every tap on the full-screen button goes through OnClick, and all drop boxes start
		// hidden.
		this.m_ButtonCtrl.SetOnPointerClickCallback(this.OnClick);
		this.SetActiveGiftItemDisplayAll(false);

		//IPhoneX対応用
		this.m_IPhoneXBottomFrame.SetActive(false);
	}

	public void Init(bool isBackground = false)
	{
        // The message window, tap button and background are shown or hidden together by
        // isBackground.
        this.m_MessageWindowParent.SetActive(isBackground);
        this.m_ButtonCtrl.gameObject.SetActive(isBackground);
        
        this.m_Background.enabled = isBackground;
		this.m_GoNextCtrl.mfCloseRq();
		this.isPlay = false;
	}

	public void SetCallback(Action action)
	{
		this.m_ClickCallback = action;
	}

    public void SetMessages(string message, string message2 = "", string message3 = "")
    {
		this.m_AdventureMessageWindowCtrl.mfSetTalkName(ScriptCommandConst.Talker.chara, SVO.on_view_chara.m_chara_mast_VO.chara_name);//ユーザーの指定したキャラ名で表示する
		this.SplitMessage(message);
		this.m_Message3 = message3;
    }

	/// <summary>
	/// メッセージを分割する
	/// </summary>
	/// <param name="message"></param>
	private void SplitMessage(string message)
	{
		this.m_Message1 = string.Empty;
		this.m_Message2 = string.Empty;

		var chars = message.ToCharArray();
		var nextMessage = false;

		for (int i = 0; i < chars.Length; i++)
		{
			if (i < chars.Length - 1)
			{
				if (chars[i] == '\\')
				{
					nextMessage = true;
					i += 2;
				}
			}

			// The skip can step past the end when a backslash is second to last. For example, with
			// a, b, backslash, n, i becomes 4, which equals the length, so nothing is appended.
			if (i >= chars.Length)
			{
				continue;
			}

			if (nextMessage)
			{
				this.m_Message2 += chars[i];
			}
			else
			{
				this.m_Message1 += chars[i];
			}
		}
	}

    public void SetMessageGifting(string message, string message2 = "")
    {
		// The monologue talker with no name is used for gifting and level-up narration.
		this.m_AdventureMessageWindowCtrl.mfSetTalkName(ScriptCommandConst.Talker.monologue, null);
		this.m_Message1 = message;
		this.m_Message2 = message2;
		this.m_Message3 = string.Empty;
    }

    public void SetMessageLevelup(string beforeLevel, string afterLevel)
    {
		this.m_AdventureMessageWindowCtrl.mfSetTalkName(ScriptCommandConst.Talker.monologue, null);
		// The first level-up template receives beforeLevel and afterLevel as format arguments 0
		// and 1.
		string befor = string.Format(text_mast_Proxy.Get_string("CHARACTER_GIFT_LEVELUP_TEXT_ONE"), beforeLevel, afterLevel);
        string after = text_mast_Proxy.Get_string("CHARACTER_GIFT_LEVELUP_TEXT_TWO");
        this.m_Message1 = befor;
        this.m_Message2 = after;
		this.m_Message3 = string.Empty;
	}

	public void MessageOpen()
	{
		this.m_AdventureMessageWindowCtrl.mfClearMessageAll();
       
        this.m_MessageWindowParent.SetActive(true);
        this.m_ButtonCtrl.gameObject.SetActive(true);
		this.m_Background.enabled = true;
		this.isPlay = true;
		var content1 = false;
		var content2 = false;
		var content3 = false;
		// Each line is activated only when its text is non-empty, so unused lines stay hidden.
		content1 = !string.IsNullOrEmpty(this.m_Message1);
		content2 = !string.IsNullOrEmpty(this.m_Message2);
		content3 = !string.IsNullOrEmpty(this.m_Message3);

		this.m_AdventureMessageWindowCtrl.mfSetMessageActive(0, content1, content1);
		this.m_AdventureMessageWindowCtrl.mfSetMessage(0, this.m_Message1, string.Empty);

		this.m_AdventureMessageWindowCtrl.mfSetMessageActive(1, content2, content2);
		this.m_AdventureMessageWindowCtrl.mfSetMessage(1, this.m_Message2, string.Empty);

		this.m_AdventureMessageWindowCtrl.mfSetMessageActive(2, content3, content3);
		this.m_AdventureMessageWindowCtrl.mfSetMessage(2, this.m_Message3, string.Empty);
	}

	public void UpdateTextSending(bool isSkip = false)
	{
		bool textSendEnd = false;

		// TextSending returns true once the text has fully appeared. With isSkip true, it is asked
		// to finish at once.
		textSendEnd = this.m_AdventureMessageWindowCtrl.TextSending(isSkip);
		if (textSendEnd)
		{
			this.isPlay = false;
			this.m_GoNextCtrl.mfOpenRq();
		}

		// A tap that skips the text also completes a pending box reveal or, failing that, a
		// pending box opening.
		if (this.IsDropItemBoxShowing)
		{
			this.SetActiveGiftItemDisplayAll(true);
			this.IsDropItemBoxShowing = false;
		}
		else if (this.IsDropItemBoxOpening)
		{
			this.BoxOpenItemAnimationSkipAll();
			this.IsDropItemBoxOpening = false;
		}
	}

	//プレゼント獲得アイテムはここから
	public void SetActiveGiftItemDisplayAll(bool isActive)
	{
		// Boxes 0 to DropItemBoxIndexEnd - 1 are filled from the matching return_gift entries.
		// DropItemBoxIndexEnd must therefore not exceed either the box list count or the response
		// count.
		if (isActive)
		{
			//プレゼント獲得BOXを表示
			for (int i = 0; i < this.DropItemBoxIndexEnd; i++)
			{
				this.m_DropItemCtrlList[i].gameObject.SetActive(true);

				int countText = SVO.m_GiftingResponseVo.return_gift[i].m_RewardCount.Value;
				this.m_DropItemCtrlList[i].Init(SVO.m_GiftingResponseVo.return_gift[i], countText);
				this.m_DropItemCtrlList[i].Reset();
			}
		}
		else
		{
			//プレゼント獲得BOX削除（使いまわしの為に３）
			for (int i = 0; i < this.m_DropItemCtrlList.Count; i++)
			{
				// Every box in the list is cleared, not only the ones shown, so the list can be
				// reused.
				this.m_DropItemCtrlList[i].Init(null, 1);
				this.m_DropItemCtrlList[i].Hide();
				this.m_DropItemCtrlList[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// アイテム獲得BOXの表示
	/// </summary>
	/// <param name="boxIndex">アイテム獲得BOXのリストインデックス</param>
	/// <param name="responseIndex">レスポンス結果のインデックス</param>
	public void SetActiveGiftItemDisplay(int boxIndex, int responseIndex)
	{
		// Out-of-range indexes are ignored rather than thrown.
		if (boxIndex < this.m_DropItemCtrlList.Count &&
			responseIndex < SVO.m_GiftingResponseVo.return_gift.Count)
		{
			this.m_DropItemCtrlList[boxIndex].gameObject.SetActive(true);

			int countText = SVO.m_GiftingResponseVo.return_gift[responseIndex].m_RewardCount.Value;
			this.m_DropItemCtrlList[boxIndex].Init(SVO.m_GiftingResponseVo.return_gift[responseIndex], countText);
			this.m_DropItemCtrlList[boxIndex].Reset();
		}
	}

	/// <summary>
	/// アイテム獲得BOXを指定数表示して、非表示にする
	/// </summary>
	/// <param name="showCnt"></param>
	public void SetActiveAndHideGiftItem(int showCnt)
	{
		// Shows the first showCnt boxes with no reward and in their hidden state. showCnt must not
		// exceed the list count.
		for (int i = 0; i < showCnt; i++)
		{
			this.m_DropItemCtrlList[i].Init(null, 1);
			this.m_DropItemCtrlList[i].Hide();
			this.m_DropItemCtrlList[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// スキップの時のアイテム獲得BOXアニメーション
	/// </summary>
	public void BoxOpenItemAnimationSkipAll()
	{
		if (this.m_DropItemCtrlList != null)
		{
			// For each box up to DropItemBoxIndexEnd, the skip plays one open sound, jumps the box
			// to its end state, and calls RemoveSpainStateCompleteCallback on it.
			for (int i = 0; i < this.DropItemBoxIndexEnd; i++)
			{
				//get rarity
				//N = 1, R = 2, SR = 3;
				if (SVO.m_GiftingResponseVo.return_gift[i].box_rarity == 3)
				{
					SA.m_SoundManagerCtrl.PlaySE(OutGameConst.treasureBoxOpenSE_Rare);
				}
				else
				{
					SA.m_SoundManagerCtrl.PlaySE(OutGameConst.treasureBoxOpenSE_Normal);
				}

				this.m_DropItemCtrlList[i].Skip();
				this.m_DropItemCtrlList[i].RemoveSpainStateCompleteCallback();
			}
		}
	}

	/// <summary>
	/// アイテムBOXアニメーション
	/// </summary>
	/// <param name="index"></param>
	public void BoxOpenItemAnimation(int index)
	{
		if (this.m_DropItemCtrlList != null)
		{
			//get rarity
			//N = 1, R = 2, SR = 3;
			if (SVO.m_GiftingResponseVo.return_gift[index].box_rarity == 3)
			{
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.treasureBoxOpenSE_Rare);
			}
			else
			{
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.treasureBoxOpenSE_Normal);
			}

			this.m_DropItemCtrlList[index].Open();
		}
	}

	private void OnClick()
	{
		// Taps are handled in priority order: finish the text, reveal all boxes, skip box opening,
		// and only then run the caller's callback.
		if (this.isPlay)
		{
			this.UpdateTextSending(true);
		}
		else if (this.IsDropItemBoxShowing)
		{
			this.SetActiveGiftItemDisplayAll(true);
			this.IsDropItemBoxShowing = false;
		}
		else if (this.IsDropItemBoxOpening)
		{
			this.BoxOpenItemAnimationSkipAll();
			this.IsDropItemBoxOpening = false;
		}
		else
		{
			this.m_ClickCallback.Invoke();
		}
	}

	public bool IsMessageWindowParentActive()
	{
		return this.m_MessageWindowParent.activeSelf;
	}

	public bool IsLoadCompleteDropBox(int index)
	{
		if (this.m_DropItemCtrlList != null)
		{
			if (index < this.m_DropItemCtrlList.Count)
			{
				return this.m_DropItemCtrlList[index].IsLoadComplete;
			}
		}

		return false;
	}

	public bool IsOpenDropBox(int index)
	{
		if (this.m_DropItemCtrlList != null)
		{
			if (index < this.m_DropItemCtrlList.Count)
			{
				return this.m_DropItemCtrlList[index].IsOpen();
			}
		}

		return false;
	}

	public void SetDropBoxOpenCompleteCallback(int index, Action<string> callback)
	{
		if (this.m_DropItemCtrlList != null)
		{
			if (index < this.m_DropItemCtrlList.Count)
			{
				this.m_DropItemCtrlList[index].SetOnOpenCompleteCallBack(callback);
			}
		}
	}

	public bool IsEndAllDropBoxReference()
	{
		// Returns true once the caller has advanced DropItemBoxIndex to or past
		// DropItemBoxIndexEnd, for example index 3 with end 3.
		return this.DropItemBoxIndex >= this.DropItemBoxIndexEnd;
	}
}
