using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アドベンチャーの画面 (背景・立ち絵・エモート・メッセージ窓・選択肢・フェード・ボタン).
/// キャラの位置の配列は ScriptCommandConst.CharacterPosition の順 (left, center, right).
/// </summary>
public class AdventureUI : MonoBehaviour
{
	// 背景
	[SerializeField]
	private RawImage m_BgImage;

	// 立ち絵 (位置ごと)
	[SerializeField]
	private RawImage[] m_CharImages = new RawImage[0];

	// エモートを置く親 (位置ごと)
	[SerializeField]
	public GameObject[] m_CharEmoteBases = new GameObject[0];

	// エモートの表示プレハブ
	[SerializeField]
	public GameObject m_obj_EmoteRenderImagePrefab01;

	// エフェクトを置く親 (位置ごと)
	[SerializeField]
	public GameObject[] m_CharEffectBases = new GameObject[0];

	// エフェクトのプレハブ (番号順)
	[SerializeField]
	public GameObject[] m_CharEffects = new GameObject[0];

	// シネマの帯
	[SerializeField]
	private GameObject m_objCinema;

	// メッセージ窓
	[SerializeField]
	public AdventureMessageCtrl m_MessageCtrl;

	// バックログの親とその1行分のプレハブ (AdventureBackLogNode を持つ)
	[SerializeField]
	public GameObject m_objBackLogBase;
	[SerializeField]
	public GameObject m_obj_BackLogNode;

	// 選択肢
	[SerializeField]
	public AdventureSelectCtrl m_AdvSelectCtrl;

	// 依頼の選択肢 (ui_type=request)
	[SerializeField]
	public AdventureSelectRequestCtrl m_AdvSelectRequestCtrl;

	// フェード
	[SerializeField]
	public ImageFadeCtrl m_Fade2D;

	// 画面タップで次へ
	[SerializeField]
	public ButtonCtrl m_BtnCtrlNext;

	// UI消去のボタン (消す / 戻す)
	[SerializeField]
	public ButtonCtrl m_BtnCtrlErace_On;
	[SerializeField]
	public ButtonCtrl m_BtnCtrlErace_Off;

	/// <summary>
	/// メッセージ窓と選択肢を空にする
	/// </summary>
	public void mfMessWindowAllReset()
	{
		m_MessageCtrl.mfReset();
		m_AdvSelectCtrl.mfSelectClean();
		m_AdvSelectRequestCtrl.mfSelectClean();
	}

	/// <summary>
	/// UIの表示 (false で消す)
	/// </summary>
	public void mfSetEraseMode(bool tIsVisible)
	{
		m_MessageCtrl.gameObject.SetActive(tIsVisible);
	}

	public void mfSetCinemaClose(bool tIsClose)
	{
		m_objCinema.SetActive(tIsClose);
	}

	public void mfSetBgVisible(bool tIsVisible)
	{
		m_BgImage.gameObject.SetActive(tIsVisible);
	}

	public void mfSetBg(Texture2D tex)
	{
		m_BgImage.texture = tex;
	}

	/// <summary>
	/// 立ち絵を設定 (null で消す)
	/// </summary>
	public void mfSetChara(ScriptCommandConst.CharacterPosition ePos, Texture2D tex)
	{
		int index = (int)ePos;
		if (index >= m_CharImages.Length)
		{
			return;
		}
		m_CharImages[index].texture = tex;
		m_CharImages[index].enabled = tex != null;
	}

	/// <summary>
	/// 立ち絵の色 (明るさ・不透明度を含む)
	/// </summary>
	public void mfSetCharaColor(ScriptCommandConst.CharacterPosition ePos, Color color)
	{
		m_CharImages[(int)ePos].color = color;
	}

	/// <summary>
	/// 立ち絵の位置 (揺らす時に動かす)
	/// </summary>
	public RectTransform mfGetCharaTransform(ScriptCommandConst.CharacterPosition ePos)
	{
		return m_CharImages[(int)ePos].rectTransform;
	}
}
