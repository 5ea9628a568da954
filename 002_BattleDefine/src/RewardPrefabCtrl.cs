/*
 * Displays one reward as a tile with an icon, a treasure-box Spine animation, an optional rarity
 * badge, a count or rank stars, and a new label. The RewardBase overload of Init sets all of these
 * and then starts an icon load chosen by reward_type. The string overload only sizes the icon and
 * starts a load chosen by a one-letter item code. Every load reports to LoadSpriteCallBack, which
 * sets the sprite, forwards it to the caller's callback and raises the flag read by
 * IsLoadCompleted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardPrefabCtrl : BaseUI {
	protected RewardBase m_Reward;
	[SerializeField]
	protected Sprite[] m_Flashs;
	[SerializeField]
	protected Image m_FlashImage;

	[SerializeField]
	protected Image m_ItemImage;

	[SerializeField]
	protected GameObject m_NewText;

	[SerializeField]
	protected Text m_RewardCntText;

	[SerializeField]
	protected RarityIconCtrl m_RarityCtrl;

	protected Action<Sprite> m_CallbackLoadFinished;

	protected bool m_IsLoadComplete;

	[SerializeField]
	protected GameObject m_StarGameObject;

	[SerializeField]
	protected Transform m_StarGrid;

	[SerializeField]
	private Image m_BaseFrame;

	[SerializeField]
	private GameObject m_BoxObject;

	public int m_Index { get; private set; }

	/// <summary>
	/// icon画像のサイズ
	/// </summary>
	protected float m_IconSize;

	/// <summary>
	/// レアリティを見えるようにするか
	/// </summary>
	protected bool m_IsViewRarity;

	private Spine.AnimationState m_SpineBoxState;

	private string m_AnimType;

	/// <summary>
	/// m_IsViewRarity is reset before SetBoxImage, which sets it true for a nonzero rarity;
	/// reversing the order would always leave it false.
	/// </summary>
	public virtual void Init(RewardBase a_Reward, int a_Index, Action<Sprite> a_CallbackLoadFinished = null, float Item_ImageSize = 85)
	{
		m_Reward = a_Reward;

		m_IconSize = Item_ImageSize;

		m_CallbackLoadFinished = a_CallbackLoadFinished;

		// The icon is square; the default size gives 85 by 85.
		m_ItemImage.GetComponent<RectTransform>().sizeDelta = new Vector2(Item_ImageSize, Item_ImageSize);
		m_IsViewRarity = false;

		SetBoxImage(a_Reward);

		m_Index = a_Index;

		// The base frame stays enabled only for gold and copper coins; every other type, silver
		// coins included, hides it.
		if (a_Reward.reward_type != OutGameConst.gold_coin && a_Reward.reward_type != OutGameConst.copper_coin)
		{
			m_BaseFrame.enabled = false;
		}

		// Non-character rewards show the count with an x prefix, for example 3 as x3, or nothing
		// when the count is null.
		if (a_Reward.m_RewardType != RewardType.CHARA)
		{

			m_RewardCntText.text = a_Reward.m_RewardCount == null ? string.Empty : "x" + a_Reward.m_RewardCount;
		}
		else
		{
			// Assumes a CHARA reward is a CharaRewardVO. The loop skips i = 0, so it adds rank
			// minus one star copies: rank 4 adds 3, and rank 0 or 1 adds none.
			var charaReward = a_Reward as CharaRewardVO;
			for (var i = 0; i < charaReward.chara_rank_after; ++i)
			{
				if (i != 0)
				{
					(PrefabHolder.InstantiatePrefabTo<MonoBehaviour>(m_StarGameObject, m_StarGrid)).gameObject.SetActive(true);
				}
			}
		}

		// The label is only switched on here, never off.
		if (m_Reward.m_IsNew)
		{
			m_NewText.SetActive(true);
		}

		// The icon load is started last, after the tile's other parts are set.
		LoadSpriteFromRewardType(a_Reward);
	}

	/// <summary>
	/// This overload leaves m_Reward, m_Index, the box and the rarity badge unset.
	/// </summary>
	public virtual void Init(string a_ItemType, string a_ItemId, Action<Sprite> a_CallbackLoadFinished = null, float Item_ImageSize = 85)
	{
		m_CallbackLoadFinished = a_CallbackLoadFinished;
		m_IconSize = Item_ImageSize;
		m_ItemImage.GetComponent<RectTransform>().sizeDelta = new Vector2(Item_ImageSize, Item_ImageSize);
		LoadSpriteFromItemType(a_ItemType, a_ItemId);
	}

	public void LoadSpriteFromRewardType(RewardBase a_Reward)
	{
		// Coins load an icon named by the type string itself and other types load by reward id; an
		// unmatched type starts no load, so IsLoadCompleted stays false.
		switch (a_Reward.reward_type)
		{
			case "chara":
				ResourceUtil.LoadCharaIconSprite(a_Reward.m_RewardId, LoadSpriteCallBack, true);
				break;
			case "accessory":
				ResourceUtil.LoadAccessoryIconSprite(a_Reward.m_RewardId, LoadSpriteCallBack, true);
				break;
			case "item":
				ResourceUtil.LoadItemIconSprite(a_Reward.m_RewardId, LoadSpriteCallBack, string.Empty, true);
				break;
			case "gold_coin":
				ResourceUtil.LoadItemIconSprite(a_Reward.reward_type, LoadSpriteCallBack, string.Empty, true);
				break;
			case "silver_coin":
				ResourceUtil.LoadItemIconSprite(a_Reward.reward_type, LoadSpriteCallBack, string.Empty, true);
				break;
			case "copper_coin":
				ResourceUtil.LoadItemIconSprite(a_Reward.reward_type, LoadSpriteCallBack, string.Empty, true);
				break;
			case "soul":
				ResourceUtil.LoadItemIconSprite(a_Reward.m_RewardId, LoadSpriteCallBack, string.Empty, true);
				break;
		}
	}

	public void LoadSpriteFromItemType(string a_ItemType, string a_ItemId)
	{
		switch (a_ItemType)
		{
			case "H":
				ResourceUtil.LoadCharaIconSprite(a_ItemId, LoadSpriteCallBack, true);
				break;
			case "A":
				ResourceUtil.LoadAccessoryIconSprite(a_ItemId, LoadSpriteCallBack, true);
				break;
			case "I":
				ResourceUtil.LoadItemIconSprite(a_ItemId, LoadSpriteCallBack, string.Empty, true);
				break;
			case "G":
				ResourceUtil.LoadItemIconSprite(OutGameConst.gold_coin, LoadSpriteCallBack, string.Empty, true);
				break;
			case "C":
				ResourceUtil.LoadItemIconSprite(OutGameConst.copper_coin, LoadSpriteCallBack, string.Empty, true);
				break;
			case "S":
				ResourceUtil.LoadItemIconSprite(OutGameConst.silver_coin, LoadSpriteCallBack, string.Empty, true);
				break;
		}
	}

	protected void LoadSpriteCallBack(Sprite sprite)
	{
		Sprite spr = sprite;

		//ロード失敗時を構築
		if (m_ItemImage == null)
		{
			return;
		}
		m_ItemImage.sprite = spr;

		if (m_CallbackLoadFinished != null) m_CallbackLoadFinished(sprite);

		m_IsLoadComplete = true;
	}

	public void SetBoxVisible(bool iIs)
	{
		if (m_BoxObject != null)
		{
			m_BoxObject.SetActive(iIs);
		}
	}

	public bool IsLoadCompleted()
	{
		return m_IsLoadComplete;
	}

	private void SetBoxImage(RewardBase a_Reward)
	{
		if (a_Reward == null)
		{
			return;
		}
		SetBoxVisible(true);

		// Plays the box animation at 1.3 times normal speed.
		var spineAnimationComponent = m_BoxObject.GetComponent<SkeletonAnimation>();
		spineAnimationComponent.timeScale = 1.3f;
		m_SpineBoxState = spineAnimationComponent.state;

		// Only a nonzero rarity shows the badge, sized 80 by 80; the value must be one that
		// RarityIconCtrl accepts, or its Init throws.
		var r = GetRarity(a_Reward);
		if (r != 0)
		{
			m_IsViewRarity = true;
			m_RarityCtrl.Init(r);
			m_RarityCtrl.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
		}

		//box_rarityが指定ない場合は通常宝箱
		if (a_Reward.box_rarity == 1)
		{
			m_AnimType = "n";
		}
		else if (a_Reward.box_rarity == 2)
		{
			m_AnimType = "r";
		}
		else if (a_Reward.box_rarity == 3)
		{
			m_AnimType = "r";
		}
		else
		{
			m_AnimType = "n";
		}

		m_SpineBoxState.SetAnimation(0, "pose_" + m_AnimType, true);
	}

	public override void Open()
	{
		base.Open();

	}

	public void NewItemOpen()
	{
		m_Animator.SetTrigger("NewItem");
	}

	public void GachaOpen()
	{
		m_Animator.SetTrigger("GachaItem");
	}

	/// <summary>
	/// Reads m_Reward, which only the RewardBase overload of Init sets; gold and copper coins have
	/// their own sounds and every other type shares one.
	/// </summary>
	private void PlaySE()
	{
		//Coinの場合
		switch (m_Reward.reward_type)
		{
			case "gold_coin":
				SA.m_SoundManagerCtrl.PlaySE("se041", 1f, 1f);
				break;
			case "copper_coin":
				SA.m_SoundManagerCtrl.PlaySE("se040", 1f, 1f);
				break;
			default:
				SA.m_SoundManagerCtrl.PlaySE("se039", 1f, 1f);
				break;
		}
	}

	/// <summary>
	/// Accessories report their own rarity, and items report the rarity from the item master looked
	/// up by item_id; every other type gives 0, meaning no badge.
	/// </summary>
	public int GetRarity(RewardBase a_Reward)
	{
		switch (a_Reward.reward_type)
		{
			case "chara":
				break;
			case "accessory":
				var a = a_Reward as AccessoryRewardVO;
				return (int)a.m_Rarity;
			case "item":
				ItemRewardVO i = a_Reward as ItemRewardVO;
				item_mast_VO iv = item_mast_Proxy.GetItemMasterFromID(i.item_id);
				return (int)iv.rarity;
			case "gold_coin":
				break;
			case "copper_coin":
				break;
			case "soul":
				break;
		}

		return 0;
	}

	protected override void Update()
	{
		if (m_FlashImage != null)
		{
			// Turns one degree per frame about the z axis, so the spin speed follows the frame
			// rate.
			m_FlashImage.transform.Rotate(Vector3.forward, 1);
		}
		base.Update();

	}

	private void OnDestroy()
	{
		m_StarGameObject = null;
	}
}
