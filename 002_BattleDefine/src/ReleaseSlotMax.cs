/// <summary>
/// キャラの絆レベルで開いている装備スロットの数.
/// 絆レベル CharaVO.TRUST_LEVEL_RELEASE_SLOT4 / 5 / 6 でそれぞれ 4 / 5 / 6 個目が開く.
/// </summary>
public enum ReleaseSlotMax
{
	FIRST = 3,
	SECOND = 4,
	THIRD = 5,
	FOURTH = 6,
}
