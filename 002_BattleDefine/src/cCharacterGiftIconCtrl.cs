/*
 * Controls one held-item slot in the gift screen's list. It shows a pooled item icon with the held
 * count, greys out and locks the slot when none are held, and otherwise reports taps to the list.
 * The slot's GameObject name must parse as an integer, because that number is what a tap reports.
 * Select and Deselect tint the icon, and UpdateInfomation refreshes the count from the current
 * item list.
 */
using UnityEngine;
using System;

/// <summary>
/// プレゼント画面のキャラリスト
/// </summary>
public class cCharacterGiftIconCtrl : MonoBehaviour
{
	//icon位置
	[SerializeField]
	private Transform m_Transform;

	//アイコンボタン
	[SerializeField]
	private ButtonCtrl m_ButtonCtrl;

	//アイコン選択状態ボックス
	[SerializeField]
	private GameObject m_MaxCountObject;

	private cItemIconController m_Icon;

	//アイテム情報
	public ItemVO m_ItemVo;

	private string m_ItemId;

    public bool m_IsLoadComplete { get; private set; }

    void OnDestroy()
    {
        if (this.m_Icon != null && SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(this.m_Icon);
            this.m_Icon = null;
        }
    }

    /// <summary>
    /// IDとタッチ時の動作を指定する
    /// </summary>
    /// <param name="a_item_id"></param>
    /// <param name="a_OnPointerClickCallback"></param>
    public void Make(string a_item_id, Action<int, Sprite> a_OnPointerClickCallback)
	{
		this.m_ItemVo = SVO.item_list.GetItemVoFromId(a_item_id);
		this.m_ItemId = a_item_id;
		//持っているのでタッチ処理追加
		if (this.m_Icon == null)
		{
			this.m_Icon = SA.m_ItemIconPoolCtrl.Request(this.m_Transform);
		}
		this.m_Icon.Initialize(4, this.m_ItemId, null, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal");
		// A missing ItemVO counts as zero held.
		int count = this.m_ItemVo == null ? 0 : this.m_ItemVo.cnt;
		if (count <= 0)
		{
			//持っていない場合
			this.m_ButtonCtrl.SetInteractive(false);
			this.m_Icon.SetDisabledColor(true);
		}
		else
		{
			//持っている場合
			this.m_ButtonCtrl.SetOnPointerClickCallback(() =>
			{
				// The index is parsed from the GameObject name on every tap, and the sprite
				// argument is always null here.
				a_OnPointerClickCallback.Invoke(int.Parse(this.gameObject.name), null);
			});
			this.m_ButtonCtrl.SetInteractive(true);
			this.m_Icon.SetDisabledColor(false);
		}

		this.SetItemCount(count);

		// This is set only by Make, so it stays false for a slot that was never made.
		this.m_IsLoadComplete = true;
	}

	//枠内の個数表示を設定する
	private void SetItemCount(int itemCount)
	{
		this.m_MaxCountObject.SetActive(false);

		//リストの個数の表示
		this.m_Icon.SetItemCount(itemCount);
	}

	//情報を更新して表示
	public void UpdateInfomation()
	{
		var item = SVO.item_list.GetItemVoFromId(this.m_ItemId);
		int now_cnt = item == null ? 0 : item.cnt;

		this.SetItemCount(now_cnt);
	}


	/// <summary>
	/// キャラクタアイコンを選択し、色を変える
	/// </summary>
	public void Select()
	{
		//色を変更
		this.m_Icon.SetColor(Color.red);
	}

	/// <summary>
	/// キャラクタアイコンの選択を解除
	/// </summary>
	public void Deselect()
	{
		// Uses the ItemVo cached by Make rather than looking the item up again.
		if (this.m_ItemVo != null && this.m_ItemVo.cnt > 0)
		{
			//色を変更
			this.m_Icon.SetColor(Color.white);
		}
		else
		{
			this.DisableSelect();
		}
	}

	/// <summary>
	/// タッチや選択を無効にする
	/// </summary>
	public void DisableSelect()
	{
		//タッチや選択を無効にする
		this.m_ButtonCtrl.enabled = false;
		// The ButtonCtrl component was disabled just above rather than made non-interactive, and
		// the icon is greyed to match.
		this.m_Icon.SetDisabledColor(true);
	}
}
