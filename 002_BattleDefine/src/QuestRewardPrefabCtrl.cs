/*
 * Shows a reward icon cell on top of RewardPrefabCtrl. Each Init sets the icon size, registers
 * OnFinishLoaded as the load-finished callback, and starts a sprite load by reward or by item
 * type. OnFinishLoaded swaps the loading UI for the icon. Only the RewardBase overload hides the
 * cell on null input and turns the loading UI on.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestRewardPrefabCtrl : RewardPrefabCtrl
{
	[SerializeField]
	private RectTransform m_BackGroundImage;
	[SerializeField]
	private GameObject m_LoadingUI;	// ローディング部分
	[SerializeField]
	private Image m_BackGround; // 背景の白い部分
	[SerializeField]
	private Color m_DisabledImageColor;	// 無効状態で使用する色
	[SerializeField]
	private Color m_OriginalImageColor;	// 通常状態で使用する色
	[SerializeField]
	private float m_Item_ImageSize = 40;	// アイテムの画像サイズ


	/// <summary>
	/// A null reward hides the whole cell, so a missing reward leaves no empty frame.
	/// </summary>
	public virtual void Init(RewardBase a_BaseReward)
	{
		if (a_BaseReward == null)
		{
			this.gameObject.SetActive(false);
			return;
		}

		if (this.gameObject.activeInHierarchy == false)
		{
			this.gameObject.SetActive(true);
		}

		this.m_ItemImage.gameObject.SetActive(false);
		this.m_LoadingUI.SetActive(true);

		m_IconSize = m_Item_ImageSize;

		this.m_CallbackLoadFinished = OnFinishLoaded;
		this.m_ItemImage.GetComponent<RectTransform>().sizeDelta = new Vector2(m_Item_ImageSize, m_Item_ImageSize);
		// アイテムタイプを元に読み込みをする
		LoadSpriteFromRewardType(a_BaseReward);
	}

	/// <summary>
	/// Uses 85 by default instead of the serialized 40, and leaves the cell's active state and
	/// loading UI as they are.
	/// </summary>
	public void Init(string a_ItemType, string a_ItemId, float Item_ImageSize = 85)
	{
		this.m_CallbackLoadFinished = OnFinishLoaded;
		m_IconSize = Item_ImageSize;
		this.m_ItemImage.GetComponent<RectTransform>().sizeDelta = new Vector2(Item_ImageSize, Item_ImageSize);
		// アイテムタイプを元に読み込みをする
		LoadSpriteFromItemType(a_ItemType, a_ItemId);
	}

	/**
	 * 背景のサイズを変更する.
	 * @param iSize
	 */
	public void SetBackGroundSize(float iSize)
	{
		if(this.m_BackGroundImage!=null)
		{
			this.m_BackGroundImage.sizeDelta = new Vector2(iSize, iSize);
		}
	}

	/// <summary>
	/// Returns the size set by the last Init, which is 0 or unset before any Init runs.
	/// </summary>
	public float GetItemImageSize()
	{
		return m_IconSize;
	}

	void OnFinishLoaded(Sprite sprite)
	{
		this.m_LoadingUI.SetActive(false);
		this.m_ItemImage.gameObject.SetActive(true);
	}


	/// <summary>
	/// 色の切り替え
	/// </summary>
	/// <param name="isDisabled">trueの場合は無効状態の色、
	/// falseの場合は通常の色</param>
	public void SetDisabledColor(bool isDisabled)
	{
		// The background and the icon always receive the same color.
		this.m_BackGround.color = isDisabled ? m_DisabledImageColor : m_OriginalImageColor;
		this.m_ItemImage.color = isDisabled ? m_DisabledImageColor : m_OriginalImageColor;
	}
}
