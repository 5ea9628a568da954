/// <summary>
/// Character param type.
/// </summary>
public enum CharacterParamType
{
	/// <summary>
	/// The attack.
	/// </summary>
	Attack = 1,

	/// <summary>
	/// The defence.
	/// </summary>
	Defence = 2,

	/// <summary>
	/// The hp.
	/// </summary>
	Hp = 3,

	/// <summary>
	/// The tech.
	/// </summary>
	Tech = 4,

	/// <summary>
	/// The luck.
	/// </summary>
	Luck = 5,

	/// <summary>
	/// The speed.
	/// </summary>
	Speed = 6,

	/// <summary>
	/// The leader.
	/// </summary>
	Leader = 100
}
