/*
 * Parses a control command, turning actionName into a ControllType and reading the label entry,
 * normalised to upper case.
 */
using System.Collections.Generic;

/// <summary>
/// Action: ControllType.
/// </summary>
public class ScriptCommandControlAction : ScriptCommandAction
{
    private const string _STR_LABEL = "label";

    /// <summary>
    /// ControllTypeのプロパティリスト.
    /// </summary>
    public ScriptCommandControlAction () : base ()
    {
    }

    /// <summary>
    /// 命令タイプ.
    /// </summary>
    /// <value>type</value>
    public ScriptCommandConst.ControllType _Type { get; private set; }

    /// <summary>
    /// 飛ばし先のラベル名.
    /// </summary>
    /// <value>label</value>
    public string _sArg_Label { get; private set; }

    public override void Parse (Dictionary<string, string> dictionary)
    {
        // 継承時に設定したアクション名取得し、enumに設定し直す
        SetActionName(dictionary["actionName"]);
        _Type = (ScriptCommandConst.ControllType)System.Enum.Parse (typeof(ScriptCommandConst.ControllType), _sActionName);

        // A null result is kept as null. Any other label is upper-cased with ToUpper, which uses
        // the current culture, so "loop" and "Loop" produce the same label.
        _sArg_Label = mfGetValueToString(dictionary, _STR_LABEL, null);
        if(_sArg_Label != null)
        {
            _sArg_Label = _sArg_Label.ToUpper();
        }
    }
}
