/*
 * Debug panel that registers itself in SA on Awake and starts hidden. OnOffToggle flips its
 * visibility, and SetAccessoryInfo shows an accessory's unique ID and name and stores its maximum
 * level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetAccessoryLevelDebugMenuCtrl : MonoBehaviour {
	[SerializeField]
	private InputField m_LvInputField;		//Lvの入力フィールド
	[SerializeField]
	private Button m_SetButton;                     //Setボタン
	[SerializeField]
	private Text m_AccessoryUqidText;
	[SerializeField]
	private Text m_AccessoryNameText;

	private string m_AccessoryUqid;                 //現在操作を入力しているアクセサリー
	private string AccessoryName;

	private BaseDebug m_BaseDebug = new BaseDebug ();

	private int m_AccessoryMaxLv = -1;

	//--------------------------------------------------.

	// Use this for initialization
	void Awake () {
		//キャッシュに登録
		SA.m_SetAccessoryLevelDebugMenuCtrl = this;

		//初期化は非アクティブ状態で
		gameObject.SetActive( false );
		return;
	}//Awake ()
	//--------------------------------------------------.

	//表示状態を変える
	public void OnOffToggle () {
		// Reads activeInHierarchy, so under an inactive parent this sets the object active rather
		// than hiding it.
		gameObject.SetActive( !gameObject.activeInHierarchy );
		return;
	}//OnOffToggle

	//表示するアクセサリーの情報をセットする
	public void SetAccessoryInfo( long _uqid , string _name , int _MaxLv ) {
		// The long ID is kept as its decimal string: 123 becomes "123" and the label reads
		// uqid:123.
		m_AccessoryUqid = _uqid.ToString ();

		m_AccessoryUqidText.text = "uqid:" + m_AccessoryUqid;
		m_AccessoryNameText.text = _name;

		m_AccessoryMaxLv = _MaxLv;

		return;
	}//SetAccessoryInfo
}//SetAccessoryLevelDebugMenuCtrl
