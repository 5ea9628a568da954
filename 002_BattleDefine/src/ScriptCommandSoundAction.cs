/*
 * Parses a sound command: the action name selects the SoundType, and the id and chara arguments
 * are kept as raw strings.
 */
using System.Collections.Generic;

public class ScriptCommandSoundAction : ScriptCommandAction
{
    private const string _STR_ID = "id";
    private const string _STR_CHARA	= "chara";

    public ScriptCommandConst.SoundType _Type { get; private set; }
    public string _s_Arg_ID { get; private set; }
    public string _s_Arg_CharaID { get; private set; }

    public override void Parse(Dictionary<string, string> dictionary)
    {
        SetActionName(dictionary["actionName"]);
        // Throws unless actionName names a SoundType member.
        _Type = (ScriptCommandConst.SoundType)System.Enum.Parse(typeof(ScriptCommandConst.SoundType), _sActionName);

        _s_Arg_ID = mfGetValueToString(dictionary, _STR_ID);
        _s_Arg_CharaID = mfGetValueToString(dictionary, _STR_CHARA);
    }
}
