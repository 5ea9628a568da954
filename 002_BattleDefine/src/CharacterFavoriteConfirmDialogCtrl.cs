/*
 * Shows a dialog for a favorite character. Awake sets the fixed title and description, Setup looks
 * the character up by id in SVO.chara_list and shows it with a pooled icon, and SetButtonCallback
 * wires the close button. The pooled icon is requested once, reused across Setup calls, and
 * returned to the pool in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お気に入りの確認ダイアログ.
/// キャラ編成で外す時に発生するダイアログ
/// </summary>
public class CharacterFavoriteConfirmDialogCtrl : BaseDialogCtrl
{
	/// <summary>
	/// タイトル.
	/// </summary>
	[SerializeField]
	private Text m_DialogTitle;

	/// <summary>
	/// 閉じるボタン.
	/// </summary>
	[SerializeField]
	private ButtonCtrl m_CloseButtonCtrl;

	/// <summary>
	/// 説明.
	/// </summary>
	[SerializeField]
	private Text m_Description;

	/// <summary>
	/// アイコンの親オブジェクト.
	/// </summary>
	[SerializeField]
	private Transform m_IconParent;

	/// <summary>
	/// キャラアイコンプール用コントローラ.
	/// </summary>
	private cItemIconController m_CharaPoolIconCtrl;

	/// <summary>
	/// 退避時.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_CharaPoolIconCtrl != null
		&& SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(this.m_CharaPoolIconCtrl);
			this.m_CharaPoolIconCtrl = null;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.m_DialogTitle.text = text_mast_Proxy.Get_string("CHARACTER_INFO_DIALOG_FAVORITE_DIALOG_TITLE");
		this.m_Description.text = text_mast_Proxy.Get_string("CHARACTER_INFO_FAVORITE_DIALOG_INSETABLE");
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="id">表示するキャラのID.</param>
	public void Setup(string id)
	{
		CharaVO _CharaVO = null;

		// A linear search that stops at the first character whose chara_id matches.
		for (int i = 0; i < SVO.chara_list.chara.Count; i++)
		{
			if (id == SVO.chara_list.chara[i].chara_id)
			{
				_CharaVO = SVO.chara_list.chara[i];
				break;
			}
		}

		if (this.m_CharaPoolIconCtrl == null)
		{
			this.m_CharaPoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(this.m_IconParent);
		}

		bool is_busy = _CharaVO.is_busy;
		bool is_salvage = _CharaVO.is_salvage;
		CharacterStatusType statusType = CharacterStatusType.None;
		if (is_busy == true)
		{
			statusType = CharacterStatusType.Party;
		}

		// The salvage status overrides the party status, so a character that is both busy and
		// salvage shows Request.
		if (is_salvage == true)
		{
			// 回収予約なら、無視して回収予約を優先.
			statusType = CharacterStatusType.Request;
		}

		this.m_CharaPoolIconCtrl.Initialize(
			0,
			_CharaVO.chara_id,
			null,
			(RarityType)(int)_CharaVO.m_chara_mast_VO.rarity,
			_CharaVO.element,
			_CharaVO.m_CharacterType,
			statusType,
			string.Empty,
			"normal",
			false);
	}

	/// <summary>
	/// 閉じるボタンのコールバックを設定.
	/// </summary>
	/// <param name="callback">押されたときに実行するコールバック.</param>
	public void SetButtonCallback(System.Action callback)
	{
		// Unlike the other dialogs, this one gives the close button a label, taken from the
		// TEXT_CLOSE master string.
		this.m_CloseButtonCtrl.SetOnPointerClickCallback(callback, text_mast_Proxy.Get_string("TEXT_CLOSE"));
	}
}
