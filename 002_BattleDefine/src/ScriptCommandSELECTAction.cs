/*
 * Parses a selection command: Parse reads the UI type and the randomize flag, and each AddSelect
 * call turns one option dictionary into a SELECTCase appended in call order.
 */
using System.Collections.Generic;

public class ScriptCommandSELECTAction : ScriptCommandAction
{
    public class SELECTCase
    {
        /// <summary>
        /// opt must parse as an int and label must be present, or the constructor throws; the label
        /// is upper-cased and text is null when absent.
        /// </summary>
        public SELECTCase(Dictionary<string, string> dictionary)
        {
            _iSelectID = int.Parse(dictionary[_STR_OPT]);
            _sSelectLabel = dictionary[_STR_LABEL].ToUpper();

            string tempValue;
            _sDisplayText = dictionary.TryGetValue(_STR_TEXT, out tempValue) ? tempValue : null;
        }

        public int _iSelectID { get; private set; }
        public string _sSelectLabel { get; private set; }

        public string _sDisplayText { get; private set; }
    }

    private const string _STR_OPT		= "opt";
    private const string _STR_LABEL		= "label";
    private const string _STR_TEXT		= "text";
    private const string _STR_UI_TYPE	= "ui_type";
	private const string _STR_RANDOMIZE	= "randomize";

    public const string UI_TYPE_NORMAL = "normal";
    public const string UI_TYPE_REQUEST = "request";

    public List<SELECTCase> _lSelect { get; private set; }

    public string _uiType { get; private set; }

	public bool _randomize { get; private set; }

    public ScriptCommandSELECTAction()
    {
        _lSelect = new List<SELECTCase>();
    }

    public override void Parse(Dictionary<string, string> dictionary)
    {
        SetActionName(dictionary["actionName"]);
        SetUIType(mfGetValueToString(dictionary, _STR_UI_TYPE, UI_TYPE_NORMAL));
		// Only the value 1 enables randomize; any other value leaves it false.
		this._randomize = mfGetValueToInt(dictionary, _STR_RANDOMIZE) == 1 ? true : false;
    }

    public void AddSelect(Dictionary<string, string> dictionary)
    {
        SELECTCase sCase = new SELECTCase(dictionary);

        _lSelect.Add(sCase);
    }

    private void SetUIType(string type)
    {
        // Any value other than normal or request, including null, becomes normal.
        if (type != UI_TYPE_NORMAL && type != UI_TYPE_REQUEST)
        {
            type = UI_TYPE_NORMAL;
        }
        _uiType = type;
    }
}
