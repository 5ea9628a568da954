/*
 * Debug panel for picking an owned character and entering level and rank values, plus a struct
 * holding a specialty value, a type ID and an ID. Awake registers the panel in SA and hides it;
 * OpenRq resizes and shows it, and the Set and close buttons hide it. OnClickCharaId stores the
 * character ID that CheckValue looks up in SVO.chara_list before parsing input into m_LevelValue
 * or m_RankValue and checking it against that character's maximum. The revise-free button flips
 * the shared SVO.m_CharaReviseFreeFlg and recolors itself to match.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 特技開花情報を保持するためのクラス
/// </summary>
public struct RequestSpecialtyInfo
{
  public int m_Specialty;

  // キャラ or エギル外装 or エギルスキン の区別
  public string m_TypeId;

  //  個体ID or スキンID or フレームID
  public string m_Id;

  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="specialty"></param>
  /// <param name="typeid"></param>
  /// <param name="id"></param>
  public RequestSpecialtyInfo(int _specialty, string _typeid, string _id)
  {
    m_Specialty = _specialty;
    m_TypeId    = _typeid;
    m_Id        = _id;
  }
}

public class SetCharaLevelDebugMenuCtrl : MonoBehaviour {



  [SerializeField]
  private DebugCharaListCtrl m_CharaExpDebugListCtrl;

  [SerializeField]
	private InputField m_LevelInputField;		//Lvの入力フィールド

	[SerializeField]
	private InputField m_RankInputField;		//Rankの入力フィールド

	[SerializeField]
	private Button m_ReviseFreeButton;			//ランク・レベル制限開放ボタン

	[SerializeField]
	private Text m_ReviseFreeButtonText;		//ランク・レベル制限開放ボタンのテキスト

	[SerializeField]
	private Text m_SelectecCharaText;			//選択中のキャラを表示するテキスト

	/// <summary>
	/// Read by Init and OpenRq; while false, OpenRq logs a warning but still opens the panel.
	/// </summary>
	private bool m_Initialized = false;			//必要な変数の初期化を行ったか

	private int m_LevelValue = 0;						//入力されたLevelの値

	private int m_RankValue = 0;						//入力されたRankの値

  private BaseDebug m_BaseDebug = new BaseDebug ();

  // 特技開花情報を追加するリスト
  private List<RequestSpecialtyInfo> m_RequestSpecialtyInfoList =
    new List<RequestSpecialtyInfo>();

  /// <summary>
  /// Returns the list itself, not a copy, so callers that add to it change this panel's list.
  /// </summary>
  public List<RequestSpecialtyInfo> RequestSpecialtyInfoList
  {
    get { return m_RequestSpecialtyInfoList; }
  }

  private StringBuilder m_StringBuilder = new StringBuilder();

  // 特技開花デバッククリック用ボタン
  [SerializeField]
  private Button m_GetCharaRequestSpecialtyButton;

  // 特技開花情報を表示するためのテキスト
  [SerializeField]
  private Text m_RequestSpecialtyText;

  //--------------------------------------------------.
  // Use this for initialization
  void Awake()
  {
    //キャッシュに登録
    SA.m_SetCharaLevelDebugMenuCtrl = this;

    //閉じる
    CloseRq();

    // 特技開花起動用ボタン未設定
    if (m_GetCharaRequestSpecialtyButton == null)m_BaseDebug.LogWarning("ボタン参照外れてます");

    return;
  }

  /// <summary>
  /// 初期化
  /// </summary>
  public void Init () {
		// Repeat calls return at once when m_Initialized is true.
		if ( m_Initialized == true ) {
			return;
		}//	if ( m_Initialized == true )

		return;
	}//Init ()
	//--------------------------------------------------.

	//トグル
	public void OnClickOpenClose() {
		RectTransform rectTransform = GetComponent< RectTransform >();
		// A non-negative x counts as open, and the panel slides left by its width minus 100,
		// leaving a 100-unit strip. With width 800, x becomes -700. Otherwise it moves back to x =
		// 0.
		if ( rectTransform.anchoredPosition.x >= 0 ) { 
			rectTransform.anchoredPosition = new Vector3( -( rectTransform.sizeDelta.x - 100.0f ) , 0.0f , 0.0f );
		}
		else {
			rectTransform.anchoredPosition = new Vector3( 0.0f , 0.0f , 0.0f );
		}
		return;
	}//OnClickOpenClose
	//--------------------------------------------------.

	//表示する
	public void OpenRq () {
		if ( m_Initialized == false ) {
			m_BaseDebug.LogWarning ("初期化前です。マイページまで進んでから操作してください");
		}

		// Forces the panel to 800 by 750 on each open, which also fixes the slide distance used by
		// OnClickOpenClose.
		GetComponent< RectTransform >().sizeDelta = new Vector2( 800.0f , 750.0f );

		gameObject.SetActive( true );

		return;
	}//Open
	//--------------------------------------------------.

	//表示しない
	public void CloseRq () {
		gameObject.SetActive( false );
		return;
	}//Close
	//--------------------------------------------------.

	//閉じるボタン
	public void OnClickX () {
		CloseRq();
		return;
	}//OnClickX
	//--------------------------------------------------.

	//表示対象のキャラクターを変更する
	public void OnClickCharaId ( string chara_id ) {
    // Stores the ID without checking ownership; CheckValue does that lookup and reports a
    // character that is not owned.
    m_chara_id = chara_id;
    m_SelectecCharaText.text = m_chara_id;

    return;
  }//OnClickCharaId
  //--------------------------------------------------.

  private string m_chara_id = string.Empty;  //選択されているキャラクターのChara_id

	//LV操作：Setボタンクリック
	public void OnClickSetLv () {
		CloseRq();
		return;
	}//OnClickSetLv
	//--------------------------------------------------.

	//Rank操作：Setボタンクリック
	public void OnClickSetRank () {
		CloseRq();
		return;
	}//OnClickSetRank
	//--------------------------------------------------.

	//制限開放トグル
	public void OnClickSetReviseActive () {
		// Flips the flag held in SVO, then ChangeButtonProperty repaints the button from that
		// shared flag.
		SVO.m_CharaReviseFreeFlg = !SVO.m_CharaReviseFreeFlg;

		//プロパティ反映
		ChangeButtonProperty();

		return;
	}//OnClickSetReviseActive
	//--------------------------------------------------.

	//ボタンの色とテキスト変えるだけ
	private void ChangeButtonProperty () {
		if ( SVO.m_CharaReviseFreeFlg == true ) {
			m_ReviseFreeButton.image.color = Color.green;
			m_ReviseFreeButtonText.text = "能力開花\n制限解除ON";
		}
		else {
			m_ReviseFreeButton.image.color = Color.gray;
			m_ReviseFreeButtonText.text = "能力開花\n制限解除OFF";
		}
		return;
	}//ChangeButtonProperty
	//--------------------------------------------------.

	/// <summary>
	/// 入力値のチェック
	/// </summary>
	/// <param name="mode">0でレベル、1でランク</param>
	/// <returns>
	/// エラーがあった場合はfalseが返される
	/// </returns>
	private bool CheckValue( CHECKMODE mode ) {
		// Checks run in order: owned character, parseable number, non-empty input, then range.
		// Each returns false at the first failure, and every failure except a parse error also
		// opens an error dialog.
		CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaId ( m_chara_id );
		if ( charaVO == null ) {
			m_BaseDebug.LogError ("キャラを所持していません");

			//エラー表示
			SA.m_CommonDialogCtrl.OpenRq (
				11
				, "エラー"
				, "キャラを所持していません\n" + m_chara_id
				, false
				, string.Empty
				, null
				, true
				, "OK"
				, () => { SA.m_CommonDialogCtrl.CloseRq(); return;}
			);

			return false;
		}//if ( charaVO == null )

		//入力フィールドの値をintに書き換え
		string value = string.Empty;	//入力フィールドの値
		int checkvalue = 0;			//入力フィールドのint値
		int checkid = 0;			//エクスペリエンスIDに準じたint値

		//Lvの場合
		switch (mode) {
		case CHECKMODE.LEVEL:
			value = m_LevelInputField.text;
			// For LEVEL the bound is charaVO.max_level, and the parsed text goes straight into
			// m_LevelValue.
			checkid = charaVO.max_level;

			//入力フィールドの値をintに変換できなかったのでfalseを返す
			if ( int.TryParse ( value , out m_LevelValue ) == false ) {
				// Non-numeric input returns false with no dialog; TryParse sets m_LevelValue to 0
				// in that case.
				return false;
			}//if ( int.TryParse ( value , out value ) == false )
			checkvalue = m_LevelValue;

			break;


		//Rankの場合
		case CHECKMODE.RANK:
			value = m_RankInputField.text;
			// For RANK the bound is charaVO.max_chara_rank, and the parsed value lands in
			// m_RankValue.
			checkid = charaVO.max_chara_rank;

			//入力フィールドの値をintに変換できなかったのでfalseを返す
			if ( int.TryParse ( value , out m_RankValue ) == false ) {
				return false;
			}//if ( int.TryParse ( value , out value ) == false )

			checkvalue = m_RankValue;
			break;
		}//switch ( mode ) {

		//文字列がnull・空の場合ははじく
		//もしヌルだった場合は処理を停止する
		if ( StringExtension.IsNullOrNullStringOrEmpty ( m_chara_id ) == true || StringExtension.IsNullOrNullStringOrEmpty ( value ) == true ) {
			//エラー表示
			SA.m_CommonDialogCtrl.OpenRq (
				11
				, "エラー"
				, "入力すべき内容が足りてません\n"
				, false
				, string.Empty
				, null
				, true
				, "OK"
				, () => { SA.m_CommonDialogCtrl.CloseRq(); return;}
			);

			return false;
		}//if ( string.IsNullOrEmpty ( m_chara_id ) == true )

		//入力値が0以下、もしくは最大値を超えていた場合はエラーを表示する
		if ( checkvalue > checkid || checkvalue <= 0 ) {
			m_BaseDebug.LogError("入力エラー");

			//エラー表示
			SA.m_CommonDialogCtrl.OpenRq (
				11
				, "エラー"
				, "入力内容は規定範囲外にあります\n" + checkvalue
				, false
				, string.Empty
				, null
				, true
				, "OK"
				, () => { SA.m_CommonDialogCtrl.CloseRq(); return;}
			);

			//false（エラー検知）を返して終了
			return false;
		}//		if ( checkvalue > checkid ) {

		//特にエラーがなかったのでtrueを返す
		return true;
	}//CheckValue (int)


  /// <summary>
  /// キャラ体力値特技開花情報ゲットゲットボタン
  /// </summary>
  public void OnClickGetCharaRequestSpecialtyButton()
  {
    return;
  }//OnClickGetCharaRequestSpecialtyButton

  //--------------------------------------------------.
  /// <summary>
  /// キャラクター体力値特技開花用裏コマンドテキスト更新
  /// </summary>
  public void SetRequestSpecialtyDebugText()
  {
    return;
  }//SetRequestSpecialtyDebugText

	//入力フィールドのバリューをチェックする際のモード
	private enum CHECKMODE {
		LEVEL,		//LVのチェック
		RANK		//ランクのチェック
	}//CHECKMODE
}//SetCharaLevelDebugMenuCtrl
