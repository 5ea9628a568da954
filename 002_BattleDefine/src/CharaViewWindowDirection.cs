/// <summary>
/// Layout options for the character view window: two vertical, one horizontal.
/// </summary>
public enum CharaViewWindowDirection
{
	Vertical_From_Orientation_Right,
	Vertical_From_Orientation_Left,
	Horizontal
}
