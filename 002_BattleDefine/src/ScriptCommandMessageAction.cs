/*
 * Parses a message command and turns its tagged text into display lines. Parse reads the talker
 * and other arguments and hands the text to SetMessage, which rebuilds _TextLineList through
 * SetConvertMessageEx. That method splits the text on bracket characters and reads each token as a
 * line break, a colour or ruby span, an insert or player substitution, or an animation switch
 * point. All remaining tokens become base segments, each paired with a padded ruby string.
 * SetInsertMessage can later fill the insert placeholder, so Parse must run first.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ScriptCommandMessageAction : ScriptCommandAction
{
    private const string _STR_TEXT			= "text";
    private const string _STR_SPEED			= "speed";
    private const string _STR_TIME			= "time";
    private const string _STR_SIZE			= "size";
    private const string _STR_TALKER		= "talker";
    private const string _STR_FACE			= "face";
    private const string _STR_NAME			= "name";
    private const string _STR_LAYER			= "layer";
    private const string _STR_TALK			= "talk";

    private const string _TAG_BR            = "br";
    private const string _TAG_COLORs        = "COLOR:";
    private const string _TAG_COLOR_BASE    = "BASE_";
    private const string _TAG_COLOR_OUTLINE = "OUTLINE_";
    private const string _TAG_COLOR_GRADATION = "GRAD_";
    private const string _TAG_COLORe        = "/COLOR";
    private const string _TAG_RUBYs         = "RUBY:";
    private const string _TAG_RUBYe         = "/RUBY";

    private const string _TAG_INSERT        = "INSERT";
    private const string _TAG_PLAYER        = "PLAYER";
    public const string _TXT_INSERT         = "<INSERT>";

    private const string _TAG_SWITCH = "switch";

    /// <summary>
    /// Switch points in parse order: the tag's number and the length of the segment just before the
    /// tag.
    /// </summary>
    public List<AnimSwitchPointInfo> _animSwitchInfo = new List<AnimSwitchPointInfo>();

    /// <summary>
    /// Reused scratch buffer for building each ruby string; cleared per segment.
    /// </summary>
    private StringBuilder m_StringBuilder = new StringBuilder();

    public class SubText
    {
        public string Text { get; private set; }
        /// <summary>
        /// Left null unless a colour span covers the segment.
        /// </summary>
        public TextAlphaSendCtrl.TextColorParameter TextColor;
        public SubText()
        {
        }
        public void SetText(string setText)
        {
            Text = setText;
        }
    }

    /// <summary>
    /// One display line: _BaseList and _RubyList stay the same length, with a null ruby entry for
    /// each segment that had no ruby.
    /// </summary>
    public class SubTextLine
    {
        public SubTextLine()
        {
            _BaseList = new List<SubText>();
            _RubyList = new List<SubText>();
            _tIsRuby = false;
        }
        public List<SubText> _BaseList { private set; get; }
        public List<SubText> _RubyList { private set; get; }
        /// <summary>
        /// True once any segment on the line had ruby.
        /// </summary>
        public bool _tIsRuby { set; get; }
    }

    public List<ScriptCommandMessageAction .SubTextLine> _TextLineList { private set; get; }
    public ScriptCommandConst.MessageType _Type;

    public int _iArg_DelayTime { get; private set; }
    public int _iArg_ShakeTime { get; private set; }

    public ScriptCommandConst.Talker _eArg_Talker { get; private set; }

    public int _iArg_Face { get; private set; }
    public int _iArg_Body { get; private set; }

    public string _sArg_TalkName { get; private set; }
    public int _iArg_FontSize { get; private set; }

    public string _sArg_Layer { get; private set; }

    public int _iArg_IsTalk { get; private set; }

    public bool _HasInsert { get; private set; }

    /// <summary>
    /// Both bracket styles act as separators and empty pieces are dropped, so [br] and &lt;br&gt;
    /// both yield the token br.
    /// </summary>
    char[] _MessageSplitChar   = { '[', ']', '<', '>' };
    char[] _ColorTagSplitChar   = { ':' };

    public override void Parse(Dictionary<string, string> dictionary)
    {
        SetActionName(dictionary["actionName"]);
        _Type = (ScriptCommandConst.MessageType)System.Enum.Parse(typeof(ScriptCommandConst.MessageType), _sActionName);
        // Reset before SetMessage so the flag reflects only this command's text.
        _HasInsert = false;

        _eArg_Talker = mfGetValueToTalker(dictionary, _STR_TALKER);

        SetMessage(mfGetValueToString(dictionary, _STR_TEXT));
        _iArg_ShakeTime = mfGetValueToInt(dictionary, _STR_TIME);

        _iArg_Face = mfGetValueToInt(dictionary, _STR_FACE);
        _sArg_TalkName = mfGetValueToString(dictionary, _STR_NAME);

        _iArg_DelayTime = mfGetValueToInt(dictionary, _STR_SPEED);
        _iArg_FontSize = mfGetValueToInt(dictionary, _STR_SIZE);

        _sArg_Layer = mfGetValueToString(dictionary, _STR_LAYER);

        _iArg_IsTalk = mfGetValueToInt(dictionary, _STR_TALK, 1);	//1の場合はTalkは有効
    }

	//####################################################################
	//メッセージの装飾決済	
	private void SetConvertMessageEx(string message)
	{
		// After this split, tags and text are told apart only by content, so a token containing
		// COLOR:, RUBY:, INSERT, PLAYER or switch is handled as that tag.
		var tagSplitValueList = message.Split(this._MessageSplitChar, StringSplitOptions.RemoveEmptyEntries);

		string textSplitValue = null;

		string colorBase = null;
		string colorOutLine = null;
		string colorGradation = null;

		string rubyText = null;
		// Width carried since the last ruby string, counting each base character as 2 and each
		// ruby character as 1; it sets how much padding the next ruby string gets.
		int splitCharLast = 0;

		// Base characters already placed on the line; gives each coloured segment its 1-based
		// range.
		int rubyNotInsertCount = 0;
		// Set when two ASCII spaces were emitted for an odd-length ruby; the next even-length ruby
		// then opens with one space instead of a full-width one and clears it.
		bool isHarfSpace = false;

		bool isAdd = false;

		var lineList = new ScriptCommandMessageAction.SubTextLine();

		bool isReduceSpace = false;

		for (int i = 0; i < tagSplitValueList.Length; ++i)
		{
			textSplitValue = tagSplitValueList[i];
			// Any token other than br marks the current line for adding after the loop, so a
			// trailing br adds no empty line and empty text adds no line at all.
			isAdd = true;

			if (textSplitValue == _TAG_BR)
			{
				// br closes the line and resets all per-line state, so colour and ruby spans never
				// cross a line break.
				this._TextLineList.Add(lineList);
				lineList = new ScriptCommandMessageAction.SubTextLine();

				colorBase = null;
				colorOutLine = null;
				colorGradation = null;
				rubyText = null;
				rubyNotInsertCount = 0;
				splitCharLast = 0;
				isReduceSpace = false;
				isAdd = false;

				isHarfSpace = false;
				continue;
			}
			if (textSplitValue.Contains(_TAG_COLORs))
			{
				// Example: COLOR:BASE_a:OUTLINE_b gives the parts BASE_a and OUTLINE_b; each keeps
				// the text after its first underscore, so colorBase is a and colorOutLine is b
				// until /COLOR or br.
				var _colorTagSplitList = textSplitValue.Substring(textSplitValue.IndexOf(':') + 1).Split(_ColorTagSplitChar);
				for (int k = 0; k < _colorTagSplitList.Length; ++k)
				{
					if (_colorTagSplitList[k].Contains(_TAG_COLOR_BASE))
						colorBase = _colorTagSplitList[k].Substring(_colorTagSplitList[k].IndexOf('_') + 1);
					if (_colorTagSplitList[k].Contains(_TAG_COLOR_OUTLINE))
						colorOutLine = _colorTagSplitList[k].Substring(_colorTagSplitList[k].IndexOf('_') + 1);
					if (_colorTagSplitList[k].Contains(_TAG_COLOR_GRADATION))
						colorGradation = _colorTagSplitList[k].Substring(_colorTagSplitList[k].IndexOf('_') + 1);
				}
				continue;
			}
			if (textSplitValue == _TAG_COLORe)
			{
				colorBase = null;
				colorOutLine = null;
				colorGradation = null;
				continue;
			}
			if (textSplitValue.Contains(_TAG_RUBYs))
			{
				// The ruby applies to every following text token until /RUBY or br.
				rubyText = textSplitValue.Substring(textSplitValue.IndexOf(':') + 1);
				continue;
			}
			if (textSplitValue == _TAG_RUBYe)
			{
				rubyText = null;
				continue;
			}
			if (textSplitValue.Contains(_TAG_INSERT))
			{
				// The token becomes the placeholder text and still falls through to be added as a
				// base segment.
				textSplitValue = _TXT_INSERT;
				this._HasInsert = true;
			}
			else if (textSplitValue.Contains(_TAG_PLAYER))
			{
				// The name is read when Parse runs, not when the line is shown.
				textSplitValue = SVO.user_data.user_name;	// ユーザーの名前に変更
			}
			else if (textSplitValue.Contains(_TAG_SWITCH))
			{
				// Example: switch3 records index 3 with the length of the last base segment; a
				// switch before any segment on the line is dropped, and a non-numeric suffix makes
				// int.Parse throw.
				if(lineList._BaseList.Count > 0)
					this._animSwitchInfo.Add(new AnimSwitchPointInfo(int.Parse(textSplitValue.Replace(_TAG_SWITCH, string.Empty)), lineList._BaseList[lineList._BaseList.Count - 1].Text.Length));
				continue;
			}

			SubText bs = null;
			SubText rb = null;

			this.m_StringBuilder.Length = 0;

			if (rubyText != null)
			{
				var substIndex = 0;
				// Example with splitCharLast 0: base XY and ruby xyz give delta 4-3=1, so
				// substIndex is 1; the single pass sees an odd ruby length and emits two ASCII
				// spaces, giving two spaces then xyz, and splitCharLast becomes 1.
				var delta = (textSplitValue.Length * 2) - rubyText.Length;
				if (delta > 0)
				{
					if (delta > 2)
					{
						substIndex = splitCharLast + (textSplitValue.Length / 2);
					}
					else
					{
						substIndex = splitCharLast + 1;
					}
				}
				else if (delta < 0)
				{
					// When the ruby is longer than twice the base: past -2 the padding shrinks by
					// half the base length, and any result at or below 0 falls back to
					// splitCharLast, which is also what delta -1 and -2 get.
					if (delta < -2)
					{
						substIndex = splitCharLast - (textSplitValue.Length / 2);
					}
					if (substIndex <= 0)
					{
						substIndex = splitCharLast;
					}
				}
				else
				{
					substIndex = splitCharLast;
				}

				// The first slot may become two ASCII spaces, one space, nothing or a full-width
				// space depending on ruby parity and isHarfSpace; each later slot is one
				// full-width space.
				for (int k = 0; k < substIndex; ++k)
				{
					if (k == 0)
					{
						if ((rubyText.Length % 2) != 0)
						{
							if(!isHarfSpace)
							{
								isHarfSpace = true;
								this.m_StringBuilder.Append("  ");
							}
							continue;
						}
						else
						{
							if (isHarfSpace)
							{
								this.m_StringBuilder.Append(" ");
								isHarfSpace = false;
								continue;
							}
							else
							{
								isHarfSpace = false;
							}
						}
					}

					this.m_StringBuilder.Append("　");
				}

				this.m_StringBuilder.Append(rubyText);
				rb = new SubText();
				rb.SetText(this.m_StringBuilder.ToString());

				// Reset rather than added, so the next ruby is padded from the end of this one.
				splitCharLast = (textSplitValue.Length * 2) - rubyText.Length;
				isReduceSpace = true;
			}
			else
			{
				// Plain segments only extend the carried width.
				splitCharLast += textSplitValue.Length * 2;
			}

			bs = new SubText();
			// Example: after ab, a coloured cde gets the range 3 to 5.
			if (!string.IsNullOrEmpty(colorBase) || !string.IsNullOrEmpty(colorOutLine) || !string.IsNullOrEmpty(colorGradation))
				bs.TextColor = new TextAlphaSendCtrl.TextColorParameter(rubyNotInsertCount + 1, rubyNotInsertCount + textSplitValue.Length, colorBase, colorOutLine, colorGradation);
			bs.SetText(textSplitValue);

			rubyNotInsertCount += textSplitValue.Length;
			lineList._BaseList.Add(bs);
			lineList._RubyList.Add(rb);
			lineList._tIsRuby = isReduceSpace;
		}
		if (isAdd)
		{
			this._TextLineList.Add(lineList);
		}
	}

	public ScriptCommandMessageAction SetMessage(string sMess)
    {
        // A null text leaves _TextLineList as it was; any other value, including empty, replaces
        // it. Returns this for chaining.
        if (sMess != null)
        {
            this._TextLineList = new List<ScriptCommandMessageAction.SubTextLine>();
			SetConvertMessageEx(sMess);
		}
        return this;
    }

    /// <summary>
    /// 挿入アクション型に限っては表示文章の差し替えを行う.
    /// 挿入ポイントはテキスト中で記載する
    /// clsParsedScript読み込み段階では挿入が終わっていない為メッセージを一時保持しSetInsertMessage でMessage情報を上書きする.
    /// </summary>
    /// <param name="sMess"></param>
    public void SetInsertMessage(string sMess)
    {
        // Only the first segment holding the placeholder is changed; a null or empty sMess, or
        // text parsed without INSERT, leaves everything as is.
        if (!this._HasInsert)
        {
            return;
        }

        if (string.IsNullOrEmpty(sMess))
        {
            return;
        }
        for (int lineIdx = 0; lineIdx < _TextLineList.Count; lineIdx++)
        {
            for (int columnIdx = 0; columnIdx < _TextLineList[lineIdx]._BaseList.Count; columnIdx++)
            {
                if (_TextLineList[lineIdx]._BaseList[columnIdx].Text.Contains(_TXT_INSERT))
                {
                    var tmp = _TextLineList[lineIdx]._BaseList[columnIdx].Text.Replace(ScriptCommandMessageAction._TXT_INSERT, sMess);
                    _TextLineList[lineIdx]._BaseList[columnIdx].SetText(tmp);
                    return;
                }
            }
        }
    }

    private ScriptCommandConst.Talker mfGetValueToTalker(Dictionary<string, string> dCmdPair, string sKey)
    {
        // An absent key and an unmatched value both give chara; matches are exact, case-sensitive
        // enum names.
        ScriptCommandConst.Talker temp = ScriptCommandConst.Talker.chara;

        string value;
        bool isFind = dCmdPair.TryGetValue(sKey, out value);

        if (isFind)
        {
            if (value == ScriptCommandConst.Talker.player.ToString())
            {
                temp = ScriptCommandConst.Talker.player;
            }
            else if (value == ScriptCommandConst.Talker.chara.ToString())
            {
                temp = ScriptCommandConst.Talker.chara;
            }
            else if (value == ScriptCommandConst.Talker.monologue.ToString())
            {
                temp = ScriptCommandConst.Talker.monologue;
            }
        }

        return temp;
    }

    private ScriptCommandConst.WindowPosition mfGetValueToWindowPosition(Dictionary<string, string> dCmdPair, string sKey)
    {
        ScriptCommandConst.WindowPosition temp = ScriptCommandConst .WindowPosition.center;

        string value;
        bool isFind = dCmdPair.TryGetValue(sKey, out value);

        if (isFind)
        {
            if (value == ScriptCommandConst.WindowPosition.left.ToString())
            {
                temp = ScriptCommandConst.WindowPosition.left;
            }
            else if (value == ScriptCommandConst.WindowPosition.right.ToString())
            {
                temp = ScriptCommandConst.WindowPosition.right;
            }
            else if (value == ScriptCommandConst.WindowPosition.player.ToString())
            {
                temp = ScriptCommandConst.WindowPosition.player;
            }
            else if (value == ScriptCommandConst .WindowPosition.togaki.ToString())
            {
                temp = ScriptCommandConst.WindowPosition.togaki;
            }
            else
            {
                temp = ScriptCommandConst.WindowPosition.center;
            }
        }

        return temp;
    }

    private ScriptCommandConst.WindowType mfGetValueToWindowType(Dictionary<string, string> dCmdPair, string sKey)
    {
        ScriptCommandConst.WindowType temp = ScriptCommandConst.WindowType .skip;

        string value;
        bool isFind = dCmdPair.TryGetValue(sKey, out value);

        if (isFind)
        {
            if (value == ScriptCommandConst.WindowType.crowd.ToString())
            {
                temp = ScriptCommandConst.WindowType.crowd;
            }
            else if (value == ScriptCommandConst.WindowType.thunder.ToString())
            {
                temp = ScriptCommandConst.WindowType.thunder;
            }
            else
            {
                temp = ScriptCommandConst.WindowType.normal;
            }
        }

        return temp;
    }

	public class AnimSwitchPointInfo
	{
		public int index { get; private set; }
		public int offset { get; private set; }
		public AnimSwitchPointInfo(int _index, int _offset)
		{
			this.index = _index;
			this.offset = _offset;
		}
	}
}
