/*
 * Base for one script command. A subclass's Parse reads its arguments from a key-to-value string
 * dictionary using the typed getters here and records the command name through SetActionName. Each
 * getter falls back to a caller-given default when a key is missing or its text cannot be parsed.
 */
using System.Collections.Generic;

/// <summary>
/// スクリプトの命令1つ分の基底.
/// 派生クラスは Parse で「キー=値」の辞書から引数を取り出す (キー "actionName" は命令名).
/// </summary>
public abstract class ScriptCommandAction
{
    /// <summary>
    /// 命令名 (スクリプトに書かれたまま).
    /// </summary>
    public string _sActionName { get; private set; }

    public ScriptCommandAction()
    {
    }

    /// <summary>
    /// 引数の辞書から命令を組み立てる.
    /// </summary>
    public abstract void Parse(Dictionary<string, string> dictionary);

    /// <summary>
    /// Protected, so only subclasses (typically inside Parse) can set the name that the public
    /// getter exposes.
    /// </summary>
    protected void SetActionName(string sActionName)
    {
        _sActionName = sActionName;
    }

    //========================================================
    //
    //	スクリプト変換ユーティリティ (キーが無い時は既定値)

    protected string mfGetValueToString(Dictionary<string, string> dCmdPair, string sKey, string sDefault = null)
    {
        string sValue;
        // A missing key returns sDefault, which is null unless the caller passes one.
        if (dCmdPair.TryGetValue(sKey, out sValue))
        {
            return sValue;
        }
        return sDefault;
    }

    /// <summary>
    /// 数値でない値は既定値になる.
    /// </summary>
    protected int mfGetValueToInt(Dictionary<string, string> dCmdPair, string sKey, int iDefault = 0)
    {
        string sValue;
        int iValue;
        // Both a missing key and text such as "12a" give iDefault; "42" gives 42, and text outside
        // the int range also falls back to iDefault.
        if (dCmdPair.TryGetValue(sKey, out sValue) && int.TryParse(sValue, out iValue))
        {
            return iValue;
        }
        return iDefault;
    }

    /// <summary>
    /// 数値でない値は既定値になる.
    /// </summary>
    protected float mfGetValueToFloat(Dictionary<string, string> dCmdPair, string sKey, float fDefault = 0.0f)
    {
        string sValue;
        float fValue;
        // Parsing with the invariant culture makes "1.5" read as 1.5 whatever the device locale
        // is, so script files behave the same on every device.
        if (dCmdPair.TryGetValue(sKey, out sValue) && float.TryParse(sValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fValue))
        {
            return fValue;
        }
        return fDefault;
    }
}
