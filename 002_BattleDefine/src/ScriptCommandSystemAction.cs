/*
 * Parses a system command: the action name selects the SystemType, and time is read as an integer
 * wait time.
 */
using System.Collections.Generic;

public class ScriptCommandSystemAction : ScriptCommandAction
{
    private const string _STR_TIME = "time";

    public ScriptCommandConst.SystemType _Type;
    public int _iArg_WaitTime { get; private set; }

    public override void Parse(Dictionary<string, string> dictionary)
    {
        SetActionName(dictionary["actionName"]);
        _Type = (ScriptCommandConst.SystemType)System.Enum.Parse(typeof(ScriptCommandConst .SystemType), _sActionName);

        _iArg_WaitTime = mfGetValueToInt(dictionary, _STR_TIME);
    }
}
