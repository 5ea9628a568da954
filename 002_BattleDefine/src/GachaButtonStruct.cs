/// <summary>
/// Holds one gacha button's settings: its gacha data, button type, spin mode and box-gacha state.
/// The four-argument constructor sets up a non-box, single-tier button, and IsPaidGacha reports
/// whether it costs coins.
/// </summary>
public class GachaButtonStruct
{
	public enum BoxSpinButtonType
	{
		ONE,
		TEN,
		HUNDRED
	}

	public GachaVO gachaVO;

	public GachaButtonType buttonType;

	public bool isOneSpin;

	public bool isBoxGacha;

	public int boxRemainCount;

	public GachaButtonStruct.BoxSpinButtonType boxSpinType;

	public bool isDiscount;

	public bool isFixed;

	public GachaButtonStruct()
	{
	}

	public GachaButtonStruct(GachaVO a_gachaVO, GachaButtonType a_buttonType, bool a_isOneSpin, bool a_isFixed)
	{
		this.gachaVO = a_gachaVO;
		this.buttonType = a_buttonType;
		this.isOneSpin = a_isOneSpin;
		this.isBoxGacha = false;
		this.boxRemainCount = 0;
		this.boxSpinType = GachaButtonStruct.BoxSpinButtonType.ONE;
		// a_gachaVO must not be null; the discount flag is read once here and does not follow
		// later changes to the gacha data.
		this.isDiscount = this.gachaVO.isDiscountGacha;
		this.isFixed = a_isFixed;
	}

	public bool IsPaidGacha()
	{
		return this.buttonType == GachaButtonType.SILVER_COIN_BUTTON || this.buttonType == GachaButtonType.GOLD_COIN_BUTTON;
	}
}
