/// <summary>
/// キャラ・装備のパラメータの種類.
/// </summary>
public enum ParamType
{
	Hp = 0,
	Attack,
	Defence,
	Tech,
	Luck,
	Speed,
}
