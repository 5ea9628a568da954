/*
 * Holds a parsed script's command list and command lists keyed by label.
 */
using System.Collections.Generic;

public class clsParsedScript
{
	public List<ScriptCommandAction> ScriptCommandActions { set; get; }
	public Dictionary<string, List<ScriptCommandAction>> LabelActions { set; get; }
}
