/*
 * Drives an EmotePlayer for one character. A PSB file is fetched asynchronously and handed to the
 * player, which then plays a main face timeline on track 0 and any number of diff timelines on the
 * following tracks. Most play calls end in PlayAnimation, which records the timelines plus the
 * loop and return settings. Update watches non-looping diff timelines and, when they end, returns
 * to a stored face or to the trust-based default. While talking, Update also toggles the mouth
 * variable at a fixed span, and it does nothing until a file is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクターのエモート（PSB）を表示・アニメーションさせるコントロール
/// PSBはキャラ（衣装）ID + "psb" のファイル名でアセットバンドルから読み込む。
/// 再生中の表情（メインタイムライン）と差分アニメーション（差分タイムライン）、
/// 口パクなどの変数を持つ。
/// 読み込んだPSB・タイムライン・色・位置・拡縮・外力・剣の表示・変数はエモートプレイヤーに渡す。
/// </summary>
public class EmoteCtrl : MonoBehaviour
{
	#region 定数
	/// <summary>PSBファイル名の末尾</summary>
	private const string PSB_SUFFIX = "psb";
	/// <summary>キャラアニメマスターの標準のモーションID</summary>
	private const int DEFAULT_MOTION_ID = 1;
	/// <summary>標準の表情</summary>
	private const string DEFAULT_FACE = "face_default";
	/// <summary>口パクの変数名</summary>
	private const string TALK_VARIABLE = "face_talk";

	// 特定の演出の差分タイムライン
	private const string ANIM_SAD					= "sad";
	private const string ANIM_APPEAR				= "appear";
	private const string ANIM_ARM_APPEAR			= "arm_appear";
	private const string ANIM_SLEEP					= "sleep";
	private const string ANIM_SEX_APPEAL_SHORT1		= "sex_appeal_short1";
	private const string ANIM_SEX_APPEAL_LONG		= "sex_appeal_long";
	private const string ANIM_PREASURE				= "preasure";
	#endregion

	#region フィールド
	[SerializeField]
	private EmotePlayer		m_EmotePlayer			= null;		// エモートプレイヤー
	/// <summary>
	/// Set only once PSB data has been handed to the player. Update does nothing while it is false.
	/// </summary>
	private bool			m_IsLoadedFile			= false;	// 読み込み完了
	private string			m_CharaId				= string.Empty;	// 読み込んだキャラ（衣装）ID
	private bool			m_IsCheckTrust			= true;		// 標準の表情を信頼度で変えるか

	private string			m_MainTimeline			= DEFAULT_FACE;			// 再生中の表情
	private List<string>	m_DiffTimelines			= new List<string>();	// 再生中の差分アニメーション
	/// <summary>
	/// False while a one-shot diff animation plays. Update uses this to detect its end.
	/// </summary>
	private bool			m_IsLoop				= true;		// ループ再生か
	private bool			m_IsResetOnComplete		= true;		// 再生終了時に標準に戻すか
	private string			m_ReturnFaceName		= null;		// 再生終了時に戻す表情
	private string			m_ReturnAnimation		= null;		// 再生終了時に戻すアニメーション
	private string			m_SpecifiedFaceName		= null;		// 指定再生の表情
	private string			m_SpecifiedAnimation	= null;		// 指定再生のアニメーション

	/// <summary>
	/// Mirror of the values sent to the player, read back by the mouth toggle in Update.
	/// </summary>
	private Dictionary<string, float> m_Variables	= new Dictionary<string, float>();	// プレイヤーの変数
	private float			m_TalkMouseSize			= 0f;		// 口パクの口の大きさ
	private float			m_TalkSpan				= 0f;		// 口パクの間隔
	private float			m_TalkTime				= 0f;		// 口パクの経過時間

	private bool			m_IsStepUpdate			= false;	// コマ送り更新
	#endregion

	#region プロパティ
	/// <summary>最後に読み込んだファイル名</summary>
	public string LastLoadedFileName { get; private set; }
	/// <summary>口パク中か</summary>
	public bool IsTalking { get; private set; }
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="a_IsCheckTrust">標準の表情を信頼度で変えるか</param>
	public void Init(bool a_IsCheckTrust = true)
	{
		m_IsCheckTrust = a_IsCheckTrust;
		m_IsLoadedFile = false;
		m_Variables.Clear();
		IsTalking = false;
		// Init resets the playback state but keeps the last character id and file name.
		SetDefaultTimeline();
	}

	/// <summary>
	/// 信頼度で標準の表情を変えるかの設定
	/// </summary>
	public void SetCheckTrust(bool a_IsCheckTrust)
	{
		m_IsCheckTrust = a_IsCheckTrust;
	}

	/// <summary>
	/// PSBの読み込み（nullなら表示中のキャラの衣装）
	/// </summary>
	public void LoadPSB(string a_FileName = null)
	{
		if (string.IsNullOrEmpty(a_FileName))
		{
			// Falls back to the viewed character's costume id, so costume 1001 gives the file name
			// 1001psb.
			a_FileName = SVO.on_view_chara.costume_id + PSB_SUFFIX;
		}
		m_IsLoadedFile = false;
		LastLoadedFileName = a_FileName;
		// Removing psb turns 1001psb back into 1001, the id used for animation master lookups.
		m_CharaId = a_FileName.Replace(PSB_SUFFIX, string.Empty);
		ResourceUtil.LoadPSB(a_FileName, (TextAsset aTextAsset) =>
		{
			// 読み込み中に別のファイルが要求されていたら捨てる
			if (LastLoadedFileName != a_FileName)
			{
				return;
			}
			LoadPSB(a_FileName, aTextAsset);
		});
	}

	/// <summary>
	/// 読み込んだPSBをプレイヤーに渡す
	/// </summary>
	public void LoadPSB(string a_FileName, TextAsset a_PsbData)
	{
		// This overload also serves LoadPSB_Local and direct callers. It therefore sets the name
		// and id itself and starts the default animation as soon as the player has the data.
		LastLoadedFileName = a_FileName;
		m_CharaId = a_FileName.Replace(PSB_SUFFIX, string.Empty);
		m_EmotePlayer.LoadData(a_PsbData);
		m_IsLoadedFile = true;
		PlayDefaultAnimation();
	}

	/// <summary>
	/// Resourcesからの読み込み（デバッグ用）
	/// </summary>
	public void LoadPSB_Local(string a_FileName)
	{
		LoadPSB(a_FileName, Resources.Load<TextAsset>(a_FileName));
	}

	/// <summary>
	/// PSBの解放
	/// </summary>
	public void UnloadPSB()
	{
		// Only these fields change and the player is not called. Update stops, and a pending
		// asynchronous load is dropped because its name no longer matches.
		m_IsLoadedFile = false;
		LastLoadedFileName = null;
	}

	/// <summary>
	/// 読み込みが終わったか
	/// </summary>
	public bool IsLoadedFile()
	{
		return m_IsLoadedFile;
	}

	#region アニメーション
	/// <summary>
	/// 標準のアニメーション
	/// </summary>
	public void PlayDefaultAnimation()
	{
		int motionId = DEFAULT_MOTION_ID;
		if (m_IsCheckTrust && SVO.on_view_chara != null && SVO.on_view_chara.m_chara_mast_VO != null)
		{
			// 信頼度に合った表情（信頼度 - 1 番目）
			int faceIndex = (SVO.on_view_chara.user_trust_state > 0 ? SVO.on_view_chara.user_trust_state : SVO.on_view_chara.trust_state) - 1;
			List<int> expression = SVO.on_view_chara.m_chara_mast_VO.expression;
			if (expression != null && faceIndex >= 0 && faceIndex < expression.Count)
			{
				motionId = expression[faceIndex];
			}
		}
		// If the master has no row for this character and motion, the plain default face is shown
		// with no diff timelines.
		if (!PlayAnimationByCharAnimeMaster(m_CharaId, motionId, true))
		{
			SetDefaultTimeline();
		}
	}

	/// <summary>
	/// キャラアニメマスターのアニメーションを再生（マスターに無ければ何もしない）
	/// </summary>
	public bool PlayAnimationByCharAnimeMaster(string a_CharaId, int a_MotionId, bool a_IsLoop)
	{
		chara_anime_mast_VO vo = chara_anime_mast_Proxy.Get_chara_anim_mast_VO(a_CharaId, a_MotionId);
		if (vo == null)
		{
			return false;
		}
		List<string> actions = new List<string>();
		// Empty action names are skipped, so the diff list can be shorter than five or empty.
		foreach (string action in new string[] { vo.action_name1, vo.action_name2, vo.action_name3, vo.action_name4, vo.action_name5 })
		{
			if (!string.IsNullOrEmpty(action))
			{
				actions.Add(action);
			}
		}
		// The master's loop flag forces looping even when the caller asked for a one-shot.
		PlayAnimation(vo.face_name, actions, a_IsLoop || vo.loop);
		return true;
	}

	/// <summary>
	/// 表示中のキャラのモーションIDのアニメーションを再生
	/// </summary>
	public void PlayAnimationByMotionId(int a_MotionId)
	{
		PlayAnimationByCharAnimeMaster(m_CharaId, a_MotionId, false);
	}

	/// <summary>
	/// 表情と差分アニメーションを再生
	/// </summary>
	public void PlayAnimation(string a_MainLabel, List<string> a_DiffLabels = null, bool a_IsLoop = false, int a_AnimationFlag = 0)
	{
		m_MainTimeline = string.IsNullOrEmpty(a_MainLabel) ? DEFAULT_FACE : a_MainLabel;
		// The list is copied, so later changes to the caller's list do not affect what Update
		// checks.
		m_DiffTimelines = (a_DiffLabels != null) ? new List<string>(a_DiffLabels) : new List<string>();
		m_IsLoop = a_IsLoop;
		// Return settings are cleared on every call, so the overload that sets them must assign
		// them after calling this one.
		m_IsResetOnComplete = true;
		m_ReturnFaceName = null;
		m_ReturnAnimation = null;
		PlayTimelines(a_AnimationFlag);
	}

	/// <summary>
	/// 表情と差分アニメーション1つを再生
	/// </summary>
	public void PlayAnimation(string a_MainLabel, string a_DiffLabel, bool a_IsLoop)
	{
		PlayAnimation(a_MainLabel, string.IsNullOrEmpty(a_DiffLabel) ? null : new List<string> { a_DiffLabel }, a_IsLoop);
	}

	/// <summary>
	/// 表情とキャラアニメマスターの表情番号のアニメーションを再生
	/// </summary>
	public void PlayAnimation(string a_FaceName, int a_Expression, bool a_IsLoop)
	{
		chara_anime_mast_VO vo = chara_anime_mast_Proxy.Get_chara_anim_mast_VO(m_CharaId, a_Expression);
		// Only action_name1 of the master row is used. Without a row, the face plays alone.
		PlayAnimation(a_FaceName, (vo != null && !string.IsNullOrEmpty(vo.action_name1)) ? new List<string> { vo.action_name1 } : null, a_IsLoop);
	}

	/// <summary>
	/// アニメーションを続けて再生し、終わったら指定の表情・アニメーションに戻す
	/// </summary>
	public void PlayAnimation(string a_FaceName, List<string> a_Animations, string a_ReturnFaceName, string a_ReturnAnimation, bool a_IsResetOnComplete)
	{
		// These are assigned after the base call because that call clears them.
		PlayAnimation(a_FaceName, a_Animations, false);
		m_ReturnFaceName = a_ReturnFaceName;
		m_ReturnAnimation = a_ReturnAnimation;
		m_IsResetOnComplete = a_IsResetOnComplete;
	}

	/// <summary>
	/// 指定再生する表情とアニメーションの設定
	/// </summary>
	public void SetSpecifiedFaceNameAndAnimation(string a_FaceName, string a_Animation)
	{
		m_SpecifiedFaceName = a_FaceName;
		m_SpecifiedAnimation = a_Animation;
	}

	/// <summary>
	/// 指定の表情とアニメーションを再生
	/// </summary>
	public void PlaySpecifiedAnimation()
	{
		PlayAnimation(m_SpecifiedFaceName, m_SpecifiedAnimation, true);
	}

	/// <summary>
	/// 口パク中か、ループしないアニメーションを再生中か
	/// </summary>
	public bool IsPlayingAnimation()
	{
		return IsTalking || IsPlayingDiffTimeline();
	}

	/// <summary>
	/// ループしないアニメーションを再生中か
	/// </summary>
	private bool IsPlayingDiffTimeline()
	{
		// Looping animations never count as playing. With no diff labels this is false, so a
		// one-shot call without labels ends on the next Update.
		return !m_IsLoop && m_DiffTimelines.Exists(label => m_EmotePlayer.IsTimelinePlaying(label));
	}

	/// <summary>
	/// These keep the current face and add one non-looping diff, so Update goes back to the default
	/// animation when the diff ends.
	/// </summary>
	public void PlaySadAnimation()						{ PlayAnimation(m_MainTimeline, ANIM_SAD, false); }
	public void PlayAppearAnimation()					{ PlayAnimation(m_MainTimeline, ANIM_APPEAR, false); }
	public void PlayArmAppearAnimation()				{ PlayAnimation(m_MainTimeline, ANIM_ARM_APPEAR, false); }
	public void PlaySexAppealAnimation_Short1()			{ PlayAnimation(m_MainTimeline, ANIM_SEX_APPEAL_SHORT1, false); }
	public void PlaySexAppealAnimation_Long()			{ PlayAnimation(m_MainTimeline, ANIM_SEX_APPEAL_LONG, false); }
	public void PlayPreasureAnimation()					{ PlayAnimation(m_MainTimeline, ANIM_PREASURE, false); }

	/// <summary>
	/// ナビ衣装の居眠りアニメーション（falseなら標準に戻す）
	/// </summary>
	public void PlayNaviCostumeSleepAnimation(bool a_IsSleep)
	{
		if (a_IsSleep)
		{
			// Sleep loops, so it lasts until this method is called with false or another animation
			// replaces it.
			PlayAnimation(m_MainTimeline, ANIM_SLEEP, true);
		}
		else
		{
			PlayDefaultAnimation();
		}
	}

	/// <summary>
	/// 再生中の表情と差分の名前（デバッグ表示用）
	/// </summary>
	public string GetPlayingTimeLineName()
	{
		return m_MainTimeline + " / " + string.Join(",", m_DiffTimelines.ToArray());
	}

	/// <summary>
	/// 読み込んだPSBのタイムライン名の一覧（0:メイン 1:差分）
	/// </summary>
	public List<string> GetTimelineLabels(int a_Type)
	{
		// Returns a copy, so callers cannot change the player's label lists.
		return new List<string>((a_Type == 0) ? m_EmotePlayer.mainTimelineLabels : m_EmotePlayer.diffTimelineLabels);
	}
	#endregion

	#region 口パク・変数
	/// <summary>
	/// 口パク開始
	/// </summary>
	public void PlayTalkAnimation(float a_MouseSize, float a_TalkSpan)
	{
		IsTalking = true;
		m_TalkMouseSize = a_MouseSize;
		m_TalkSpan = a_TalkSpan;
		m_TalkTime = 0f;
		// The mouth opens to the given size at once, and Update then alternates it between closed
		// and this size.
		PlayerSetVariable(TALK_VARIABLE, a_MouseSize, 0f, 0f);
	}

	/// <summary>
	/// 口パク終了
	/// </summary>
	public void StopTalkAnimation()
	{
		IsTalking = false;
		// m_TalkSpan is left as is, but Update toggles the mouth only while IsTalking is true.
		PlayerSetVariable(TALK_VARIABLE, 0f, 0f, 0f);
	}

	/// <summary>
	/// プレイヤーの変数の設定（時間と補間は即時反映のため使わない）
	/// </summary>
	public void PlayerSetVariable(string a_Name, float a_Value, float a_Time, float a_Easing)
	{
		m_Variables[a_Name] = a_Value;
		m_EmotePlayer.SetVariable(a_Name, a_Value);
	}
	#endregion

	#region 表示
	public void SetColor(Color a_Color)				{ m_EmotePlayer.vertexColor = a_Color; }
	public void SetPosition(Vector2 a_Position)		{ m_EmotePlayer.coord = a_Position; }
	public void SetScale(float a_Scale)				{ m_EmotePlayer.scale = a_Scale; }
	public void SetVisibleSword(bool a_IsVisible)	{ m_EmotePlayer.visibleSword = a_IsVisible; }

	/// <summary>
	/// コマ送り更新の設定
	/// </summary>
	public void SetStepUpdate(bool a_IsStepUpdate, bool a_IsForce)
	{
		// The player is written only when the value changes, or every time when a_IsForce is set.
		if (m_IsStepUpdate != a_IsStepUpdate || a_IsForce)
		{
			m_IsStepUpdate = a_IsStepUpdate;
			m_EmotePlayer.stepUpdate = a_IsStepUpdate;
		}
	}

	/// <summary>
	/// 揺れの外力（揺れが続くように加える）
	/// </summary>
	public void SetOuterForce(Vector2 a_Force)
	{
		m_EmotePlayer.outerForce = a_Force;
	}

	/// <summary>
	/// 揺れの外力を直接設定
	/// </summary>
	public void SetOuterForceDirectly(Vector2 a_Force)
	{
		m_EmotePlayer.outerForce = a_Force;
	}
	#endregion

	void Update()
	{
		if (!m_IsLoadedFile)
		{
			return;
		}

		// 口パク：間隔ごとに口を開け閉めする
		if (IsTalking && m_TalkSpan > 0f)
		{
			m_TalkTime += Time.deltaTime;
			if (m_TalkTime >= m_TalkSpan)
			{
				// Subtracting the span keeps the remainder. With a 0.2 s span and a 0.25 s frame,
				// the mouth toggles and 0.05 s carries over. At most one toggle happens per frame.
				m_TalkTime -= m_TalkSpan;
				float current;
				m_Variables.TryGetValue(TALK_VARIABLE, out current);
				// A mouth value above zero closes the mouth. A value of zero, or no stored value,
				// opens it to the talk size.
				PlayerSetVariable(TALK_VARIABLE, current > 0f ? 0f : m_TalkMouseSize, 0f, 0f);
			}
		}

		// ループしないアニメーションの終了
		if (!m_IsLoop)
		{
			if (!IsPlayingDiffTimeline())
			{
				// Setting loop first makes this branch run once per one-shot. With no return face
				// and reset disabled, nothing new is played and the last pose remains.
				m_IsLoop = true;
				if (m_ReturnFaceName != null)
				{
					PlayAnimation(m_ReturnFaceName, m_ReturnAnimation, true);
				}
				else if (m_IsResetOnComplete)
				{
					PlayDefaultAnimation();
				}
			}
		}
	}

	/// <summary>
	/// 標準の表情に戻す
	/// </summary>
	private void SetDefaultTimeline()
	{
		m_MainTimeline = DEFAULT_FACE;
		m_DiffTimelines.Clear();
		m_IsLoop = true;
		PlayTimelines(0);
	}

	/// <summary>
	/// 表情をトラック0、差分アニメーションを続くトラックでプレイヤーに再生させる
	/// </summary>
	private void PlayTimelines(int a_AnimationFlag)
	{
		// The main face goes to track 0 and diff i to track i + 1. Tracks beyond the diff count
		// are not touched here.
		m_EmotePlayer.PlayTimeline(m_MainTimeline, 0, a_AnimationFlag);
		for (int i = 0; i < m_DiffTimelines.Count; i++)
		{
			m_EmotePlayer.PlayTimeline(m_DiffTimelines[i], i + 1, a_AnimationFlag);
		}
	}
}
