/*
 * Shows one character's name, element icon and trust level with an experience gauge, and plays the
 * gauge animation after trust growth. Init picks its data source: with a growth response VO it
 * shows the before values and prepares the gauge to run from before to after; without one it shows
 * the character's current level and a static gauge. PlayExpAnimation and StopExpAnimation both
 * need Init to have been called with a non-null growth VO, and both end by setting
 * m_IsGaugeAnimComplete, which callers can poll. The element icon prefab is created once, reused
 * by later Init calls and destroyed in OnDestroy.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;


public class RequestCharaInfoCtrl : MonoBehaviour {
	#region Property
	/// <summary> キャラ名 </summary>
	[SerializeField]
	private Text m_CharaKanjiNameText;

	/// <summary> 属性アイコンの親 </summary>
	[SerializeField]
	private RectTransform m_ElementParent;

	/// <summary> 絆レベル </summary>
	[SerializeField]
	private Text m_TrustLevelText;

	/// <summary> 絆次のレベルまで </summary>
	[SerializeField]
	private Text m_TrustExpText;

	/// <summary> 絆ゲージ </summary>
	[SerializeField]
	private ExpGaugeCtrl m_TrustExpGaugeCtrl;

	/// <summary>
	/// IPhoneXのときに一緒に消えてほしくない画像
	/// </summary>
	[Space(5f)]
	[Header("IPhoneX対応用")]
	[SerializeField]
	private Image m_InfoBaseImage;

	/// <summary>
	/// IPhoneXのときに一緒に消えてほしくないオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_IPhoneXInfoBaseObject;
	#endregion

	#region キャッシュ
	/// <summary> キャラVO </summary>
	private CharaVO m_CharaVO;

	/// <summary> キャラ絆成長パターンAPIのレスポンスVO </summary>
	private CharaGrowthPatternResponseVO m_TrustGrowthVO;

	/// <summary> 属性アイコンの表示を制御するスクリプト </summary>
	private ElementIconCtrl m_ElementIconCtrl;
	#endregion

	#region 定数
	/// <summary> ゲージのアニメーション時間 </summary>
	private const float GAUGE_ANIM_TIME = 2f;
	#endregion

	#region 
	/// <summary>
	/// ゲージアニメーションが完了したかどうか
	/// </summary>
	/// // <value><c>true</c> if m_IsGaugeAnimComplete; otherwise, <c>false</c>.</value>
	public bool m_IsGaugeAnimComplete { get; private set; }
	#endregion

	#region Unity Func
	/// <summary> 初期化 </summary>
	private void Awake()
	{
		// IPhoneXの場合尾消えてほしくない画像には表示する
		this.m_InfoBaseImage.enabled = true;

		// IPhoneXの場合はこのオブジェクトは非表示
		this.m_IPhoneXInfoBaseObject.SetActive(false);
	}

	/// <summary> 解放 </summary>
	private void OnDestroy()
	{
		// The icon was instantiated as its own object, so it is detached and destroyed here;
		// clearing the field keeps a later Init from reusing a destroyed component.
		if (this.m_ElementIconCtrl != null)
		{
			this.m_ElementIconCtrl.transform.SetParent(null, false);
			Destroy(this.m_ElementIconCtrl.gameObject);
			this.m_ElementIconCtrl = null;
		}
	}
	#endregion

	#region Publicメソッド
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="chara">キャラ情報VO</param>
	/// <param name="vo">キャラ絆情報VO</param>
	public void Init(CharaVO chara, CharaGrowthPatternResponseVO vo = null)
	{
		//--------------------------------
		// 引数設定.
		//--------------------------------
		// キャラVO
		this.m_CharaVO = chara;

		// キャラ絆成長パターンAPIのレスポンスVO
		this.m_TrustGrowthVO = vo;

		// キャラ名表示
		this.m_CharaKanjiNameText.text = chara.m_chara_mast_VO.chara_name;

		// キャラ絆のアイコン取得中レベル表示のフォーマット取得.
		string nextLvMax = text_mast_Proxy.Get_string("CHARACTER_INFO_BOARD_NEXT_LEVEL_LABEL");

		// 属性のアイコンを検索し、取得した場合、アイコンを生成。
		if(this.m_ElementIconCtrl == null)
		{
			// The prefab loads through a callback, and the lambda reads m_CharaVO when it runs, so
			// it uses the character from the most recent Init rather than the one current when the
			// load began.
			ResourceUtil.LoadUIPrefab("CommonUI/ElementIconPrefab", (GameObject obj) =>
			{
				this.m_ElementIconCtrl = Instantiate(obj).GetComponent<ElementIconCtrl>();
				this.m_ElementIconCtrl.transform.SetParent(this.m_ElementParent, false);
				this.m_ElementIconCtrl.Init(this.m_CharaVO.element);
			});
		}
		else
		{
			// An icon already exists from an earlier Init, so only its element is updated.
			this.m_ElementIconCtrl.Init(this.m_CharaVO.element);
		}

		// キャラ絆があるか判定
		if (this.m_TrustGrowthVO != null)
		{
			// キャラ絆レベル(キャラ絆成長前の値を表示する)
			this.m_TrustLevelText.text = string.Format("{0}<size=20>/{1}</size>", this.m_TrustGrowthVO.trust_level_before, this.m_CharaVO.max_trust_level);

			// 絆の残EXP
			if (this.m_TrustGrowthVO.trust_exp_table.Count > 1)
			{
				// 次のレベルまでの絆EXP
				this.m_TrustExpText.text = string.Format(nextLvMax, this.m_TrustGrowthVO.trust_exp_table[1] - this.m_TrustGrowthVO.trust_exp_before);

				// ゲージ初期化
				this.m_TrustExpGaugeCtrl.SetExp(this.m_TrustGrowthVO.trust_exp_before, this.m_TrustGrowthVO.trust_exp_after, this.m_TrustGrowthVO.trust_exp_table);
				// With growth data the remaining-exp text uses the second table entry minus the
				// before exp; this call then resets the gauge to the before ratio and rewrites the
				// level text from the stored character list.
				this.UpdateUITextBefore();
			}
			else
			{
				// A table with one entry or none is treated as max level: the remaining text is
				// blanked and the gauge filled.
				this.m_TrustExpText.text = string.Empty;
				this.m_TrustExpGaugeCtrl.SetFull();
			}
		}
		else
		{
			// キャラ絆レベル
			this.m_TrustLevelText.text = string.Format("{0}<size=20>/{1}</size>", this.m_CharaVO.trust_level, this.m_CharaVO.max_trust_level);

			// 絆の残EXP
			if (this.m_CharaVO.trust_exp_table.Count > 1)
			{
				// Without growth data the last two table entries bound the current level. Example:
				// table [0, 100, 250] and trust_exp 175 give lastIndex 2, a text value of 250 -
				// 175 = 75 and a gauge ratio of (175 - 100) / (250 - 100) = 0.5.
				int lastIndex	= this.m_CharaVO.trust_exp_table.Count - 1;

				this.m_TrustExpText.text = string.Format(nextLvMax, this.m_CharaVO.trust_exp_table[lastIndex] - this.m_CharaVO.trust_exp);

				// ゲージ初期化
				this.m_TrustExpGaugeCtrl.Init(
						(float)(this.m_CharaVO.trust_exp - this.m_CharaVO.trust_exp_table[lastIndex - 1])
						/ (float)(this.m_CharaVO.trust_exp_table[lastIndex] - this.m_CharaVO.trust_exp_table[lastIndex - 1]), null);
			}
			else
			{
				this.m_TrustExpText.text = string.Empty;
				this.m_TrustExpGaugeCtrl.SetFull();
			}
		}

		// ゲージアニメーションが完了したかどうか
		this.m_IsGaugeAnimComplete = false;
	}

	/// <summary> 経験値演出を再生 </summary>
	public void PlayExpAnimation()
	{
		// MaxLvの場合は演出は行わない
		if (this.m_TrustGrowthVO.trust_exp_table.Count <= 1)
		{
			// At max level there is no animation, but the flag is still set so callers waiting on
			// it can move on.
			this.m_IsGaugeAnimComplete = true;
			return;
		}

		// LvUP前とLvUP後のLvと経験値が同じ場合は演出は行わない
		if (this.m_TrustGrowthVO.level_before == this.m_TrustGrowthVO.level_after && 
			this.m_TrustGrowthVO.trust_exp_before == this.m_TrustGrowthVO.trust_exp_after)
		{
			// Equal levels and equal exp before and after leave nothing to animate.
			this.m_IsGaugeAnimComplete = true;
			return;
		}

		// 開始ゲージ量
		float fromExp = OutGameUtility.GetExpFromValue(this.m_TrustGrowthVO.trust_exp_table, this.m_TrustGrowthVO.trust_exp_before);

		// 終了ゲージ量
		float toExp = OutGameUtility.GetExpToValue(this.m_TrustGrowthVO.trust_exp_table, 
													this.m_TrustGrowthVO.trust_level_after,
													this.m_TrustGrowthVO.trust_level_before,
													this.m_TrustGrowthVO.trust_exp_after);
		// ゲージアニメーション開始
		this.m_TrustExpGaugeCtrl.Run(fromExp, toExp,
			RequestCharaInfoCtrl.GAUGE_ANIM_TIME,
			//完了後のコールバック
			() => {
				//文字を進行後にする
				UpdateExpTextAfter();
				//最終Lvを回っていれば経験値の表示を増加
				if (this.m_TrustExpGaugeCtrl.IsLastLevelUp()) {
					// After the tween, a final level crossing reported by the gauge is applied
					// here with its sound; StopExpAnimation repeats this step, so skipping ends in
					// the same state as a full run.
					this.m_TrustExpGaugeCtrl.LevelUp();
					SA.m_SoundManagerCtrl.PlaySE(OutGameConst.requestGaugeSE, 1f, 1f);
				}
				//ゲージアニメーション完了
				this.m_IsGaugeAnimComplete = true;
			},
			//レベル変動時のコールバック
			() => {
				//レベルを描画内容を進ませる
				this.m_TrustExpGaugeCtrl.LevelUp();

				//対象のキャラが取れていた場合はレベルの表記を進行後にする
				if (this.m_CharaVO != null) {
					// The shown level is the before level plus the gauge's m_ThresholdCount; for
					// example, before 3 with m_ThresholdCount 2 shows 5/max.
					int trust_level_temp = this.m_TrustGrowthVO.trust_level_before + this.m_TrustExpGaugeCtrl.m_ThresholdCount;
					int max_trust_level_temp = this.m_CharaVO.max_trust_level;
					this.m_TrustLevelText.text = string.Format("{0}<size=20>/{1}</size>", trust_level_temp, max_trust_level_temp);
				}
				// One sound per level change, in addition to the sound played when the run starts.
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.requestGaugeSE, 1f, 1f);
			},
			0f,
			OutGameConst.DefaultGaugeEaseType
		);
		//レベルアップ音.
		SA.m_SoundManagerCtrl.PlaySE(OutGameConst.requestGaugeLevelupSE, 1f, 1f);
	}

	/// <summary> 経験値演出をスキップ. </summary>
	public void StopExpAnimation()
	{
		this.m_TrustExpGaugeCtrl.Stop();
		this.UpdateExpTextAfter();
		if (this.m_TrustExpGaugeCtrl.IsLastLevelUp())
		{
			this.m_TrustExpGaugeCtrl.LevelUp();
			SA.m_SoundManagerCtrl.PlaySE(OutGameConst.requestGaugeSE, 1f, 1f);
		}
		this.m_IsGaugeAnimComplete = true;
	}
	#endregion

	#region Privateメソッド
	/// <summary> UIテキスト更新前 </summary>
	private void UpdateUITextBefore()
	{
		// 開始ゲージの量を計算.
		float startRatio = OutGameUtility.GetExpFromValue(this.m_TrustGrowthVO.trust_exp_table, this.m_TrustGrowthVO.trust_exp_before);

		// ゲージ初期化
		this.m_TrustExpGaugeCtrl.Init(startRatio, null);
		this.m_TrustExpGaugeCtrl.UpdateUITextBefore();

		// キャラ絆情報VO取得
		CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaId(this.m_TrustGrowthVO.chara_id);
		// If chara_id is not in the stored list, the level text keeps what Init wrote.
		if (charaVO == null)
		{
			return;
		}

		// キャラ絆レベル(キャラ絆成長前の値を表示する)
		int trust_level = this.m_TrustGrowthVO.trust_level_before;
		int max_trust_level = charaVO.max_trust_level;
		this.m_TrustLevelText.text = string.Format("{0}<size=20>/{1}</size>", trust_level, max_trust_level);
	}

	/// <summary> UIテキスト更新後 </summary>
	private void UpdateExpTextAfter()
	{
		// テキスト再表示
		this.m_TrustExpGaugeCtrl.UpdateUITextAfter(true);

		// キャラ絆情報VO取得
		CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaId(this.m_TrustGrowthVO.chara_id);
		// If chara_id is not in the stored list, the level text is left as it was, although the
		// gauge text above has already been updated.
		if (charaVO == null)
		{
			return;
		}

		// キャラ絆レベル(キャラ絆成長後の値を表示する)
		int trust_level = this.m_TrustGrowthVO.trust_level_after;
		int max_trust_level = charaVO.max_trust_level;
		// The max level comes from the stored character list, not from m_CharaVO, matching what
		// UpdateUITextBefore showed.
		this.m_TrustLevelText.text = string.Format("{0}<size=20>/{1}</size>", trust_level, max_trust_level);
	}
	#endregion
}
