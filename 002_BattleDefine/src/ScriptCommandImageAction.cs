/*
 * Parses an image command covering background, character and effect arguments. The action name
 * selects the ImageType, and each named argument becomes a typed property. The character position
 * goes through a local helper that maps the names left and right and falls back to center. Other
 * values use shared base-class readers, some with explicit defaults.
 */
using System.Collections.Generic;

public class ScriptCommandImageAction : ScriptCommandAction
{
    private const string _STR_BG = "bg";

    private const string _STR_CHARA = "chara";

    private const string _STR_FACE = "face";

    private const string _STR_BODY = "body";

    private const string _STR_LIGHT = "light";
    private const string _STR_ALPHA = "alpha";
    private const string _STR_TIME = "time";

    private const string _STR_LAYER = "layer";

    private const string _STR_FADE = "fade";

    private const string _STR_POS = "pos";

    private const string _STR_EFFECT = "effect";
    private const string _STR_SHAKE = "shake";
	private const string _STR_CYCLE	= "cycle";
    private const string _STR_COLOR = "color";

    public ScriptCommandConst.ImageType _Type { get; private set; }

    public string _sArg_BackGround { get; private set; }
    public string _sArg_FadeType { get; private set; }

    public string _sArg_ChangeCharacter { get; private set; }
    public ScriptCommandConst.CharacterPosition _eArg_Position { get; private set; }

    public int _iArg_Face { get; private set; }
    public int _iArg_Body { get; private set; }

    public string _sArg_Layer { get; private set; }
    public int _iArg_Light { get; private set; }
    public int _iArg_ShakeTime { get; private set; }
    /// <summary>
    /// Read from alpha, with 0xFF passed as its default.
    /// </summary>
    public int _iArg_Alpga { get; private set; }
    public int _iArg_EffectId { get; private set; }
    public int _iArg_Shake { get; private set; }
	/// <summary>
	/// A float despite the i prefix.
	/// </summary>
	public float _iArg_ShakeCycle { get; private set; }
    public int _iArg_Color { get; private set; }

    public override void Parse(Dictionary<string, string> dictionary)
    {
        SetActionName(dictionary["actionName"]);
        // Enum.Parse throws when actionName is not an ImageType member name, so a malformed
        // command fails here.
        _Type = (ScriptCommandConst.ImageType)System.Enum.Parse(typeof(ScriptCommandConst.ImageType), _sActionName);

        _sArg_BackGround = mfGetValueToString(dictionary, _STR_BG);
        // fade is kept as a raw string rather than mapped to an enum.
        _sArg_FadeType = mfGetValueToString(dictionary, _STR_FADE);

        _sArg_ChangeCharacter = mfGetValueToString(dictionary, _STR_CHARA);
        _eArg_Position = mfGetValueToCharacterPosition(dictionary, _STR_POS);

        _iArg_Face = mfGetValueToInt(dictionary, _STR_FACE);
        _iArg_Body = mfGetValueToInt(dictionary, _STR_BODY);

        _sArg_Layer = mfGetValueToString(dictionary, _STR_LAYER);
        _iArg_Light = mfGetValueToInt(dictionary, _STR_LIGHT);
        _iArg_Alpga = mfGetValueToInt(dictionary, _STR_ALPHA, 0xFF);

        _iArg_EffectId = mfGetValueToInt(dictionary, _STR_EFFECT);

        // time and shake are separate arguments: time goes to _iArg_ShakeTime and shake to
        // _iArg_Shake.
        _iArg_ShakeTime = mfGetValueToInt(dictionary, _STR_TIME);
        _iArg_Shake = mfGetValueToInt(dictionary, _STR_SHAKE);
        // cycle defaults to 0.05 here, unlike the emote command's 0.01, and color defaults to -1.
        _iArg_ShakeCycle = mfGetValueToFloat(dictionary, _STR_CYCLE, 0.05f);
        _iArg_Color = mfGetValueToInt(dictionary, _STR_COLOR, -1);
    }

    //========================================================
    //
    //	スクリプト変換ユーティリティ
    private ScriptCommandConst.CharacterPosition mfGetValueToCharacterPosition(Dictionary<string, string> dCmdPair, string sKey)
    {
        // Same matching as the emote command: exact, case-sensitive names left and right, with an
        // absent or any other value giving center.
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
}
