/// <summary>
/// Element values run NON=0 through MU=6; COUNT equals seven, the total.
/// </summary>
public enum Element
{
	NON = 0,
	JIN,
	GI,
	REI,
	CHI,
	SHIN,
	MU,
	COUNT,
}
