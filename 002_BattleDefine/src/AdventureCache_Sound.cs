/// <summary>
/// Cache entry pairing a sound file name with an integer type code.
/// </summary>
public class AdventureCache_Sound
{
	public int _iType;

	public string _filename;
}
