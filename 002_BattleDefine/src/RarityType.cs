/// <summary>
/// レアリティ. マスターの rarity の値 (10 刻み) をそのまま持つ.
/// </summary>
public enum RarityType
{
	NON = 0,
	NONE = NON,
	N = 10,
	R = 20,
	SR = 30,
	UR = 40,
}
