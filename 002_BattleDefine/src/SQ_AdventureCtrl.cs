/*
 * Runs a scenario script in the adventure scene as a per-frame interpreter. Run loads the UI
 * prefab and the script, reusing a parse cached in SVO, and the mode becomes READY once both are
 * present. StartAdv points the cursor at the top-level action list, and Update then calls
 * mfUpdateScript each frame while in RUN. Each frame executes actions until one of them creates a
 * wait. Jumps, branches and choices swap m_CurrentActions for a label's list, and mfFinish unloads
 * voices and restores state shared through SVO.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// アドベンチャー(シナリオ)シーンの制御.
/// 呼び出し側は SVO._Adventure* にシナリオを設定してシーンを追加ロードし、Run → IsLoadFinish → StartAdv → IsFinish の順に呼ぶ
/// (Run の第2引数が false なら読み込み後にそのまま始める). 終わったシーンは呼び出し側が閉じる.
///
/// スクリプトは1行1命令のテキスト:
///   命令名 キー=値 キー="空白を含む値" ...
///   CASE opt=1 label=LABEL text="表示"   … 直前の SELECT の選択肢
///   引用符の外の // から行末まではコメント
/// LABEL label=名前 でラベルを定義し、JUMP / IF / SELECT はラベルから先を実行する.
/// IF の val_L / val_R は {種類}{タグ}: {NUM}{数値}、{VAR}{変数名}、{SELECT}{} (選択結果).
/// </summary>
public class SQ_AdventureCtrl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this instance, so
	/// destroying an older controller does not clear a newer one.
	/// </summary>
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

	/// <summary> エモートのPSBファイル名の末尾 </summary>
	private const string PSB_SUFFIX = "psb";
	/// <summary> 口パクの口の大きさ </summary>
	private const float TALK_MOUSE_SIZE = 5f;

	[SerializeField]
	private Canvas m_Canvas;
	// 読み込んだ画面 (m_Canvas の下に置く)
	private AdventureUI m_AdventureUI;

	[SerializeField]
	public MODE m_Mode = MODE.NONE;

	/// <summary>
	/// m_CurrentActions is the list being run and m_ActionIndex the next entry in it. After a jump,
	/// the list is a label's tail rather than the whole script.
	/// </summary>
	private clsParsedScript m_ParsedScript;
	private List<ScriptCommandAction> m_CurrentActions;
	private int m_ActionIndex;

	/// <summary> スクリプトの変数 (FUNCTION の to、IF の {VAR}) </summary>
	private Dictionary<string, int> m_Variables = new Dictionary<string, int>();

	// 待ち状態
	private int m_WaitFrame;
	private bool m_tIsMessageSending;
	private bool m_tIsMessageWaitTap;
	/// <summary>
	/// Non-null while a choice is on screen; the choice callback clears it.
	/// </summary>
	private ScriptCommandSELECTAction m_SelectAction;
	/// <summary>
	/// Set by a fade action and cleared by mfIsWaiting once the fade reports it has finished.
	/// </summary>
	private ScriptCommandConst.FadeType? m_WaitFade;
	/// <summary>
	/// Set by a waiting emote command. The wait ends once the emote at that position is loaded and
	/// not playing an animation.
	/// </summary>
	private ScriptCommandEmoteAction m_WaitEmote;

	// 送り中の行
	private List<TextAlphaSendCtrl> m_SendingTexts = new List<TextAlphaSendCtrl>();

	// スクリプトが読み込んだ画像・ボイス・エモート
	private List<AdventureCache_IMG> m_CacheIMG = new List<AdventureCache_IMG>();
	private List<AdventureCache_Sound> m_CacheSound = new List<AdventureCache_Sound>();
	private List<AdventureCache_Emote> m_CacheEmote = new List<AdventureCache_Emote>();

	// 位置ごとのエモート (ScriptCommandConst.CharacterPosition の順)
	private EmoteRenderImageCtrl[] m_EmoteImageCtrls = new EmoteRenderImageCtrl[3];
	// 話し手のエモート (最後に出したもの)
	private EmoteCtrl m_TalkEmoteCtrl;
	// メッセージの切り替え点 (switch) で再生するエモート
	private Dictionary<int, ScriptCommandEmoteAction> m_SwitchEmotes = new Dictionary<int, ScriptCommandEmoteAction>();
	// 送り中のメッセージのまだ送っていない切り替え点
	private List<ScriptCommandMessageAction.AnimSwitchPointInfo> m_SwitchPoints = new List<ScriptCommandMessageAction.AnimSwitchPointInfo>();

	// 揺らしている立ち絵
	private ScriptCommandImageAction m_ShakeAction;
	private Vector2 m_ShakeBasePosition;
	private int m_ShakeFrame;

	// 揺らしているエモート
	private ScriptCommandEmoteAction m_EmoteShakeAction;
	private int m_EmoteShakeFrame;

	// 次のメッセージのバックログに付けるボイス
	private string m_VoiceSourceName;
	private string m_VoiceKey;

	// 読み込んだらそのまま始める
	private bool m_tIsGoToNext;

	private BaseDebug m_BaseDebug = new BaseDebug();

	//===============Unity組み込み関数==============

	private void Awake()
	{
		m_BaseDebug.on = true;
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
		// Shakes are updated outside the RUN check, so a shake already started runs to its end
		// even after the script finishes.
		if (m_ShakeAction != null)
		{
			mfUpdateShake();
		}
		if (m_EmoteShakeAction != null)
		{
			mfUpdateEmoteShake();
		}
	}

	//===============呼び出し側から==============

	/// <summary>
	/// 画面とスクリプトの読み込みを開始する (両方読み込んだら READY).
	/// </summary>
	/// <param name="tIsCinemaCloseStart">シネマの帯を閉じた状態で始めるか</param>
	/// <param name="tIsNotGoToNext">読み込んだら待つ (呼び出し側が StartAdv を呼ぶ)。false なら読み込み後にそのまま始める</param>
	/// <param name="tIsOverlay">バトル画面の上に重ねる (背景を出さない)</param>
	public void Run(bool tIsCinemaCloseStart, bool tIsNotGoToNext, bool tIsOverlay = false)
	{
		// Stored so that mfSetReadyIfLoaded, called from whichever load finishes last, knows
		// whether to start right away.
		m_tIsGoToNext = !tIsNotGoToNext;
		m_Mode = MODE.LOAD_WAIT;

		// The UI load and the script load are independent and may finish in either order. Each
		// calls mfSetReadyIfLoaded, which does nothing until both are present.
		ResourceUtil.LoadAdventurePrefab("AdventureUI", (string sName, GameObject prefab) =>
		{
			GameObject obj = Instantiate(prefab);
			obj.transform.SetParent(m_Canvas.transform, false);
			m_AdventureUI = obj.GetComponent<AdventureUI>();
			m_AdventureUI.mfMessWindowAllReset();
			m_AdventureUI.mfSetCinemaClose(tIsCinemaCloseStart);
			m_AdventureUI.mfSetBgVisible(!tIsOverlay);
			mfSetReadyIfLoaded();
		});

		// 解析済みならそのまま使う
		if (SVO._AdventureScriptParsed != null)
		{
			// A parse cached in SVO._AdventureScriptParsed skips loading and parsing the text
			// asset. A new parse below is stored there as well.
			m_ParsedScript = (clsParsedScript)SVO._AdventureScriptParsed;
			mfSetReadyIfLoaded();
			return;
		}

		ResourceUtil.LoadAdventureScript(SVO._AdventureScenarioID, (TextAsset textAsset) =>
		{
			if (textAsset == null)
			{
				m_BaseDebug.LogError("シナリオが見つかりません:" + SVO._AdventureScenarioID);
				// A missing scenario parses as an empty script, so the run still reaches READY and
				// ends on its first update instead of staying in LOAD_WAIT.
				m_ParsedScript = mfParseScript(string.Empty);
			}
			else
			{
				m_ParsedScript = mfParseScript(textAsset.text);
			}
			SVO._AdventureScriptParsed = m_ParsedScript;
			mfSetReadyIfLoaded();
		});
	}

	private void mfSetReadyIfLoaded()
	{
		if (m_AdventureUI != null && m_ParsedScript != null)
		{
			m_Mode = MODE.READY;
			if (m_tIsGoToNext)
			{
				StartAdv();
			}
		}
	}

	public bool IsLoadFinish()
	{
		// True for every state after both loads have finished, so it stays true once the script
		// has ended.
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
			// Puts the fade into its faded-out state and then starts a fade-in, so the scene opens
			// out of the fade.
			m_AdventureUI.m_Fade2D.StateFadeOut();
			m_AdventureUI.m_Fade2D.FadeIn();
		}
		// The choice result is reset, so an IF on {SELECT} that runs before any SELECT sees
		// ANSWER_DEFAULT rather than an earlier scenario's answer.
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
		// Loops so that consecutive non-waiting actions all run in the same frame. The loop also
		// stops as soon as an action sets the mode to FINISH.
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
			// The index is advanced before execution, so a jump or branch inside mfExecute that
			// resets m_CurrentActions and m_ActionIndex is not undone afterwards.
			m_ActionIndex++;
			mfExecute(action);
		}
	}

	/// <summary>
	/// Checks the wait sources in a fixed order and returns true at the first one still pending.
	/// Fade and emote waits clear themselves when done, so the next call falls through them.
	/// </summary>
	private bool mfIsWaiting()
	{
		if (m_WaitFrame > 0)
		{
			// The count starts in the same frame as the WAIT action. For example, WAIT with 3
			// counts 3 to 2 at once, then 1 and 0 in the next two frames, and execution resumes
			// three frames later.
			m_WaitFrame--;
			return true;
		}
		if (m_tIsMessageSending)
		{
			// Sending is over only when no line is still sending. Switch emotes are played against
			// the running character count each frame, and any that remain are flushed when sending
			// ends.
			bool tIsSendEnd = !m_SendingTexts.Exists(text => text.IsSending());
			mfPlaySwitchEmotes(tIsSendEnd);
			// 全部送ったらタップ待ち
			if (tIsSendEnd)
			{
				m_tIsMessageSending = false;
				m_tIsMessageWaitTap = true;
				if (m_TalkEmoteCtrl != null)
				{
					m_TalkEmoteCtrl.StopTalkAnimation();
				}
			}
			// Returns true even in the frame sending ends, so the tap wait takes effect from the
			// next check.
			return true;
		}
		if (m_tIsMessageWaitTap || m_SelectAction != null)
		{
			return true;
		}
		if (m_WaitFade.HasValue)
		{
			// FADE_IN waits for IsFadeIn, and any other fade type waits for IsFadeOut.
			bool tIsEnd = m_WaitFade.Value == ScriptCommandConst.FadeType.FADE_IN ? m_AdventureUI.m_Fade2D.IsFadeIn() : m_AdventureUI.m_Fade2D.IsFadeOut();
			if (!tIsEnd)
			{
				return true;
			}
			m_WaitFade = null;
		}
		if (m_WaitEmote != null)
		{
			EmoteCtrl emote = mfGetEmote(m_WaitEmote._eArg_Position);
			// A position with no emote display does not block. Otherwise the wait lasts while the
			// PSB is still loading or an animation is playing.
			if (emote != null && (!emote.IsLoadedFile() || emote.IsPlayingAnimation()))
			{
				return true;
			}
			m_WaitEmote = null;
		}
		return false;
	}

	private void mfExecute(ScriptCommandAction action)
	{
		// Dispatches on the action's runtime type; an action of a type not listed here does
		// nothing.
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
			Color color;
			if (!string.IsNullOrEmpty(fadeAction._sArg_Color) && ColorUtility.TryParseHtmlString(fadeAction._sArg_Color, out color))
			{
				m_AdventureUI.m_Fade2D.SetColor(color.r, color.g, color.b);
			}
			// time はフレーム数
			float fPerSec = fadeAction._iArg_Time > 0 ? 1f / (fadeAction._iArg_Time * Time.deltaTime) : 0f;
			if (fadeAction._Type == ScriptCommandConst.FadeType.FADE_IN)
			{
				// fPerSec turns the script's frame count into a rate per second, using the current
				// frame's deltaTime. For example, time 30 at 1/60 s per frame gives 1/(30 × 1/60)
				// = 2 per second, so the fade takes about half a second. A time of 0 keeps the
				// fade's current speed.
				if (fPerSec > 0f)
				{
					m_AdventureUI.m_Fade2D.SetFadeInPerSec(fPerSec);
				}
				m_AdventureUI.m_Fade2D.FadeIn();
			}
			else
			{
				if (fPerSec > 0f)
				{
					m_AdventureUI.m_Fade2D.SetFadeOutPerSec(fPerSec);
				}
				m_AdventureUI.m_Fade2D.FadeOut();
			}
			// Execution then holds in mfIsWaiting until this fade is complete.
			m_WaitFade = fadeAction._Type;
		}
		else if (action is ScriptCommandImageAction)
		{
			mfExecuteImage((ScriptCommandImageAction)action);
		}
		else if (action is ScriptCommandEmoteAction)
		{
			mfExecuteEmote((ScriptCommandEmoteAction)action);
		}
		else if (action is ScriptCommandSoundAction)
		{
			mfExecuteSound((ScriptCommandSoundAction)action);
		}
		else if (action is ScriptCommandBattleAction)
		{
			ScriptCommandBattleAction battleAction = (ScriptCommandBattleAction)action;
			// Battle commands act only while a battle controller exists and a mode other than NONE
			// is given; otherwise they do nothing.
			if (SQ_BattleCtrl.Instance != null && battleAction._eArg_Mode != BattleDefine.CHARA_MODE.NONE)
			{
				// 味方も敵もユニットIDで引く
				BattleCharacterBase unit = SQ_BattleCtrl.Instance.GetCharacterByUnitId((short)battleAction._iArg_ID);
				if (unit != null)
				{
					unit.ModeChange(battleAction._eArg_Mode);
				}
			}
		}
	}

	private void mfExecuteMessage(ScriptCommandMessageAction messageAction)
	{
		// 挿入ポイントにはキャラ名を入れる
		if (messageAction._HasInsert)
		{
			// The name comes from the master row of SVO._AdventureCharaID. When no row exists, the
			// message keeps its insert point as parsed.
			chara_mast_VO charaMast = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(SVO._AdventureCharaID);
			if (charaMast != null)
			{
				messageAction.SetInsertMessage(charaMast.chara_name);
			}
		}

		ScriptCommandConst.Talker eTalker = messageAction._eArg_Talker;
		string sTalkName = string.Empty;
		// The shown speaker name is the user name for player lines and the script's name for chara
		// lines. It is empty for every other talker.
		if (eTalker == ScriptCommandConst.Talker.player)
		{
			sTalkName = SVO.user_data.user_name;
		}
		else if (eTalker == ScriptCommandConst.Talker.chara)
		{
			sTalkName = messageAction._sArg_TalkName;
		}

		// 行を組み立てる (3行目があれば3行、20文字を超える行があれば25文字の窓)
		List<ScriptCommandMessageAction.SubTextLine> lines = messageAction._TextLineList ?? new List<ScriptCommandMessageAction.SubTextLine>();
		string[] sBases = new string[lines.Count];
		string[] sRubys = new string[lines.Count];
		AdventureMessWindowSize.eMwinSize eSize = AdventureMessWindowSize.eMwinSize.eSize20;
		for (int i = 0; i < lines.Count; i++)
		{
			sBases[i] = mfJoinSubText(lines[i]._BaseList);
			sRubys[i] = lines[i]._tIsRuby ? mfJoinSubText(lines[i]._RubyList) : string.Empty;
			// One line longer than 20 characters widens the whole window. For example, lines of 18
			// and 22 characters give eSize25, and three or more lines choose the eIdt3 layout.
			if (sBases[i].Length > 20)
			{
				eSize = AdventureMessWindowSize.eMwinSize.eSize25;
			}
		}
		AdventureMessWindowSize.eMwinIdt eIdt = lines.Count >= 3 ? AdventureMessWindowSize.eMwinIdt.eIdt3 : AdventureMessWindowSize.eMwinIdt.eIdt2;

		AdventureMessageCtrl window = m_AdventureUI.m_MessageCtrl;
		// The window is cleared and laid out again for every message. Player lines use type
		// eType02 at ePosP, monologue uses eType01 at ePosT, and other talkers use eType01 at
		// ePosC.
		window.mfClearMessageAll();
		window.mfSetTalkName(sTalkName, eIdt, eTalker == ScriptCommandConst.Talker.player);
		window.mfSetWindowAside(ScriptCommandConst.WindowPosition.center, eSize, eIdt);
		if (eTalker == ScriptCommandConst.Talker.player)
		{
			window.mfSetWindowEnable((int)AdventureMessageCtrl.eMwinType.eType02, eSize, eIdt, AdventureMessWindowSize.eMwinPos.ePosP);
		}
		else
		{
			window.mfSetWindowEnable((int)AdventureMessageCtrl.eMwinType.eType01, eSize, eIdt, eTalker == ScriptCommandConst.Talker.monologue ? AdventureMessWindowSize.eMwinPos.ePosT : AdventureMessWindowSize.eMwinPos.ePosC);
		}

		// 行ごとにアルファ送り ([COLOR:...] の範囲は色を付ける)
		m_SendingTexts.Clear();
		// m_SendingTexts was emptied just above, so it holds only this message's controllers and
		// mfIsWaiting tracks nothing left over from the previous message.
		for (int i = 0; i < lines.Count; i++)
		{
			window.mfSetMessageActive(i, true, lines[i]._tIsRuby);
			window.mfSetMessage(i, sBases[i], sRubys[i]);
			Text text = window._textMessLinesNorm[i];
			if (messageAction._iArg_FontSize > 0)
			{
				text.fontSize = messageAction._iArg_FontSize;
			}
			TextAlphaSendCtrl sendCtrl = text.GetComponent<TextAlphaSendCtrl>();
			if (sendCtrl == null)
			{
				// A line text without a TextAlphaSendCtrl still gets its text from mfSetMessage,
				// but it is not added to m_SendingTexts, so it never holds up the sending wait.
				continue;
			}
			sendCtrl.Initialize();
			foreach (ScriptCommandMessageAction.SubText subText in lines[i]._BaseList)
			{
				if (subText != null && subText.TextColor != null)
				{
					sendCtrl.SetColor(subText.TextColor);
				}
			}
			// A positive _iArg_DelayTime is passed to SetSendCharPerSec; otherwise the controller
			// keeps its own rate.
			if (messageAction._iArg_DelayTime > 0)
			{
				sendCtrl.SetSendCharPerSec(messageAction._iArg_DelayTime);
			}
			sendCtrl.SetText(sBases[i]);
			sendCtrl.StartSending();
			m_SendingTexts.Add(sendCtrl);
		}
		window.mfOpenRq(eTalker == ScriptCommandConst.Talker.player ? AdventureMessageCtrl.OPENTYPE_RISE : AdventureMessageCtrl.OPENTYPE_FALL);
		if (messageAction._iArg_ShakeTime > 0)
		{
			window.mfShakeRq(messageAction._iArg_ShakeTime);
		}

		// 話し手のエモートの表情と口パク
		if (m_TalkEmoteCtrl != null && eTalker == ScriptCommandConst.Talker.chara)
		{
			// Expression and lip-sync apply only to chara talkers, and they use the emote shown
			// last by an EMOTE_SHOW command.
			if (messageAction._iArg_Face > 0)
			{
				m_TalkEmoteCtrl.PlayAnimationByMotionId(messageAction._iArg_Face);
			}
			if (messageAction._iArg_IsTalk == 1)
			{
				m_TalkEmoteCtrl.PlayTalkAnimation(TALK_MOUSE_SIZE, OutGameConst.InitialTalkSpan);
			}
		}
		// 切り替え点のエモートは送りが届いた時に再生する
		m_SwitchPoints.Clear();
		// These replace the previous message's switch points. mfPlaySwitchEmotes compares each
		// point's offset with the number of characters sent.
		m_SwitchPoints.AddRange(messageAction._animSwitchInfo);

		// バックログ
		GameObject obj = Instantiate(m_AdventureUI.m_obj_BackLogNode);
		obj.transform.SetParent(m_AdventureUI.m_objBackLogBase.transform, false);
		obj.SetActive(true);
		obj.GetComponent<AdventureBackLogNode>().Init(eTalker, sTalkName, lines, m_VoiceSourceName, m_VoiceKey);
		// The voice from a VOICE command just before this message goes into its backlog node. It
		// is then cleared, so a later message without a voice of its own gets none.
		m_VoiceSourceName = null;
		m_VoiceKey = null;

		// Sets the sending wait that mfUpdateScript meets right after this action.
		m_tIsMessageSending = true;
	}

	/// <summary>
	/// 送った文字数が切り替え点 (offset) に届いたエモートを再生する (tIsAll で残り全部).
	/// </summary>
	private void mfPlaySwitchEmotes(bool tIsAll)
	{
		// Offsets are compared with the characters sent across all lines together. For example,
		// lines that have sent 12 and 5 characters give 17, so a point at offset 15 plays and one
		// at 20 waits.
		int iSendCount = 0;
		foreach (TextAlphaSendCtrl sendCtrl in m_SendingTexts)
		{
			iSendCount += sendCtrl.GetSendCount();
		}
		for (int i = 0; i < m_SwitchPoints.Count;)
		{
			ScriptCommandMessageAction.AnimSwitchPointInfo switchInfo = m_SwitchPoints[i];
			if (!tIsAll && switchInfo.offset > iSendCount)
			{
				i++;
				continue;
			}
			m_SwitchPoints.RemoveAt(i);
			ScriptCommandEmoteAction switchEmote;
			// A switch point whose index has no stored EMOTE_SHOW is simply dropped. Each stored
			// emote plays once and is then removed.
			if (m_SwitchEmotes.TryGetValue(switchInfo.index, out switchEmote))
			{
				m_SwitchEmotes.Remove(switchInfo.index);
				mfPlayEmote(switchEmote);
			}
		}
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
		// Works on a copy, so shuffling leaves the parsed action's own list unchanged for later
		// runs of this SELECT.
		List<ScriptCommandSELECTAction.SELECTCase> cases = new List<ScriptCommandSELECTAction.SELECTCase>(selectAction._lSelect);
		if (selectAction._randomize)
		{
			// A Fisher–Yates shuffle. Each position, going from the end, swaps with a random
			// position from 0 up to itself, since Range with int arguments excludes its upper
			// bound.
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
		// The callback receives the position on screen and maps it back through the shuffled list
		// to that case's id and label, so the answer stays correct after shuffling.
		Action<int> onSelect = (int iSelectNo) =>
		{
			ScriptCommandSELECTAction.SELECTCase selected = cases[iSelectNo];
			SVO._AdventureSelectorReturnValue = selected._iSelectID;
			// Clearing m_SelectAction releases the choice wait, and the jump then replaces the
			// current list, so execution continues at the chosen label.
			m_SelectAction = null;
			mfJump(selected._sSelectLabel);
		};
		if (selectAction._uiType == ScriptCommandSELECTAction.UI_TYPE_REQUEST)
		{
			// 依頼提案の種類とクエスト名を出す
			RequestSlotVO proposal = SVO.request_proposal;
			// The request form of the choice UI reads the proposal in SVO.request_proposal and
			// shows its type name and request name with the choices.
			request_type_mast_VO typeVo = request_type_mast_Proxy.Get_request_type_mast_VO(proposal.request_type_id);
			request_mast_VO questVo = request_mast_Proxy.Get_request_mast_VO(proposal.request_type_id, proposal.request_id);
			m_AdventureUI.m_AdvSelectRequestCtrl.Init();
			m_AdventureUI.m_AdvSelectRequestCtrl.mfSelectSetup(typeVo.request_type_name, questVo.request_name, values, onSelect);
		}
		else
		{
			m_AdventureUI.m_AdvSelectCtrl.mfSelectSetup(values, onSelect);
		}
	}

	private void mfExecuteFunction(ScriptCommandFunctionAction functionAction)
	{
		switch (functionAction._Type)
		{
			case ScriptCommandConst.FunctionType.GET_TRUST_LV:
			{
				CharaVO chara = SVO.chara_list.GetCharaVOByCharaId(functionAction._sArg_CharaTrustLv);
				// Stores the character's trust level in the variable named by the copy-to
				// argument, or 0 when the character is not in the list. IF can then read it
				// through {VAR}.
				m_Variables[functionAction._sArg_CopyTo] = chara != null ? chara.trust_level : 0;
				break;
			}
			case ScriptCommandConst.FunctionType.RETURN_VALUE:
				// The value is parsed as an invariant-culture integer and replaces any earlier
				// choice result that {SELECT} would read.
				SVO._AdventureSelectorReturnValue = int.Parse(functionAction._sArg_ReturnValue, CultureInfo.InvariantCulture);
				break;
			case ScriptCommandConst.FunctionType.IS_EVENT_SPECIAL_CHARA:
				// Stores 1 or 0, so an IF can compare the result as a number.
				m_Variables[functionAction._sArg_CopyTo] = event_special_effect_mast_Proxy.IsEventSpecialEffectMastExist(functionAction._sArg_EventID, functionAction._sArg_CharaTrustLv) ? 1 : 0;
				break;
		}
	}

	private void mfExecuteImage(ScriptCommandImageAction imageAction)
	{
		switch (imageAction._Type)
		{
			case ScriptCommandConst.ImageType.BG:
				mfLoadImage(imageAction._sArg_BackGround, ResourceUtil.LoadAdventureBg, (Texture2D tex) =>
				{
					m_AdventureUI.mfSetBg(tex);
				});
				break;
			case ScriptCommandConst.ImageType.CHARA:
				mfLoadImage(imageAction._sArg_ChangeCharacter, ResourceUtil.LoadAdventureChar, (Texture2D tex) =>
				{
					m_AdventureUI.mfSetChara(imageAction._eArg_Position, tex);
				});
				// Colour is packed as 0xRRGGBB. For example, 0xFF8000 gives r 1, g about 0.5 and b
				// 0. A negative value keeps white, and a positive light scales the colour by
				// light/255. Alpha is then set separately from the alpha argument.
				Color color = Color.white;
				if (imageAction._iArg_Color >= 0)
				{
					color = new Color((imageAction._iArg_Color >> 16 & 0xFF) / 255f, (imageAction._iArg_Color >> 8 & 0xFF) / 255f, (imageAction._iArg_Color & 0xFF) / 255f);
				}
				if (imageAction._iArg_Light > 0)
				{
					color *= imageAction._iArg_Light / 255f;
				}
				color.a = imageAction._iArg_Alpga / 255f;
				m_AdventureUI.mfSetCharaColor(imageAction._eArg_Position, color);
				break;
			case ScriptCommandConst.ImageType.CHARA_CLEAR:
				m_AdventureUI.mfSetChara(imageAction._eArg_Position, null);
				break;
			case ScriptCommandConst.ImageType.CHARA_EFFECT:
				mfPlayEffect((int)imageAction._eArg_Position, imageAction._iArg_EffectId, 0, 0, 1.0f);
				break;
			case ScriptCommandConst.ImageType.CHARA_SHAKE:
				// The base position is captured only when no shake is running, so a new shake
				// during an old one keeps the original rest position rather than a displaced one.
				if (m_ShakeAction == null)
				{
					m_ShakeBasePosition = m_AdventureUI.mfGetCharaTransform(imageAction._eArg_Position).anchoredPosition;
				}
				m_ShakeAction = imageAction;
				m_ShakeFrame = 0;
				break;
		}
	}

	/// <summary>
	/// 画像を読み込む (読み込み済みならそれを使う).
	/// </summary>
	private void mfLoadImage(string sName, Action<string, Action<string, Texture2D>> load, Action<Texture2D> callback)
	{
		// Images are cached under the name the loader reports, for the life of this controller. A
		// repeated name is handed back synchronously without loading again.
		AdventureCache_IMG cache = m_CacheIMG.Find(img => img._filename == sName);
		if (cache != null)
		{
			callback(cache._sTex2D);
			return;
		}
		load(sName, (string sLoadName, Texture2D tex) =>
		{
			m_CacheIMG.Add(new AdventureCache_IMG { _filename = sLoadName, _sTex2D = tex });
			callback(tex);
		});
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
				// キャラのボイスバンクを読み込んで鳴らす (バックログからも鳴らせる)
				string sSourceName = soundAction._s_Arg_CharaID;
				// Each voice bank is loaded once per run and recorded, so mfFinish can unload it.
				// Later voices of the same character reuse the bank.
				if (!m_CacheSound.Exists(sound => sound._filename == sSourceName))
				{
					SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, sSourceName, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, sSourceName), string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, sSourceName));
					m_CacheSound.Add(new AdventureCache_Sound { _iType = (int)Adx2Const.CATEGORY.VOICE, _filename = sSourceName });
				}
				SA.m_SoundManagerCtrl.PlayVoice(sSourceName, soundAction._s_Arg_ID, 1.0f, 1.0f);
				// Kept for the next message, which attaches it to its backlog node.
				m_VoiceSourceName = sSourceName;
				m_VoiceKey = soundAction._s_Arg_ID;
				break;
		}
	}

	//===============エモート==============

	private EmoteCtrl mfGetEmote(ScriptCommandConst.CharacterPosition ePos)
	{
		EmoteRenderImageCtrl imageCtrl = m_EmoteImageCtrls[(int)ePos];
		// Returns null for a position where no emote display has been created yet.
		return imageCtrl != null ? imageCtrl.m_EmoteCtrl : null;
	}

	private void mfExecuteEmote(ScriptCommandEmoteAction emoteAction)
	{
		int index = (int)emoteAction._eArg_Position;
		switch (emoteAction._Type)
		{
			case ScriptCommandConst.EmoteType.EMOTE_LOAD:
			case ScriptCommandConst.EmoteType.EMOTE_LOAD_WAIT:
			case ScriptCommandConst.EmoteType.EMOTE_RELOAD:
			case ScriptCommandConst.EmoteType.EMOTE_RELOAD_WAIT:
				// The first load at a position creates the display, places it at the left, right
				// or centre, and mirrors it with an x scale of -1 for reverse direction. The
				// display is then kept, so the direction is fixed by this first load.
				if (m_EmoteImageCtrls[index] == null)
				{
					// 位置にエモートの表示を置く
					GameObject obj = Instantiate(m_AdventureUI.m_obj_EmoteRenderImagePrefab01);
					obj.transform.SetParent(m_AdventureUI.m_CharEmoteBases[index].transform, false);
					EmoteRenderImageCtrl imageCtrl = obj.GetComponent<EmoteRenderImageCtrl>();
					imageCtrl.Init();
					imageCtrl.SetPosition(emoteAction._eArg_Position == ScriptCommandConst.CharacterPosition.left ? EmoteRenderImageCtrl.AT_LEFT_POSITION
						: emoteAction._eArg_Position == ScriptCommandConst.CharacterPosition.right ? EmoteRenderImageCtrl.AT_RIGHT_POSITION : EmoteRenderImageCtrl.AT_CENTER_POSITION);
					obj.transform.SetLocalScale(emoteAction._eArg_Direction == ScriptCommandConst.CharacterDirection.reverse ? -1 : 1, 1, 1);
					imageCtrl.m_EmoteCtrl.Init(false);
					m_EmoteImageCtrls[index] = imageCtrl;
				}
				mfLoadEmote(m_EmoteImageCtrls[index].m_EmoteCtrl, emoteAction);
				break;
			case ScriptCommandConst.EmoteType.EMOTE_SHOW:
			case ScriptCommandConst.EmoteType.EMOTE_SHOW_WAIT:
				// Relies on an earlier load command at the same position, which creates the
				// display.
				m_EmoteImageCtrls[index].OpenRq();
				m_TalkEmoteCtrl = m_EmoteImageCtrls[index].m_EmoteCtrl;
				// A non-negative switch index defers the animation to that switch point of the
				// next message; otherwise it plays at once. Either way, this emote becomes the
				// talker for lip-sync.
				if (emoteAction._iArg_EmoteSwitch >= 0)
				{
					// 次のメッセージの切り替え点で再生する
					m_SwitchEmotes[emoteAction._iArg_EmoteSwitch] = emoteAction;
				}
				else
				{
					mfPlayEmote(emoteAction);
				}
				break;
			case ScriptCommandConst.EmoteType.EMOTE_CLEAR:
			case ScriptCommandConst.EmoteType.EMOTE_CLEAR_WAIT:
				m_EmoteImageCtrls[index].CloseRq();
				// Clearing also removes the effects at this position and stops this emote being
				// used for lip-sync.
				m_AdventureUI.m_CharEffectBases[index].DestroyChildren();
				if (m_TalkEmoteCtrl == m_EmoteImageCtrls[index].m_EmoteCtrl)
				{
					m_TalkEmoteCtrl = null;
				}
				break;
			case ScriptCommandConst.EmoteType.EMOTE_SHAKE:
				if (m_EmoteShakeAction != null)
				{
					// Starting a new shake first resets the force on the emote that was shaking,
					// so it is not left pushed.
					mfGetEmote(m_EmoteShakeAction._eArg_Position).SetOuterForce(Vector2.zero);
				}
				m_EmoteShakeAction = emoteAction;
				m_EmoteShakeFrame = 0;
				break;
		}
		// When IsWaitCommand is true, mfIsWaiting holds until this position's emote is loaded and
		// idle.
		if (emoteAction.IsWaitCommand())
		{
			m_WaitEmote = emoteAction;
		}
	}

	/// <summary>
	/// エモートのPSBを読み込んで置く (読み込み済みのPSBはそれを使う).
	/// </summary>
	private void mfLoadEmote(EmoteCtrl emote, ScriptCommandEmoteAction emoteAction)
	{
		string sCharaId = emoteAction._sArg_ChangeCharacter;
		// The PSB name is the character id followed by the psb suffix, and both the cache and the
		// loader key on it.
		string sFileName = sCharaId + PSB_SUFFIX;
		Action<TextAsset> onLoad = (TextAsset psb) =>
		{
			emote.LoadPSB(sFileName, psb);
			// Placement and scale come from the character's image position master row. Without a
			// row, an error is logged and the emote sits at zero with scale 1.
			chara_image_position_mast_VO vo = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(sCharaId);
			if (vo != null)
			{
				emote.SetPosition(new Vector2(vo.adv_emote_position[0], vo.adv_emote_position[1]));
				emote.SetScale(vo.adv_emote_scale);
			}
			else
			{
				m_BaseDebug.LogError("座標データが見つかりません:" + sCharaId);
				emote.SetPosition(Vector2.zero);
				emote.SetScale(1.0f);
			}
			emote.SetColor(Color.white);
			// The animation plays only after the PSB is set, so a load command can also carry
			// face, body and label arguments.
			mfPlayEmote(emoteAction);
		};
		AdventureCache_Emote cache = m_CacheEmote.Find(psb => psb._filename == sFileName);
		if (cache != null)
		{
			onLoad(cache._psb);
			return;
		}
		// The previous PSB is unloaded before an uncached load starts, so the emote holds no PSB
		// until the new one arrives.
		emote.UnloadPSB();
		ResourceUtil.LoadAdventurePSB(sFileName, (string sName, TextAsset psb) =>
		{
			m_CacheEmote.Add(new AdventureCache_Emote { _filename = sName, _psb = psb });
			onLoad(psb);
		});
	}

	/// <summary>
	/// face (表情)・body (表情番号のアニメーション)・label (差分タイムライン)・flag と ef_* (エフェクト) を再生する.
	/// </summary>
	private void mfPlayEmote(ScriptCommandEmoteAction emoteAction)
	{
		int index = (int)emoteAction._eArg_Position;
		EmoteCtrl emote = mfGetEmote(emoteAction._eArg_Position);
		// Only one kind of animation plays, chosen in this order: a label timeline, then a body
		// number, then a face motion id. The first two look up a face name, which is null when no
		// master row exists.
		if (!string.IsNullOrEmpty(emoteAction._sArg_EmoteLabel))
		{
			chara_anime_mast_VO faceVo = chara_anime_mast_Proxy.Get_chara_anim_mast_VO(emoteAction._sArg_ChangeCharacter, emoteAction._iArg_Face);
			emote.PlayAnimation(faceVo != null ? faceVo.face_name : null, new List<string> { emoteAction._sArg_EmoteLabel }, false, emoteAction._iArg_EmoteFlag);
		}
		else if (emoteAction._iArg_Body > 0)
		{
			chara_anime_mast_VO faceVo = chara_anime_mast_Proxy.Get_chara_anim_mast_VO(emoteAction._sArg_ChangeCharacter, emoteAction._iArg_Face);
			emote.PlayAnimation(faceVo != null ? faceVo.face_name : null, emoteAction._iArg_Body, false);
		}
		else if (emoteAction._iArg_Face > 0)
		{
			emote.PlayAnimationByMotionId(emoteAction._iArg_Face);
		}

		// An effect number of 0 or less plays no effect.
		if (emoteAction._iArg_EffectNo > 0)
		{
			mfPlayEffect(index, emoteAction._iArg_EffectNo, emoteAction._iArg_EffectX, emoteAction._iArg_EffectY, emoteAction._fArg_EffectScl);
		}
	}

	/// <summary>
	/// 位置のエフェクトを入れ替える.
	/// </summary>
	private void mfPlayEffect(int index, int iEffectNo, int x, int y, float fScale)
	{
		GameObject effectBase = m_AdventureUI.m_CharEffectBases[index];
		// Children at the position are destroyed first, so each call replaces the previous effect
		// there.
		effectBase.DestroyChildren();
		GameObject obj = Instantiate(m_AdventureUI.m_CharEffects[iEffectNo]);
		obj.transform.SetParent(effectBase.transform, false);
		obj.transform.SetLocalPosition(x, y, 0);
		obj.transform.SetLocalScale(fScale, fScale, 1);
	}

	/// <summary>
	/// 立ち絵を cycle 秒ごとに左右に振り、time フレームで元に戻す.
	/// </summary>
	private void mfUpdateShake()
	{
		RectTransform chara = m_AdventureUI.mfGetCharaTransform(m_ShakeAction._eArg_Position);
		m_ShakeFrame++;
		// After _iArg_ShakeTime frames, the image returns to its captured base position and the
		// shake ends.
		if (m_ShakeFrame >= m_ShakeAction._iArg_ShakeTime)
		{
			chara.anchoredPosition = m_ShakeBasePosition;
			m_ShakeAction = null;
			return;
		}
		// Elapsed seconds are estimated as frames × the current deltaTime, then divided by the
		// cycle. Even cycles push right and odd cycles push left by the shake amount. For example,
		// with cycle 1 at 1/60 s, frame 45 (0.75) pushes right and frame 75 (1.25) pushes left.
		int iSwing = (int)(m_ShakeFrame * Time.deltaTime / m_ShakeAction._iArg_ShakeCycle) % 2 == 0 ? 1 : -1;
		chara.anchoredPosition = m_ShakeBasePosition + new Vector2(iSwing * m_ShakeAction._iArg_Shake, 0);
	}

	/// <summary>
	/// エモートに cycle 秒ごとに左右の外力を掛け、time フレームで外力を無くす.
	/// </summary>
	private void mfUpdateEmoteShake()
	{
		EmoteCtrl emote = mfGetEmote(m_EmoteShakeAction._eArg_Position);
		m_EmoteShakeFrame++;
		if (m_EmoteShakeFrame >= m_EmoteShakeAction._iArg_ShakeTime)
		{
			emote.SetOuterForce(Vector2.zero);
			m_EmoteShakeAction = null;
			return;
		}
		int iSwing = (int)(m_EmoteShakeFrame * Time.deltaTime / m_EmoteShakeAction._iArg_ShakeCycle) % 2 == 0 ? 1 : -1;
		// Uses the same timing as the image shake, but hands the emote a unit force of ±1 on x
		// instead of a position offset.
		emote.SetOuterForce(new Vector2(iSwing, 0));
	}

	/// <summary>
	/// ラベルから先を実行する (無いラベルは終了).
	/// </summary>
	private void mfJump(string sLabel)
	{
		List<ScriptCommandAction> actions;
		// A null or unknown label logs an error and ends the script instead of continuing.
		if (sLabel == null || !m_ParsedScript.LabelActions.TryGetValue(sLabel, out actions))
		{
			m_BaseDebug.LogError("ラベルがありません:" + sLabel);
			mfFinish();
			return;
		}
		// A label's list runs from the label to the end of the script, so execution falls through
		// any later labels.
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
		// An unknown operator logs an error and takes the false branch.
		m_BaseDebug.LogError("比較できません:" + branchAction._sRule);
		return false;
	}

	private int mfGetBranchValue(string sType, string sTag)
	{
		switch (sType)
		{
			case _STR_VAL_NUM:
				// {NUM} tags are parsed with the invariant culture, and a tag that is not an
				// integer throws at run time.
				return int.Parse(sTag, CultureInfo.InvariantCulture);
			case _STR_VAL_VAR:
			{
				int iValue;
				// An unset variable reads as 0, since TryGetValue leaves the default value on a
				// miss.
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
		// A tap during sending only completes all lines. mfIsWaiting then turns the sending wait
		// into the tap wait, so a second tap is needed to continue.
		if (m_tIsMessageSending)
		{
			// 送り中なら全部出す
			foreach (TextAlphaSendCtrl sendCtrl in m_SendingTexts)
			{
				sendCtrl.SendAll();
			}
			return;
		}
		// Clearing the tap wait lets mfUpdateScript continue on the next Update.
		m_tIsMessageWaitTap = false;
	}

	private void mfFinish()
	{
		// FINISH stops mfUpdateScript, even inside its loop. Voices loaded during the run are
		// unloaded here, while the image and emote caches are kept.
		m_Mode = MODE.FINISH;
		m_AdventureUI.m_MessageCtrl.mfCloseRq();
		foreach (AdventureCache_Sound sound in m_CacheSound)
		{
			SA.m_SoundManagerCtrl.UnloadByCategoryAndName((Adx2Const.CATEGORY)sound._iType, sound._filename);
		}
		m_CacheSound.Clear();

		// キャラストーリーを読んだことを送る
		if (SVO._AdventureCallCsRead)
		{
			CharaProxy.CsRead(SVO._AdventureScenarioID);
		}
		// バトルのシナリオならステージのBGMに戻す
		if (!string.IsNullOrEmpty(SVO._AdventureRestorerStageBgmID))
		{
			SA.m_SoundManagerCtrl.PlayBGM(SVO._AdventureRestorerStageBgmID);
			// Cleared after use, so the stage BGM is restored only once.
			SVO._AdventureRestorerStageBgmID = string.Empty;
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

		// Carriage returns are removed first, so LF and CRLF files split into the same lines.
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
				// A CASE line becomes a choice of the nearest SELECT above it and adds no action
				// of its own.
				lastSelect.AddSelect(dictionary);
				continue;
			}

			ScriptCommandAction action = mfCreateAction(sActionName);
			if (action == null)
			{
				// An unknown command name aborts the whole parse and reports the 1-based line
				// number.
				throw new FormatException("命令がありません:" + sActionName + " (" + (i + 1) + "行目)");
			}
			action.Parse(dictionary);

			ScriptCommandControlAction controlAction = action as ScriptCommandControlAction;
			if (controlAction != null && controlAction._Type == ScriptCommandConst.ControllType.LABEL)
			{
				labels.Add(controlAction._sArg_Label);
				// The recorded index is the one the LABEL action is about to take, so a label's
				// list begins with the LABEL action itself.
				labelIndexes.Add(parsed.ScriptCommandActions.Count);
			}
			if (action is ScriptCommandBranchAction)
			{
				// Branch targets are resolved after every line has been read, so an IF may name a
				// label defined further down.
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
			// Each label maps to the tail of the list from its LABEL action. For example, with 10
			// actions and a label at index 4, the list holds actions 4 to 9. A repeated label
			// keeps its last definition.
			parsed.LabelActions[labels[i]] = parsed.ScriptCommandActions.GetRange(labelIndexes[i], parsed.ScriptCommandActions.Count - labelIndexes[i]);
		}
		foreach (KeyValuePair<ScriptCommandBranchAction, Dictionary<string, string>> branch in branches)
		{
			string sLabel;
			if (branch.Value.TryGetValue(_STR_TRUE, out sLabel))
			{
				// Lookups use the upper-cased names given by the true and false keys. A name with
				// no such label throws KeyNotFoundException.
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
		// SELECT is matched by name first. Any other name is checked against each command enum in
		// turn, and the first enum that defines it decides the action class.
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
		// 引用符の外の // から行末まではコメント
		bool tIsQuote = false;
		// Looks for // outside double quotes; the loop stops one short of the end because it reads
		// characters in pairs. For example, text="a//b" // note keeps a//b and drops the trailing
		// comment.
		for (int i = 0; i + 1 < sLine.Length; i++)
		{
			if (sLine[i] == '"')
			{
				tIsQuote = !tIsQuote;
			}
			else if (!tIsQuote && sLine[i] == '/' && sLine[i + 1] == '/')
			{
				sLine = sLine.Substring(0, i);
				break;
			}
		}
		sLine = sLine.Trim();
		if (sLine.Length == 0)
		{
			return null;
		}

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		int pos = 0;
		// The first space-separated token is the command name, and the rest is read as key=value
		// pairs.
		string sName = mfReadToken(sLine, ref pos, ' ');
		dictionary[_STR_ACTION_NAME] = sName;
		while (pos < sLine.Length)
		{
			string sKey = mfReadToken(sLine, ref pos, '=').Trim();
			if (sKey.Length == 0)
			{
				// An empty key ends parsing, so trailing text without a key is ignored.
				break;
			}
			string sValue;
			// A value that starts with a quote runs to the next quote and may contain spaces;
			// other values end at the next space. For example, text="hello there" gives hello
			// there.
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
			// A repeated key keeps its last value.
			dictionary[sKey] = sValue;
		}
		return dictionary;
	}

	/// <summary>
	/// 区切り文字までを読んで区切りと後ろの空白を飛ばす.
	/// </summary>
	private static string mfReadToken(string sLine, ref int pos, char separator)
	{
		// At or past the end it returns an empty token, which the key loop in mfParseLine treats
		// as the end.
		if (pos >= sLine.Length)
		{
			pos = sLine.Length;
			return string.Empty;
		}
		int end = sLine.IndexOf(separator, pos);
		if (end < 0)
		{
			end = sLine.Length;
		}
		string sToken = sLine.Substring(pos, end - pos);
		// pos moves past the separator and any spaces after it. With no separator, pos ends one
		// past the length, which the callers' pos < Length checks treat as the end.
		pos = end + 1;
		while (pos < sLine.Length && sLine[pos] == ' ')
		{
			pos++;
		}
		return sToken;
	}
}
