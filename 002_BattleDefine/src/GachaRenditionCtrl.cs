/*
 * Drives a gacha reveal sequence for an outside caller. Init picks a background field from the
 * gacha button type. It reuses the field already loaded when the type matches the previous call;
 * otherwise it destroys the old field's children and loads a prefab asynchronously.
 * CreateRenditionItems passes one reward from the server response to the prize controller. Most
 * other methods forward to the field (door, magic circle, effects, fades, zooms) or to the prize
 * controller. Callers are expected to poll IsLoadCompleted or IsFieldLoadAlready before playing
 * anything on the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ演出制御クラス
/// </summary>
public class GachaRenditionCtrl : MonoBehaviour
{
	/// <summary>
	/// Used only for the start and end logs of Init and for the unknown reward type error.
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();

	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	[Header("演出の背景（カメラ・各種エフェクトを含む）")]
	private GachaRenditionField m_GachaRenditionField;

	[SerializeField]
	[Header("画面をタップして次へアイコン")]
	private GameObject m_TapToNextIcon;

	[SerializeField]
	[Header("演出終了ボタン")]
	private ButtonCtrl m_RenditionFinishButton;

	[SerializeField]
	[Header("次の演出遷移ボタン")]
	private ButtonCtrl m_RenditionNextButton;

	/// <summary>
	/// Set false just before a new prefab load and true only inside the image callback; it is not
	/// touched when the field is reused, so it keeps its value from the last load.
	/// </summary>
	private bool m_IsFieldLoadComplete;
	/// <summary>
	/// True when Init was called with the same field type as the call before it, meaning no reload
	/// happens.
	/// </summary>
	private bool m_IsFieldLoadAlready;
	/// <summary>
	/// Holds the enum's default value until the first Init, and afterwards the type used by the
	/// latest Init.
	/// </summary>
	private RenditionFieldType m_CurrentFieldType;

	[SerializeField]
	private GachaRenditionPrizeCtrl m_GachaRenditionPrizeCtrl;

	#region getter

	// アニメーターに外部からアクセスするプロパティ
	public Animator renditionAnimator
	{
		// Returns the field's animator, not the serialized m_Animator on this component.
		get { return m_GachaRenditionField.animator; }
	}

	// 背景にロードがすでに終わっているかどうかチェックする処理
	public bool IsFieldLoadAlready()
	{
		// 直接初期化かロードが完了してなかった場合は、falseを返す
		if (!m_IsFieldLoadAlready && !m_IsFieldLoadComplete) return false;

		// Passing the flag check alone is not enough: the field itself must also report ready,
		// whether it was reused or freshly loaded.
		if (!m_GachaRenditionField.IsFieldLoadAlready()) return false;

		return true;
	}

	// 画像をタップして次へアイコンを取得する
	public GameObject GetTapToNextIcon()
	{
		return m_TapToNextIcon;
	}

	// 演出遷移する際に押すボタンのゲームオブジェクトを取得
	public ButtonCtrl GetGachaRenditionNextButton()
	{
		return m_RenditionNextButton;
	}

	// 演出を終了する際に押すボタンのゲームオブジェクトを取得
	public ButtonCtrl GetGachaRenditionFinishButton()
	{
		return m_RenditionFinishButton;
	}

	// 演出をスキップする際に押すボタンのゲームオブジェクトを取得
	public ButtonCtrl GetGachaRenditionSkipButton()
	{
		return m_GachaRenditionField.skipButton;
	}
		
	// プロパティの受け渡し
	public bool IsShowItemComplete
	{
		// Stored only on the prize controller; this class keeps no copy.
		set { m_GachaRenditionPrizeCtrl.IsShowItemComplete = value; }
		get { return m_GachaRenditionPrizeCtrl.IsShowItemComplete; }
	}
	#endregion


	private void Awake()
	{
		// Both buttons start hidden; callers fetch them through the getters and show them when
		// needed.
		m_RenditionFinishButton.gameObject.SetActive(false);
		m_RenditionNextButton.gameObject.SetActive(false);
	}

	#region setter

	// 初期設定
	public void Init(GachaButtonType gachaButtonType, List<RarityType> rarityList)
	{
		m_BaseDebug.Log("= ガチャ演出初期設定開始 =");

		// Example: SILVER_COIN_BUTTON maps to GOLD, so a silver draw after a gold draw reuses the
		// loaded field.
		RenditionFieldType renditionFieldType = GetGachaFieldType(gachaButtonType);

		// 引いたガチャが前引いたガチャと同じかチェックする
		if (m_CurrentFieldType != renditionFieldType)
		{
			// A changed type forces a reload later in this method.
			m_IsFieldLoadAlready = false;

			// デフォルト値じゃなかったら生成した背景を廃棄する
			if (m_CurrentFieldType != RenditionFieldType.DEFAULT)
			{
				// 以前の演出ステージは破棄する
				foreach (Transform child in m_GachaRenditionField.fieldParent)
				{
					// Unity defers Destroy to the end of the frame, so old children still exist
					// briefly beside the newly parented instance.
					GameObject.Destroy(child.gameObject);
				}
			}

		}
		else
		{
			// 前回と同じ背景だったら、直接初期化に行くようにフラグを変える
			m_IsFieldLoadAlready = true;
		}

		// 背景の指定
		m_CurrentFieldType = renditionFieldType;

		// 初期化の分岐
		m_GachaRenditionField.Init(m_CurrentFieldType, rarityList);

		// 直接初期化ではなかったら、ロードしてフィールドを生成する
		if (!m_IsFieldLoadAlready)
		{
			// パスを決定する
			string assetPath;

			// レアリティがイベントだったら
			if (m_CurrentFieldType == RenditionFieldType.EVENT)
			{
				// イベントレアリティのフィールドに変更する
				assetPath = OutGameConst.renditionEventFieldPath;
			}
			else
			{
				// COPPER and GOLD share one prefab path; only EVENT loads a separate prefab.
				assetPath = OutGameConst.renditionFieldPath;
			}

			// Reset before loading so IsLoadCompleted returns false until the image callback below
			// runs.
			m_IsFieldLoadComplete = false;

			GachaField gachaField = null;
			GachaEventField gachaEventField = null;

			// ガチャの演出に使うフィールドをロードして、インスタンス化して、親に設定する
			ResourceUtil.LoadRenditionFieldPrefab(assetPath, (GameObject field) =>
			{
				// On a null load result nothing is instantiated and m_IsFieldLoadComplete stays
				// false for this Init.
				if (field == null) { return; }

				// ロードしたフィールドの生成
				GameObject gachaFieldsAsset = GameObject.Instantiate(field);

				// フィールドの設定を行う
				gachaFieldsAsset.transform.SetParent(m_GachaRenditionField.fieldParent, false);

				// The field type is read when the load finishes, not when it was requested, so a
				// second Init before completion changes which component is looked up.
				if (m_CurrentFieldType == RenditionFieldType.EVENT)
				{
					gachaEventField = gachaFieldsAsset.GetComponent<GachaEventField>();
					OutGameUtility.SetGachaFieldImg(m_CurrentFieldType, gachaEventField, () => { m_IsFieldLoadComplete = true; });
				}
				else
				{
					gachaField = gachaFieldsAsset.GetComponent<GachaField>();
					// The completion flag is raised only after the field images are set, not when
					// instantiation ends.
					OutGameUtility.SetGachaFieldImg(m_CurrentFieldType, gachaField, () => { m_IsFieldLoadComplete = true; });
				}
			});
		}

		m_BaseDebug.Log("== ガチャ演出初期設定終了 ==");
	}


	/// <summary>
	/// ガチャで獲得したアイテムを生成する処理
	/// </summary>
	/// <param name="a_GachaResultResponseVO">ガチャサーバーリレスポンスVO</param>
	/// <param name="rewardIndex">ガチャリレスポンスVO リストの番号</param>
	public void CreateRenditionItems(GachaResultResponseVO a_GachaResultResponseVO, int rewardIndex) {
		// 指定の番号の獲得物がレスポンスに無かったら
		if (a_GachaResultResponseVO.gacha.Count <= rewardIndex) {
			// 何も処理しない
			return;
		}
		// The index is already checked: with a Count of 10, rewardIndex 9 is read and 10 returns
		// early.
		RewardBase rewardBase = a_GachaResultResponseVO.gacha[rewardIndex];

		// 演出の生成
		switch (rewardBase.m_RewardType)
		{
			case RewardType.CHARA:

				chara_mast_VO charaData = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id (rewardBase.m_RewardId);

				// The same list entry, cast so that isNew can be read; the other reward types use
				// only the base fields.
				CharaRewardVO charaRewardVo = a_GachaResultResponseVO.gacha [rewardIndex] as CharaRewardVO;

				m_GachaRenditionPrizeCtrl.Make (charaData, charaRewardVo.isNew);

				break;

			case RewardType.ACCESSORY:

				accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id (rewardBase.m_RewardId);

				m_GachaRenditionPrizeCtrl.Make (accessoryVO, rewardBase.m_RewardCount);

				break;

			case RewardType.ITEM:

				item_mast_VO itemMastVO = item_mast_Proxy.GetItemMasterFromID (rewardBase.m_RewardId);

				m_GachaRenditionPrizeCtrl.Make (itemMastVO, rewardBase.m_RewardCount);

				break;

			// All three coin types share one Make overload that takes the reward type and count
			// instead of master data.
			case RewardType.GOLD_COIN:
			case RewardType.COPPER_COIN:
			case RewardType.SILVER_COIN:
				{
					m_GachaRenditionPrizeCtrl.Make (rewardBase.m_RewardType, rewardBase.m_RewardCount);
				}
				break;

			// ソウルは獲得アイテムの演出は無し
			case RewardType.SOUL:
				// SOUL rewards create no prize display at all.
				break;

			default:
				// Unknown types are only logged, and no prize is made.
				m_BaseDebug.LogError ("存在しないRewardTypeです：" + rewardBase.m_RewardType);
				break;
		}
	}

	#endregion

	#region

	// ガチャ演出で使用するフィールドを取得
	public RenditionFieldType GetGachaFieldType(GachaButtonType gachaButtonType)
	{
		// ガチャボタンの種類でどのフィールドを設定するか決める関数
		switch (gachaButtonType)
		{
			// UNDEFIND gives the same COPPER field as the default branch.
			case GachaButtonType.UNDEFIND:
				// 銅ガチャ用フィールド
				return RenditionFieldType.COPPER;

			case GachaButtonType.GOLD_COIN_BUTTON:
			case GachaButtonType.SILVER_COIN_BUTTON:
				// 金ガチャ用フィールド
				return RenditionFieldType.GOLD;

			case GachaButtonType.GACHA_TICKET_BUTTON:
			case GachaButtonType.GACHA_TICKET_MANY_BUTTON:
			// All three ticket button types use the EVENT field, which also selects the event
			// prefab path in Init.
			case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
				// ガチャチケットガチャ用フィールド
				return RenditionFieldType.EVENT;

			default:
				// 銅ガチャ用フィールド
				return RenditionFieldType.COPPER;
		}
	}

	#endregion

	#region エフェクト関連の初期化

	// フィールドがシーンから破棄されるとき
	private void OnDestroy()
	{
		// Cleanup runs when this component is destroyed, even if a caller already called it.
		AllDestroyGameObjectAndCtrl();
	}

	// 各エフェクトで破棄するべきものを破棄する
	public void AllDestroyGameObjectAndCtrl()
	{
		// nullチェック
		if (m_GachaRenditionField != null)
		{
			m_GachaRenditionField.AllDestroyGameObjectAndCtrl();
			// Nulling the reference makes a repeated cleanup skip this block; after cleanup, the
			// forwarding methods here dereference null and must not be called.
			m_GachaRenditionField = null;
		}

		// nullチェック
		if (m_GachaRenditionPrizeCtrl != null)
		{
			m_GachaRenditionPrizeCtrl.AllDestroyGameObjectAndCtrl();
			// The prize controller's GameObject is destroyed here, while the field only has its
			// own cleanup called.
			GameObject.Destroy(m_GachaRenditionPrizeCtrl.gameObject);
			m_GachaRenditionPrizeCtrl = null;
		}
	}

	#endregion

	#region ガチャの獲得物演出（フェードインとアウト）

	// 獲得物のフェードアウトを開始する
	public void PrizeFadeOutRq()
	{
		// 獲得物のフェードアウトを開始する
		m_GachaRenditionPrizeCtrl.PrizeFadeOutRq();
	}

	// 獲得物のフェードアウトが終了したかチェックする
	public bool IsPrizeFadeOut()
	{
		// 獲得物のフェードアウトが終了したかチェックする
		return m_GachaRenditionPrizeCtrl.IsPrizeFadeOut();
	}

	// 獲得物名のフェードアウトを開始する
	public void PrizeNameFadeOutRq()
	{
		// 獲得物名のフェードアウトを開始する
		m_GachaRenditionPrizeCtrl.PrizeNameFadeOutRq();
	}

	// 獲得物名のフェードインを開始する
	public void PrizeNameFadeInRq()
	{
		// 獲得物名のフェードインを開始する
		m_GachaRenditionPrizeCtrl.PrizeNameFadeInRq();
	}

	// 獲得物の獲得物名がフェードアウトしたかチェックする
	public bool IsPrizeNameFadeOut()
	{
		// 獲得物名のフェードアウトが終了したかチェックする
		return m_GachaRenditionPrizeCtrl.IsPrizeNameFadeOut();
	}

	// 獲得物の獲得物名がフェードインしたかチェックする
	public bool IsPrizeNameFadeIn()
	{
		// The fade queries are meant to be polled after the matching Rq call has started a fade.
		return m_GachaRenditionPrizeCtrl.IsPrizeNameFadeIn();
	}

	#endregion

	#region スキップ処理


	/// <summary>
	/// スキップ処理
	/// </summary>
	public void SetSkip()
	{
		// 共通フィールドのスキップ
		m_GachaRenditionField.SetSkip();
		// 獲得品のスキップ
		m_GachaRenditionPrizeCtrl.SetSkip();
	}

	/// <summary>
	/// スキップ処理（1回目限定）
	/// </summary>
	public void SetSingleSkip()
	{
		//共通フィールドのスキップ
		m_GachaRenditionField.SetSkip();
	}
	#endregion


	#region 共通フィールド演出関連
	// 共通フィールドでの演出がロード完了したか判定する
	public bool IsLoadCompleted()
	{
		// Unlike IsFieldLoadAlready, this checks only the load flag and never the field's own
		// readiness.
		if (!m_IsFieldLoadComplete)
		{
			return false;
		}

		return true;
	}

	// ドアのデフォルト演出
	public void DoorDefaultAnim()
	{
		m_GachaRenditionField.DoorDefaultAnim();
	}

	// ドアの開く演出
	public void DoorOpenAnim()
	{
		m_GachaRenditionField.DoorOpenAnim();
	}

	// ドアの確定演出
	public void DoorCertintyAnim()
	{
		m_GachaRenditionField.DoorCertintyAnim();
	}

	// 魔法陣止まるアニメ
	public void MahojinStopAnim()
	{
		m_GachaRenditionField.MahojinStopAnim();
	}

	// 魔法陣回るアニメ
	public void MahojinStartAnim()
	{
		m_GachaRenditionField.MahojinStartAnim();
	}

	// 魔法陣デフォルトアニメ
	public void MahojinDefaultAnim()
	{
		m_GachaRenditionField.MahojinDefaultAnim();
	}
	// 魔法陣の色が変わるアニメ
	public void MahojinChangeColorAnim(string anim, string complete)
	{
		// Both strings are passed through unchanged to the field.
		m_GachaRenditionField.MahojinChangeColorAnim(anim, complete);
	}

	// 魔法陣の色が戻るアニメ
	public void MahojinBackAnim(string anim)
	{
		m_GachaRenditionField.MahojinBackAnim(anim);
	}

	// 竜巻エフェクトの再生
	public void PlayTornado(RarityType rarity)
	{
		m_GachaRenditionField.PlayTornadoEffect(rarity);
	}

	// 竜巻エフェクトの停止
	public void StopTornadoEffect()
	{
		m_GachaRenditionField.StopTornadoEffect();
	}

	// 桜エフェクトの再生
	public void PlaySakuraEffect()
	{
		m_GachaRenditionField.PlaySakuraEffect();
	}

	// 桜エフェクトの停止
	public void StopSakuraEffect()
	{
		m_GachaRenditionField.StopSakuraEffect();
	}

	// フェードインアウトの再生
	public void FadeRq(bool isFadeOut, float fadeSpeed, Action onFinished = null ,bool isBlackColor = false)
	{
		// onFinished defaults to null and isBlackColor to false; both are forwarded as given.
		m_GachaRenditionField.FadeRq(isFadeOut, fadeSpeed, onFinished, isBlackColor);
	}

	// ガチャの扉を開き始める演出指示
	public void RenditionOpenRq()
	{
		// Pair this with RenditionIsOpen, which is polled until the door has finished opening.
		m_GachaRenditionField.OpenRq();
	}

	// ガチャの扉が開いたか判定する
	public bool RenditionIsOpen()
	{
		return m_GachaRenditionField.IsOpen();
	}

	// 召喚陣の拡大開始
	public void RenditionSummonZoomInRq()
	{
		m_GachaRenditionField.SummonZoomInRq();
	}

	// 召喚陣の拡大開始（召喚2回目用）
	public void RenditionSummonZoomInDoubleRq()
	{
		// Variant for the second summon in a sequence; its zoom-out counterpart is
		// RenditionSummonZoomOutDoubleRq.
		m_GachaRenditionField.SummonZoomInDoubleRq();
	}

	// 召喚陣が拡大しきったか判定する
	public bool RenditionIsSummonZoomIn()
	{
		return m_GachaRenditionField.IsSummonZoomIn();
	}

	// 召喚陣の拡大終了
	public void RenditionSummonZoomOutRq()
	{
		m_GachaRenditionField.SummonZoomOutRq();
	}

	// 召喚陣の拡大終了（召喚2回目用）
	public void RenditionSummonZoomOutDoubleRq()
	{
		m_GachaRenditionField.SummonZoomOutDoubleRq();
	}

	// 召喚陣が拡大し終わったか判定する
	public bool RenditionIsSummonZoomOut()
	{
		// Polled after a zoom-out request, as RenditionIsSummonZoomIn is polled after a zoom-in
		// request.
		return m_GachaRenditionField.IsSummonZoomOut();
	}

	#endregion
}
