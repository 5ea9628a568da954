/*
 * Drives one favorite-character card. SetContentType fixes which favorite slot the card stands
 * for, choosing the slot icon for both the filled and the empty view and the large or small
 * background. SetCharacter then fills the card from a CharaVO or switches it to the empty view.
 * The bust-up image loads asynchronously, so a loading image stays on until LoadTextureCallback
 * swaps the picture in. A click on the card's button reports the stored slot through
 * m_OnClickFavoriteCallback, and OnDestroy clears the images before releasing the serialized
 * sprite arrays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserInfoFavoriteContentCtrl : MonoBehaviour
{
	/// <summary>
	/// Set by the owning page and invoked with this card's slot; while it is null, clicks do
	/// nothing.
	/// </summary>
	public Action<FavoriteCharaIndex> m_OnClickFavoriteCallback;

	[SerializeField]
	private Image m_BgImage;

	[SerializeField]
	private Image m_MaskImage;

	/// <summary>
	/// Index 0 is the large background and index 1 the small one; SetContentSize picks between
	/// them.
	/// </summary>
	[SerializeField]
	private Sprite[] m_BgSpriteArray;

	[SerializeField]
	private GameObject m_DisplayObject;

	[SerializeField]
	private Image m_CharaImage;

	[SerializeField]
	private Image m_LoadingImage;

	[SerializeField]
	private Image m_BgGradation;

	[SerializeField]
	private Image m_StatusBg;

	[SerializeField]
	private Image m_RarityFrame;

	/// <summary>
	/// SetRarity indexes this: 1 for UR, and 0 for SR or any other rarity. m_RarityIconSpriteArray
	/// uses the same indices.
	/// </summary>
	[SerializeField]
	private Sprite[] m_RarityFrameSpriteArray;

	[SerializeField]
	private Image m_RarityIcon;

	[SerializeField]
	private Sprite[] m_RarityIconSpriteArray;

	[SerializeField]
	private Text m_LvLabel;

	[SerializeField]
	private Text m_LvNumber;

	[SerializeField]
	private Text m_TotalLabel;

	[SerializeField]
	private Text m_TotalNumber;

	[SerializeField]
	private GameObject m_EmptyObject;

	/// <summary>
	/// Slot icon on the filled card. m_EmptySymbol always receives the same icon call on the empty
	/// view, so the two stay in step.
	/// </summary>
	[SerializeField]
	private UserInfoFavoriteContentCtrl.ContentIcon m_ContentIcon = new UserInfoFavoriteContentCtrl.ContentIcon();

	[SerializeField]
	private UserInfoFavoriteContentCtrl.ContentIcon m_EmptySymbol = new UserInfoFavoriteContentCtrl.ContentIcon();

	[SerializeField]
	private ButtonCtrl m_ButtonCtrl;

	/// <summary>
	/// MAX means no slot has been assigned yet. SetContentType never stores MAX, so once a slot is
	/// set it stays a real slot.
	/// </summary>
	private FavoriteCharaIndex m_FavoriteCharaIndex = FavoriteCharaIndex.MAX;

	private void Awake()
	{
		// The button is wired once here. The handler reads m_FavoriteCharaIndex only when clicked,
		// so a later SetContentType still changes what gets reported.
		this.m_ButtonCtrl.SetOnPointerClickCallback(new Action(this.OnClickButtonCallBack), null);
		this.m_LvLabel.text = text_mast_Proxy.Get_string("USER_INFO_FAVORITE_LV");
		this.m_TotalLabel.text = text_mast_Proxy.Get_string("USER_INFO_FAVORITE_TOTAL");
	}

	private void OnDestroy()
	{
		// Each image drops its sprite before the arrays behind it are released, so nothing on
		// screen still points into them.
		this.m_CharaImage.sprite = null;
		this.m_RarityFrame.sprite = null;
		MemUtil.SafeReleaseSprite(this.m_RarityFrameSpriteArray);
		this.m_RarityIcon.sprite = null;
		MemUtil.SafeReleaseSprite(this.m_RarityIconSpriteArray);
		this.m_ContentIcon.ReleaseSprite();
		this.m_EmptySymbol.ReleaseSprite();
	}

	private void SetContentSize(bool isLage)
	{
		// Example: isLage true gives index 0 and false gives 1. The mask takes the same sprite so
		// its shape matches the background, but only the background is resized to native size.
		int bgSpriteIndex = (!isLage) ? 1 : 0;
		this.m_BgImage.sprite = this.m_BgSpriteArray[bgSpriteIndex];
		this.m_MaskImage.sprite = this.m_BgSpriteArray[bgSpriteIndex];
		this.m_BgImage.SetNativeSize();
	}

	public void SetContentType(FavoriteCharaIndex favoriteCharaIndex)
	{
		// MAX is ignored, and the card keeps its previous slot, icons and size.
		if (favoriteCharaIndex == FavoriteCharaIndex.MAX)
		{
			return;
		}
		this.m_FavoriteCharaIndex = favoriteCharaIndex;
		// Only MAIN and SUB_DEFAULT get the large background.
		bool isLage = this.m_FavoriteCharaIndex == FavoriteCharaIndex.MAIN || this.m_FavoriteCharaIndex == FavoriteCharaIndex.SUB_DEFAULT;
		Element element = this.m_FavoriteCharaIndex.ToElement();
		CharacterType characterType = this.m_FavoriteCharaIndex.ToCharacterType();
		// The checks run in this order, so MAIN and SUB_DEFAULT win over any element or character
		// type the slot maps to. A slot with neither keeps whatever icon it had before.
		if (this.m_FavoriteCharaIndex == FavoriteCharaIndex.MAIN)
		{
			this.m_ContentIcon.SetFavoriteIcon();
			this.m_EmptySymbol.SetFavoriteIcon();
		}
		else if (this.m_FavoriteCharaIndex == FavoriteCharaIndex.SUB_DEFAULT)
		{
			this.m_ContentIcon.SetDefaultIcon();
			this.m_EmptySymbol.SetDefaultIcon();
		}
		else if (element != Element.NON)
		{
			this.m_ContentIcon.SetElementIcon(element);
			this.m_EmptySymbol.SetElementIcon(element);
		}
		else if (characterType != CharacterType.UNDEFINED)
		{
			this.m_ContentIcon.SetCharaTypeIcon(characterType);
			this.m_EmptySymbol.SetCharaTypeIcon(characterType);
		}
		this.SetContentSize(isLage);
	}

	public void SetCharacter(CharaVO charaVO)
	{
		// A null charaVO shows the empty view and returns before any text or image changes, so the
		// hidden display keeps the previous character's values.
		bool hasChara = charaVO != null;
		this.m_DisplayObject.SetActive(hasChara);
		this.m_EmptyObject.SetActive(!hasChara);
		if (!hasChara)
		{
			return;
		}
		// This call comes before m_chara_mast_VO is read for the rarity; keep that order.
		charaVO.GetClientMaster();
		this.SetRarity((RarityType)charaVO.m_chara_mast_VO.rarity);
		this.SetElement(charaVO.element);
		// The old picture is hidden and the loading image shown until LoadTextureCallback runs.
		this.m_CharaImage.enabled = false;
		this.m_LoadingImage.enabled = true;
		string charaId = charaVO.chara_id;
		string imageCharaId = charaVO.chara_id;
		// When costume_id passes this check, it replaces chara_id for both the image and the
		// position lookup. chara_id is still passed as the first load argument.
		if (!StringExtension.IsNullOrNullStringOrEmpty(charaVO.costume_id))
		{
			imageCharaId = charaVO.costume_id;
		}
		ResourceUtil.LoadBustupCharaImage(charaId, imageCharaId, new Action<Texture2D>(this.LoadTextureCallback));
		// With no position record the image sits at anchored (0, 0). Otherwise favorite_position
		// gives x at index 0 and y at index 1.
		Vector2 anchoredPosition = Vector2.zero;
		chara_image_position_mast_VO chara_image_position_mast_VO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(imageCharaId);
		if (chara_image_position_mast_VO != null)
		{
			anchoredPosition.x = chara_image_position_mast_VO.favorite_position[0];
			anchoredPosition.y = chara_image_position_mast_VO.favorite_position[1];
		}
		this.m_CharaImage.rectTransform.anchoredPosition = anchoredPosition;
		this.m_LvNumber.text = charaVO.level.ToString();
		this.m_TotalNumber.text = charaVO.current_total.ToString();
	}

	private void SetRarity(RarityType rarity)
	{
		// Any rarity other than SR or UR keeps index 0, which is the SR frame and icon. Its status
		// background gets default(Color), which is fully transparent.
		int spriteIndex = 0;
		Color color = default(Color);
		switch (rarity)
		{
		case RarityType.SR:
			spriteIndex = 0;
			color = OutGameConst.UserInfo.BG_COLOR_CODE_SR.ToColor();
			break;
		case RarityType.UR:
			spriteIndex = 1;
			color = OutGameConst.UserInfo.BG_COLOR_CODE_UR.ToColor();
			break;
		}
		this.m_RarityFrame.sprite = this.m_RarityFrameSpriteArray[spriteIndex];
		this.m_RarityIcon.sprite = this.m_RarityIconSpriteArray[spriteIndex];
		this.m_StatusBg.color = color;
	}

	private void SetElement(Element elemnt)
	{
		// An element outside the five cases leaves the gradation fully transparent.
		Color color = default(Color);
		switch (elemnt)
		{
		case Element.JIN:
			color = OutGameConst.UserInfo.BG_COLOR_CODE_JIN.ToColor();
			break;
		case Element.GI:
			color = OutGameConst.UserInfo.BG_COLOR_CODE_GI.ToColor();
			break;
		case Element.REI:
			color = OutGameConst.UserInfo.BG_COLOR_CODE_REI.ToColor();
			break;
		case Element.CHI:
			color = OutGameConst.UserInfo.BG_COLOR_CODE_CHI.ToColor();
			break;
		case Element.SHIN:
			color = OutGameConst.UserInfo.BG_COLOR_CODE_SHIN.ToColor();
			break;
		}
		this.m_BgGradation.color = color;
	}

	private void LoadTextureCallback(Texture2D texture)
	{
		// Pivot (0, 0.5) anchors the sprite at its left edge, vertically centred. A null texture
		// hides the image object instead, and either way the loading image is turned off.
		if (texture != null)
		{
			this.m_CharaImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0f, 0.5f));
			this.m_CharaImage.gameObject.SetActive(true);
		}
		else
		{
			this.m_CharaImage.gameObject.SetActive(false);
		}
		this.m_CharaImage.enabled = true;
		this.m_LoadingImage.enabled = false;
	}

	public void SetButtonActive(bool isActive)
	{
		this.m_ButtonCtrl.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Reports MAX if SetContentType never accepted a slot.
	/// </summary>
	private void OnClickButtonCallBack()
	{
		if (this.m_OnClickFavoriteCallback != null)
		{
			this.m_OnClickFavoriteCallback(this.m_FavoriteCharaIndex);
		}
	}

	/// <summary>
	/// One slot-icon image plus the sprites it may show. m_PositionArray holds one position per
	/// icon kind: 0 favorite, 1 element, 2 default, 3 character type.
	/// </summary>
	[Serializable]
	private class ContentIcon
	{
		[SerializeField]
		private Image m_IconImage;

		[SerializeField]
		private Vector2[] m_PositionArray;

		[SerializeField]
		private Sprite m_FavoriteSprite;

		[SerializeField]
		private Sprite m_DefaultSprite;

		[SerializeField]
		private Sprite[] m_ElementSpriteArray;

		[SerializeField]
		private Sprite[] m_CharaTypeSpriteArray;

		private void SetIcon(Sprite sprite, Vector2 position)
		{
			this.m_IconImage.sprite = sprite;
			// Native size is applied before positioning, so each sprite keeps its own dimensions
			// at its slot position.
			this.m_IconImage.SetNativeSize();
			this.m_IconImage.rectTransform.anchoredPosition = position;
		}

		public void SetFavoriteIcon()
		{
			this.SetIcon(this.m_FavoriteSprite, this.m_PositionArray[0]);
		}

		public void SetDefaultIcon()
		{
			this.SetIcon(this.m_DefaultSprite, this.m_PositionArray[2]);
		}

		public void SetElementIcon(Element element)
		{
			// Example: Element.REI maps to sprite 2 at position 1. An unlisted element falls back
			// to sprite 0.
			int spriteIndex = 0;
			switch (element)
			{
			case Element.JIN:
				spriteIndex = 0;
				break;
			case Element.GI:
				spriteIndex = 1;
				break;
			case Element.REI:
				spriteIndex = 2;
				break;
			case Element.CHI:
				spriteIndex = 3;
				break;
			case Element.SHIN:
				spriteIndex = 4;
				break;
			}
			this.SetIcon(this.m_ElementSpriteArray[spriteIndex], this.m_PositionArray[1]);
		}

		public void SetCharaTypeIcon(CharacterType charaType)
		{
			// Example: CharacterType.BOW maps to sprite 5 at position 3. An unlisted type falls
			// back to sprite 0.
			int spriteIndex = 0;
			switch (charaType)
			{
			case CharacterType.NORMAL:
				spriteIndex = 0;
				break;
			case CharacterType.SPEED:
				spriteIndex = 1;
				break;
			case CharacterType.DAMAGE:
				spriteIndex = 2;
				break;
			case CharacterType.AREA:
				spriteIndex = 3;
				break;
			case CharacterType.LANCE:
				spriteIndex = 4;
				break;
			case CharacterType.BOW:
				spriteIndex = 5;
				break;
			}
			this.SetIcon(this.m_CharaTypeSpriteArray[spriteIndex], this.m_PositionArray[3]);
		}

		public void ReleaseSprite()
		{
			// The image is cleared before the arrays it may point into are released.
			this.m_IconImage.sprite = null;
			this.m_FavoriteSprite = null;
			this.m_DefaultSprite = null;
			MemUtil.SafeReleaseSprite(this.m_ElementSpriteArray);
			MemUtil.SafeReleaseSprite(this.m_CharaTypeSpriteArray);
		}
	}
}
