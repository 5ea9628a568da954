/*
 * Parses a branch command into two operand strings, taken from val_L and val_R and each split into
 * a type and an optional tag, plus the raw compare rule. The true and false action lists are
 * attached afterwards through SetLabelTrue and SetLabelFalse, and they stay null until then.
 */
using System.Collections.Generic;

/// <summary>
/// Action: BranchType.
/// </summary>
public class ScriptCommandBranchAction : ScriptCommandAction
{
    private const string _STR_COMPARE = "compare";
    private const string _STR_VAL_L = "val_L";
    private const string _STR_VAL_R = "val_R";

    /// <summary>
    /// BranchTypeのプロパティリスト.
    /// </summary>
    public ScriptCommandBranchAction () : base ()
    {

    }

    /// <summary>
    /// 命令タイプ.
    /// </summary>
    /// <value>type</value>
    public ScriptCommandConst.BranchType _Type { get; private set; }

    public string _sValueLeftType { get; private set; }
    public string _sValueLeftTag { get; private set; }

    public string _sValueRightType { get; private set; }
    public string _sValueRightTag { get; private set; }

    public string _sRule { get; private set; }

    public List<ScriptCommandAction> _lLabelTrue { get; private set; }
    public List<ScriptCommandAction> _lLabelFalse { get; private set; }

    public override void Parse (Dictionary<string, string> dictionary)
    {
        // 継承時に設定したアクション名取得し、enumに設定し直す
        SetActionName(dictionary["actionName"]);
        _Type = (ScriptCommandConst.BranchType)System.Enum.Parse (typeof(ScriptCommandConst.BranchType), _sActionName);

        char[] separator = { '{', '}' };
        // Splitting on both braces with empty entries removed turns "{var}{HP}" into ["var", "HP"]
        // and a plain "5" into ["5"]. An empty or braces-only value leaves no element, so
        // valueL[0] throws IndexOutOfRangeException.
        string[] valueL = dictionary[_STR_VAL_L].Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
        _sValueLeftType = valueL[0];

        // The tag stays null when only one segment exists, and segments after the second are
        // ignored.
        if (1 < valueL.Length)
        {
            _sValueLeftTag = valueL[1];
        }

        string[] valueR = dictionary[_STR_VAL_R].Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
        _sValueRightType = valueR[0];

        if (1 < valueR.Length)
        {
            _sValueRightTag = valueR[1];
        }

        _sRule = dictionary[_STR_COMPARE];
    }

    public void SetLabelTrue (List<ScriptCommandAction> actionList)
    {
        _lLabelTrue = actionList;
    }

    public void SetLabelFalse (List<ScriptCommandAction> actionList)
    {
        _lLabelFalse = actionList;
    }
}
