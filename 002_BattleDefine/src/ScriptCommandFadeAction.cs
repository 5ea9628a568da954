/*
 * Parses a fade command: the action name selects the FadeType, and time, color and count are read
 * from the argument dictionary, with color kept as a raw string.
 */
using System.Collections.Generic;

public class ScriptCommandFadeAction : ScriptCommandAction
{
    private const string _STR_TIME = "time";
    private const string _STR_COLOR = "color";
	//カウント目標数
	private const string _STR_COUNT = "count";

    public ScriptCommandConst.FadeType _Type { get; private set; }

    public int _iArg_Time { get; private set; }

    public string _sArg_Color { get; private set; }
	public int _iArg_Count { get; private set; }

    public override void Parse(Dictionary<string, string> dictionary)
    {
        SetActionName(dictionary["actionName"]);
        // Throws if actionName is not a FadeType member name.
        _Type = (ScriptCommandConst.FadeType)System.Enum.Parse(typeof(ScriptCommandConst.FadeType), _sActionName);

        _iArg_Time = mfGetValueToInt(dictionary, _STR_TIME);
        _sArg_Color = mfGetValueToString(dictionary, _STR_COLOR);
		_iArg_Count = mfGetValueToInt(dictionary, _STR_COUNT);
    }
}
