/*
 * Shows an MVP character cut-in with the user's name, an optional award, the character's name
 * built one letter at a time, and the character's bust-up image with a profile text. SetUp fills
 * the name, award and letters at once and loads the image asynchronously. The profile text and the
 * load flag are set only in the image callback, so callers poll IsLoadCompleted. CreateCharaName
 * splits the master chara_rubi_name into one Name per character, destroys the name objects it made
 * before, and instantiates one prefab per character.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MVPキャラカットイン
/// </summary>
public class CharaMvpCutinCtrl : StandardDialogCtrl
{
	/// <summary>
	/// 初期化済みかどうか
	/// </summary>
	private bool m_IsLoadComplete = false;

	[SerializeField]
	private Image m_CharaImage;

	[SerializeField]
	private Text m_TextUserName;
	
	[SerializeField]
	private Text m_TextUserInfo;

	[SerializeField]
	private AwardDisplayCtrl m_AwardDisplayCtrl;

	[SerializeField]
	[Header("キャラ名プレハブ")]
	private GameObject m_NewCharaEntryNameTextPrefab;

	[SerializeField]
	private Transform m_NametextParent;

	[SerializeField]
	private RectTransform m_BackGroundRectTransform;

	[SerializeField]
	private RectTransform m_FadeRectTransform;

	//キャラID
	private string m_character_Id;
	//キャラプロフィール
	private string m_character_Mess;
	//ユーザー名
	private string m_user_Name;

	//キャラクター名表示過程
	private List<GameObject> m_CharaNameContentList = new List<GameObject>();

	//フルネーム文字列を作成を作成
	private StringBuilder m_FullNameStrBuild = new StringBuilder();
	/// <summary>
	/// Reused buffer returned by GetCharaRubiName and cleared on each call, so its contents are
	/// valid only until the next call.
	/// </summary>
	private List<Name> m_CharaRubiNameList = new List<Name>();

	//デバッグ用
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// 破棄時の処理
	/// </summary>
	private void OnDestroy()
	{
		// Releases the loaded sprite through MemUtil and drops the prefab reference.
		MemUtil.SafeReleaseSprite(m_CharaImage);
		m_NewCharaEntryNameTextPrefab = null;
	}

	/// <summary>
	/// キャラ設定
	/// </summary>
	public void SetUp(string chara_id, string costume_id, string user_profile, string user_name , string award_id)
	{
		m_character_Id = chara_id;
		m_character_Mess = user_profile;
		m_user_Name = user_name;

		//ユーザー名設定
		m_TextUserName.text = m_user_Name;
		m_TextUserName.gameObject.SetActive(true);

		//アワードが設定されているか
		bool isHasAward = !StringExtension.IsNullOrNullStringOrEmpty(award_id);
		// When IsNullOrNullStringOrEmpty says award_id has no value, the award display is hidden
		// and Init is skipped.
		m_AwardDisplayCtrl.SetActive(isHasAward);
		if (isHasAward == true)
		{
			m_AwardDisplayCtrl.Init(award_id);
		}

		//表示用キャラ名を作成
		chara_mast_VO chara_mast_VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(m_character_Id);
		// The displayed name comes from the master data's chara_rubi_name, not from the user
		// fields.
		CreateCharaName(chara_mast_VO.chara_rubi_name);

		//設定キャラの画像を取得
		ResourceUtil.LoadBustupCharaImage(this.m_character_Id, costume_id , (Texture2D tex) => {
            //画像を適用
            m_CharaImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
			//メッセージを設定
			m_TextUserInfo.text = m_character_Mess;
			// The profile text appears only once the image is in place, so both show up together.
			m_TextUserInfo.gameObject.SetActive(true);

			//初期化済みにする
			m_IsLoadComplete = true;
		});
	}

	/// <summary>
	/// 初期化が完了してるか
	/// </summary>
	/// <returns><c>true</c> if this instance is load completed; otherwise, <c>false</c>.</returns>
	public bool IsLoadCompleted()
	{
		return m_IsLoadComplete;
	}

	/// <summary>
	/// 開く
	/// </summary>
	public override void Open()
	{
		base.Open();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close()
	{
		base.Close();
	}

	public void SetIntaractive(bool enable)
	{
		m_DecisionButton.SetInteractive(enable);
	}

	//名前設定
	public void CreateCharaName(string charaNameTag)
	{
		List<Name> charaRubiNameList = GetCharaRubiName(charaNameTag);

		//コンテンツ内に入っているタグをクリア
		if (m_CharaNameContentList.Count > 0)
		{
			// Destroys the letter objects from an earlier call so that repeated calls do not stack
			// names.
			for (int i = 0; i < m_CharaNameContentList.Count; i++)
			{
				GameObject.Destroy(m_CharaNameContentList[i]);
			}
		}

		// Setting Length to 0 empties the shared builder so the full name is rebuilt from scratch.
		// Example: "AB" gives the full name "AB" and two prefabs, ("AB","A"," ") and ("AB","B","
		// ").
		m_FullNameStrBuild.Length = 0;
		for (int i = 0; i < charaRubiNameList.Count; i++)
		{
			m_FullNameStrBuild.Append(charaRubiNameList[i].name);
		}

		//キャラの漢字とひらがなに
		for (int i = 0; i < charaRubiNameList.Count; i++)
		{
			SetCharaName(m_FullNameStrBuild.ToString(), charaRubiNameList[i].name, charaRubiNameList[i].rubi);
		}
	}


	private List<Name> GetCharaRubiName(string str)
	{
		// Each char becomes one Name with a single-space rubi; str must not be null, since
		// ToCharArray is called on it.
		m_CharaRubiNameList.Clear();
		char[] stringChar = str.ToCharArray();
		for (int i = 0; i < stringChar.Length; i++)
		{
			Name name;
			name.name = stringChar[i].ToString();
			name.rubi = " ";

			m_CharaRubiNameList.Add(name);
		}

		return m_CharaRubiNameList;
	}

	//キャラ名文字生成
	private void SetCharaName(string fullName , string name, string rubi)
	{
		GameObject obj = GameObject.Instantiate(m_NewCharaEntryNameTextPrefab);
		RubiNameText rubiNameText = obj.GetComponent<RubiNameText>();
		// Passing false keeps the prefab's local layout values instead of preserving its world
		// position.
		rubiNameText.transform.SetParent(m_NametextParent, false);
		m_CharaNameContentList.Add(obj);

		//ルビネームテキストを作成
		rubiNameText.SetNameText(fullName, name,  rubi);
	}

	private struct Name
	{
		public string rubi;
		public string name;
	}
}
