/*
 * Shows a character rank-up dialog. Setup loads the bust-up image, preferring costume_id, and
 * calls onComplete once the sprite is set, or at once when the master entry is missing. It also
 * sets the before/after rank icons and formats the new level-cap message. OpenRq and CloseRq start
 * a fade of m_Fade from its current color toward semi-transparent black or clear over
 * m_ChangeColorTime; on a fade-in, the dialog's actual open or close starts only when the fade
 * ends. Update advances that fade only while the UI is not animating, and once opening is complete
 * it rebinds the next button. m_ClickLock blocks interaction until opening finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaRankUpDialogCtrl : BaseUI
{
	[SerializeField, Header("キャラ画像")]
	private Image m_CharaImage;

	[SerializeField, Header("矢印アイコン")]
	private Image m_ArrowImage;

	[SerializeField , Header("強化メッセージ")]
	private Text m_ReviseMessageText;

	[SerializeField , Header("ステータスUPテキストたち")]
	private Text[] m_ReviseParamTexts;

	[SerializeField, Header("メッセージ")]
	private Text m_MessageText;

	[SerializeField, Header("左側のランク")]
	private RankIcon m_beforeRank;

	[SerializeField, Header("右側のランク")]
	private RankIcon m_afterRank;

	[SerializeField, Header("画面をタップして次へボタン")]
	private ButtonCtrl m_NextButton;

	[SerializeField, Header("アクティブランクアイコン")]
	private Sprite m_EnableRankIconSprite;

	[SerializeField, Header("非アクティブランクアイコン")]
	private Sprite m_DisableRankIconSprite;

	[SerializeField, Header("空白画像")]
	private Sprite m_Spacer;

	[SerializeField, Header("黒フェード画像")]
	private Image m_Fade;

	[System.Serializable]
	private struct RankIcon
	{
		public Image left;
		public Image right;
	};

	[SerializeField, Header("BUTTOMグラデーション")]
	private RectTransform m_ButtomGradation;

	[SerializeField, Header("演出文字のベース")]
	private Image[] m_BaseText;

	[SerializeField, Header("演出文字")]
	private Image[] m_ProductionText;

	[SerializeField, Header("限界突破文字")]
	private Sprite[] m_RankUpSprites;

	[SerializeField, Header("能力開花文字")]
	private Sprite[] m_ReviseSprites;


	//パラメーターの値を変更している間のフェードカラー
	private float m_ElapsedTime = 0f;
	private Color m_StartColor;
	private Color m_TargetColor;
	/// <summary>
	/// Fade state: true while ChangeBGFadeColor still has to move m_Fade from m_StartColor to
	/// m_TargetColor.
	/// </summary>
	private bool m_BGFadeRq = false;

	//ダイアログが開ききるまで閉じないフラグ
	public bool m_ClickLock = false;
	/// <summary>
	/// Set by OpenRq and cleared in Update once IsOpen reports true, which is when the next button
	/// is rebound.
	/// </summary>
	private bool m_IsOpenCompleteRq = false;

	//色の定数
	private static readonly Color32 BG_BLACK_COLOR = new Color32(0, 0, 0, 200);
	private static readonly Color32 BG_CLEAR_COLOR = new Color32(0, 0, 0, 0);

	//初期化系のコールバック
	private System.Action m_OnNextButtonCallback = null;
	private System.Action m_OnFinishAnim = null;
	private System.Action m_OnComplete = null;

	//被ってくるフェードの時間
	private float m_ChangeColorTime = 0.45f;

	private void Awake()
	{

	}

	public override void AllDestroyGameObjectAndCtrl()
	{
		base.AllDestroyGameObjectAndCtrl();

		//画像に関しては同じ参照ということはないのでTrueでいけるが、スプライトでピンチになることになったらnullで対処する
		//DestroyとNullで生存確認していたら、コールバック生存確認をやらなくてはならないのでNull処理
		m_EnableRankIconSprite = null;
		m_DisableRankIconSprite = null;
		m_Spacer = null;
		// Each entry is null-checked before its sprite is cleared.
		for (int i = 0; i < m_BaseText.Length; i++)
		{
			if (m_BaseText[i] != null)
			{
				m_BaseText[i].sprite = null;
			}
		}
	}

	//初期化
	public void Setup(RewardBase reward, System.Action onComplete = null)
	{
		//ロック
		m_ClickLock = true;

		m_OnComplete = onComplete;
		CharaRewardVO charaReward = reward as CharaRewardVO;
		chara_mast_VO chara = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(charaReward.chara_id);

		if (chara != null)
		{
			//静的VOの取得
			CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaId(chara.chara_id);

            // Uses the static CharaVO's costume_id when it has one, otherwise the master chara_id.
            string usingMotherId = (charaVO == null || string.IsNullOrEmpty(charaVO.costume_id)) ? chara.chara_id : charaVO.costume_id;
			ResourceUtil.LoadBustupCharaImage(usingMotherId, LoadTextureCallback);
		}
		else
		{
			m_CharaImage.sprite = m_Spacer;
			// m_OnComplete is invoked here with a null check, as in the loaded-image path.
			if (m_OnComplete != null)
			{
				m_OnComplete();
			}
		}

		// Before and after ranks use separate icon pairs but the same 1–3 mapping.
		SetRankUpIcons(m_beforeRank, charaReward.chara_rank_before);
		SetRankUpIcons(m_afterRank, charaReward.chara_rank_after);

		if (chara != null)
		{
			//ここで変動数値が入る
			uint revisedMaxLimitValue = chara.lv_default + chara.lv_per_maxlimit * (uint)(charaReward.chara_rank_after - 1);

			//メッセージ設定
			m_MessageText.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_REVISE_RANKUP_MESSAGE"), revisedMaxLimitValue);
		}
	}

	//ランクによるアイコンの処理
	private void SetRankUpIcons(RankIcon icon, int rank)
	{
		// Rank 1 shows two disabled icons, 2 shows left enabled, 3 shows both enabled; any other
		// rank leaves the current sprites untouched.
		switch (rank)
		{
			case 1:
				icon.left.sprite = m_DisableRankIconSprite;
				icon.right.sprite = m_DisableRankIconSprite;
				break;
			case 2:
				icon.left.sprite = m_EnableRankIconSprite;
				icon.right.sprite = m_DisableRankIconSprite;
				break;
			case 3:
				icon.left.sprite = m_EnableRankIconSprite;
				icon.right.sprite = m_EnableRankIconSprite;
				break;
			default:
				break;
		}
	}

	//ボタンのコールバック初期化
	public void SetButtonCallBack(System.Action onClick)
	{
		m_OnNextButtonCallback = onClick;
		// Bound at once and also stored, so Update can rebind the same callback after CloseRq has
		// cleared it and a later open completes.
		m_NextButton.SetOnPointerClickCallback(m_OnNextButtonCallback);
	}


	private void ChangeBGFadeColor()
	{
		// Elapsed time grows by deltaTime each frame until it reaches m_ChangeColorTime. Example:
		// at 0.225 s of 0.45 s the ratio is 0.5, so a clear-to-black fade sits halfway toward
		// alpha 200.
		if (m_ElapsedTime < m_ChangeColorTime)
		{
			m_ElapsedTime += Time.deltaTime;

			//経過時間内なら頂点色計算
			Color nowBGColor;

			//色を変える時間中
			if (m_ElapsedTime < m_ChangeColorTime)
			{
				//変化割合を出してから
				float const_1 = m_ElapsedTime / m_ChangeColorTime;

				nowBGColor = Color.Lerp(m_StartColor, m_TargetColor, const_1);
			}
			//計算外なら確定値
			else
			{
				nowBGColor = m_TargetColor;
				m_Fade.color = nowBGColor;

				// Once the target is reached, the request is dropped and the finish callback runs,
				// which starts the delayed open or close.
				m_BGFadeRq = false;

				if (m_OnFinishAnim != null)
				{
					m_OnFinishAnim();
				}
			}

			//実際に色を変える
			m_Fade.color = nowBGColor;
		}
	}

	//ゲームの背景をフェードさせる
	private void SetBGFade(bool isFadeIn)
	{
		//フェードイン指定で暗くする
		if (isFadeIn)
		{
			m_TargetColor = BG_BLACK_COLOR;
		}
		//フェードアウト指定で背景を訪穂クリアーにする
		else
		{
			m_TargetColor = BG_CLEAR_COLOR;
		}

		//色を変える時間初期化
		m_ElapsedTime = 0;

		//変化前色を設定
		m_StartColor = m_Fade.color;

		//フェードを有効化
		m_BGFadeRq = true;
	}

	//テクスターを貼り付ける
	private void LoadTextureCallback(Texture2D a_Texture)
	{
		Sprite a_sprite;
		a_sprite = Sprite.Create(a_Texture, new Rect(0, 0, a_Texture.width, a_Texture.height), new Vector2(0.0f, 0.5f));
		m_CharaImage.sprite = a_sprite;

		if (m_OnComplete != null)
		{
			m_OnComplete();
		}
	}

	//開く
	public void OpenRq(bool isFadeIn)
	{
		//開ききるまでは操作させない
		m_ClickLock = true;
		m_IsOpenCompleteRq = true;

		SetBGFade(isFadeIn);

		//画面の背景を暗いにする　←コレでフェードがかかったあと画面の上の演出が開始される
		//フェードがかかり終わったら上の演出の文字画像が下から上に動いてくる
		if (isFadeIn)
		{
			// Runs when the fade-in ends. It calls the callback-taking OpenRq, whose callback
			// plays the sound, releases m_ClickLock and clears itself so it does not run again.
			m_OnFinishAnim = new System.Action(() =>
			{
				OpenRq(() =>
				{
					//SE
					SA.m_SoundManagerCtrl.PlaySE(OutGameConst.CharaGetDialogSE, 1f, 1f);

					//演出を開始する
					m_ClickLock = false;
					m_OnFinishAnim = null;
				});
			});
		}
		else
		{
			// Without a fade-in, the background still fades toward clear, but the open starts at
			// once and m_ClickLock stays true.
			OpenRq(null);
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void CloseRq(bool isFadeIn)
	{
		//すぐには閉じない様にする
		m_ClickLock = false;
		// The next button is unbound first so taps during closing do nothing.
		m_NextButton.SetOnPointerClickCallback(null);

		SetBGFade(isFadeIn);
		//フェードがかかり終わったら上の演出の文字画像が下から上に動いてくる
		if (isFadeIn)
		{
            // On a fade-in close, clicks stay locked until the fade finishes and the close is
            // started.
            m_ClickLock = true;
            m_OnFinishAnim = new System.Action(() =>
			{
				CloseRq(() =>
				{
					m_OnFinishAnim = null;
				});
			});
		}
		else
		{
			CloseRq(null);
		}
	}

	protected override void Update()
	{
		base.Update();
		// The fade waits while IsAnimate is true, so it does not run alongside the open or close
		// animation.
		if (m_BGFadeRq && !IsAnimate())
		{
			ChangeBGFadeColor();
		}

		if (m_IsOpenCompleteRq && IsOpen())
		{
			// Clears the inherited open request together with the local flag so that the rebind
			// happens only once.
			m_OpenRq = false;
			m_IsOpenCompleteRq = false;
			m_NextButton.SetOnPointerClickCallback(m_OnNextButtonCallback);
		}
	}

}
