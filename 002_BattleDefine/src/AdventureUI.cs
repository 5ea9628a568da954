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
	public AdventureMessageWindowCtrl m_MessageWindowCtrl;

	// 選択肢
	[SerializeField]
	public AdventureSelectCtrl m_AdvSelectCtrl;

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
		m_MessageWindowCtrl.mfClearMessageAll();
		m_AdvSelectCtrl.mfSelectClean();
	}

	/// <summary>
	/// UI消去 (true で消す)
	/// </summary>
	public void mfSetEraseMode(bool tIsErase)
	{
		m_MessageWindowCtrl.gameObject.SetActive(!tIsErase);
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

	public void mfSetEmoteVisible(ScriptCommandConst.CharacterPosition ePos, bool tIsVisible)
	{
		int index = (int)ePos;
		if (index >= m_CharEmoteBases.Length)
		{
			return;
		}
		m_CharEmoteBases[index].SetActive(tIsVisible);
	}
}
