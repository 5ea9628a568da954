using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// アドベンチャー(シナリオ)シーンの制御.
/// 呼び出し側は SVO._Adventure* にシナリオを設定してシーンを追加ロードし、Run → IsLoadFinish → StartAdv → IsFinish の順に呼ぶ.
///
/// スクリプトは1行1命令のテキスト:
///   命令名 キー=値 キー="空白を含む値" ...
///   CASE opt=1 label=LABEL text="表示"   … 直前の SELECT の選択肢
///   // から行末まではコメント
/// LABEL label=名前 でラベルを定義し、JUMP / IF / SELECT はラベルから先を実行する.
/// IF の val_L / val_R は {種類}{タグ}: {NUM}{数値}、{VAR}{変数名}、{SELECT}{} (選択結果).
/// </summary>
public class SQ_AdventureCtrl : MonoBehaviour
{
	public static SQ_AdventureCtrl Instance { get; private set; }

	//管理系
	public enum MODE
	{
		NONE = 0,
		LOAD_WAIT,		// スクリプト読み込み待ち
		READY,			// 開始待ち
		RUN,			// 実行中
		FINISH,			// 終了
	}

	private const string _STR_ACTION_NAME = "actionName";
	private const string _STR_CASE = "CASE";
	private const string _STR_SELECT = "SELECT";
	private const string _STR_TRUE = "true";
	private const string _STR_FALSE = "false";
	private const string _STR_VAL_NUM = "NUM";
	private const string _STR_VAL_VAR = "VAR";
	private const string _STR_VAL_SELECT = "SELECT";

	/// <summary> 1フレームに送る文字数 </summary>
	private const int MESSAGE_SEND_DEFAULT_SPEED = 1;

	[SerializeField]
	private Canvas m_Canvas;
	[SerializeField]
	private AdventureUI m_AdventureUI;

	[SerializeField]
	public MODE m_Mode = MODE.NONE;

	private clsParsedScript m_ParsedScript;
	private List<ScriptCommandAction> m_CurrentActions;
	private int m_ActionIndex;

	/// <summary> スクリプトの変数 (FUNCTION の to、IF の {VAR}) </summary>
	private Dictionary<string, int> m_Variables = new Dictionary<string, int>();

	// 待ち状態
	private int m_WaitFrame;
	private bool m_tIsMessageSending;
	private bool m_tIsMessageWaitTap;
	private ScriptCommandSELECTAction m_SelectAction;
	private ScriptCommandConst.FadeType? m_WaitFade;

	private bool m_tIsGoToNext;
	private bool m_tIsOverlay;

	private BaseDebug m_BaseDebug = new BaseDebug();

	//===============Unity組み込み関数==============

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Update()
	{
		if (m_Mode == MODE.RUN)
		{
			mfUpdateScript();
		}
	}

	//===============呼び出し側から==============

	/// <summary>
	/// スクリプトの読み込みを開始する.
	/// </summary>
	/// <param name="tIsCinemaCloseStart">シネマの帯を閉じた状態で始めるか</param>
	/// <param name="tIsNotGoToNext">終了時にシーンを閉じない (呼び出し側が閉じる)</param>
	/// <param name="tIsOverlay">バトル画面の上に重ねる (背景を出さない)</param>
	public void Run(bool tIsCinemaCloseStart, bool tIsNotGoToNext, bool tIsOverlay = false)
	{
		m_tIsGoToNext = !tIsNotGoToNext;
		m_tIsOverlay = tIsOverlay;
		m_AdventureUI.mfMessWindowAllReset();
		m_AdventureUI.mfSetCinemaClose(tIsCinemaCloseStart);
		m_AdventureUI.mfSetBgVisible(!tIsOverlay);
		m_Mode = MODE.LOAD_WAIT;

		// 解析済みならそのまま使う
		if (SVO._AdventureScriptParsed != null)
		{
			m_ParsedScript = (clsParsedScript)SVO._AdventureScriptParsed;
			m_Mode = MODE.READY;
			return;
		}

		ResourceUtil.LoadAdventureScript(SVO._AdventureScenarioID, (TextAsset textAsset) =>
		{
			if (textAsset == null)
			{
				m_BaseDebug.LogError("シナリオが見つかりません:" + SVO._AdventureScenarioID);
				m_ParsedScript = mfParseScript(string.Empty);
			}
			else
			{
				m_ParsedScript = mfParseScript(textAsset.text);
			}
			SVO._AdventureScriptParsed = m_ParsedScript;
			m_Mode = MODE.READY;
		});
	}

	public bool IsLoadFinish()
	{
		return m_Mode == MODE.READY || m_Mode == MODE.RUN || m_Mode == MODE.FINISH;
	}

	/// <summary>
	/// スクリプトの実行を開始する.
	/// </summary>
	/// <param name="tIsFade">黒からフェードして始めるか</param>
	public void StartAdv(bool tIsFade = true)
	{
		if (tIsFade)
		{
			m_AdventureUI.m_Fade2D.StateFadeOut();
			m_AdventureUI.m_Fade2D.FadeIn();
		}
		SVO._AdventureSelectorReturnValue = ScriptCommandConst.ANSWER_DEFAULT;
		m_AdventureUI.m_BtnCtrlNext.SetOnPointerClickCallback(OnClickNext);
		m_CurrentActions = m_ParsedScript.ScriptCommandActions;
		m_ActionIndex = 0;
		m_Mode = MODE.RUN;
	}

	public bool IsFinish()
	{
		return m_Mode == MODE.FINISH;
	}

	public void SetCanvasPlaneDistance(float fDistance)
	{
		m_Canvas.planeDistance = fDistance;
	}

	//===============スクリプト実行==============

	/// <summary>
	/// 待ちが無くなるまで命令を進める.
	/// </summary>
	private void mfUpdateScript()
	{
		while (m_Mode == MODE.RUN)
		{
			if (mfIsWaiting())
			{
				return;
			}
			if (m_ActionIndex >= m_CurrentActions.Count)
			{
				mfFinish();
				return;
			}
			ScriptCommandAction action = m_CurrentActions[m_ActionIndex];
			m_ActionIndex++;
			mfExecute(action);
		}
	}

	private bool mfIsWaiting()
	{
		if (m_WaitFrame > 0)
		{
			m_WaitFrame--;
			return true;
		}
		if (m_tIsMessageSending)
		{
			// 全部送ったらタップ待ち
			if (m_AdventureUI.m_MessageWindowCtrl.TextSending(false))
			{
				m_tIsMessageSending = false;
				m_tIsMessageWaitTap = true;
			}
			return true;
		}
		if (m_tIsMessageWaitTap || m_SelectAction != null)
		{
			return true;
		}
		if (m_WaitFade.HasValue)
		{
			bool tIsEnd = m_WaitFade.Value == ScriptCommandConst.FadeType.FADE_IN ? m_AdventureUI.m_Fade2D.IsFadeIn() : m_AdventureUI.m_Fade2D.IsFadeOut();
			if (!tIsEnd)
			{
				return true;
			}
			m_WaitFade = null;
		}
		return false;
	}

	private void mfExecute(ScriptCommandAction action)
	{
		if (action is ScriptCommandMessageAction)
		{
			mfExecuteMessage((ScriptCommandMessageAction)action);
		}
		else if (action is ScriptCommandSystemAction)
		{
			ScriptCommandSystemAction systemAction = (ScriptCommandSystemAction)action;
			switch (systemAction._Type)
			{
				case ScriptCommandConst.SystemType.WAIT:
					m_WaitFrame = systemAction._iArg_WaitTime;
					break;
				case ScriptCommandConst.SystemType.END:
					mfFinish();
					break;
			}
		}
		else if (action is ScriptCommandControlAction)
		{
			ScriptCommandControlAction controlAction = (ScriptCommandControlAction)action;
			if (controlAction._Type == ScriptCommandConst.ControllType.JUMP)
			{
				mfJump(controlAction._sArg_Label);
			}
		}
		else if (action is ScriptCommandBranchAction)
		{
			ScriptCommandBranchAction branchAction = (ScriptCommandBranchAction)action;
			List<ScriptCommandAction> next = mfIsBranchTrue(branchAction) ? branchAction._lLabelTrue : branchAction._lLabelFalse;
			// ラベルの無い方はそのまま次へ
			if (next != null)
			{
				m_CurrentActions = next;
				m_ActionIndex = 0;
			}
		}
		else if (action is ScriptCommandSELECTAction)
		{
			mfExecuteSelect((ScriptCommandSELECTAction)action);
		}
		else if (action is ScriptCommandFunctionAction)
		{
			mfExecuteFunction((ScriptCommandFunctionAction)action);
		}
		else if (action is ScriptCommandFadeAction)
		{
			ScriptCommandFadeAction fadeAction = (ScriptCommandFadeAction)action;
			if (fadeAction._Type == ScriptCommandConst.FadeType.FADE_IN)
			{
				m_AdventureUI.m_Fade2D.FadeIn();
			}
			else
			{
				m_AdventureUI.m_Fade2D.FadeOut();
			}
			m_WaitFade = fadeAction._Type;
		}
		else if (action is ScriptCommandImageAction)
		{
			mfExecuteImage((ScriptCommandImageAction)action);
		}
		else if (action is ScriptCommandEmoteAction)
		{
			ScriptCommandEmoteAction emoteAction = (ScriptCommandEmoteAction)action;
			m_AdventureUI.mfSetEmoteVisible(emoteAction._eArg_Position, emoteAction._Type != ScriptCommandConst.EmoteType.EMOTE_CLEAR && emoteAction._Type != ScriptCommandConst.EmoteType.EMOTE_CLEAR_WAIT);
		}
		else if (action is ScriptCommandSoundAction)
		{
			mfExecuteSound((ScriptCommandSoundAction)action);
		}
		else if (action is ScriptCommandBattleAction)
		{
			ScriptCommandBattleAction battleAction = (ScriptCommandBattleAction)action;
			if (SQ_BattleCtrl.Instance != null && battleAction._eArg_Mode != BattleDefine.CHARA_MODE.NONE)
			{
				foreach (BattlePlayer player in SQ_BattleCtrl.Instance.AllPlayer)
				{
					if (player.UnitId == battleAction._iArg_ID)
					{
						player.ModeChange(battleAction._eArg_Mode);
					}
				}
			}
		}
	}

	private void mfExecuteMessage(ScriptCommandMessageAction messageAction)
	{
		// 挿入ポイントにはキャラ名を入れる
		messageAction.SetInsertMessage(SVO._AdventureCharaID);

		AdventureMessageWindowCtrl window = m_AdventureUI.m_MessageWindowCtrl;
		window.mfClearMessageAll();
		window.mfSetTalkName(messageAction._eArg_Talker, messageAction._sArg_TalkName);
		if (messageAction._TextLineList != null)
		{
			for (int i = 0; i < messageAction._TextLineList.Count; i++)
			{
				ScriptCommandMessageAction.SubTextLine line = messageAction._TextLineList[i];
				string sBase = mfJoinSubText(line._BaseList);
				string sRuby = line._tIsRuby ? mfJoinSubText(line._RubyList) : string.Empty;
				window.mfSetMessageActive(i, true, line._tIsRuby);
				window.mfSetMessage(i, sBase, sRuby);
			}
		}
		window.mfSetSendSpeed(messageAction._iArg_DelayTime > 0 ? messageAction._iArg_DelayTime : MESSAGE_SEND_DEFAULT_SPEED);
		m_tIsMessageSending = true;
	}

	private string mfJoinSubText(List<ScriptCommandMessageAction.SubText> subTexts)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (ScriptCommandMessageAction.SubText subText in subTexts)
		{
			if (subText != null)
			{
				sb.Append(subText.Text);
			}
		}
		return sb.ToString();
	}

	private void mfExecuteSelect(ScriptCommandSELECTAction selectAction)
	{
		List<ScriptCommandSELECTAction.SELECTCase> cases = new List<ScriptCommandSELECTAction.SELECTCase>(selectAction._lSelect);
		if (selectAction._randomize)
		{
			for (int i = cases.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				ScriptCommandSELECTAction.SELECTCase tmp = cases[i];
				cases[i] = cases[j];
				cases[j] = tmp;
			}
		}

		string[] values = new string[cases.Count];
		for (int i = 0; i < cases.Count; i++)
		{
			values[i] = cases[i]._sDisplayText;
		}
		m_SelectAction = selectAction;
		m_AdventureUI.m_AdvSelectCtrl.mfSelectSetup(values, (int iSelectNo) =>
		{
			ScriptCommandSELECTAction.SELECTCase selected = cases[iSelectNo];
			SVO._AdventureSelectorReturnValue = selected._iSelectID;
			m_SelectAction = null;
			mfJump(selected._sSelectLabel);
		});
	}

	private void mfExecuteFunction(ScriptCommandFunctionAction functionAction)
	{
		switch (functionAction._Type)
		{
			case ScriptCommandConst.FunctionType.GET_TRUST_LV:
			{
				CharaVO chara = SVO.chara_list.GetCharaVOByCharaId(functionAction._sArg_CharaTrustLv);
				m_Variables[functionAction._sArg_CopyTo] = chara != null ? chara.trust_level : 0;
				break;
			}
			case ScriptCommandConst.FunctionType.RETURN_VALUE:
				SVO._AdventureSelectorReturnValue = int.Parse(functionAction._sArg_ReturnValue, CultureInfo.InvariantCulture);
				break;
		}
	}

	private void mfExecuteImage(ScriptCommandImageAction imageAction)
	{
		switch (imageAction._Type)
		{
			case ScriptCommandConst.ImageType.BG:
				ResourceUtil.LoadAdventureBg(imageAction._sArg_BackGround, (string sName, Texture2D tex) =>
				{
					m_AdventureUI.mfSetBg(tex);
				});
				break;
			case ScriptCommandConst.ImageType.CHARA:
				ResourceUtil.LoadAdventureChar(imageAction._sArg_ChangeCharacter, (string sName, Texture2D tex) =>
				{
					m_AdventureUI.mfSetChara(imageAction._eArg_Position, tex);
				});
				break;
			case ScriptCommandConst.ImageType.CHARA_CLEAR:
				m_AdventureUI.mfSetChara(imageAction._eArg_Position, null);
				break;
		}
	}

	private void mfExecuteSound(ScriptCommandSoundAction soundAction)
	{
		switch (soundAction._Type)
		{
			case ScriptCommandConst.SoundType.BGM:
				SA.m_SoundManagerCtrl.PlayBGM(soundAction._s_Arg_ID);
				break;
			case ScriptCommandConst.SoundType.BGM_STOP:
				SA.m_SoundManagerCtrl.StopAllBGM();
				break;
			case ScriptCommandConst.SoundType.SE:
				SA.m_SoundManagerCtrl.PlaySE(soundAction._s_Arg_ID, 1.0f, 1.0f);
				break;
			case ScriptCommandConst.SoundType.VOICE:
				SA.m_SoundManagerCtrl.PlayVoice(soundAction._s_Arg_ID, 1.0f, 1.0f);
				break;
		}
	}

	/// <summary>
	/// ラベルから先を実行する (無いラベルは終了).
	/// </summary>
	private void mfJump(string sLabel)
	{
		List<ScriptCommandAction> actions;
		if (sLabel == null || !m_ParsedScript.LabelActions.TryGetValue(sLabel, out actions))
		{
			m_BaseDebug.LogError("ラベルがありません:" + sLabel);
			mfFinish();
			return;
		}
		m_CurrentActions = actions;
		m_ActionIndex = 0;
	}

	private bool mfIsBranchTrue(ScriptCommandBranchAction branchAction)
	{
		int iLeft = mfGetBranchValue(branchAction._sValueLeftType, branchAction._sValueLeftTag);
		int iRight = mfGetBranchValue(branchAction._sValueRightType, branchAction._sValueRightTag);
		switch (branchAction._sRule)
		{
			case "==": return iLeft == iRight;
			case "!=": return iLeft != iRight;
			case "<": return iLeft < iRight;
			case "<=": return iLeft <= iRight;
			case ">": return iLeft > iRight;
			case ">=": return iLeft >= iRight;
		}
		m_BaseDebug.LogError("比較できません:" + branchAction._sRule);
		return false;
	}

	private int mfGetBranchValue(string sType, string sTag)
	{
		switch (sType)
		{
			case _STR_VAL_NUM:
				return int.Parse(sTag, CultureInfo.InvariantCulture);
			case _STR_VAL_VAR:
			{
				int iValue;
				m_Variables.TryGetValue(sTag, out iValue);
				return iValue;
			}
			case _STR_VAL_SELECT:
				return SVO._AdventureSelectorReturnValue;
		}
		m_BaseDebug.LogError("値の種類がありません:" + sType);
		return 0;
	}

	private void OnClickNext()
	{
		if (m_tIsMessageSending)
		{
			// 送り中なら全部出す
			m_AdventureUI.m_MessageWindowCtrl.TextSending(true);
			return;
		}
		m_tIsMessageWaitTap = false;
	}

	private void mfFinish()
	{
		m_Mode = MODE.FINISH;
		m_AdventureUI.m_MessageWindowCtrl.mfClearMessageAll();
		if (m_tIsGoToNext)
		{
			SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);
		}
	}

	//===============スクリプト解析==============

	/// <summary>
	/// スクリプトのテキストを命令の列にする.
	/// </summary>
	public static clsParsedScript mfParseScript(string sText)
	{
		clsParsedScript parsed = new clsParsedScript();
		parsed.ScriptCommandActions = new List<ScriptCommandAction>();
		parsed.LabelActions = new Dictionary<string, List<ScriptCommandAction>>();

		List<KeyValuePair<ScriptCommandBranchAction, Dictionary<string, string>>> branches = new List<KeyValuePair<ScriptCommandBranchAction, Dictionary<string, string>>>();
		List<string> labels = new List<string>();
		List<int> labelIndexes = new List<int>();
		ScriptCommandSELECTAction lastSelect = null;

		string[] lines = sText.Replace("\r", string.Empty).Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			Dictionary<string, string> dictionary = mfParseLine(lines[i]);
			if (dictionary == null)
			{
				continue;
			}
			string sActionName = dictionary[_STR_ACTION_NAME];
			if (sActionName == _STR_CASE)
			{
				lastSelect.AddSelect(dictionary);
				continue;
			}

			ScriptCommandAction action = mfCreateAction(sActionName);
			if (action == null)
			{
				throw new FormatException("命令がありません:" + sActionName + " (" + (i + 1) + "行目)");
			}
			action.Parse(dictionary);

			ScriptCommandControlAction controlAction = action as ScriptCommandControlAction;
			if (controlAction != null && controlAction._Type == ScriptCommandConst.ControllType.LABEL)
			{
				labels.Add(controlAction._sArg_Label);
				labelIndexes.Add(parsed.ScriptCommandActions.Count);
			}
			if (action is ScriptCommandBranchAction)
			{
				branches.Add(new KeyValuePair<ScriptCommandBranchAction, Dictionary<string, string>>((ScriptCommandBranchAction)action, dictionary));
			}
			if (action is ScriptCommandSELECTAction)
			{
				lastSelect = (ScriptCommandSELECTAction)action;
			}
			parsed.ScriptCommandActions.Add(action);
		}

		// ラベルから最後までが飛び先
		for (int i = 0; i < labels.Count; i++)
		{
			parsed.LabelActions[labels[i]] = parsed.ScriptCommandActions.GetRange(labelIndexes[i], parsed.ScriptCommandActions.Count - labelIndexes[i]);
		}
		foreach (KeyValuePair<ScriptCommandBranchAction, Dictionary<string, string>> branch in branches)
		{
			string sLabel;
			if (branch.Value.TryGetValue(_STR_TRUE, out sLabel))
			{
				branch.Key.SetLabelTrue(parsed.LabelActions[sLabel.ToUpper()]);
			}
			if (branch.Value.TryGetValue(_STR_FALSE, out sLabel))
			{
				branch.Key.SetLabelFalse(parsed.LabelActions[sLabel.ToUpper()]);
			}
		}
		return parsed;
	}

	/// <summary>
	/// 命令名から命令を作る (無い命令名は null).
	/// </summary>
	private static ScriptCommandAction mfCreateAction(string sActionName)
	{
		if (sActionName == _STR_SELECT) return new ScriptCommandSELECTAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.MessageType), sActionName)) return new ScriptCommandMessageAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.SystemType), sActionName)) return new ScriptCommandSystemAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.ControllType), sActionName)) return new ScriptCommandControlAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.BranchType), sActionName)) return new ScriptCommandBranchAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.FunctionType), sActionName)) return new ScriptCommandFunctionAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.FadeType), sActionName)) return new ScriptCommandFadeAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.ImageType), sActionName)) return new ScriptCommandImageAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.EmoteType), sActionName)) return new ScriptCommandEmoteAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.SoundType), sActionName)) return new ScriptCommandSoundAction();
		if (Enum.IsDefined(typeof(ScriptCommandConst.BattleType), sActionName)) return new ScriptCommandBattleAction();
		return null;
	}

	/// <summary>
	/// 1行を「actionName=命令名」と「キー=値」の辞書にする (空行・コメントは null).
	/// </summary>
	private static Dictionary<string, string> mfParseLine(string sLine)
	{
		int iComment = sLine.IndexOf("//", StringComparison.Ordinal);
		if (iComment >= 0 && sLine.IndexOf('"') < 0)
		{
			sLine = sLine.Substring(0, iComment);
		}
		sLine = sLine.Trim();
		if (sLine.Length == 0)
		{
			return null;
		}

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		int pos = 0;
		string sName = mfReadToken(sLine, ref pos, ' ');
		dictionary[_STR_ACTION_NAME] = sName;
		while (pos < sLine.Length)
		{
			string sKey = mfReadToken(sLine, ref pos, '=').Trim();
			if (sKey.Length == 0)
			{
				break;
			}
			string sValue;
			if (pos < sLine.Length && sLine[pos] == '"')
			{
				int end = sLine.IndexOf('"', pos + 1);
				if (end < 0)
				{
					throw new FormatException("\" が閉じていません:" + sLine);
				}
				sValue = sLine.Substring(pos + 1, end - pos - 1);
				pos = end + 1;
			}
			else
			{
				sValue = mfReadToken(sLine, ref pos, ' ');
			}
			dictionary[sKey] = sValue;
		}
		return dictionary;
	}

	/// <summary>
	/// 区切り文字までを読んで区切りと後ろの空白を飛ばす.
	/// </summary>
	private static string mfReadToken(string sLine, ref int pos, char separator)
	{
		int end = sLine.IndexOf(separator, pos);
		if (end < 0)
		{
			end = sLine.Length;
		}
		string sToken = sLine.Substring(pos, end - pos);
		pos = end + 1;
		while (pos < sLine.Length && sLine[pos] == ' ')
		{
			pos++;
		}
		return sToken;
	}
}
