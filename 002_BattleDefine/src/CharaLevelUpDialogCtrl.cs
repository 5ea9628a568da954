/*
 * Shows a character's stats before and after a level-up in a dialog. SetUp stores the character id
 * and fills the stat labels at once. It then starts an asynchronous bust-up image load, using
 * costume_id instead of the character id when the static CharaVO has one. Only the load callback
 * builds the sprite, fills the before/after numbers through SetTextValue and sets the load flag,
 * so callers poll IsLoadCompleted before opening. Each value comes from CalculateParameterByLevel
 * at level_before and level_after; a value that changes is wrapped in yellow rich-text tags and
 * gets an arrow. Open plays the level-up sound and sets m_OnNext; Close stops that sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクターレベルアップダイアログ
/// </summary>
public class CharaLevelUpDialogCtrl : StandardDialogCtrl
{
	//自動での進行を許可するフラグ
	//タップ待機と組み合わせて使用
	public bool m_OnNext = false;

	//レベルアップ前のレベル
	[SerializeField]
	private Text m_LevelBefore = null;
	//レベルアップ後のレベル
	[SerializeField]
	private Text m_LevelAfter = null;

	//レベルアップ前のHPステータス
	[SerializeField]
	private Text m_HitPointBefore = null;
	//レベルアップ後のHPステータス
	[SerializeField]
	private Text m_HitPointAfter = null;

	//レベルアップ前の攻撃力ステータス
	[SerializeField]
	private Text m_AttackBefore = null;
	//レベルアップ後の攻撃力ステータス
	[SerializeField]
	private Text m_AttackAfter = null;

	//レベルアップ前の防御力ステータス
	[SerializeField]
	private Text m_DefenseBefore;
	//レベルアップ後の防御力ステータス
	[SerializeField]
	private Text m_DefenseAfter;

	//レベルアップ前の剣技ステータス
	[SerializeField]
	private Text m_SwordWorkBefore;
	//レベルアップ後の剣技ステータス
	[SerializeField]
	private Text m_SwordWorkAfter;

	//レベルアップ前の魔法ステータス
	[SerializeField]
	private Text m_LuckWorkBefore;
	//レベルアップ後の魔法ステータス
	[SerializeField]
	private Text m_LuckWorkAfter;

	//HP
	[SerializeField]
	private Text m_HitPoint = null;
	//攻撃力の数字
	[SerializeField]
	private Text m_Attack = null;
	//防御力の数字
	[SerializeField]
	private Text m_Defense = null;
	//剣技の数字
	[SerializeField]
	private Text m_SwordWork = null;
	//魔法の数字
	[SerializeField]
	private Text m_LuckWork = null;

	/// <summary>
	/// 初期化済みかどうか
	/// </summary>
	private bool m_IsLoadComplete = false;

	//int型の矢印達
	[SerializeField]
	private GameObject[] m_StatusArrows;


	/// <summary>
	/// Receives the sprite built in the image-load callback; OnDestroy drops the reference again.
	/// </summary>
	[SerializeField]
	private Image m_CharaImage;

	/// <summary>
	/// Shown only when the new level equals the character's max_level; hidden otherwise.
	/// </summary>
	[SerializeField]
	private Text m_TextLevelMax;

	[SerializeField]
	private RectTransform m_BottomGradation;

	//デバッグ用
	private BaseDebug m_BaseDebug = new BaseDebug();

	//キャラクターId
	public string character_Id
	{
		// Set by each SetUp. The load callback looks the CharaVO up again through this property,
		// so a second SetUp before the first image arrives changes which character that callback
		// fills in.
		get;
		private set;
	}

	/// <summary>
	/// 破棄時
	/// </summary>
	private void OnDestroy()
	{
		// Drops the sprite reference that the load callback assigned.
		m_CharaImage.sprite = null;
	}

	/// <summary>
	/// ダイアログに値を設定する
	/// </summary>
	/// <param name="a_CharaGrowthPatternResponseVO"></param>
    public void SetUp(CharaGrowthPatternResponseVO a_CharaGrowthPatternResonseVO,bool isOpenNewStory = false)
	{
		// Every later lookup, the image load and the callback all key off this id.
		character_Id = a_CharaGrowthPatternResonseVO.chara_id;

        //静的VOの取得
        CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaId(character_Id);

        //costume_idに値が入っていたらそちらを使用する
        string usingMotherId = (charaVO != null && !StringExtension.IsNullOrNullStringOrEmpty(charaVO.costume_id)) 
            ? charaVO.costume_id 
            : character_Id;
        
        //ステータスの説明文章
        m_HitPoint.text = text_mast_Proxy.Get_string("CHARA_HP");
		// These labels are set right away, before the image load, so they show even while the
		// numbers are still empty.
		m_Attack.text = text_mast_Proxy.Get_string("CHARA_ATTACK");
		m_Defense.text = text_mast_Proxy.Get_string("CHARA_DEFENSE");
		m_SwordWork.text = text_mast_Proxy.Get_string("CHARA_TECH");
		m_LuckWork.text = text_mast_Proxy.Get_string("CHARA_LUCK");

        //キャラクター画像を取得
        ResourceUtil.LoadBustupCharaImage(this.character_Id , usingMotherId , (Texture2D tex) => {
            //キャラクター画像を適応させる
            this.m_CharaImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
             //キャラクター情報適応
            CharaVO v = SVO.chara_list.GetCharaVOByCharaId(this.character_Id);
            // The numbers are filled only here, after the texture arrives, so until then the
            // before/after fields keep whatever they held.
            this.SetTextValue(v, a_CharaGrowthPatternResonseVO, isOpenNewStory);
            // Set even when SetTextValue returned early on a null CharaVO, so IsLoadCompleted can
            // be true with no stats shown.
            this.m_IsLoadComplete = true;
        });
	}

	/// <summary>
	/// 初期化が完了してるか
	/// </summary>
	/// <returns><c>true</c> if this instance is load completed; otherwise, <c>false</c>.</returns>
	public bool IsLoadCompleted()
	{
		// False from SetUp until the image callback has run.
		return m_IsLoadComplete;
	}

	/// <summary>
	/// テキストを値を設定する
	/// </summary>
	/// <param name="a_CharaGrowthPatternResponseVO"></param>
	private void SetTextValue(CharaVO a_CharaVO , CharaGrowthPatternResponseVO a_CharaGrowthPatternResonseVO,bool isOpenedNewStory)
	{
		//キャラクターVO nullのとき
		if (a_CharaVO == null)
		{
			// On a missing CharaVO it logs and returns, leaving texts, arrows and the max-level
			// message as they were.
			m_BaseDebug.LogError("CharaVOがありません");
			return;
		}
			
			//レベルアップ前のレベルを取得
			int beforeLV = a_CharaGrowthPatternResonseVO.level_before;
			//レベルアップ後のレベルを取得
			int afterLV = a_CharaGrowthPatternResonseVO.level_after;

			// 現在のレベルをbeforeLVに代入
			int level = beforeLV;
			// レベルに応じた各パラメータを取得
			int hp = a_CharaVO.CalculateParameterByLevel(ParamType.Hp, beforeLV);
			// Each stat is computed at both levels. Example: HP 500 at the old level and 520 at
			// the new one gives an "after" text of 520 in yellow tags and shows arrow 0; equal
			// values give plain text and a hidden arrow.
			int attack = a_CharaVO.CalculateParameterByLevel(ParamType.Attack, beforeLV);
			int defence = a_CharaVO.CalculateParameterByLevel(ParamType.Defence, beforeLV);
			int tech = a_CharaVO.CalculateParameterByLevel(ParamType.Tech, beforeLV);
			int luck = a_CharaVO.CalculateParameterByLevel(ParamType.Luck, beforeLV);

			// 未来のレベルをafterLVに代入
			int afterLevel = afterLV;
			// レベルに応じた未来のパラメータを取得
			int afterHp = a_CharaVO.CalculateParameterByLevel(ParamType.Hp, afterLV);
			int afterAttack = a_CharaVO.CalculateParameterByLevel(ParamType.Attack, afterLV);
			int afterDefence = a_CharaVO.CalculateParameterByLevel(ParamType.Defence, afterLV);
			int afterTech = a_CharaVO.CalculateParameterByLevel(ParamType.Tech, afterLV);
			int afterLuck = a_CharaVO.CalculateParameterByLevel(ParamType.Luck, afterLV);


			//現在のレベルステータスの表示
			m_LevelBefore.text = "" + level;
		//Hp
			m_HitPointBefore.text = "" + hp;
			//攻撃
			m_AttackBefore.text = "" + attack;
			//防御力
			m_DefenseBefore.text = "" + defence;
			//剣技
			m_SwordWorkBefore.text = "" + tech.ToStringCharTech(true, true);
			//魔法
			m_LuckWorkBefore.text = "" + luck.ToStringLuck(true , true);



			//未来のレベルステータスの表示
			m_LevelAfter.text = "<color=yellow>" + afterLevel + "</color>";
		//Hp
			m_HitPointAfter.text = hp != afterHp ? "<color=yellow>" + afterHp + "</color>" : afterHp.ToString();
			//攻撃
			m_AttackAfter.text = attack != afterAttack ? "<color=yellow>" + afterAttack + "</color>" : afterAttack.ToString();
			//防御力
			m_DefenseAfter.text = defence != afterDefence ? "<color=yellow>" + afterDefence + "</color>" : afterDefence.ToString();
			//剣技
			m_SwordWorkAfter.text = tech != afterTech ? "<color=yellow>"+ afterTech.ToStringCharTech(true, true) + "</color>": afterTech.ToStringCharTech(true, true);
			//魔法
			m_LuckWorkAfter.text = luck != afterLuck ? "<color=yellow>" + afterLuck.ToStringLuck(true , true) + "</color>" : afterLuck.ToStringLuck(true , true);


		// Arrow order is HP, attack, defense, tech, luck, so the array needs at least five
		// entries.
		m_StatusArrows[0].SetActive(hp != afterHp);
		m_StatusArrows[1].SetActive(attack != afterAttack);
		m_StatusArrows[2].SetActive(defence != afterDefence);
		m_StatusArrows[3].SetActive(tech != afterTech);
		m_StatusArrows[4].SetActive(luck != afterLuck);

		//レベルがMAXになる場合にメッセージを表示するように
		m_TextLevelMax.text = text_mast_Proxy.Get_string("CHARA_LEVEL_UP_MAX_MESSAGE");
		// Exact equality: a level_after that passes max_level does not show the message.
		m_TextLevelMax.gameObject.SetActive(a_CharaGrowthPatternResonseVO.level_after == a_CharaVO.max_level);
	}

	/// <summary>
	/// 開く
	/// </summary>
	public override void Open()
	{
		//レベルアップ時のSE
		SA.m_SoundManagerCtrl.PlaySE("se036", 1f, 1f);

		// m_OnNext is raised only after the base dialog has opened.
		base.Open();
		m_OnNext = true;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close()
	{
		//レベルアップ時のSEの終了
		SA.m_SoundManagerCtrl.StopSE("se036");
		// The sound started in Open is stopped before the base dialog closes.
		base.Close();
	}

	public void SetIntaractive(bool enable)
	{
		// m_DecisionButton comes from the StandardDialogCtrl base class.
		m_DecisionButton.SetInteractive(enable);
	}
}
