/*
 * Parses an emote script command. The action name is parsed into an EmoteType, and each named
 * argument is read from the key-value dictionary into a typed property, several with explicit
 * defaults. Two local helpers match position and direction against enum names, while integers,
 * floats and strings go through shared base-class readers. IsWaitCommand then reports whether the
 * parsed type is one of the four waiting variants.
 */
using System.Collections.Generic;

public class ScriptCommandEmoteAction : ScriptCommandAction
{
    private const string _STR_LAYER		= "layer";

    /// <summary> キャラの表示位置 </summary>
    private const string _STR_POS		= "pos";
    private const string _STR_CHARA		= "chara";

    /// <summary> 震えを継続する時間</summary>
    private const string _STR_TIME		= "time";
    private const string _STR_DIRECTION	= "direction";
	/// <summary> 震えの頻度 </summary>
	private const string _STR_CYCLE		= "cycle";

    /// <summary> エモートの挙動で切り替えるキャラの表情 </summary>
    private const string _STR_FACE		= "face";

    /// <summary> エモートの挙動で切り替えるキャラの体型 </summary>
    private const string _STR_BODY		= "body";

    private const string _STR_LABEL		= "label";
    private const string _STR_FLAG		= "flag";
    private const string _STR_SWITCH	= "switch";

    private const string _STR_EF_NO		= "ef_no";
    private const string _STR_EF_SCL	= "ef_scl";
    private const string _STR_EF_X		= "ef_x";
    private const string _STR_EF_Y		= "ef_y";

    public ScriptCommandConst.EmoteType _Type { get; private set; }

    /// <summary>
    /// True only for EMOTE_CLEAR_WAIT, EMOTE_LOAD_WAIT, EMOTE_RELOAD_WAIT and EMOTE_SHOW_WAIT;
    /// every other type returns false.
    /// </summary>
    public bool IsWaitCommand()
    {
        return _Type == ScriptCommandConst.EmoteType.EMOTE_CLEAR_WAIT ||
               _Type == ScriptCommandConst.EmoteType.EMOTE_LOAD_WAIT ||
               _Type == ScriptCommandConst.EmoteType.EMOTE_RELOAD_WAIT ||
               _Type == ScriptCommandConst.EmoteType.EMOTE_SHOW_WAIT;
    }

    public string _sArg_ChangeCharacter { get; private set; }

    public ScriptCommandConst.CharacterPosition _eArg_Position { get; private set; }

    public ScriptCommandConst.CharacterDirection _eArg_Direction { get; private set; }

    public int _iArg_Face { get; private set; }
    public int _iArg_Body { get; private set; }

    public string _sArg_Layer { get; private set; }

    public int _iArg_ShakeTime { get; private set; }
    /// <summary>
    /// Holds a float despite the i prefix; it is read from cycle.
    /// </summary>
    public float _iArg_ShakeCycle { get; private set; }

    public string _sArg_EmoteLabel { get; private set; }
    public int _iArg_EmoteFlag { get; private set; }
    public int _iArg_EmoteSwitch { get; private set; }

    public int _iArg_EffectX { get; private set; }
    public int _iArg_EffectY { get; private set; }
    public int _iArg_EffectNo { get; private set; }
    public float _fArg_EffectScl { get; private set; }

    public override void Parse(Dictionary<string, string> dictionary)
    {
        SetActionName(dictionary["actionName"]);
        // Enum.Parse throws when the action name is not exactly a member name of EmoteType, and
        // the indexer above throws when actionName is absent, so every command dictionary needs a
        // valid actionName key.
        _Type = (ScriptCommandConst.EmoteType)System.Enum.Parse(typeof(ScriptCommandConst.EmoteType), _sActionName);

        _sArg_Layer = mfGetValueToString(dictionary, _STR_LAYER);

        _sArg_ChangeCharacter = mfGetValueToString(dictionary, _STR_CHARA);
        // pos and direction hold enum names rather than numbers, so they go through the helpers
        // below.
        _eArg_Position = mfGetValueToCharacterPosition(dictionary, _STR_POS);
        _eArg_Direction = mfGetValueToCharacterDirection(dictionary, _STR_DIRECTION);
        _iArg_Face = mfGetValueToInt(dictionary, _STR_FACE);
        _iArg_Body = mfGetValueToInt(dictionary, _STR_BODY);

        _sArg_EmoteLabel = mfGetValueToString(dictionary, _STR_LABEL);
        _iArg_EmoteFlag = mfGetValueToInt(dictionary, _STR_FLAG);
        // switch is read with -1 as its default; the effect values below use 0 for the offsets and
        // number and 1.0 for the scale.
        _iArg_EmoteSwitch = mfGetValueToInt(dictionary, _STR_SWITCH, -1);

        _iArg_EffectX = mfGetValueToInt(dictionary, _STR_EF_X, 0);
        _iArg_EffectY = mfGetValueToInt(dictionary, _STR_EF_Y, 0);
        _fArg_EffectScl = mfGetValueToFloat(dictionary, _STR_EF_SCL, 1.0f);
        _iArg_EffectNo = mfGetValueToInt(dictionary, _STR_EF_NO, 0);

        // Shake time passes 60 and shake cycle 0.01 as their defaults for when the script omits
        // them.
        _iArg_ShakeTime = mfGetValueToInt(dictionary, _STR_TIME, 60);
        _iArg_ShakeCycle = mfGetValueToFloat(dictionary, _STR_CYCLE, 0.01f);
    }

    //========================================================
    //
    //	スクリプト変換ユーティリティ
    private ScriptCommandConst.CharacterPosition mfGetValueToCharacterPosition(Dictionary<string, string> dCmdPair, string sKey)
    {
        // An absent key or any value other than the exact names left or right gives center; ==
        // here is an ordinal, case-sensitive string compare.
        ScriptCommandConst.CharacterPosition temp = ScriptCommandConst.CharacterPosition.center;

        string value;
        bool isFind = dCmdPair.TryGetValue(sKey, out value);

        if (isFind)
        {
            if (value == ScriptCommandConst.CharacterPosition.left.ToString())
            {
                temp = ScriptCommandConst.CharacterPosition.left;
            }
            else if (value == ScriptCommandConst.CharacterPosition.right.ToString())
            {
                temp = ScriptCommandConst.CharacterPosition.right;
            }
            else
            {
                temp = ScriptCommandConst.CharacterPosition.center;
            }
        }

        return temp;
    }

    private ScriptCommandConst.CharacterDirection mfGetValueToCharacterDirection(Dictionary<string, string> dCmdPair, string sKey)
    {
        // Only the exact name reverse changes the result; an absent key or any other value keeps
        // normal.
        ScriptCommandConst.CharacterDirection temp = ScriptCommandConst.CharacterDirection.normal;

        string value;
        bool isFind = dCmdPair.TryGetValue(sKey, out value);

        if (isFind)
        {
            if (value == ScriptCommandConst.CharacterDirection.normal.ToString())
            {
                temp = ScriptCommandConst.CharacterDirection.normal;
            }
            else if (value == ScriptCommandConst.CharacterDirection.reverse.ToString())
            {
                temp = ScriptCommandConst.CharacterDirection.reverse;
            }
        }

        return temp;
    }
}
