/*
 * Parses a function command: the action name selects the FunctionType, and chara_id, event_id,
 * return_value and to are each kept as raw strings.
 */
using System.Collections.Generic;

public class ScriptCommandFunctionAction : ScriptCommandAction
{
    private const string _STR_CHARA_ID		= "chara_id";
    private const string _STR_EVENT_ID		= "event_id";
    private const string _STR_RETURN_VALUE	= "return_value";
    private const string _STR_TO			= "to";

    public ScriptCommandConst.FunctionType _Type { get; private set; }

    public string _sArg_CharaTrustLv { get; private set; }
    public string _sArg_EventID { get; private set; }
    public string _sArg_ReturnValue { get; private set; }
    public string _sArg_CopyTo { get; private set; }

    public override void Parse(Dictionary<string, string> dictionary)
    {
        SetActionName(dictionary["actionName"]);
        // Throws if actionName is not a FunctionType member name.
        _Type = (ScriptCommandConst.FunctionType)System.Enum.Parse(typeof(ScriptCommandConst.FunctionType), _sActionName);

        // chara_id is stored in _sArg_CharaTrustLv and to in _sArg_CopyTo; no argument is
        // converted here.
        _sArg_CharaTrustLv = mfGetValueToString(dictionary, _STR_CHARA_ID);
        _sArg_EventID = mfGetValueToString(dictionary, _STR_EVENT_ID);
        _sArg_ReturnValue = mfGetValueToString(dictionary, _STR_RETURN_VALUE);
        _sArg_CopyTo = mfGetValueToString(dictionary, _STR_TO);
    }
}
